/*
 * Plays three tutorial sequences in the puzzle scene: puzzle start, result and the story tutorial.
 * Each public coroutine calls TutorialInit, runs its phases in order, then fades the CanvasGroup
 * out and deactivates the object. Phases alternate between slide tutorials run by TutorialManager
 * and a speech window beside a chibi character, which waits for a tap. The chibi sprites come from
 * asset bundles in the game's cache folder. Callers must start these methods as coroutines, and
 * the serif and chibi-name arrays must be long enough for the indexes the phases use.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using multi;

public class PuzzleTutorial : MonoBehaviour
{
    public TutorialManager TutorialSet;
    public WindowAnimation win;
    public Image Curtain;

    [Header("チビキャラ情報")]
    public Transform ChibiCharaTrans;

    [Header("パズルスタート関係")]
    public string start_phase1SlideFile = "npuzzle01_tutorial";
    public string[] start_chibiNames;
    public string[] puzzleStart_serifs;
    public string[] result_serifs;
    [Header("リザルト関係")]
    public string result_chibiNames = "aoyama_fukidashi_tutorial";
    public string result_phase3SlideFile = "result01_tutorial";
    private Tutorial.ChibiCharaClass chibi;

    /// <summary>
    /// Cached wait objects reused by every phase; halfWait is 0.3 seconds.
    /// </summary>
    WaitForSeconds oneWait = new WaitForSeconds(1.0f);
    WaitForSeconds halfWait = new WaitForSeconds(0.3f);

    #region コルーチン

    // 初期化
    void TutorialInit()
    {
        // chibi is created here, so every phase that uses it depends on TutorialInit having run
        // first.
        chibi = new Tutorial.ChibiCharaClass(ChibiCharaTrans);
        win.gameObject.SetActive(false);
        Curtain.color = new Color(0, 0, 0, 0.75f);
        // Fades the tutorial canvas in over 0.5 seconds; each sequence ends with the matching fade
        // to 0 and a call to finish.
        this.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
    }

    void finish()
    {
        this.gameObject.SetActive(false);
    }

    // パズルスタートチュートリアル
    public IEnumerator PuzzleStartTutorialCo()
    {
        TutorialInit();
        yield return StartCoroutine(StartPhase1());
        yield return StartCoroutine(StartPhase2());
        this.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(finish);
    }

    // リザルトチュートリアル
    public IEnumerator ResultTutorialCo()
    {
        TutorialInit();
        yield return StartCoroutine(LoadTutorialResourceCo(result_chibiNames));
        chibi.ChangeText(result_serifs[0]);
        win.Init();
        win.WindowOpenAnimation();
        // The one-second wait keeps taps during the open animation from being read; GetMouseButton
        // is true while the button is held, so a press still held after the wait ends the loop at
        // once.
        yield return oneWait;

        // Polls once per frame until the left button or a touch is down.
        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                this.GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.tap);
                break;
            }
            yield return null;
        }

        yield return halfWait;
        this.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(finish);
    }

    // 絆Storyチュートリアル
    public IEnumerator KizunaTutorialCo()
    {
        TutorialInit();
        yield return StartCoroutine(KizunaPhase1());
        yield return StartCoroutine(KizunaPhase2());
        this.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(finish);
    }

    /************<<各フェイズ関数>>************/
    #region パズルスタート関係

    IEnumerator StartPhase1()
    {
        List<string> slides = new List<string>();

        slides.Add(start_phase1SlideFile);
        yield return StartCoroutine(TutorialSet.StartGimmickTutorial(slides));
    }

    // フェイズ2
    IEnumerator StartPhase2()
    {
        // Uses start_chibiNames[0] and [1] and puzzleStart_serifs[0] and [1], so each array needs
        // at least two entries.
        yield return StartCoroutine(LoadTutorialResourceCo(start_chibiNames[0]));
        chibi.ChangeText(puzzleStart_serifs[0]);
        win.Init();
        win.WindowOpenAnimation();
        yield return oneWait;
        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                break;
            }
            yield return null;
        }

        // The window fades out and, while it is hidden, the text and chibi sprite are swapped
        // before it fades back in.
        win.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
        yield return halfWait;
        chibi.ChangeText(puzzleStart_serifs[1]);
        yield return StartCoroutine(LoadTutorialResourceCo(start_chibiNames[1]));
        win.GetComponent<CanvasGroup>().DOFade(1, 0.2f);
        yield return oneWait;

        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                this.GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.tap);
                break;
            }
            yield return null;
        }

        yield return halfWait;
    }
    #endregion
    #region 絆Story関係
    IEnumerator KizunaPhase1()
    {
        yield return StartCoroutine(LoadTutorialResourceCo(result_chibiNames));
        // The story tutorial uses result_serifs[1] and [2], while the result tutorial uses [0].
        chibi.ChangeText(result_serifs[1]);
        win.Init();
        win.WindowOpenAnimation();
        yield return oneWait;

        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                this.GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.close);
                break;
            }
            yield return null;
        }
    }

    // フェイズ2
    IEnumerator KizunaPhase2()
    {
        // The speech window and the curtain fade out so the slide tutorial shows without the
        // dimming behind it.
        win.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
        Curtain.DOFade(0, 1);
        List<string> slides = new List<string>();
        slides.Add(result_phase3SlideFile);
        yield return StartCoroutine(TutorialSet.StartGimmickTutorial(slides));
    }

    // フェイズ3
    IEnumerator KizunaPhase3()
    {
        Curtain.DOFade(0.75f, 1);
        chibi.ChangeText(result_serifs[2]);
        win.Init();
        win.WindowOpenAnimation();
        yield return oneWait;

        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                this.GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.close);
                break;
            }
            yield return null;
        }
        yield return halfWait;
    }

    #endregion
    #endregion

    #region リソース読込関係

    /// <summary>
    /// Loads the named chibi sprite and waits for it to finish.
    /// </summary>
    IEnumerator LoadTutorialResourceCo(string file)
    {
        yield return StartCoroutine(setTutorialImg(file));
    }

    // WWWでの読み込み
    IEnumerator setTutorialImg(string filename)
    {
        // Reads an asset bundle named after the file from the cache path and takes the sprite
        // stored as filename plus ".png". Unload(false) frees the bundle but keeps the loaded
        // sprite. If the bundle fails to load, the chibi keeps its previous sprite.
        using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + filename))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;
            if (bundle != null)
            {
                chibi.ChibiCharaSprite = bundle.LoadAsset<Sprite>(filename + ".png");
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("PuzzleTutorial:");
                print("Fail to Load: " + filename);
            }
        }
    }
    #endregion
}
