/*
 * Swaps a shared subtitle label between three headings as this object's ScrollRect moves. Update
 * puts the vertical position in a band: 0.861 and up, 0.448 up to 0.861, or below 0.448. On a
 * change of band, it restarts FadeInAndOut to fade the label out, change the text and fade it back
 * in. State, Loop and Open hold the last band, whether its fade has started, and whether fades are
 * allowed yet.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelpText_7 : MonoBehaviour
{
    GameObject SubTitle;
    Text SubTitleText;
    Color TextColor;
    float ColorA;
    public float ColorWidth;
    ScrollRect HT7Scroll;
    float HT7ScrollPos;
    bool Loop;
    public bool Open;
    int State;

    void Start()
    {
        SubTitle = GameObject.Find("Text_SubTitle");
        SubTitleText = SubTitle.GetComponent<Text>();
        HT7Scroll = this.gameObject.GetComponent<ScrollRect>();

        HT7Scroll.verticalNormalizedPosition = 1.0f;
        SubTitleText.text = "チームを組もう";
        ColorA = 1.0f;
        if (ColorWidth == 0)
        {
            ColorWidth = 0.05f;
        }
        Loop = false;
        Open = true;
    }

    /// <summary>
    /// With the default ColorWidth of 0.05, each half takes about 20 steps of at least 0.01 s. If
    /// ColorA is already at or below zero, the fade-out loop is skipped.
    /// </summary>
    IEnumerator FadeInAndOut(string FadeIn)
    {
        while (ColorA > 0)//薄くしていって、、
        {
            ColorA -= ColorWidth;
            TextColor = new Color(1, 1, 1, ColorA);
            SubTitle.GetComponent<Text>().color = TextColor;
            yield return new WaitForSeconds(0.01f);
        }
        while (ColorA < 1.0f)//濃くする
        {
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
        HT7ScrollPos = HT7Scroll.verticalNormalizedPosition;
        // The first frame falls here because Start set the position to 1. State is already 0 and
        // Open is true, so nothing fades.
        while (HT7ScrollPos >= 0.861f)//一番上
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
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("チームを組もう"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        while (HT7ScrollPos >= 0.448f && HT7ScrollPos < 0.861f)//↓からここまで
        {
            // Only this band clears Open, so fades elsewhere wait until the view has spent a frame
            // here.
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
                    StartCoroutine(FadeInAndOut("リーダーとサブメンバー"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Unlike the other files, this bottom band has no 0.001 cut-off and takes every value
        // under 0.448.
        while (HT7ScrollPos < 0.448f)//一番下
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
                    StartCoroutine(FadeInAndOut("チーム編成画面でできること"));
                    Loop = true;
                }
                break;
            }
            break;
        }
    }
}
