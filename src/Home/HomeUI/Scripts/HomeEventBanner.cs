/*
 * Runs a looping carousel of event banners using three image objects that are recycled as left,
 * center and right slots, plus one PochiImg copy per banner whose sprite marks the current banner.
 * Init reads the event list, starts one asset-bundle load per banner and lays out the slots.
 * Update advances on a timer, while OnSwipe, OnDrug and OnFinish handle press, drag and release. A
 * release either slides to the next or previous banner, snaps back, or, for a near-zero drag,
 * opens the banner's map, gacha or story target. Slide tweens end in moveFinish, which re-enables
 * input and auto-advance and refreshes the three sprites.
 */
using System.Collections;
using System.Collections.Generic;
using multi;
using DG.Tweening;
using torretroLib;
using UnityEngine;
using UnityEngine.UI;

public class HomeEventBanner : MonoBehaviour
{
    [Header("Banner Obj")]
    public Image[] BannerImg = new Image[3];

    public int AllBannerNum;
    public float objWidth;

    [Header("その他")]
    private RectTransform[] BannerObj = new RectTransform[3];
    private int[] eventIDs;
    private int[] eventTypes;
    private Vector2 centerPos = new Vector2(0, 0);
    private Vector2 rightPos;
    private Vector2 leftPos;
    private Color pressedColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    private Color normalColor = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// Cleared by every press and set again only in moveFinish, so a press pauses auto-advance
    /// until a slide, snap-back or tap completes.
    /// </summary>
    private bool isAutoSwipe = true;
    public int swipeTimeInterval = 30;
    /// <summary>
    /// False from a committed release until moveFinish runs, so drags and releases during the tween
    /// are ignored.
    /// </summary>
    private bool canSwipe = true;
    /// <summary>
    /// Stays false when Init finds no events, and Update and the touch handlers then return early.
    /// </summary>
    private bool isEnabled;

    public Sprite debugImg;
    public StoryDownloadWin storyWin;

    public Transform PochiParent;
    public GameObject PochiImg;

    [Header("画像関連")]
    public Sprite[] PochiSprites;
    public Sprite[] BannerSprites;
    public AudioClip tap;
    public AudioClip slide;

    [Header("遷移先")]
    public GameObject gachaWindow;

    private Image[] PochiObj;
    private int DisplayObjNum = 0;
    private int DisplayImgNum = 0;
    private AudioPlayer[] sounds;

    private float time = 0;
    /// <summary>
    /// -50000 marks that no press is in progress. OnDrug ignores movement while it holds this
    /// value, and OnFinish restores it.
    /// </summary>
    private float tapPoint = -50000;
    /// <summary>
    /// Horizontal distance dragged since the press, in world units from Camera.main. Its sign picks
    /// the slide direction.
    /// </summary>
    private float differ = 0;

    private void Awake()
    {
        // Expects at least two AudioPlayer components on this object: the first plays the tap
        // clip, the second the slide clip.
        sounds = GetComponents<AudioPlayer>();
        sounds[0].clip = tap;
        sounds[1].clip = slide;
    }

