/*
 * Swaps a shared subtitle label between three headings as this object's ScrollRect moves. Update
 * puts the vertical position in a band: 0.665 and up, 0.001 up to 0.665, or below 0.001. On a
 * change of band, it restarts FadeInAndOut to fade the label out, change the text and fade it back
 * in. State, Loop and Open hold the last band, whether its fade has started, and whether fades are
 * allowed yet.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelpText_6 : MonoBehaviour
{
    GameObject SubTitle;
    Text SubTitleText;
    Color TextColor;
    float ColorA;
    public float ColorWidth;
    ScrollRect HT6Scroll;
    float HT6ScrollPos;
    bool Loop;
    public bool Open;
    int State;

    void Start()
    {
        SubTitle = GameObject.Find("Text_SubTitle");
        SubTitleText = SubTitle.GetComponent<Text>();
        HT6Scroll = this.gameObject.GetComponent<ScrollRect>();

        HT6Scroll.verticalNormalizedPosition = 1.0f;
        SubTitleText.text = "ガチャとは";
        ColorA = 1.0f;
        if (ColorWidth == 0)
        {
            ColorWidth = 0.05f;
        }
        Loop = false;
        Open = true;
    }

    /// <summary>
    /// Alpha falls by ColorWidth per step until it is at or below zero, and the text changes only
    /// after that, while the label is invisible.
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
        HT6ScrollPos = HT6Scroll.verticalNormalizedPosition;
        // Values above 1 also land here, so this band covers everything from 0.665 up.
        while (HT6ScrollPos >= 0.665f)//一番上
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
                    StartCoroutine(FadeInAndOut("ガチャとは"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        while (HT6ScrollPos >= 0.001f && HT6ScrollPos < 0.665f)//↓からここまで
        {
            // Only this band clears Open, so no fade runs after Start until the view has spent a
            // frame here.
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
                    // A replaced fade halts mid-way, and the new one reads the shared ColorA, so
                    // the label never jumps straight to full alpha.
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("ガチャの種類"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Values under 0.001, including negative ones, show the last heading.
        while (HT6ScrollPos < 0.001f)//一番下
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
                    StartCoroutine(FadeInAndOut("カードが重複した場合"));
                    Loop = true;
                }
                break;
            }
            break;
        }
    }
}
