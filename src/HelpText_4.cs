/*
 * Keeps the shared subtitle label in step with this help panel's scroll position, switching
 * between two sections at 0.001. Each frame Update reads the ScrollRect and starts FadeInAndOut
 * once when the section changes, using State for the section and Loop for whether its fade has
 * begun. Open stays true from Start until the view first reaches the bottom.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HelpText_4 : MonoBehaviour
{
    GameObject SubTitle;

    Text SubTitleText;

    Color TextColor;

    float ColorA;

    public float ColorWidth;

    ScrollRect HT4Scroll;

    float HT4ScrollPos;

    bool Loop;

    public bool Open;

    int State;

    /// <summary>
    /// Lowers ColorA by ColorWidth every 0.01 s until it is not above 0, then raises it to 1,
    /// writing the text on each rising step. At 0.05 that is about 20 steps each way, and an
    /// interrupted fade leaves ColorA where it stopped.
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

        HT4Scroll = gameObject.GetComponent<ScrollRect>();
        HT4Scroll.verticalNormalizedPosition = 1;

        SubTitleText.text = "マップについて";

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
        HT4ScrollPos = HT4Scroll.verticalNormalizedPosition;

        // Any position from 0.001 up, nearly the whole range, counts as the first section, so only
        // the very bottom switches to the second.
        while (HT4ScrollPos >= 0.001f)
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
                    StartCoroutine(FadeInAndOut("マップについて"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        while (HT4ScrollPos < 0.001f)
        {
            // Clearing Open here is what later lets the first section fade back.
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
                    StartCoroutine(FadeInAndOut("イベントマップ"));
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
