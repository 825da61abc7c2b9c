/*
 * Keeps a shared subtitle label in step with this object's vertical ScrollRect, using seven scroll
 * bands. Each frame, Update works out which band the scroll position is in. When the band changes,
 * it starts FadeInAndOut, which fades the label out, writes that band's heading and fades it back
 * in. State holds the last band, Loop records that its fade has started, and Open blocks every
 * fade until the view has been in the second band. Start must run first to set the references, the
 * top position and the opening text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelpText_5 : MonoBehaviour
{
    /// <summary>
    /// Found by name in Start. GameObject.Find returns only active objects, so Text_SubTitle must
    /// be active then, or the GetComponent call after it throws.
    /// </summary>
    GameObject SubTitle;
    Text SubTitleText;
    Color TextColor;
    /// <summary>
    /// Alpha shared by every fade. Because it is a field, a fade started after StopAllCoroutines
    /// carries on from whatever alpha the stopped one left.
    /// </summary>
    float ColorA;
    public float ColorWidth;
    ScrollRect HT5Scroll;
    float HT5ScrollPos;
    bool Loop;
    public bool Open;
    /// <summary>
    /// Band seen on the last frame, from 0 at the top to 6 at the bottom. Its default of 0 matches
    /// the top position set in Start.
    /// </summary>
    int State;

    void Start()
    {
        SubTitle = GameObject.Find("Text_SubTitle");
        SubTitleText = SubTitle.GetComponent<Text>();
        HT5Scroll = this.gameObject.GetComponent<ScrollRect>();

        HT5Scroll.verticalNormalizedPosition = 1.0f;
        SubTitleText.text = "カードを手に入れよう！";
        ColorA = 1.0f;
        if (ColorWidth == 0)
        {
            ColorWidth = 0.05f;
        }
        Loop = false;
        Open = true;
    }

    /// <summary>
    /// Lowers alpha by ColorWidth about every 0.01 s, never faster than once per frame, until it is
    /// at or below zero. It then writes the heading and raises alpha until it reaches 1 or more.
    /// With 0.05 that is about 20 steps each way. The label's colour is forced to white, and only
    /// alpha changes.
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
        // Each while below breaks on its first pass, so it acts as an if. Their ranges don't
        // overlap, so at most one runs per frame.
        HT5ScrollPos = HT5Scroll.verticalNormalizedPosition;
        while (HT5ScrollPos >= 0.904f)//一番上
        {
            if (State != 0)//N周目同じ処理を行わないためStateを使う
            {
                Loop = false;//もしStopCoroutineが効かなかった時に他のテキスト処理が終わるまで次の処理を行わない
                State = 0;//この値が違ったとき↑の処理を通る
            }
            // On the frames after Start, Open is still true, so the top band keeps the text Start
            // wrote and starts no fade.
            if (!Open)//Openで変数を変えているので、Openがfalseの時は処理しない
            {
                if (!Loop)
                {
                    // Stopping first keeps one fade on the label at a time. For example, a fade
                    // cut off at alpha 0.4 while fading out leaves the new fade about 8 more steps
                    // down before its heading appears.
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndOut("カードを手に入れよう！"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        while (HT5ScrollPos >= 0.767f && HT5ScrollPos < 0.904f)//↓からここまで
        {
            // Open is cleared only in this band, so every later fade waits until at least one
            // frame has fallen here.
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
                    StartCoroutine(FadeInAndOut("カードの使い道"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        while (HT5ScrollPos >= 0.553f && HT5ScrollPos < 0.767f)//↓からここまで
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
                    StartCoroutine(FadeInAndOut("キズナ"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        while (HT5ScrollPos >= 0.359f && HT5ScrollPos < 0.553f)//↓からここまで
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
                    StartCoroutine(FadeInAndOut("所属"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        while (HT5ScrollPos >= 0.069f && HT5ScrollPos < 0.359f)//↓からここまで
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
                    StartCoroutine(FadeInAndOut("スキル"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        while (HT5ScrollPos >= 0.001f && HT5ScrollPos < 0.069f)//↓からここまで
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
                    StartCoroutine(FadeInAndOut("レアリティ"));
                    Loop = true;
                }
                break;
            }
            break;
        }
        // Any value under 0.001, negative ones included, counts as the bottom.
        while (HT5ScrollPos < 0.001f)//一番下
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
                    StartCoroutine(FadeInAndOut("カードが重複した場合"));
                    Loop = true;
                }
                break;
            }
            break;
        }
    }
}
