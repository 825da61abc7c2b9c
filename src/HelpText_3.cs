/*
 * Keeps the shared subtitle label in step with this help panel's scroll position, using four bands
 * split at 0.707, 0.479 and 0.274. Each frame Update reads the ScrollRect and starts FadeInAndOut
 * once when the view enters a different band. State holds that band and Loop whether its fade has
 * begun. Open stays true from Start until the view first reaches the second band, so the starting
 * subtitle stays without a fade until then.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HelpText_3 : MonoBehaviour
{
    GameObject SubTitle;

    Text SubTitleText;

    Color TextColor;

    float ColorA;

    public float ColorWidth;

    ScrollRect HT3Scroll;

    float HT3ScrollPos;

    bool Loop;

    public bool Open;

    int State;

    /// <summary>
    /// Lowers ColorA by ColorWidth every 0.01 s until it is not above 0, then raises it to 1,
    /// setting the text on each rising step so the wording changes while hidden. At 0.05 that is
    /// about 20 steps each way. A fade cut short leaves ColorA partial, and the next one starts
    /// from that value.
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

        HT3Scroll = gameObject.GetComponent<ScrollRect>();

        HT3Scroll.verticalNormalizedPosition = 1;

        SubTitleText.text = "ホームキャラ";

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
        HT3ScrollPos = HT3Scroll.verticalNormalizedPosition;

        // Each while ends in break on every path, so it acts as an if.
        while (HT3ScrollPos >= 0.707f)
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
                    StartCoroutine(FadeInAndOut("ホームキャラ"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        while ((HT3ScrollPos >= 0.479f) && (HT3ScrollPos < 0.707f))
        {
            // Only this band clears Open, so the lower two bands change nothing until the view has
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
                    StartCoroutine(FadeInAndOut("プレゼントボックス"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        // For example, a position of 0.3 lies in [0.274, 0.479), sets State to 2 and fades to
        // ショップ.
        while ((HT3ScrollPos >= 0.274f) && (HT3ScrollPos < 0.479f))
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
                    StartCoroutine(FadeInAndOut("ショップ"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        while (HT3ScrollPos < 0.274f)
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
                    StartCoroutine(FadeInAndOut("オプション"));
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
