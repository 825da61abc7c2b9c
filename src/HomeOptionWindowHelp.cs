/*
 * Shows one of eleven help panels chosen by a 1-based number, hiding the rest and setting the
 * title, subtitle and scroll position for it. PutText is the entry point. The number it receives
 * is kept in the static now_help_text, so it is shared by every instance.
 */
using fbs;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オプション画面からヘルプ画面に遷移した時に操作を行うクラス
/// ヘルプ画面からオプションに戻った時もここから処理が渡される。
/// </summary>
public class HomeOptionWindowHelp : MonoBehaviour
{
    /// <summary>
    /// 各ヘルプ画面のテキスト
    /// </summary>
    public GameObject[] help_text;

    /// <summary>
    /// ヘルプにタイトルをつけるテキスト
    /// </summary>
    public Text text_title;

    /// <summary>
    /// ヘルプにサブタイトルをつけるテキスト
    /// </summary>
    public Text text_sub_title;

    /// <summary>
    /// スクロール対象
    /// </summary>
    public ScrollRect scrollR;

    /// <summary>
    /// 現在表示しているhelp_textを管理するint
    /// </summary>
    static int now_help_text = 0;

    /// <summary>
    /// 閉じる前のスクロール位置
    /// </summary>
    static float height = 0;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// ボタンに紐づけられる処理。
    /// 引数分のヘルプを表示する。
    /// </summary>
    /// <param name="num">ヘルプを表示したい番号</param>
    public void PutText(int num)
    {
        // num is 1-based, so num 3 selects help_text[2]. A num of 0 or less, or one past the
        // array's end, throws here before anything is shown.
        scrollR = help_text[num - 1].GetComponent<ScrollRect>();
        height = scrollR.verticalNormalizedPosition;
        //今開いているヘルプを管理するためのstaticな変数に現在の番号を格納
        now_help_text = num;
        // The loop covers exactly 11 entries, so help_text must hold at least 11 panels. With num
        // 3, index 2 is activated and indices 0, 1 and 3 to 10 are hidden.
        for (int i = 0; i < 11; i++)
        {
            //表示させたい番号だったら表示
            if (i == (num - 1))
            {
                help_text[i].gameObject.SetActive(true);
            }
            //表示させたい番号じゃなかったら非表示
            else
            {
                help_text[i].gameObject.SetActive(false);
            }
        }
        // Each case sets the panel title and the subtitle for the top of the chosen panel. For
        // cases 1 to 4, 10 and 11 the subtitle matches the one the HelpText_ components set in
        // Start.
        switch (num)
        {
            case 1:
                text_title.text = "このゲームについて";
                // Alpha is forced back to 1 because hiding a panel stops its coroutines. If this
                // label is the one a fade was changing, it could be left partly transparent.
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "ストーリー";
                // The panel jumps back to the top every time, because the HelpText_ components
                // reset the position only in Start, which runs once.
                scrollR.verticalNormalizedPosition = 1;
                break;
            case 2:
                text_title.text = "プレイヤー情報について";
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "名前と誕生日";
                scrollR.verticalNormalizedPosition = 1;
                break;
            case 3:
                text_title.text = "ホーム画面";
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "ホームキャラ";
                scrollR.verticalNormalizedPosition = 1;
                break;
            case 4:
                text_title.text = "マップ";
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "マップについて";
                scrollR.verticalNormalizedPosition = 1;
                break;
            case 5:
                text_title.text = "キャラクターカード";
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "カードを手に入れよう！";
                scrollR.verticalNormalizedPosition = 1;
                break;
            case 6:
                text_title.text = "ガチャ";
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "ガチャとは";
                scrollR.verticalNormalizedPosition = 1;
                break;
            case 7:
                text_title.text = "チーム";
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "チームを組もう！";
                scrollR.verticalNormalizedPosition = 1;
                break;
            case 8:
                text_title.text = "パズル";
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "基本ルール";
                scrollR.verticalNormalizedPosition = 1;
                break;
            case 9:
                text_title.text = "ピース・ギミック";
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "用語説明";
                scrollR.verticalNormalizedPosition = 1;
                break;
            case 10:
                text_title.text = "キャラクターストーリー";
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "概要";
                scrollR.verticalNormalizedPosition = 1;
                break;
            case 11:
                text_title.text = "重要事項等の表記";
                text_sub_title.color = new Color(1, 1, 1, 1);
                text_sub_title.text = "重要事項等の表記";
                scrollR.verticalNormalizedPosition = 1;
                break;

            // This case is reached only when num is above 11 and help_text is long enough for
            // help_text[num - 1] to exist. The first 11 panels are then all hidden and the title
            // is cleared.
            default:
                text_title.text = string.Empty;
                break;
        }

    }

}
