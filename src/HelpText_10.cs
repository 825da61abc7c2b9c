/*
 * Keeps the shared subtitle label in step with the scroll position of this help panel. The
 * vertical position is split into six bands at 0.895, 0.56, 0.295, 0.188 and 0.001, and the label
 * fades to new wording when the view enters another band. Update reads the ScrollRect each frame.
 * State holds the current band and Loop whether its fade has begun, so each entry starts
 * FadeInAndOut once. Open stays true from Start until the view first reaches the second band.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HelpText_10 : MonoBehaviour
{
    GameObject SubTitle;

    Text SubTitleText;

    Color TextColor;

    float ColorA;

    public float ColorWidth;

    ScrollRect HT10Scroll;

    float HT10ScrollPos;

    bool Loop;

    public bool Open;

    int State;

    /// <summary>
    /// Lowers ColorA by ColorWidth every 0.01 s until it is no longer above 0, then raises it to 1.
    /// The text is set on each rising step, so the wording changes only once the label is
    /// invisible. At 0.05 that is about 20 steps each way. A fade stopped midway leaves ColorA
    /// partial, and the next fade continues from that value.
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

        HT10Scroll = gameObject.GetComponent<ScrollRect>();
        HT10Scroll.verticalNormalizedPosition = 1;

        SubTitleText.text = "概要";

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
        HT10ScrollPos = HT10Scroll.verticalNormalizedPosition;

        // Every while ends in break on all paths, so each acts as an if, and the band limits let
        // at most one of them match a position.
        while (HT10ScrollPos >= 0.895f)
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
                    StartCoroutine(FadeInAndOut("概要"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        while ((HT10ScrollPos >= 0.56f) && (HT10ScrollPos < 0.895f))
        {
            // Only this band clears Open. The lower bands fade nothing while Open is still true,
            // so they change the subtitle only after the view has passed through this band.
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
                    StartCoroutine(FadeInAndOut("読み方"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        // For example, a position of 0.4 lies in [0.295, 0.56), sets State to 2 and fades to
        // シナリオの種類.
        while ((HT10ScrollPos >= 0.295f) && (HT10ScrollPos < 0.56f))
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
                    StartCoroutine(FadeInAndOut("シナリオの種類"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        while ((HT10ScrollPos >= 0.188f) && (HT10ScrollPos < 0.295f))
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
                    StartCoroutine(FadeInAndOut("ストーリー"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        while ((HT10ScrollPos >= 0.001f) && (HT10ScrollPos < 0.188f))
        {
            if (State != 4)
            {
                Loop = false;
                State = 4;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("親密度"));
                    Loop = true;
                }
            }
            else
            {
                break;
            }
            break;
        }
        // Positions below 0.001 count as the very bottom of the content.
        while (HT10ScrollPos < 0.001f)
        {
            if (State != 5)
            {
                Loop = false;
                State = 5;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("スチルギャラリー"));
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
