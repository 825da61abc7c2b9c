/*
 * Keeps the shared subtitle label in step with this help panel's scroll position, using four bands
 * split at 0.713, 0.424 and 0.001. Each frame Update reads the ScrollRect and, on entering a new
 * band, starts FadeInAndOut once. State holds the current band and Loop whether its fade has
 * started. Open stays true from Start until the view first reaches the second band, so the
 * starting subtitle is kept without a fade until then.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HelpText_2 : MonoBehaviour
{
    GameObject SubTitle;

    Text SubTitleText;

    Color TextColor;

    float ColorA;

    public float ColorWidth;

    ScrollRect HT2Scroll;

    float HT2ScrollPos;

    bool Loop;

    public bool Open;

    int State;

    /// <summary>
    /// Lowers ColorA by ColorWidth every 0.01 s until it is not above 0, then raises it to 1,
    /// writing the text on each rising step so the wording swaps while invisible. At 0.05 that is
    /// about 20 steps each way. An interrupted fade leaves ColorA partial, and the next fade starts
    /// from it.
    /// </summary>
    IEnumerator FadeInAndOut(string FadeIn)
    {
        while (ColorA > 0.0f)
        {
            ColorA -= ColorWidth;
            TextColor = new Color(1f, 1f, 1f, ColorA);
            SubTitle.GetComponent<Text>().color = TextColor;
            yield return new WaitForSeconds(0.01f);
        }
        while (ColorA < 1.0f)
        {
            SubTitleText.text = FadeIn;
            ColorA += ColorWidth;
            TextColor = new Color(1f, 1f, 1f, ColorA);
            SubTitle.GetComponent<Text>().color = TextColor;
            yield return new WaitForSeconds(0.01f);

        }
    }
    // Use this for initialization
    void Start()
    {
        //名前取得
        SubTitle = GameObject.Find("Text_SubTitle");
        //テキストの取得
        SubTitleText = SubTitle.GetComponent<Text>();

        HT2Scroll = gameObject.GetComponent<ScrollRect>();
        HT2Scroll.verticalNormalizedPosition = 1;

        SubTitleText.text = "名前と誕生日";

        ColorA = 1f;

        // A step of 0 would keep both fade loops from ending, so 0.05 is used instead.
        if (ColorWidth == 0)
        {
            ColorWidth = 0.05f;
        }
        Loop = false;

        Open = true;
       
    }

    // Update is called once per frame
    void Update()
    {
        HT2ScrollPos = HT2Scroll.verticalNormalizedPosition;
        // Each while ends in break on every path, so it behaves as an if.
        while (HT2ScrollPos >= 0.713f)
        {
            if (State != 0)
            {
                Loop = false;
                State = 0;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("名前と誕生日"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        while ((HT2ScrollPos >= 0.424f)&&(HT2ScrollPos<0.713f))
        {
            // Only this band clears Open, so the lower bands fade nothing until the view has
            // passed through here.
            if (Open)
            {
                Open = false;
            }
            if (State != 1)
            {
                Loop = false;
                State = 1;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("エビとは"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        // For example, a position of 0.2 lies in [0.001, 0.424), sets State to 2 and fades to ハート.
        // Only positions below 0.001 reach the last band.
        while ((HT2ScrollPos >= 0.001f) && (HT2ScrollPos < 0.424f))
        {
            if (State != 2)
            {
                Loop = false;
                State = 2;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("ハート"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        while (HT2ScrollPos<0.001f)
        {
            if (State != 3)
            {
                Loop = false;
                State = 3;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("クリスタル"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
    }
}
