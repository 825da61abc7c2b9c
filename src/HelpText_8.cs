/*
 * Swaps a shared subtitle label between seven headings as this object's vertical ScrollRect moves.
 * Update first clears Open whenever the view is below the top band. It then finds the one band
 * holding the scroll position. On a change of band, it stops any running fade and starts
 * FadeInAndOut, which fades the label out, writes the heading and fades it back in. State keeps
 * the last band and Loop marks that its fade has begun, so each band fades once per visit. Start
 * must run first to cache the references, scroll to the top and write the first heading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelpText_8 : MonoBehaviour
{
    GameObject SubTitle;
    Text SubTitleText;
    Color TextColor;
    float ColorA;
    /// <summary>
    /// Alpha step per fade tick. A value of 0 from the Inspector becomes 0.05 in Start, and it must
    /// be positive for both fade loops to end.
    /// </summary>
    public float ColorWidth;
    ScrollRect HT8Scroll;
    float HT8ScrollPos;
    bool Loop;
    public bool Open;
    /// <summary>
    /// Band of the previous frame, from 0 at the top to 6 at the bottom. It starts at 0 to match
    /// the top position set in Start.
    /// </summary>
    int State;

    void Start()
    {
        SubTitle = GameObject.Find("Text_SubTitle");
        SubTitleText = SubTitle.GetComponent<Text>();
        HT8Scroll = this.gameObject.GetComponent<ScrollRect>();

        HT8Scroll.verticalNormalizedPosition = 1.0f;
        SubTitleText.text = "基本ルール";
        ColorA = 1.0f;
        if (ColorWidth == 0)
        {
            ColorWidth = 0.05f;
        }
        Loop = false;
        Open = true;
    }

    IEnumerator FadeInAndOut(string FadeIn)
    {
        // Fade-out loop. It stops once alpha is at or below zero, so with 0.05 it takes about 20
        // ticks of at least 0.01 s each, and never more than one tick per frame.
        while (ColorA > 0)//薄くしていって、、
        {
            ColorA -= ColorWidth;
            TextColor = new Color(1, 1, 1, ColorA);
            SubTitle.GetComponent<Text>().color = TextColor;
            yield return new WaitForSeconds(0.01f);
        }
        while (ColorA < 1.0f)//濃くする
        {
            // The heading is written while alpha is at its lowest, so the change is hidden.
            SubTitleText.text = FadeIn;
            ColorA += ColorWidth;
            TextColor = new Color(1, 1, 1, ColorA);
            SubTitle.GetComponent<Text>().color = TextColor;
            yield return new WaitForSeconds(0.01f);
        }
        yield break;
    }
    void Update()
    {
        HT8ScrollPos = HT8Scroll.verticalNormalizedPosition;
        // Clearing Open here for any position under 0.749 lets the first lower band reached start
        // its fade, even if the view skips the second band.
        if (HT8ScrollPos < 0.749f)
        {
            Open = false;
        }
        // Each while here breaks on its first pass, so it acts as an if. The ranges meet without
        // overlap, so at most one runs per frame.
        while (HT8ScrollPos >= 0.749f)//一番上
        {
            if (State != 0)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 0;
            }
            if (!Open)//Openで変数を変えているので、Openがfalseの時は処理しない
            {
                if (!Loop)
                {
                    // Stopping the running fade first keeps a single fade on the label. The new
                    // one continues from the shared ColorA.
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("基本ルール"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // This band is only 0.042 wide, so a fast scroll can cross it in one frame and never show
        // its heading.
        while (HT8ScrollPos >= 0.707f && HT8ScrollPos < 0.749f)//↓からここまで
        {
            if (Open)//下から順に変えているので、下のが処理されてたらOpenをfalseにしてやる
            {
                Open = false;
            }
            if (State != 1)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 1;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("ギミックブロック"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        while (HT8ScrollPos >= 0.49f && HT8ScrollPos < 0.707f)//↓からここまで
        {
            if (State != 2)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 2;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("スキル"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // The widest band, at 0.45. For example, a position of 0.3 lands here and shows its
        // heading once.
        while (HT8ScrollPos >= 0.04f && HT8ScrollPos < 0.49f)//↓からここまで
        {

            if (State != 3)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 3;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("ゲームオーバーとコンティニュー"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Only 0.025 wide, from 0.015 up to 0.04.
        while (HT8ScrollPos >= 0.015f && HT8ScrollPos < 0.04f)//↓からここまで
        {

            if (State != 4)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 4;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("ストーリー"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Narrowest band, at 0.014. Passing through it during a fade cuts that fade off and starts
        // this one from the current alpha.
        while (HT8ScrollPos >= 0.001f && HT8ScrollPos < 0.015f)//↓からここまで
        {

            if (State != 5)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 5;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("スコアとスター"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Any value under 0.001, negatives included, is treated as the bottom.
        while (HT8ScrollPos < 0.001f)//一番下
        {

            if (State != 6)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 6;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("クリア時のドロップ"));
                    Loop = true;
                }
                break;
            }
            break;
        }
    }
}
