/*
 * Plays an end-credits sequence. It loads background sprites from cached asset bundles, fades the
 * panel in, and scrolls the credits text up over endrollTime seconds. Meanwhile it cross-fades
 * between two background Image slots every ten units of scaled time, then waits for a mouse press
 * before fading out. Holding the mouse button raises speed in Update, which speeds up both the
 * scroll and the image changes. The map scene's BGM is faded out at the start and back in at the
 * end through MapSceneManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using multi;

public class MapEndrollManager : MonoBehaviour {

    public float endrollTime = 60.0f;
    public AudioSource EndrollBGM;
    public Image[] BackImgs;
    public RectTransform EndrollText;

    private CanvasGroup canvas;

    [Header("エンドロールファイル名")]
    public string[] endroll_files;
    private Sprite[] imgs;
    private int imgsNum;
    private WaitForSeconds threeWait = new WaitForSeconds(2.5f);    //2.5秒のwaitを予め作っておく

    private float speed;
    private int phase;
    private int isShow;
    private float To;
    private float Height;
    private bool isFade;

    //=====エンドロール開始処理=====
    public void StartEndroll()
    {
        // EndrollCo runs Init again at its top, so starting the coroutine directly resets the same
        // state.
        Init();
        StartCoroutine(EndrollCo());
    }

    void Init()
    {
        canvas = GetComponent<CanvasGroup>();
        canvas.alpha = 0;
        speed = 1f;
        imgsNum = endroll_files.Length;
        imgs = new Sprite[endroll_files.Length];

        //初期化
        phase = 0;
        isFade = false;
        isShow = 0;
        // Both Image slots start transparent; isShow picks the current slot and OtherShow the
        // other one.
        BackImgs[isShow].color = new Color(1, 1, 1, 0);
        BackImgs[OtherShow].color = new Color(1, 1, 1, 0);

        gameObject.SetActive(true);
        EndrollText.anchoredPosition = Vector2.zero;
        // The text later starts Height below its anchor, its own height plus 200, and scrolls up
        // to To.
        this.Height = EndrollText.sizeDelta.y + 200f;
        this.To = 360;
    }

    public IEnumerator EndrollCo()
    {
        Init();

        MapSceneManager.manager.FadeBGM(0);
        //背景スプライトをバンドルから取る
        for (var i = 0; i < imgsNum; i++)
        {
            yield return StartCoroutine(setEndrollImg(endroll_files[i], i));
        }
        // The first sprite goes into the current slot only after every bundle load has been
        // awaited.
        BackImgs[isShow].sprite = imgs[phase];
        BackImgs[isShow].SetNativeSize();

        yield return StartCoroutine(EndrollExecute());
        gameObject.SetActive(false);
        MapSceneManager.manager.FadeBGM(1);
    }

    IEnumerator EndrollExecute()
    {
        canvas.DOFade(1, 2.0f);

        yield return threeWait;
        BackImgs[isShow].DOFade(1, 3f);

        EndrollBGM.Play();

        EndrollText.anchoredPosition = new Vector2(0, -Height);
        EndrollText.pivot = new Vector2(0.5f, 0f);

        float startPos = EndrollText.anchoredPosition.y;
        float time = 0;
        while (EndrollText.anchoredPosition.y < To)
        {
            // Lerp clamps t at 1, so the text reaches To and ends the loop once time reaches
            // endrollTime. With the default of 60, that takes 60 seconds at speed 1 and about 3 at
            // speed 20.
            float nextPos = Mathf.Lerp(startPos, To, time / endrollTime);
            EndrollText.anchoredPosition = new Vector2(0, nextPos);
            time += Time.deltaTime * speed;
            // Background changes stop once the last image has started fading out.
            if (phase < endroll_files.Length)
            {
                endrollImgCtrl(time);
            }
            yield return null;
        }

        yield return threeWait;

        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                break;
            }
            yield return null;
        }

        EndrollBGM.DOFade(0f, 1f);
        canvas.DOFade(0, 2.0f);
        yield return threeWait;
    }

    void endrollImgCtrl(float time)
    {
        // One image per ten units of scaled time: time 23.4 gives i = 2. isFade allows one
        // transition at a time and is cleared when the outgoing fade completes, so when time jumps
        // ahead, phase catches up one step per finished fade.
        var i = (int)(time * 0.1f);

        if (!isFade && i > phase)
        {
            isFade = true;
            phase++;
            if (phase == endroll_files.Length)
            {
                // After the last image there is nothing to swap in, so the current image only
                // fades out.
                BackImgs[isShow].DOFade(0, 3).OnComplete(fadeFinish);
            }
            else
            {
                BackImgs[OtherShow].sprite = imgs[phase];
                BackImgs[OtherShow].SetNativeSize();
                BackImgs[isShow].DOFade(0, 1.5f).OnComplete(fadeFinish);
                BackImgs[OtherShow].DOFade(1, 2.5F);
                // Swaps slots so the image fading in becomes the current one.
                isShow = isShow == 0 ? 1 : 0;
            }
        }
    }
    void fadeFinish()
    {
        isFade = false;
    }

    //=====内部関数=====
    private int OtherShow
    {
        get { return isShow == 0 ? 1 : 0; }
    }

    //エンドロール用画像をAssetBundleから持ってくる
    IEnumerator setEndrollImg(string filename, int idx)
    {
        string cache = SceneDataManager.Instance.GameData.CachePath;
        using (WWW www = new WWW("file://" + cache + filename))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;
            if (bundle != null)
            {
                imgs[idx] = bundle.LoadAsset<Sprite>(string.Format("{0}.png", filename));
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("MapEndrollManager:");
                print("Fail to Load: " + filename);
            }
        }
    }

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (speed < 20)
            {
                // Holding the button accelerates speed by 8 per second until it passes 20;
                // releasing it decelerates by 15 per second down to exactly 1.
                speed += Time.deltaTime * 8f;
            }
        }
        else
        {
            if (speed > 1)
            {
                speed -= Time.deltaTime * 15f;
                if (speed < 1) speed = 1;
            }

        }
    }
}
