/*
 * Runs the sub-story tutorial as one coroutine chain started from Start. Init resets the overlay
 * images and windows, LoadTutorialResourceCo pulls five sprites from the local asset-bundle cache,
 * and then Phase1 to Phase4 play in order, each waiting on timers or taps. Phase3 waits on
 * phase3Flag, which only the Button1 handler sets; Button1 also taps the selected character's
 * button. When Phase4 ends, tutorial state 2 is written to both PlayerPrefs and PlayerData, and
 * the Home scene is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dialogue;
using torretroLib;
using SubStorySelectScene;
using multi;

public class Tutorial_SubStory : MonoBehaviour
{
    //MapSceneManager mapMana; (マップ画面のもの: この画面では使わない)

    public GameObject DialogueSet;
    /// <summary>
    /// Name of the cached bundle for the chibi character; its sprite is this name plus ".png".
    /// </summary>
    public string charaName = "yui_fukidashi_tutorial";

    public Image Curtain;
    public WindowAnimation win;
    public Image Evi;
    [Header("チビキャラ情報")]
    public Transform ChibiCharaTrans;
    /// <summary>
    /// Lines shown by the chibi. The tutorial reads indexes 0 to 3, so at least four are needed.
    /// </summary>
    public string[] serifs;
    Tutorial.ChibiCharaClass chibi;
    [Header("フェーズ3関係")]
    public GameObject phase3Win;
    public Image Finger_phase3;
    /// <summary>
    /// Set by Button1. Phase3 stays in its wait loop until this becomes true.
    /// </summary>
    bool phase3Flag;
    [Header("フェーズ4関係")]
    public Image Frame_phase4;
    public Transform phase4Win;
    public Transform RootOfStory;
    public Image TapToNext;

    /// <summary>
    /// ロードしておくやつ
    /// element1 : 指
    /// element2 : フレーム
    /// element3 : エヴィ
    /// </summary>
    Sprite[] BundleSprite = new Sprite[3];

    IEnumerator MapTutorialProcessCo()
    {
        yield return StartCoroutine(LoadTutorialResourceCo());
        // Sprites are assigned only after every load has finished. A failed load leaves its slot
        // null, so that image gets no sprite.
        Finger_phase3.sprite = BundleSprite[0];
        Frame_phase4.sprite = BundleSprite[1];
        Evi.sprite = BundleSprite[2];
        yield return StartCoroutine(Phase1());
        yield return StartCoroutine(Phase2());
        yield return StartCoroutine(Phase3());
        yield return StartCoroutine(Phase4());
        // The stored preference and the in-memory player data are both set to 2 before saving, so
        // the current session and later launches agree.
        PlayerPrefs.SetInt("istutorial", 2);
        SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.isTutorial = 2;
        PlayerPrefs.Save();
        SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadNextScene(SceneState.Home);
    }

    void Start()
    {
        Init();
        StartCoroutine(MapTutorialProcessCo());
    }

    void Init()
    {
        //mapMana = MapSceneManager.manager;
        chibi = new Tutorial.ChibiCharaClass(ChibiCharaTrans);
        // Init runs before loading, so the chibi shows serifs[0] while its sprite is still being
        // fetched.
        chibi.ChangeText(serifs[0]);
        Curtain.color = Color.black;
        // These images start fully transparent; later phases fade them in.
        Finger_phase3.color = new Color(1, 1, 1, 0);
        Frame_phase4.color = new Color(1, 1, 1, 0);
        Evi.color = new Color(1, 1, 1, 0);
        TapToNext.color = new Color(1, 1, 1, 0);
        phase3Win.SetActive(false);
        phase4Win.gameObject.SetActive(false);
        win.gameObject.SetActive(false);
    }

    WaitForSeconds oneWait = new WaitForSeconds(1);
    /// <summary>
    /// Despite its name this waits 0.2 seconds. Both waits are cached and reused across phases.
    /// </summary>
    WaitForSeconds halfWait = new WaitForSeconds(0.2f);
    List<string> slides = new List<string>();

    IEnumerator Phase1()
    {
        GameObject obj = Instantiate(DialogueSet);
        // Phase1 does not continue until the dialogue coroutine for "tutorial4" completes.
        yield return StartCoroutine(obj.GetComponent<mDialogueManager>().StartDialogue("tutorial4"));
        Curtain.DOFade(0.75f, 1f);
        yield return oneWait;
    }

    IEnumerator Phase2()
    {
        win.Init();
        win.WindowOpenAnimation();
        Evi.DOFade(1.0f, 1.5f);
        yield return oneWait;
        yield return halfWait;
        // GetMouseButton is true while the button is held, not only on the press frame. The
        // one-second wait after each loop keeps a single held tap from also passing the next loop,
        // unless it is held that long.
        while (true)
        {
            if (Input.GetMouseButton(0)) break;
            yield return null;
        }
        Evi.DOFade(0, 1);
        chibi.ChangeText(serifs[1]);
        yield return oneWait;
        while (true)
        {
            // Only the second tap in this phase plays the tap sound.
            if (Input.GetMouseButton(0)) { GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.tap); break; }
            yield return null;
        }
    }

    IEnumerator Phase3()
    {
        phase3Win.SetActive(true);
        win.GetComponent<CanvasGroup>().DOFade(0, 1);
        Curtain.DOFade(0, 1);
        float _posy = Finger_phase3.rectTransform.anchoredPosition.y;
        // Bobs the finger 3 units up and back with infinite loops. Nothing here kills the tween;
        // it is only faded out below.
        Finger_phase3.rectTransform.DOAnchorPosY(_posy + 3, 1).SetLoops(-1, LoopType.Yoyo);
        Finger_phase3.DOFade(1, 0.5f);
        // Polled once per frame.
        while (!phase3Flag)
        {
            yield return null;
        }
        Finger_phase3.DOFade(0, 0.5f);
    }

    IEnumerator Phase4()
    {
        yield return oneWait;
        phase3Win.SetActive(false);
        phase4Win.gameObject.SetActive(true);
        yield return oneWait;
        // Moves the story list under the phase 4 window and makes it the first child, so it is
        // drawn behind the window's other children.
        RootOfStory.SetParent(phase4Win, false);
        RootOfStory.SetAsFirstSibling();
        yield return halfWait;
        Frame_phase4.DOFade(1, 0.5f);
        Curtain.DOFade(0.75f, 1);
        yield return oneWait;
        yield return oneWait;
        chibi.ChangeText(serifs[2]);
        win.GetComponent<CanvasGroup>().DOFade(1, 1);
        yield return halfWait;

        yield return oneWait;
        while (true)
        {
            if (Input.GetMouseButton(0)) break;
            yield return null;
        }
        chibi.ChangeText(serifs[3]);
        // Pulses the tap prompt with no end set here.
        TapToNext.DOFade(1f, 1f).SetLoops(-1, LoopType.Yoyo);
        yield return oneWait;
        while (true)
        {
            if (Input.GetMouseButton(0)) { GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.tap); break; }
            yield return null;
        }
        yield return oneWait;
    }

    // ここから読み込みシリーズ
    IEnumerator LoadTutorialResourceCo()
    {
        //チュートリアル語りキャラ
        yield return StartCoroutine(setTutorialImg(charaName));
        yield return StartCoroutine(setTapToNext("tap_to_next_tutorial"));

        // その他画像
        // 指
        yield return StartCoroutine(GetSprite("finger_tutorial", 0));
        // フレーム
        yield return StartCoroutine(GetSprite("scenario_frame_tutorial", 1));
        // エヴィ大
        yield return StartCoroutine(GetSprite("evi_big_tutorial", 2));
    }

    IEnumerator GetSprite(string file, int num)
    {
        // Each bundle in the cache directory is named like its asset, and the sprite inside is
        // that name plus ".png".
        using (var www = new WWW("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + file))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;

            if (bundle != null)
            {
                BundleSprite[num] = (bundle.LoadAsset<Sprite>(string.Format("{0}.png", file)));
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("Tutorial: ");
                print("Fail to Load: ");
            }
        }
    }

    //キャラ画像を読み込む画像を読み込む
    IEnumerator setTutorialImg(string filename)
    {
        using (var www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + filename))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;

            if (bundle != null)
            {
                // Hands the sprite to the chibi helper. This relies on Init having created chibi,
                // which Start does before loading.
                chibi.ChibiCharaSprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", filename));
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("TutorialManager:");
                print("Fail to Load: " + filename);
            }
        }
    }

    // テキストを進めろ！という画像を読み込む
    IEnumerator setTapToNext(string filename)
    {
        using (var www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + filename))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;

            if (bundle != null)
            {
                TapToNext.sprite = (bundle.LoadAsset<Sprite>(string.Format("{0}.png", filename)));
                // SetNativeSize resizes the prompt to the sprite's own pixel size.
                TapToNext.SetNativeSize();
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("TutorialManager:");
                print("Fail to Load: " + filename);
            }
        }
    }

    // ボタン
    public void Button1()
    {
        phase3Flag = true;
        //初期だけエヴィ
        var characterList = CharacterObjListManager.Instance.mCharacterList;
        // Starts from the first character and keeps the last one whose Id matches
        // SubstoryDataSender.characterId. Element 0 is read before the search, so the list must
        // hold at least one entry.
        GameObject target = characterList[0];
        for (int i = 0; i < characterList.Count; i++)
        {
            if (characterList[i].GetComponent<Character>().Id == SubstoryDataSender.characterId)
            {
                target = characterList[i];
            }
        }
        // Triggers the same tap handling as touching that character's button directly.
        target.GetComponent<CharacterButton>().OnTap();
        GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.tap);
    }

}
