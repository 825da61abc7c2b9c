/*
 * Keeps a shared subtitle label in step with this object's vertical ScrollRect across twenty-eight
 * scroll bands, one heading per band. Each frame, Update reads the normalized position (1 is the
 * top, 0 the bottom) and clears Open once the view leaves the top band. It then finds the single
 * band that holds the position. When that band differs from State, it resets Loop, stops any
 * running fade and starts FadeInAndOut with the band's heading. The fade dims the label, swaps the
 * text while it is invisible, and brings it back. ColorA is the one alpha all fades share, so a
 * replaced fade picks up where the old one stopped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelpText_9 : MonoBehaviour
{
    /// <summary>
    /// Looked up by name in Start. GameObject.Find returns only active objects, so a missing or
    /// inactive Text_SubTitle makes the following GetComponent call throw.
    /// </summary>
    GameObject SubTitle;
    Text SubTitleText;
    Color TextColor;
    /// <summary>
    /// Current label alpha, read and written by every fade. It is not reset between fades.
    /// </summary>
    float ColorA;
    /// <summary>
    /// Alpha change per tick. Zero in the Inspector becomes 0.05 in Start, and it must be positive
    /// for both fade loops to finish.
    /// </summary>
    public float ColorWidth;
    ScrollRect HT9Scroll;
    float HT9ScrollPos;
    /// <summary>
    /// Set once a band's fade has begun and cleared on every band change, so each visit to a band
    /// fades once, not every frame.
    /// </summary>
    bool Loop;
    /// <summary>
    /// True from Start until the view first drops below 0.915. While it is true, no heading fades.
    /// </summary>
    public bool Open;
    /// <summary>
    /// Band of the previous frame, from 0 at the top to 27 at the bottom. Its default of 0 matches
    /// the top position set in Start, so the first frame sees no change.
    /// </summary>
    int State;

    void Start()
    {
        SubTitle = GameObject.Find("Text_SubTitle");
        SubTitleText = SubTitle.GetComponent<Text>();
        HT9Scroll = this.gameObject.GetComponent<ScrollRect>();

        // Scrolling to the top makes the first frame fall in band 0, whose heading is written
        // directly below, so no fade is needed there.
        HT9Scroll.verticalNormalizedPosition = 1.0f;
        SubTitleText.text = "用語説明";
        ColorA = 1.0f;
        if (ColorWidth == 0)
        {
            ColorWidth = 0.05f;
        }
        Loop = false;
        Open = true;
    }

    /// <summary>
    /// Runs two loops over the shared ColorA. It lowers alpha by ColorWidth each tick until it is
    /// at or below zero, then raises it until it reaches 1 or more. Each tick waits at least 0.01 s
    /// and no less than one frame. With 0.05 that is about 20 ticks down and 20 up, or about 40
    /// frames at 60 fps. The label colour is forced to white, and only alpha changes.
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
            // The text is written on every up-step, but only the first write changes it. That
            // write happens with alpha at its lowest, so the change is hidden.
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
        // Each while below breaks on its first pass, so it acts as an if. Each band's lower bound
        // is the next band's upper bound, so at most one block runs per frame, and any position
        // other than NaN finds exactly one.
        HT9ScrollPos = HT9Scroll.verticalNormalizedPosition;
        // Clearing Open for any position below the top band lets whichever lower band is reached
        // first start its fade, even if the view skips band 1.
        if (HT9ScrollPos < 0.915f)
        {
            Open = false;
        }
        // Everything from 0.915 up, including values above 1.
        while (HT9ScrollPos >= 0.915f)//一番上
        {
            if (State != 0)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 0;
            }
            // Right after Start, Open is true, so the text written in Start stays without a fade.
            // After the view returns from below, Open is false and this heading fades in.
            if (!Open)//Openで変数を変えているので、Openがfalseの時は処理しない
            {
                if (!Loop)
                {
                    // Stopping first keeps a single fade on the label. For example, if the old
                    // fade was at alpha 0.6 on its way up, the new one takes about 12 steps down
                    // before writing its heading.
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("用語説明"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 1 spans 0.887 to 0.915, only 0.028 wide. A fast scroll may pass it within one
        // frame, and then its heading never shows.
        while (HT9ScrollPos >= 0.887f && HT9ScrollPos < 0.915f)//↓からここまで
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
                    StartCoroutine(FadeInAndOut("エビ付きピース"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 2 runs from 0.858 up to 0.887. For example, a position of 0.87 lands here.
        while (HT9ScrollPos >= 0.858f && HT9ScrollPos < 0.887f)//↓からここまで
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
                    StartCoroutine(FadeInAndOut("眠りピース"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 3 covers 0.815 to 0.858, a width of 0.043.
        while (HT9ScrollPos >= 0.815f && HT9ScrollPos < 0.858f)//↓からここまで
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
                    StartCoroutine(FadeInAndOut("タイマーピース"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 4 is 0.027 wide, from 0.788 to 0.815.
        while (HT9ScrollPos >= 0.788f && HT9ScrollPos < 0.815f)//↓からここまで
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
                    StartCoroutine(FadeInAndOut("エビ"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 5 spans 0.753 to 0.788. Its heading is a single string holding two names.
        while (HT9ScrollPos >= 0.753f && HT9ScrollPos < 0.788f)//↓からここまで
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
                    StartCoroutine(FadeInAndOut("ドーナツ / 時計"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 6 is the narrowest here, only 0.021 wide, from 0.732 to 0.753. A full fade of about
        // 40 frames usually outlasts a scroll through it, so the next band's fade cuts it off.
        while (HT9ScrollPos >= 0.732f && HT9ScrollPos < 0.753f)//↓からここまで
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
                    StartCoroutine(FadeInAndOut("ヒビ / 花"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 7 spans 0.704 to 0.732.
        while (HT9ScrollPos >= 0.704f && HT9ScrollPos < 0.732f)//↓からここまで
        {

            if (State != 7)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 7;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("雲ブロック"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 8 runs from 0.668 up to 0.704, a width of 0.036.
        while (HT9ScrollPos >= 0.668f && HT9ScrollPos < 0.704f)//↓からここまで
        {

            if (State != 8)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 8;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("ダイナマイトブロック"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 9, from 0.605 to 0.668, is the widest of the middle bands at 0.063.
        while (HT9ScrollPos >= 0.605f && HT9ScrollPos < 0.668f)//↓からここまで
        {

            if (State != 9)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 9;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("キューブ"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 10 covers 0.555 to 0.605. For example, a position of 0.58 shows this heading.
        while (HT9ScrollPos >= 0.555f && HT9ScrollPos < 0.605f)//↓からここまで
        {

            if (State != 10)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 10;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("バルーン / 重いバルーン"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 11 is 0.043 wide, from 0.512 to 0.555.
        while (HT9ScrollPos >= 0.512f && HT9ScrollPos < 0.555f)//↓からここまで
        {

            if (State != 11)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 11;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("ハート爆弾"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 12 spans 0.485 to 0.512, only 0.027 wide.
        while (HT9ScrollPos >= 0.485f && HT9ScrollPos < 0.512f)//↓からここまで
        {

            if (State != 12)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 12;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("事件の鍵"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 13 runs from 0.45 up to 0.485.
        while (HT9ScrollPos >= 0.45f && HT9ScrollPos < 0.485f)//↓からここまで
        {

            if (State != 13)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 13;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("壁"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 14 covers 0.4 to 0.45. A position of exactly 0.4 falls here, not in band 15,
        // because lower bounds are inclusive.
        while (HT9ScrollPos >= 0.4f && HT9ScrollPos < 0.45f)//↓からここまで
        {

            if (State != 14)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 14;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("水 / 泥水"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 15 spans 0.365 to 0.4.
        while (HT9ScrollPos >= 0.365f && HT9ScrollPos < 0.4f)//↓からここまで
        {

            if (State != 15)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 15;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("油"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 16 is 0.036 wide, from 0.329 to 0.365.
        while (HT9ScrollPos >= 0.329f && HT9ScrollPos < 0.365f)//↓からここまで
        {

            if (State != 16)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 16;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("マグマ"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 17 runs from 0.294 up to 0.329.
        while (HT9ScrollPos >= 0.294f && HT9ScrollPos < 0.329f)//↓からここまで
        {

            if (State != 17)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 17;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("雑草"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 18 covers 0.251 to 0.294, and its heading joins two names in one string.
        while (HT9ScrollPos >= 0.251f && HT9ScrollPos < 0.294f)//↓からここまで
        {

            if (State != 18)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 18;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("密売人 / ジャンキー"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 19 spans 0.216 to 0.251.
        while (HT9ScrollPos >= 0.216f && HT9ScrollPos < 0.251f)//↓からここまで
        {

            if (State != 19)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 19;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("食いしん坊 / ピンクドーナツ"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 20 is 0.028 wide, from 0.188 to 0.216.
        while (HT9ScrollPos >= 0.188f && HT9ScrollPos < 0.216f)//↓からここまで
        {

            if (State != 20)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 20;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("ガラス板"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 21 runs from 0.153 up to 0.188.
        while (HT9ScrollPos >= 0.153f && HT9ScrollPos < 0.188f)//↓からここまで
        {

            if (State != 21)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 21;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("証拠"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 22 covers 0.125 to 0.153.
        while (HT9ScrollPos >= 0.125f && HT9ScrollPos < 0.153f)//↓からここまで
        {

            if (State != 22)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 22;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("キャラガラス板"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 23 spans 0.097 to 0.125. For example, a position of 0.1 lands here.
        while (HT9ScrollPos >= 0.097f && HT9ScrollPos < 0.125f)//↓からここまで
        {

            if (State != 23)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 23;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("クラッカー"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 24 runs from 0.068 up to 0.097.
        while (HT9ScrollPos >= 0.068f && HT9ScrollPos < 0.097f)//↓からここまで
        {

            if (State != 24)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 24;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("ビームドロップ"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 25 covers 0.04 to 0.068.
        while (HT9ScrollPos >= 0.04f && HT9ScrollPos < 0.068f)//↓からここまで
        {

            if (State != 25)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 25;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("煙突"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Band 26 is the last band with a lower bound, from 0.001 to 0.04.
        while (HT9ScrollPos >= 0.001f && HT9ScrollPos < 0.04f)//↓からここまで
        {

            if (State != 26)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 26;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("スイッチ"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Any value under 0.001 counts as the bottom, negative ones included.
        while (HT9ScrollPos < 0.001f)//一番下
        {

            // State reaches its highest value, 27, only here.
            if (State != 27)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;
                State = 27;
            }
            if (!Open)
            {
                if (!Loop)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("ベル"));
                    Loop = true;
                }
                break;
            }
            break;
        }

    }
}
