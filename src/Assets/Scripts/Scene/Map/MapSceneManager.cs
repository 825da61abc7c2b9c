/*
 * Drives the map scene: on start it fetches the party list and the normal map, plus the event map
 * and its ranking when an event map is set, then builds the current map and plays its icon
 * animations. Server calls run one after another, each handing its JSON to a callback that stores
 * data or fills windows. generateMap waits for stored map data, and iconAnimationCo waits on
 * mapGenerateFin, which generateMap or BlockReleaseAnimation sets and iconAnimationFinish clears.
 * GoPuzzleSceneButton chains a heart call, a puzzle start call and the game scene load, with
 * goPuzzleTap blocking repeat exits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using SimpleJSON;
using DataManager;
using multi;

public class MapSceneManager : MonoBehaviour
{
    // ============================================================
    //          Values
    // ============================================================
    //  [External Reference]
    public static MapSceneManager manager;

    private PlayerDataManager playerData;
    private PartyDataManager partyData;
    private CardDataManager cardData;
    private StageDataManager stageData;

    //  [DATA]
    //  [Inspector]
    [Header("マップに触らせない")]
    public GameObject DontAllowTouch;

    [Header("チュートリアル")]
    public GameObject TutorialWinObj;

    [Header("ウインドウオブジェクト")]
    public StageWindow stageWin;
    public BlockWindow blockWin;
    public RankingWindow rankWin;
    public BounsWindow bonusWin;
    public EventButtonCtrl eventButtons;

    [System.NonSerialized]
    public MapCreator mapCreator;
    MapViewAnim mapAnim;
    IconAnimation iconAnim;

    private StageInfo nextPuzzleStage;

    private JSONNode normalMapData;
    private JSONNode eventMapData;

    [System.NonSerialized]
    public bool isRanking;

    [System.NonSerialized]
    public JSONNode allCardData;

    // ============================================================
    //          Initialized
    // ============================================================
    void Awake()
    {
        Resources.UnloadUnusedAssets();
        manager = this;
        // MapPartySelect reads its icon bundles from this folder, so it is set before the party
        // list arrives.
        SceneDataManager.Instance.GameData.CachePath = Application.temporaryCachePath + "/cache/";
    }

    void Start()
    {
        if (manager == null) { 
            manager = this;
        }
        playerData = SceneDataManager.Instance.PlayerData;
        cardData = SceneDataManager.Instance.CardData;
        partyData = SceneDataManager.Instance.PartyData;
        stageData = SceneDataManager.Instance.StageData;

        mapCreator = GetComponent<MapCreator>();
        mapAnim = GetComponent<MapViewAnim>();
        iconAnim = GetComponent<IconAnimation>();
        StartCoroutine(setUpMaps());
    }

    private IEnumerator setUpMaps()
    {
        // mapSceneLoadFinish runs when the load screen finishes and starts the BGM unless a
        // celebration will play.
        SceneLoadManager.Instance.StartLoadScene(mapSceneLoadFinish);

        {
            WWWForm form = new WWWForm();
            List<string> paramsList = new List<string>();
            form.AddField("uid", playerData.Uid);
            form.AddField("params", JsonMapper.ToJson(paramsList));
            // Each request is awaited before the next; the party list sends an empty params array.
            yield return StartCoroutine(NetworkManager.Post(partyLoadFinish, form, "partyListAPI"));

            JsonData jsonParams3 = new JsonData();
            WWWForm form3 = new WWWForm();
            form3.AddField("uid", playerData.Uid);
            jsonParams3["mapId"] = 1;
            form3.AddField("params", jsonParams3.ToJson());
            // The normal map is always requested with id 1; generateMap treats any other id as the
            // event map.
            yield return StartCoroutine(NetworkManager.Post(mapLoadFinish, form3, "mapAPI"));

            if (SceneDataManager.Instance.StageData.EventMapID != 0) {
                JsonData jsonParams4 = new JsonData();
                WWWForm form4 = new WWWForm();
                form4.AddField("uid", playerData.Uid);
                jsonParams4["mapId"] = stageData.EventMapID;
                form4.AddField("params", jsonParams4.ToJson());
                yield return StartCoroutine(NetworkManager.Post(eventLoadFinish, form4, "mapAPI"));
                // isRanking here is the event map's flag, since eventLoadFinish overwrote the
                // normal map's value; the ranking request reuses the event map's form.
                if (isRanking) yield return StartCoroutine(NetworkManager.Post(eventRankingLoadFinish, form4, "eventRankingAPI"));
            }
        }
        int mapID = SceneDataManager.Instance.StageData.MapId;
        DontAllowTouch.SetActive(true);
        // Touch stays blocked until iconAnimationFinish runs after the icon animations.
        yield return StartCoroutine(generateMap(mapID));

        eventButtons.SetEventButtons(mapID != 1);

        // The tutorial window shows for every isTutorial value except 5.
        TutorialWinObj.SetActive(playerData.isTutorial == 5 ? false : true);

        SceneLoadManager.Instance.FinishLoadScene();
        StartCoroutine(iconAnimationCo());
    }
    // ============================================================
    //          パーティ情報
    // ============================================================
    private void partyLoadFinish(JSONNode data)
    {
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Map, string.Empty, "PartyList")) {
            return;
        }
        // Party and card data are set before LoadMapPartyData, whose icon loading reads both.
        partyData.Init(data["party"]);
        cardData.Init(data["cardList"]);
        stageWin.mapPartySelect.LoadMapPartyData();
    }

    // ============================================================
    //          ミッションランキング情報
    // ============================================================
    void eventRankingLoadFinish(JSONNode data)
    {
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Map, string.Empty, "eventRanking")) {
            return;
        }

        RankingInfo info = new RankingInfo();

        info.Init(data);

        rankWin.LoadRankingInfo(info);
        bonusWin.LoadBounsInfo(info);
    }


    // ============================================================
    //          マップ情報
    // ============================================================
    void mapLoadFinish(JSONNode data)
    {
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Map, string.Empty, "MapNormal")) {
            return;
        }
        normalMapData = data;
        // Only the value 1 counts as a ranking map.
        isRanking = data["map"]["isRanking"].AsInt == 1? true: false;
    }
    void eventLoadFinish(JSONNode data)
    {
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Map, string.Empty, "MapEvent")) {
            return;
        }
        eventMapData = data;
        isRanking = data["map"]["isRanking"].AsInt == 1? true: false;
    }

    public IEnumerator SwitchMap(int mapID)
    {
        stageData.MapId = mapID;
        yield return StartCoroutine(generateMap(mapID));
        StartCoroutine(iconAnimationCo());
    }

    private IEnumerator generateMap(int mapID)
    {
        mapGenerateFin = false;

        // Id 1 takes the normal map data, any other id the event map; the loop waits frame by
        // frame until the matching response has been stored.
        JSONNode data = mapID == 1 ? normalMapData : eventMapData;
        while(data == null) {
            yield return null;
            data = mapID == 1 ? normalMapData : eventMapData;
        }
        mapCreator.CreateMap(data, mapID);
        // When setPreClearStage returns false, the view jumps to the scroll position for the map's
        // current phase.
        bool pos = iconAnim.setPreClearStage(stageData, mapCreator);
        if (!pos) {
            mapAnim.SetScrollViewPos(mapCreator.Map.NowMapPhase);
        }

        // Opens the gate for iconAnimationCo; the loading overlay then stays up until MapCreator
        // reports generation done.
        mapGenerateFin = true;

        SceneDataManager.Instance.NowLoadingAppear();
        while (!mapCreator.GenerateMapFinish) {
            yield return null;
        }
        SceneDataManager.Instance.NowLoadingHide();

        iconAnim.IconInit(mapCreator.Map.IsEventMap);

        Debug.Log("MapSceneManager: Map LoadFinish");
    }

    IEnumerator iconAnimationCo()
    {
        // Waits for the gate set by generateMap or BlockReleaseAnimation; iconAnimationFinish
        // closes it once the icons finish.
        while (!mapGenerateFin) {
            yield return null;
        }

        iconAnim.IconAnimFinishCallBack(iconAnimationFinish);

        // On a celebrated map the celebration plays and the current block is marked before the
        // icon animation runs.
        if (mapCreator.Map.isCelebrate) {
            mapCreator.PlayCelebrate();
            mapCreator.GetBlockObj(mapCreator.Map.BlockNum).IsCelebrate();
        }

        yield return StartCoroutine(iconAnim.IconAnimProcess(mapCreator.Map));
        if (mapCreator.Map.isCelebrate) {
            DontAllowTouch.SetActive(true);
            if (mapCreator.Celebrate.clip != null) {
                // Touch stays blocked and the BGM waits until 2.5 seconds before the celebration
                // clip ends; with no clip both happen at once.
                yield return new WaitForSeconds(mapCreator.Celebrate.clip.length - 2.5f);
            }
            DontAllowTouch.SetActive(false);
            mapCreator.PlayBGM();
        }
    }

    private bool mapGenerateFin = false;

    private void iconAnimationFinish()
    {
        DontAllowTouch.SetActive(false);
        mapGenerateFin = false;
    }

    private void mapSceneLoadFinish()
    {
        // On a celebrated map the BGM starts at the end of iconAnimationCo instead.
        if (mapCreator.Map.isCelebrate) {
            return;
        }
        mapCreator.PlayBGM();
    }

    /// <summary>
    /// Opens the stage window for the tapped stage, marks party members whose gimmick the stage
    /// lacks, and remembers the stage for StartPuzzleAPI.
    /// </summary>
    public void StageButtonClick(StageInfo info)
    {
        stageWin.StageWindowSetting(info);
        // 選択メニュー処理
        stageWin.GetComponentInChildren<MapPartySelect>().CheckGimmickAvailable(
            partyData.PartyInfo, cardData, info);

        nextPuzzleStage = info;
        stageData.stageID = info.ID;
    }

    public void BlockWindowClick(BlockInfo info)
    {
        blockWin.GetComponent<BlockWindow>().BlockWindow_Active(info, mapCreator.Map.AllStarNum);
    }

    public void BlockRelease()
    {
        // 解放したブロックのアニメを止める処理
        mapCreator.GetBlockObj(mapCreator.Map.BlockNum).BlockRelease();

        // When LastBlockRelease returns true, the object of the map's latest stage is enabled.
        bool nextMap = mapCreator.Map.LastBlockRelease();
        if (nextMap) {
            Debug.Log("Go Next Map");
            mapCreator.GetStageObj(mapCreator.Map.LastestStage.No).StageEnabled();
        }
    }

    /// <summary>
    /// Replays the icon animation after a block release; the map already exists, so the gate is
    /// opened here rather than by generateMap. Nothing happens once the map is all cleared.
    /// </summary>
    public void BlockReleaseAnimation()
    {
        if (mapCreator.Map.isAllCleared) {
            return;
        }

        mapGenerateFin = true;
        DontAllowTouch.SetActive(true);
        StartCoroutine(iconAnimationCo());
    }

    /// <summary>
    /// Set by the first tap on either scene exit so repeat taps are ignored; only a failed puzzle
    /// start clears it.
    /// </summary>
    bool goPuzzleTap = false;

    public void GoPuzzleSceneButton()
    {
        if (goPuzzleTap) {
            return;
        }

        goPuzzleTap = true;

        JsonData jsonParams = new JsonData();
        // The heart call's params are one empty-named key with an empty value.
        jsonParams[string.Empty] = string.Empty;
        WWWForm form = new WWWForm();
        form.AddField("uid", playerData.Uid);
        form.AddField("params", jsonParams.ToJson());
        StartCoroutine(NetworkManager.HeartPost(Heart_data, form, "cureHeartTimeAPI"));       
    }

    /// <summary>
    /// The response is not read; it only triggers the puzzle start.
    /// </summary>
    public void Heart_data(JSONNode data)
    {
        StartCoroutine(StartPuzzleAPI());
    }

    IEnumerator StartPuzzleAPI()
    {
        yield return new WaitForSeconds(0.5f);
        // コンテニューデータを保持
        stageData.stageID = nextPuzzleStage.ID;
        stageData.party = partyData.PartyInfo[partyData.SelectedParty];
        stageData.isClear = nextPuzzleStage.IsCelar;
        stageData.MapId = mapCreator.Map.MapID;
        stageData.ConstHeart = nextPuzzleStage.ConstHeart;
        stageData.ContinueCrystal = nextPuzzleStage.ContinueCrystal;
        stageData.ContinueMove = nextPuzzleStage.ContinueMove;
        stageData.StageType = nextPuzzleStage.StageType;

        int[] api_party = new int[4];
        // When the selected party entry is null, the first party is used.
        if (stageData.party == null) {
            stageData.party = SceneDataManager.Instance.PartyData.PartyInfo[0];
        }

        // The request sends exactly four member uuids as the party, with the map and stage ids.
        for (int i = 0; i < 4; i++) {
            api_party[i] = stageData.party.member[i].uuid;
        }

        WWWForm form = new WWWForm();

        System.Collections.IDictionary param = new System.Collections.Hashtable
        {
            {"party", api_party },
            {"mapId", stageData.MapId },
            {"stageId", stageData.stageID }
        };

        form.AddField("uid", playerData.Uid);
        form.AddField("params", JsonMapper.ToJson(param));
        StartCoroutine(NetworkManager.Post(PuzzleAPIFinish, form, "puzzleStartAPI"));
    }

    private void PuzzleAPIFinish(JSONNode data)
    {
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Map, string.Empty, "puzzleStartAPI")) {
            // Clearing the guard lets the player tap again after a failed start.
            goPuzzleTap = false;
            return;
        }
        playerData.CurHeart = data["player"]["heart"].AsInt;
        System.GC.Collect();
        // The full response is kept in stageData for the game scene.
        stageData.puzzleData = data;
        Debug.Log("go next scene: " + stageData.stageID
            + "  partyNo: " + stageData.party.no
            + " MAPID: " + stageData.MapId);

        SceneLoadManager.Instance.LoadNextScene(SceneState.Game);
        MapCreator.mapCreator.ClearMapObj();
    }

    public void GoHomeScene()
    {
        if (goPuzzleTap) {
            return;
        }

        goPuzzleTap = true;

        SceneLoadManager.Instance.LoadNextScene(SceneState.Home);
        MapCreator.mapCreator.ClearMapObj();
    }

    public void FadeBGM(float volume)
    {
        // DOKill stops any running tween on the BGM source so the new one-second fade does not
        // compete with an earlier one.
        mapCreator.MapBGM.DOKill();
        mapCreator.MapBGM.DOFade(volume, 1);
    }
}