    public void Init(SimpleJSON.JSONNode events)
    {
        AllBannerNum = events.Count;

        if (AllBannerNum == 0)
        {
            Debug.Log("HomeEventBanner: event is none");
            isEnabled = false;
            return;
        }
        leftPos = new Vector2(-objWidth, 0);
        rightPos = new Vector2(objWidth, 0);

        BannerSprites = new Sprite[AllBannerNum];
        eventTypes = new int[AllBannerNum];
        eventIDs = new int[AllBannerNum];

        for (int i = 0; i < AllBannerNum; i++)
        {
            int id = events[i]["transitionId"].AsInt;
            int type = events[i]["type"].AsInt;
            SimpleJSON.JSONNode name = events[i]["fileName"];
            eventIDs[i] = id;
            eventTypes[i] = type;

            // Each banner loads in its own coroutine, so sprites arrive later and in any order.
            // BannerSprites entries stay null until their load finishes.
            StartCoroutine(setEventBanner(name, i));

            if (type == 1) //mapの場合
            {
                // With several map events, the last one in the list is the one stored.
                SceneDataManager.Instance.StageData.EventMapID = id;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            BannerObj[i] = BannerImg[i].rectTransform;
        }

        PochiObj = new Image[AllBannerNum];
        for (int i = 0; i < AllBannerNum; i++)
        {
            GameObject obj = Instantiate(PochiImg);
            obj.transform.SetParent(PochiParent, false);
            PochiObj[i] = obj.GetComponent<Image>();
            // DisplayImgNum is 0 here, so the first marker gets PochiSprites[1] and the rest
            // PochiSprites[0].
            if (i == DisplayImgNum)
            {
                PochiObj[i].sprite = PochiSprites[1];
            }
            else
            {
                PochiObj[i].sprite = PochiSprites[0];
            }

            PochiObj[i].gameObject.SetActive(true);
        }

        charaFirstInit();

        isEnabled = true;
    }

    private void charaFirstInit()
    {
        // With DisplayObjNum 0, slot 0 goes to the center, slot 1 to the right and slot 2 to the
        // left, one objWidth apart.
        BannerObj[DisplayObjNum].anchoredPosition = centerPos;
        BannerObj[getRightObj(DisplayObjNum)].anchoredPosition = rightPos;
        BannerObj[getLeftObj(DisplayObjNum)].anchoredPosition = leftPos;
        setSprite(DisplayObjNum, DisplayImgNum);
    }

    private void Update()
    {
        if (!isEnabled) return;
        if (isAutoSwipe)
        {

            time += Time.deltaTime;
            // Because time is truncated to int, the default 30 makes the advance happen once time
            // reaches 31 seconds.
            if ((int)time > swipeTimeInterval) {
                time = 0;
                // The marker update can wrap the slide because leftSwipeChanger changes
                // DisplayImgNum at once, before the tween ends.
                PochiObj[DisplayImgNum].sprite = PochiSprites[0];
                leftSwipeChanger();
                PochiObj[DisplayImgNum].sprite = PochiSprites[1];
            }
        }
    }

    //マウス，タッチ用
    public void OnSwipe()
    {
        isAutoSwipe = false;

        if (!isEnabled) return;

        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        tapPoint = worldPos.x;
        BannerObj[DisplayObjNum].GetComponent<Image>().DOColor(pressedColor, 0.3f);
    }

    public void OnFinish()
    {
        if (!isEnabled) return;

        if (!canSwipe) return;
        canSwipe = false;

        BannerObj[DisplayObjNum].GetComponent<Image>().DOColor(normalColor, 0.3f);

        // Release thresholds on the drag distance: above 50 commits a slide, below 5 counts as a
        // tap and opens the banner, and anything in between animates the three slots back to their
        // places.
        if (Mathf.Abs(differ) > 50)
        {
            sounds[1].AudioPlay();
            PochiObj[DisplayImgNum].sprite = PochiSprites[0];

            // A drag to the right (positive) brings in the previous banner from the left. A drag
            // to the left brings in the next one, as auto-advance does.
            if (differ > 0)
            {
                rightSwipeChanger();
            }
            else if(differ < 0)
            {
                leftSwipeChanger();
            }

            PochiObj[DisplayImgNum].sprite = PochiSprites[1];

        }
        else if (Mathf.Abs(differ) < 5)
        {
            transitionToID(DisplayImgNum);
        }
        else
        {
            BannerObj[DisplayObjNum].DOAnchorPos(centerPos, 0.5f).OnComplete(moveFinish);
            BannerObj[getLeftObj(DisplayObjNum)].DOAnchorPos(leftPos, 0.5f);
            BannerObj[getRightObj(DisplayObjNum)].DOAnchorPos(rightPos, 0.5f);
        }

        differ = 0;
        tapPoint = -50000;
    }

    public void OnDrug()
    {
        if (!isEnabled) return;

        if (!canSwipe) return;

        if (tapPoint == -50000) return;

        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        float point = worldPos.x;
        float fx = point - tapPoint;

        differ = fx;

        // A drag past 100 units releases automatically. canSwipe is still true at that point, so
        // OnFinish takes the slide branch.
        if (Mathf.Abs(fx) > 100)
        {
            OnFinish();
            return;
        }
        else
        {
            // The center slot follows the pointer, and the neighbours are placed from its
            // resulting anchored x so the three stay objWidth apart.
            BannerObj[DisplayObjNum].transform.localPosition = new Vector3(fx + centerPos.x, 0f, 0f);
            float x = BannerObj[DisplayObjNum].anchoredPosition.x;

            BannerObj[getLeftObj(DisplayObjNum)].anchoredPosition = new Vector2(x - objWidth, 0f);
            BannerObj[getRightObj(DisplayObjNum)].anchoredPosition = new Vector2(x + objWidth, 0f);
        }
    }

    /// <summary>
    /// Slides the current slot right and the left slot to the center, and moves the right slot
    /// straight to the far left. Both indices then step left, e.g. DisplayObjNum 0 becomes 2 and
    /// banner 0 of 4 becomes banner 3.
    /// </summary>
    private void rightSwipeChanger()
    {
        if (!isEnabled) return;
        BannerObj[DisplayObjNum].DOAnchorPos(rightPos, 0.5f);
        BannerObj[getLeftObj(DisplayObjNum)].DOAnchorPos(centerPos, 0.5f).OnComplete(moveFinish);
        BannerObj[getRightObj(DisplayObjNum)].anchoredPosition = leftPos;
        DisplayObjNum = getLeftObj(DisplayObjNum);
        DisplayImgNum = getLeftBannerNum(DisplayImgNum);
    }

    /// <summary>
    /// Mirror of rightSwipeChanger: slot 0 becomes 1, and banner 3 of 4 wraps to banner 0. The old
    /// left slot jumps to the right side, ready for the following banner.
    /// </summary>
    private void leftSwipeChanger()
    {
        if (!isEnabled) return;
        BannerObj[DisplayObjNum].DOAnchorPos(leftPos, 0.5f);
        BannerObj[getRightObj(DisplayObjNum)].DOAnchorPos(centerPos, 0.5f).OnComplete(moveFinish);
        BannerObj[getLeftObj(DisplayObjNum)].anchoredPosition = rightPos;
        DisplayObjNum = getRightObj(DisplayObjNum);
        DisplayImgNum = getRightBannerNum(DisplayImgNum);
    }

    /// <summary>
    /// Runs when the center tween of a slide or snap-back ends, and directly after a tap. It
    /// restores auto-advance and swiping and restarts the timer.
    /// </summary>
    private void moveFinish()
    {
        isAutoSwipe = true;

        time = 0;
        canSwipe = true;

        setSprite(DisplayObjNum, DisplayImgNum);
    }

    /// <summary>
    /// Gives slot objNum banner id and its ring neighbours the next and previous banners. With a
    /// single banner, all three show banner 0.
    /// </summary>
    private void setSprite(int objNum, int id)
    {
        BannerImg[objNum].sprite = BannerSprites[id];

        BannerImg[getRightObj(objNum)].sprite = BannerSprites[getRightBannerNum(id)];
        BannerImg[getLeftObj(objNum)].sprite = BannerSprites[getLeftBannerNum(id)];
    }


    /// <summary>
    /// Ring step over the three slots: 0→1, 1→2, 2→0. getLeftObj steps the other way.
    /// </summary>
    private int getRightObj(int num)
    {
        if (num + 1 >= 3)
        {
            return 0;
        }
        return num + 1;
    }

    private int getLeftObj(int num)
    {
        if (num - 1 < 0)
        {
            return 2;
        }
        return num - 1;
    }

    /// <summary>
    /// Wraps over the banner list, e.g. with 4 banners 3→0. getLeftBannerNum maps 0→3.
    /// </summary>
    private int getRightBannerNum(int num)
    {
        if (num + 1 >= AllBannerNum)
        {
            return 0;
        }
        return num + 1;
    }

    private int getLeftBannerNum(int num)
    {
        if (num - 1 < 0)
        {
            return AllBannerNum - 1;
        } 
        return num - 1;
    }

    private void transitionToID(int displayImg)
    {
        sounds[0].AudioPlay();

        int type = eventTypes[displayImg];
        int id = eventIDs[displayImg];
        // Types 1, 2 and 3 open a map, gacha or story. Any other type only plays the tap sound and
        // finishes the move.
        switch (type)
        {
            case 1:
                GoMap(id);
                break;
            case 2:
                GoGacha(id);
                break;
            case 3:
                GoStory(id);
                break;
        }
        moveFinish();
    }

    public void GoMap(int id)
    {
        Debug.Log("Mapへ: " + id);
        SceneDataManager.Instance.StageData.MapId = id; 
        SceneLoadManager.Instance.LoadNextScene(SceneState.Map);
    }
    public void GoGacha(int id)
    {
        Debug.Log("Gachaへ: " + id);
        gachaWindow.GetComponent<GachaSelectWindow>().SetWindow_Active(id);
    }
    public void GoStory(int id)
    {
        Debug.Log("Storyへ: " + id);

        // The story target is passed through static SubstoryDataSender fields and a PlayerPrefs
        // entry before the story window is opened.
        SubstoryDataSender.characterIsSpecified = true;
        SubstoryDataSender.characterId = id;
        SubstoryDataSender.scenarioType = SubstoryDataSender.ScenarioType.Normal;

        PlayerPrefs.SetInt("substoryCharacterID", id);
        storyWin.StoryButtonClicked();
    }

    IEnumerator setEventBanner(string filename, int idx)
    {
        using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + filename))
        {
            yield return www;

            AssetBundle bundle = www.assetBundle;

            if (bundle != null)
            {
                BannerSprites[idx] = bundle.LoadAsset<Sprite>(string.Format("{0}.png", filename));
                // After each load, the sprites are reassigned as if slot 0 showed banner 0.
                setSprite(0, 0);
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("HomeEventBanner: ");
                print("Fail to Load: " + filename);
            }
        }
    }
}
