/*
 * Drives the home screen's start-up. Start posts a request to homeAPI, and OnFinish uses the
 * response to fill the shared player, party and game data, set the time-of-day background and
 * prepare the notice, bonus, birthday, option, present and gacha windows. OnFinish also starts the
 * scene load with homeLoadComplete as its callback, which plays the BGM and runs
 * firstDisplayWindows. That coroutine shows the daily, chain, info and birthday windows one after
 * another, each waiting for a flag that its *_touch method sets and that OnFinish presets when
 * there is nothing to show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using torretroLib;

using SimpleJSON;
using LitJson;
using multi;


public class HomeSceneManager : MonoBehaviour
{
    [SerializeField] Image bg;
    /// <summary>
    /// Time-of-day backgrounds: index 0 for morning and noon, 1 for afternoon, 2 for night, so at
    /// least three are needed.
    /// </summary>
    [SerializeField] Sprite[] backImg;


    [System.NonSerialized]
    public PlayerDataManager playerData;
    GameDataManager gameData;
    PartyDataManager partyData;

	//BGM、SE
	public AudioSource HomeBGM;

	public GameObject EventParent;				//ギフトアイコン表示
	public InfoWindow infowin;
	public DailyLoginWindow dailywin;
	public ChainLoginWindow chainwin;
	public PresentWindow presentwin;
	public HomeOptionWindows optionwin;
	public GachaSelectWindow gachawin;
	public HomeEventBanner eventbannerwin;
	public HomeBirthWidnow birthwin;
    public HomeTutorial tutorialWin;
    public StoryDownloadWin storyDownloadWin;

	[System.NonSerialized]
	public NoticeInfo[] Notice;

	[System.NonSerialized]
	public JSONNode allCardData;

	/// <summary>
	/// Each flag being true means its window has nothing to show or has been dismissed;
	/// firstDisplayWindows waits on them.
	/// </summary>
	bool _info = false;
	bool _daily = false;
	bool _chain = false;
	bool _birth = false;


	void Awake(){
		// Frees assets that are no longer referenced before this scene sets itself up.
		Resources.UnloadUnusedAssets ();

        // キャッシュパスを設定
		torretroLib.SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.CachePath = Application.temporaryCachePath + "/cache/";


		//BundleFileManager
		if (GameObject.Find ("BundleFileManager(Clone)")) {
			// A leftover BundleFileManager clone is destroyed so it does not carry on into this
			// scene.
			GameObject obj = GameObject.Find ("BundleFileManager(Clone)").gameObject;
			Destroy (obj);
		}
	}


	// Use this for initialization
	void Start () {

		// Depends on SceneDataManager's data objects already existing; the notice and present
		// windows take their uid from the player data.
		playerData = SceneDataManager.Instance.PlayerData;
		gameData = SceneDataManager.Instance.GameData;
		partyData = SceneDataManager.Instance.PartyData;

		infowin.uid = playerData.Uid;
		presentwin.uid = playerData.Uid; 

		// carrData
		TextAsset txt = Resources.Load<TextAsset> ("cardList");
		// The card list is parsed once from Resources and kept for GetCardsSystemName.
		allCardData = JSON.Parse(txt.text);

		// リクエスト
		WWWForm postData = new WWWForm ();
		JsonData data = new JsonData();
		data[""] = "";

		postData.AddField ("uid", playerData.Uid);
		postData.AddField ("params", data.ToJson());


        //ホームウィンドウを閉まっておく
        windowSet();


        // The rest of the scene's setup waits for this response, which is handled in OnFinish.
        StartCoroutine(NetworkManager.Post(OnFinish, postData, "homeAPI", 0));
	}

    /// <summary>
    /// Hides the bonus, present, gacha and tutorial windows and resets the stage selection to map 1
    /// with no event map, so the response handler starts from a known state.
    /// </summary>
    void windowSet()
    {
        dailywin.gameObject.SetActive(false);
        chainwin.gameObject.SetActive(false);
        presentwin.gameObject.SetActive(false);
        gachawin.gameObject.SetActive(false);
        tutorialWin.gameObject.SetActive(false);
        SceneDataManager.Instance.StageData.MapId = 1;
        SceneDataManager.Instance.StageData.EventMapID = 0;
    }


	public void OnFinish (JSONNode data)
	{

        // An API error stops setup here, so the scene load is never started.
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Home, "", ""))
        {
            return;
        }


        // 次のシーンの読み込みを開始する
        SceneLoadManager.Instance.StartLoadScene(homeLoadComplete);


        //プレイヤー情報格納
        playerData.homeChara = data["player"]["homeCharacterName"];

        //live2dホームキャラ読み込み開始
        torretroLib.SingletonMonoBehaviour<multi.Live2dController>.Instance.SetLive2d(playerData.homeChara, Live2dState.Home);

        //ゲームデータ格納
        int h = int.Parse(System.DateTime.Now.Hour.ToString());
        // Hour buckets: 6–9 morning, 10–14 noon, 15–17 afternoon, anything else (including 5)
        // night; at 5 a.m. this gives night and backImg[2].
        if (5 < h && h < 10) { gameData.NowHourName = "morning"; bg.sprite = backImg[0]; }
        else if (10 <= h && h < 15) { gameData.NowHourName = "noon"; bg.sprite = backImg[0]; }
        else if (15 <= h && h < 18) { gameData.NowHourName = "afternoon"; bg.sprite = backImg[1]; }
        else { gameData.NowHourName = "night"; bg.sprite = backImg[2]; }

		playerData.Init (data ["player"]);
		partyData.Init (data ["party"]);

		Debug.Log("Home : birthMonth : " + data["player"]["birthMonth"].AsInt + "/" + data["player"]["birthDay"].AsInt);
		Debug.Log("Home : isBirthDayPresent : " + data["player"]["isBirthDayPresent"].AsInt);
		Debug.Log ("Home : presentCount : " + data["player"]["presentCount"].AsInt);

		Debug.Log ("event = " + data["eventList"].ToString());
		eventbannerwin.Init (data["eventList"]);
		// 通知初期化
		JSONNode notice = data["noticeList"];
		Debug.Log("data = " + notice.ToString());
		// One NoticeInfo is built per entry of noticeList; an empty list gives an empty array.
		Notice = new NoticeInfo[notice.Count];
		for (int i=0;i<notice.Count;i++)
		{
			Notice[i] = new NoticeInfo(notice[i]);
		}       
		infowin.LoadNoticeData (Notice);


		// デイリーボーナス
		JSONNode login = data ["loginBonus"];
        // A daily bonus without a name counts as none, so _daily starts true and
        // firstDisplayWindows skips the daily window.
        if (login["name"] == null)
        {
            _daily = true;
        }
			
		Debug.Log("Home:Login: " + login);
        dailywin.LoadDailyData(login);
        // The tutorial starts here only when there is no daily bonus; with one,
        // firstDisplayWindows starts it after the bonus windows.
        if(_daily && SceneDataManager.Instance.PlayerData.isTutorial < 5){
            StartCoroutine(tutorialWin.tutorialStart());
        }


		// チェインボーナス
		JSONNode chain = data ["chainBonus"];
        if (chain["name"] == null)
        {
            _chain = true;
        }
        chainwin.LoadChainData (chain);


		// バースデーボーナス
		JSONNode birth = data ["birthBonus"];
        // A named birthday bonus sets up the birthday window from the home character id; otherwise
        // _birth starts true.
        if (birth["name"] != null)
        {
            birthwin.SetBirthData (data["player"]["homeCharacterId"].AsInt);
        }else{
            _birth = true;
        }
        

		optionwin.Init (data ["player"] ["transferSetting"].AsInt);

		// The present window is shown from tutorial step 4 onward.
		if (SceneDataManager.Instance.PlayerData.isTutorial >= 4) {
			presentwin.gameObject.SetActive (true);
			presentwin.SetNoticeNum_Begin ();
		}

		//ガチャセレクト初期化
		WWWForm postData = new WWWForm ();
		JsonData d = new JsonData();
		d[""] = "";

		postData.AddField ("uid", playerData.Uid);
		postData.AddField ("params", d.ToJson());

        // Gacha selection is set up by a second request whose response goes to
        // GachaSelectWindowInit.
        StartCoroutine (NetworkManager.Post (gachawin.GachaSelectWindowInit, postData, "gachaAPI", 0));


		// ロード完了
		SceneLoadManager.Instance.FinishLoadScene ();

	}


    /// <summary>
    /// Returns early when there is no daily bonus; with a finished tutorial (5) it first waits for
    /// the Live2D character to load and then starts its motion.
    /// </summary>
    IEnumerator firstDisplayWindows()
    {
        if (_daily)
        {
            if (SceneDataManager.Instance.PlayerData.isTutorial == 5)
            {

                while (!torretroLib.SingletonMonoBehaviour<Live2dController>.Instance.IsFinish)
                {
                    yield return null;
                }
                torretroLib.SingletonMonoBehaviour<Live2dController>.Instance.MotionStart();

            }
            yield break;
        }


        dailywin.Set_WindowActive();
        // Each bonus window stays up for at least 2 seconds and then until its touch method sets
        // the flag.
        yield return new WaitForSeconds(2f);
        while (true)
        {
            if (_daily)
            {
                break;
            }
            yield return null;
        }
        dailywin.Set_WindowInActive();

        if (!_chain)
        {
            chainwin.Set_WindowActive();
            yield return new WaitForSeconds(2f);
            while (true)
            {
                if (_chain)
                {
                    break;
                }
                yield return null;
            }
            chainwin.Set_WindowInActive();
        }

        // Only a finished tutorial gets the info and birthday windows; any other value runs the
        // tutorial after the bonuses.
        if (SceneDataManager.Instance.PlayerData.isTutorial == 5)
        {
            infowin.SetWindow_Active();
            while (true)
            {
                if (_info)
                {
                    break;
                }
                yield return null;
            }
            infowin.SetWinow_InActive();

            if (!_birth)
            {
                birthwin.Set_WindowActive();
                yield return new WaitForSeconds(2f);
                while (true)
                {
                    if (_birth)
                    {
                        break;
                    }
                    yield return null;
                }
                birthwin.Set_WindowInActive();
            }

            torretroLib.SingletonMonoBehaviour<Live2dController>.Instance.MotionStart();
        }
        else
        {
            yield return tutorialWin.tutorialStart();
        }
    }


	/// <summary>
	/// Indexes cardList by position, so id must be a zero-based index into the list rather than a
	/// field value.
	/// </summary>
	public string GetCardsSystemName(int id)
	{
		JSONNode list = allCardData ["cardList"];
		return list[id]["systemName"];
	}


	/// <summary>
	/// Scene-load callback: HomeBGM is passed by reference to GameAudioManager.SetAudioSource as
	/// BGM before it plays, then the window sequence starts.
	/// </summary>
	private void homeLoadComplete ()
	{
		GameAudioManager.SetAudioSource (ref HomeBGM, GameAudioType.BGM);
		HomeBGM.Play();
        StartCoroutine(firstDisplayWindows());
	}

	/// <summary>
	/// The touch handlers only set flags; firstDisplayWindows polls them every frame.
	/// </summary>
	public void info_touch ()
	{
		_info = true;
	}

	public void daily_touch ()
	{
		_daily = true;
	}

	public void chain_touch(){
		_chain = true;
	}

	public void birth_touch ()
	{
		_birth = true;
	}


	/// <summary>
	/// Each scene switch requests the next scene and then deletes the Live2D character; this one
	/// also resets the map selection to 1.
	/// </summary>
	public void __GoMapScene(){
        SceneDataManager.Instance.StageData.MapId = 1;
		SceneLoadManager.Instance.LoadNextScene (SceneState.Map);
		torretroLib.SingletonMonoBehaviour<Live2dController>.Instance.DeleteLive2D ();
	}


	public void __GoTitleScene(){
		SceneLoadManager.Instance.LoadNextScene (SceneState.Title);
		torretroLib.SingletonMonoBehaviour<Live2dController>.Instance.DeleteLive2D ();
	}


	public void __GoPartySelectScene(){
		SceneLoadManager.Instance.LoadNextScene (SceneState.PartySelect);
		torretroLib.SingletonMonoBehaviour<Live2dController>.Instance.DeleteLive2D ();
	}


	public void __GoPrologue(){
		SceneLoadManager.Instance.LoadNextScene (SceneState.Prologue);
		torretroLib.SingletonMonoBehaviour<Live2dController>.Instance.DeleteLive2D ();
	}

	public void _GoScenarioSelectScene()
	{
        // Clears the specified-character flag on SubstoryDataSender before passing the story
        // button press to storyDownloadWin.
        SubstoryDataSender.characterIsSpecified = false;
        storyDownloadWin.StoryButtonClicked();
	}


}
