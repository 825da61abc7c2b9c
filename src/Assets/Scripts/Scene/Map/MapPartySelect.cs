/*
 * Shows three party panels as a sideways carousel on the stage window, letting the player drag
 * between them or long-press to open party editing. LoadMapPartyData starts setSprite, which fills
 * cardIcons from per-card asset bundles and then calls SetPartyInfo; its Init paints the icons,
 * places the panels and enables swiping. Drag input flows through SwipeStart, OnDrug and
 * SwipeFinish, which share tapPoint, differ, tapStart and canSwipe; canSwipe stays false while a
 * tween runs until moveFinished reopens it. Each change of party is written to SceneDataManager
 * and PlayerPrefs, and CheckGimmickAvailable marks members whose sub-skill gimmick the chosen
 * stage lacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using DataManager;
using multi;

public class MapPartySelect : MonoBehaviour
{
    // ============================================================
    //          Values
    // ============================================================
    public SkillWarningWin warningWin;

    /// <summary>
    /// Indexed by party number; the selected panel sits at centerPos and its wrap-around neighbours
    /// at leftPos and rightPos, 500 units to each side.
    /// </summary>
    public RectTransform[] PartyObj = new RectTransform[3];
    private int _partynum = 3;
    /// <summary>
    /// A drag longer than this many units switches party on release; a shorter one snaps back.
    /// </summary>
    private float ChangeThreshold = 50f;

    public Sprite[] TeamNumImg;
    public GameObject teamnumObj;

    [System.NonSerialized]
    public int SelectedParty;

    private Vector2 centerPos = new Vector2(0.0f, 0.0f);
    private Vector2 rightPos = new Vector2(500.0f, 0.0f);
    private Vector2 leftPos = new Vector2(-500.0f, 0.0f);

    public PartySelectScene.SkillExplanationWindow skillcheck;

    private bool canSwipe = false;

    private bool judgeStart = false;
    private Vector2 pretapPoint;

    private bool tapStart;
    private float differ;
    private float tapTime;
    /// <summary>
    /// Twelve slots, four members for each of three parties, filled in party order by setSprite and
    /// read in the same order by Init.
    /// </summary>
    private Sprite[] cardIcons = new Sprite[12];
    // ============================================================
    //          Initialized
    // ============================================================
    
    private void Init()
    {
        // num runs across all panels' children in turn, so child k of panel i takes slot i*4+k
        // when every panel has four children.
        int num = 0;

        for (int i = 0; i < 3; i++) {
            foreach (Transform child in PartyObj[i].transform) {

                Sprite sp = cardIcons[num];

                if (sp == null) {
                    // A slot left empty by a failed bundle load falls back to the generic leader
                    // icon.
                    sp = Resources.Load<Sprite>("Sprite/cardIcon/leader");
                }

                // The leader child holds its image on a nested child also named Leader rather than
                // on itself.
                if (child.name == "Leader") {
                    child.FindChild("Leader").GetComponent<Image>().sprite = sp;
                } else {
                    child.GetComponent<Image>().sprite = sp;
                }
                ++num;
            }
        }
        SelectedParty = SceneDataManager.Instance.PartyData.SelectedParty;
        PartyObj[SelectedParty].anchoredPosition = Vector2.zero;
        PartyObj[get_leftPartyNum(SelectedParty)].anchoredPosition = leftPos;
        PartyObj[get_rightPartyNum(SelectedParty)].anchoredPosition = rightPos;
        setTeamNumImg();
        // On the first call canSwipe is still false, so SwipeFinish returns at once; on a later
        // call with no pending drag it tweens the panels back to these same positions.
        SwipeFinish();
        canSwipe = true;
    }
    /// <summary>
    /// -50000 marks that no press has been recorded; OnDrug tests for it and SwipeFinish restores
    /// it.
    /// </summary>
    private float tapPoint = -50000f;

    void Update()
    {
        // tapStart runs from SwipeStart until OnDrug sees more than 2 units of movement or
        // moveFinished clears it; held past 0.5 seconds it counts as a long press and leaves for
        // the party edit scene, clearing the map objects.
        if (tapStart) {
            tapTime += Time.deltaTime;
            if (tapTime > 0.5f) {
                SceneLoadManager.Instance.LoadNextScene(SceneState.PartySelect);
                tapStart = false;
                tapTime = 0;
                GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.descide);
                MapCreator.mapCreator.ClearMapObj();
            }
        }
    }

    public void SwipeStart()
    {
        tapStart = true;
        Vector3 globalMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Only the pointer's world x matters; OnDrug measures the drag from this point.
        this.tapPoint = globalMousePos.x;
    }

    public void SwipeFinish()
    {
        // Ignored while a tween runs; the lock set below is released by moveFinished when the
        // centre tween completes.
        if (!canSwipe) {
            return;
        }
        canSwipe = false;

        // Example: a press at x 10 released at x 70 gives differ 60, beyond 50 and positive, so
        // the left neighbour slides in; released at x 40 the panels snap back.
        if (Mathf.Abs(differ) > ChangeThreshold) {
            if (differ > 0) {
                rightSwipeChanger();
            } else {
                leftSwipeChanger();
            }

            GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.slide);

        } else {
            PartyObj[get_leftPartyNum(SelectedParty)].DOAnchorPos(leftPos, 0.5f);
            PartyObj[get_rightPartyNum(SelectedParty)].DOAnchorPos(rightPos, 0.5f);
            PartyObj[SelectedParty].DOAnchorPos(centerPos, 0.5f)
                .OnComplete(moveFinished);
        }
        // Resetting both values makes the next drag start fresh instead of reusing the old offset.
        tapPoint = -50000;
        differ = 0;
    }

    public void OnDrug()
    {
        if (!canSwipe) {
            return;
        }

        // With no recorded press the drag is measured from x 0.
        if (tapPoint == -50000f) {
            tapPoint = 0;
        }
        Vector3 globalMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        float movePoint = globalMousePos.x;
        float move = movePoint - tapPoint;

        differ = move;

        // A drag beyond 100 units completes the swipe without waiting for release; since differ
        // already exceeds the threshold, the party changes.
        if (Mathf.Abs(move) > 100) {
            SwipeFinish();
            return;
        }

        // The selected panel follows the pointer and the neighbours are kept 500 units to either
        // side of it.
        PartyObj[SelectedParty].transform.localPosition = new Vector3(move, 0, 0);
        float current = PartyObj[SelectedParty].anchoredPosition.x;

        PartyObj[get_leftPartyNum(SelectedParty)].anchoredPosition = new Vector2((current - 500.0f), 0);
        PartyObj[get_rightPartyNum(SelectedParty)].anchoredPosition = new Vector2((current + 500.0f), 0);

        // Movement over 2 units turns the press into a drag, cancelling the long-press timer in
        // Update.
        if (Mathf.Abs(move) > 2) {
            tapStart = false;
            tapTime = 0;
        }
    }

    // ============================================================
    //          SercetMethod
    // ============================================================

    public void SetPartyInfo()
    {
        Init();
    }

    /// <summary>
    /// For each member, looks up its card's sub-skill: gimmick ID "0" is usable on any stage,
    /// otherwise the ID must appear in the stage's gimmick list. Unusable members show their frame
    /// overlay and their icon is added to that party's warning list, which is cleared first. Child
    /// order in each panel must match member order in partyinfo.
    /// </summary>
    public void CheckGimmickAvailable(PartyInfo[] partyinfo, CardDataManager cardmngr, StageInfo info)
    {
        warningWin.cardLists.InitList();

        string[] gimmicklist = info.StageGimmick;

        for (int i = 0; i < 3; i++) {
            int num = 0;
            foreach (Transform child in PartyObj[i].transform) {
                Sprite cardSprite;
                Transform UnselectedWin;
                if (child.name == "Leader") {
                    cardSprite = child.FindChild("Leader").GetComponent<Image>().sprite;
                    UnselectedWin = child.FindChild("Leader/frame");
                } else {
                    cardSprite = child.GetComponent<Image>().sprite;
                    UnselectedWin = child.FindChild("frame");
                }

                SubSkill skill = cardmngr.GetCard(partyinfo[i].member[num].uuid).SubSkill;
                bool gimmickAvailable = false;

                if (skill.gimmickID.Equals("0")) {
                    gimmickAvailable = true;
                } else {
                    for (int j = 0; j < gimmicklist.Length; j++) {
                        if (gimmicklist[j].Equals(skill.gimmickID)) {
                            gimmickAvailable = true;
                            break;
                        }
                    }
                }

                if (gimmickAvailable) {
                    UnselectedWin.gameObject.SetActive(false);
                } else {
                    warningWin.cardLists.AddWarningCardSprite(i, cardSprite);
                    UnselectedWin.gameObject.SetActive(true);
                }

                num++;
            }
        }
    }
    /// <summary>
    /// Tween completion callback: reopens swiping and clears any pending long press.
    /// </summary>
    private void moveFinished()
    {
        canSwipe = true;
        tapTime = 0;
        tapStart = false;
    }

    /// <summary>
    /// Dragging left brings the right neighbour to the centre, and the left neighbour jumps to
    /// rightPos to become the new right neighbour. With SelectedParty 0, panel 2 jumps to +500,
    /// panel 1 slides to centre, panel 0 slides to -500, and SelectedParty becomes 1.
    /// </summary>
    private void leftSwipeChanger()
    {
        PartyObj[get_leftPartyNum(SelectedParty)].anchoredPosition = rightPos;
        PartyObj[get_rightPartyNum(SelectedParty)].DOAnchorPos(centerPos, 0.5f)
            .OnComplete(moveFinished);
        PartyObj[SelectedParty].DOAnchorPos(leftPos, 0.5f);
        SelectedParty = get_rightPartyNum(SelectedParty);
        setTeamNumImg();
        // Kept both in the shared scene data and in PlayerPrefs under "selectedparty".
        SceneDataManager.Instance.PartyData.SelectedParty = SelectedParty;
        PlayerPrefs.SetInt("selectedparty", SelectedParty); PlayerPrefs.Save();
    }

    /// <summary>
    /// Mirror of leftSwipeChanger: the left neighbour comes to the centre and the old right
    /// neighbour jumps to leftPos.
    /// </summary>
    private void rightSwipeChanger()
    {
        PartyObj[get_rightPartyNum(SelectedParty)].anchoredPosition = leftPos;
        PartyObj[get_leftPartyNum(SelectedParty)].DOAnchorPos(centerPos, 0.5f)
            .OnComplete(moveFinished);
        PartyObj[SelectedParty].DOAnchorPos(rightPos, 0.5f);
        SelectedParty = get_leftPartyNum(SelectedParty);
        setTeamNumImg();
        SceneDataManager.Instance.PartyData.SelectedParty = SelectedParty;
        PlayerPrefs.SetInt("selectedparty", SelectedParty); PlayerPrefs.Save();
    }

    private void setTeamNumImg()
    {
        teamnumObj.GetComponent<Image>().sprite = TeamNumImg[SelectedParty];
    }

    /// <summary>
    /// Wraps past the last party: with three parties, 2 gives 0.
    /// </summary>
    private int get_rightPartyNum(int num)
    {
        if ((num + 1) >= _partynum) {
            return 0;
        } else {
            return (num + 1);
        }
    }

    /// <summary>
    /// Wraps before the first party: 0 gives 2.
    /// </summary>
    private int get_leftPartyNum(int num)
    {
        if ((num - 1) < 0) {
            return _partynum - 1;
        } else {
            return (num - 1);
        }
    }

    public void OpenSkillCheck()
    {
        skillcheck.OpenWindow(SelectedParty);
    }

    public void LoadMapPartyData()
    {
        // Unity starts coroutines only on an active GameObject, so the parent is switched on for
        // the load and off again at the end of setSprite.
        transform.parent.gameObject.SetActive(true);
        StartCoroutine(setSprite());
    }

    IEnumerator setSprite()
    {
        PartyDataManager partyData = SceneDataManager.Instance.PartyData;
        CardDataManager cardData = SceneDataManager.Instance.CardData;
        int num = 0;

        for (int i = 0; i < partyData.PartyInfo.Length; i++) {
            for (int j = 0; j < 4; j++) {
                // Each member's bundle file in the cache folder is its card's system name plus
                // "_icons", and the sprite inside has the same name plus ".png".
                string fileName = cardData.GetSystemName(partyData.PartyInfo[i].member[j].uuid) + "_icons";

                using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + fileName)) {
                    yield return www;

                    AssetBundle pieceHolder = www.assetBundle;
                    if (pieceHolder != null) {
                        cardIcons[num] = pieceHolder.LoadAsset<Sprite>(string.Format("{0}.png", fileName));
                        // Unload(false) frees the bundle while keeping the loaded sprite.
                        pieceHolder.Unload(false);
                    }
                    else {
                        Debug.LogError("mDialogueManager: ");
                        print("Fail to Load: " + fileName);
                    }

                    // num advances on failure too, so later icons keep their slots and the failed
                    // one stays null.
                    ++num;
                }
            }
            yield return null;
        }

        // Panel images are painted only here, after all loads finish.
        SetPartyInfo();
        transform.parent.gameObject.SetActive(false);
    }
}
