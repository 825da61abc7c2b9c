/*
 * Runs the stage-clear sequence of the puzzle scene. It records each party member's bond level and
 * experience before the clear, plays a cut-in, posts the result to the server, and animates the
 * returned score, stars, drops and experience gains. SetExp must run before PreClearProcess and
 * GoGameClearProcess, because both read the party uuids and the card data it stores. The server
 * reply handled in setClearDataFromAPI fills the result and bond fields, then starts executeClear,
 * which chains the result window, the bond window and any unlocked story windows as nested
 * coroutines. Retry and GoMapScene leave the scene and share the isTapped flag, so repeated taps
 * are ignored while one is in progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dialogue;
using multi;
using System.Collections;
using System.Collections.Generic;
using com.adjust.sdk;
using torretroLib;
using DataManager;
using GameScene.Manager;

public class GameClearProcess : MonoBehaviour {
	/// <summary>
	/// Sets the size of every per-member array; loops that run to cardNum expect the party and
	/// Icons to hold at least four entries.
	/// </summary>
	private const int cardNum = 4;
	//for Data
	private CardDataManager cardData;
	[System.NonSerialized]
	public int[] nowLevel = new int[cardNum];	// GameOverで使うかもしれない
	private int playerEviNum;
	private Transform rewardParent;
	private float score;
	/// <summary>
	/// Both flags hold 0 or 1 and are read as booleans by resultWindowAnim.
	/// </summary>
	private int isHighScore = 0;
	private int isPerfect = 0;
	private int[] _party = new int[cardNum];
	/// <summary>
	/// Star count the server reports for the stage before this clear (0 on a first clear); nowStar
	/// holds the count after it.
	/// </summary>
	private int preStar = 0;
	private int nowStar = 0;
	private int getCrystalNum = 0;

	public PuzzleTutorial puzzleTutorialwin;
	public AudioSource resultBGM;
	//for Animation
	public Animator CanvasAnim;
	public GameObject Screen;
	public GameObject ResultPanel;

	public GameObject StageCutin;
	public GameObject ResultWindow;
	public Sprite CrystalGetSprite, CrystalNewGetSprite;
	public Image[] CrystalGetImg;
	/// <summary>
	/// Cached waits that are reused across coroutines instead of being allocated on each yield.
	/// </summary>
	private WaitForSeconds milTwoWait = new WaitForSeconds(0.2f);
	private WaitForSeconds halfWait = new WaitForSeconds(0.5f);
	private WaitForSeconds twoWait = new WaitForSeconds(2f);

	public GameObject KizunaWindow;
	public WindowAnimation RetryWindow;
	public Text heartNum;

	//for Button
	[Header("Button")] public ButtonAnimation OKButton;
	public ButtonAnimation RetryButton;

	//for Result
	[Header("リザルトウインドウ")]
	public Text TotalScore;
	public Image ScoreGauge;
	public GameObject[] Stars;
	public Image TapToNextImg;
	public GameObject Reward;
	public GameObject HighScore, PerfectObj;
	/// <summary>
	/// Created drop icons, kept in the same order as the cards list so that setSprite's index j
	/// picks the matching icon.
	/// </summary>
	private List<GameObject> rewards = new List<GameObject>();

	//キズナ
	[Header("キズナウインドウ")]
	public GameObject[] Icons;
	private Text[] KizunaLevel;
	public KizunaStoryOpenWin KizunaStoryWin;
	private Text[] iconLevel = new Text[cardNum];
	private Image[] expGauge = new Image[cardNum];
	private GameObject[] levelUpImg = new GameObject[cardNum];
	private GameObject[] ParticleObj = new GameObject[cardNum];
	/// <summary>
	/// The now* arrays hold local card values from before the clear; the next* arrays and getExp
	/// hold the server's levelUp values, matched to the same member index.
	/// </summary>
	private int[] nowExp = new int[cardNum];
	private int[] nowExpnext = new int[cardNum];
	private int[] nowExpstart = new int[cardNum];
	private int[] getExp = new int[cardNum];
	private int[] nextExpnext = new int[cardNum];
	private int[] nextExpstart = new int[cardNum];
	private int[] nextLevel = new int[cardNum];
	private int[] nextExp = new int[cardNum];
	private int[] preLevel = new int[cardNum];
	private Sprite[] partyIcon;
	public Text EviNum, EviPlusNum;
	public Text[] BonusEvis;
	public GameObject HeartIcon;
	private List<string> cards = new List<string>();

	/// <summary>
	/// Parallel lists that share one index per unlocked story: title, party slot and character id.
	/// </summary>
	private List<string> kizunaStoryList = new List<string>();
	private List<int> kizunaStoryidx = new List<int>();
	private List<int> kizunaStoryCharaIDList = new List<int>();

	private bool isTutorial;
	/// <summary>
	/// Keeps the posted form as text so the error check can report it.
	/// </summary>
	string Dform;
	/// <summary>
	/// Set by the slide-in tween's completion callback; resultWindowAnim waits on it.
	/// </summary>
	bool finishResultWin = false;
	/// <summary>
	/// Sum of the counts of type 1 drops, shown as bonus evi in the bond window.
	/// </summary>
	int allDropEviNum = 0;
	bool isTapped = false;

	void Start() {
		CheckAssets();
		if(Reward) rewardParent = Reward.transform.parent;
		ResultPanel.SetActive(false);
		ResultWindow.SetActive(false);
		KizunaWindow.SetActive(false);
		//Starの準備
		for(int i = 0; i < 3; i++) {
			// Stars start at zero scale so that the DOScale in resultWindowAnim grows them into
			// view.
			Stars[i].transform.localScale = new Vector3(0, 0, 1);
		}
	}

	void CheckAssets() {
		CanvasAnim.enabled = false;
		HighScore.SetActive(false);
		PerfectObj.SetActive(false);
		OKButton.enabled = false;
		RetryButton.enabled = false;
		// Any tutorial progress value other than 5 counts as tutorial; the retry button is then
		// hidden.
		isTutorial = (SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.isTutorial != 5) ? true : false;
		if(isTutorial)RetryButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reads each member's card before the server reply re-initialises the card data, so the stored
	/// values describe the state before the clear. A null party still assigns cardData but leaves
	/// every array at zero.
	/// </summary>
	public void SetExp(PartyInfo party) {
		cardData = SingletonMonoBehaviour<SceneDataManager>.Instance.CardData;
		if(party == null) return;
		//パーティ、ILost、経験値のセット
		for(int i = 0; i < party.member.Length; i++) {
			Card _card = cardData.GetCard(party.member[i].uuid);
			_party[i] = party.member[i].uuid;
			nowExp[i] = _card.Exp;
			nowExpnext[i] = _card.ExpNext;
			nowExpstart[i] = _card.ExpStart;
			nowLevel[i] = _card.Level;
		}
	}

	/// <summary>
	/// Each icon load writes only its own slot of partyIcon, so the loads can finish in any order.
	/// </summary>
	public void PreClearProcess() {
		fadeOutBGMObj();
		StartCoroutine(setResultBGM());
		CanvasAnim.enabled = true;
		StageCutin.SetActive(true);
		CanvasAnim.SetTrigger("preclear");
		partyIcon = new Sprite[cardNum];
		for(int i = 0; i < _party.Length; i++) {
			string _file = cardData.GetCard(_party[i]).SystemName + "_icons";
			StartCoroutine(setcardIconl(_file, i));
		}
	}

	private IEnumerator setResultBGM() {
		// The bundle is unloaded with false, which keeps the loaded clip usable after the unload.
		using(WWW www = new WWW("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + "result")) {
			yield return www;
			var bundle = www.assetBundle;

			if(bundle != null) {
				resultBGM.clip = bundle.LoadAsset<AudioClip>(string.Format("{0}.mp3", "result"));
				GameAudioManager.SetAudioSource(ref resultBGM, GameAudioType.BGM);
				bundle.Unload(false);
			} else {
				Debug.LogError("GameClearProcess: ");
				print("Fail to Load: " + "result");
			}
		}
	}

	/// <summary>
	/// Loads the bundle named "&lt;SystemName&gt;_icons" and takes the sprite "&lt;name&gt;.png"
	/// from it into slot i.
	/// </summary>
	private IEnumerator setcardIconl(string fileName, int i) {
		using(WWW www = new WWW("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + fileName)) {
			yield return www;
			var bundle = www.assetBundle;
			if(bundle != null) {
				partyIcon[i] = bundle.LoadAsset<Sprite>(string.Format("{0}.png", fileName));
				bundle.Unload(false);
			} else {
				Debug.LogError("GameClearProcess: ");
				print("Fail to Load: " + fileName);
			}
		}
	}

	/// <summary>
	/// Posts the party uuids, map, stage, score and evi; setClearDataFromAPI receives the reply.
	/// </summary>
	public void GoGameClearProcess() {
		StageCutin.SetActive(false);
		if(_party.Length == 0) {
			Debug.LogError("GameClearProcess: Fail loading Party");
			return;
		}
		int[] _clear = _party;
		WWWForm _form = new WWWForm();
		var _pram = new System.Collections.Hashtable() {
			{ "party", _clear },
			{ "mapId" , SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.MapId},
			{ "stageId" , SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.stageID },
			{ "score" , GameManager.action.PuzzleScore},
			{ "evi" , GameManager.action.EviCount}
		};
		_form.AddField("uid", GameManager.action.player.Uid);
		_form.AddField("params", LitJson.JsonMapper.ToJson(_pram));
		StartCoroutine(NetworkManager.Post(setClearDataFromAPI, _form, "puzzleResultAPI"));
		Dform = _form.ToString();
	}

	private void setClearDataFromAPI(SimpleJSON.JSONNode data) {
		// On a failed check the method returns and no result screen is shown.
		if(!SingletonMonoBehaviour<SceneDataManager>.Instance.checkError.APIErrorCheck(data, SceneState.Game, Dform , String.Empty)){
			return;
		}
		// Milestone events are sent only when the stage had not been cleared before, and only for
		// stages 50, 100 and 150.
		if(SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.isClear == 0){
			if(SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.stageID == 50){
				AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_STAGE_50");
				Adjust.trackEvent(adjustEvent);
			}
			if(SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.stageID == 100){
				AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_STAGE_100");
				Adjust.trackEvent(adjustEvent);
			}
			if(SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.stageID == 150){
				AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN_STAGE_150");
				Adjust.trackEvent(adjustEvent);
			}
		}
		SimpleJSON.JSONNode _clearResult = data["result"];
		getCrystalNum = _clearResult["get_crystal"].AsInt;
		// Both branches give the same value, so preStar is simply the server's "star" field.
		preStar = _clearResult["star"].AsInt == 0 ? 0 : _clearResult["star"].AsInt;
		nowStar = _clearResult["starNow"].AsInt;
		// Must follow the preStar assignment, since it marks earlier stars from that value.
		setCrystalGetImgs();
		//データベースの更新
		cardData.Init(data["cardList"]);
		//Party、Drop
		SimpleJSON.JSONNode _partyApi = data["result"]["party"];
		// setKizunaWindow reads preStar to decide on the heart icon, and setResultWindow sets
		// score and allDropEviNum for the later animations, so both must run before executeClear
		// starts.
		SimpleJSON.JSONNode _dropApi = data["result"]["dropItem"];
		//ResultWindow
		setResultWindow(_dropApi);
		//経験値ゲージ
		setKizunaWindow(_partyApi, _dropApi);
		playerEviNum = data["player"]["evi"].AsInt;
		//highscore
		isHighScore = _clearResult["isHiScore"].AsInt;
		// Perfect means three stars after this clear, whatever the earlier count was.
		isPerfect = nowStar == 3 ? 1 : 0;
		//所持クリスタル数の更新
		SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.CurCrystal = data["player"]["crystal"].AsInt;
		// The player's evi, event points and heart are overwritten with the server's totals.
		SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.CurEvi = data["player"]["evi"].AsInt;
		SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.CurEventPoint = data["player"]["eventPoint"].AsInt;
		SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.CurHeart = data["player"]["heart"].AsInt;

		Debug.Log("GameClearProcess: execute");
		gameObject.SetActive(true);
		StartCoroutine(executeClear());
		//Stage Clear Event
		UnityAnalytics.StageClearEvent(SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.stageID.ToString(), GameManager.action.PuzzleScore, GameManager.action.EviCount, GameManager.action.RestOfTurn);
	}

	/// <summary>
	/// Sequence: cut-in, result window, a tap or the tutorial step, bond window, an optional
	/// tutorial step, and finally the OK and retry buttons are enabled.
	/// </summary>
	private IEnumerator executeClear() {
		resultBGM.Play();
		//Live2D Motion Change
		CanvasAnim.SetTrigger("clear");
		yield return halfWait;
		StageCutin.SetActive(false);
		SingletonMonoBehaviour<Live2dController>.Instance.MotionChange("clear");
		yield return StartCoroutine(resultWindowAnim());
		//アイコンの設定
		for(int i = 0; i < _party.Length; i++) {
			// Party icons are assigned only now, after the result window animation, giving the
			// loads started in PreClearProcess time to finish.
			Icons[i].GetComponent<Image>().sprite = partyIcon[i];
		}
		//ResultWindow終了アニメーション
		yield return halfWait;
		if(isTutorial) {
			yield return StartCoroutine(ResultTutorialProcess(1));
		} else {
			// Polls each frame until the primary mouse button or a touch is held; there is no
			// timeout.
			while(true) {
				//Show and Trigger
				if(Input.GetMouseButton(0)) break;
				yield return 0;
			}
		}
		ResultWindow.SetActive(false);
		//キズナウインドウの表示
		yield return StartCoroutine(kizunaWindowAnim());

		if(isTutorial) {
			yield return twoWait;
			yield return StartCoroutine(ResultTutorialProcess(2));
		}

		// The buttons become usable only after every animation above has finished.
		OKButton.enabled = true;
		RetryButton.enabled = true;
	}

	private IEnumerator resultWindowAnim() {
		ResultPanel.SetActive(true);
		// The window starts 900 units to the right and slides to x 0 over one second.
		ResultWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(900, 0);
		ResultWindow.SetActive(true);
		TotalScore.text = 0.ToString();

		Ease winease = Ease.OutCirc;
		ResultWindow.GetComponent<RectTransform>().DOAnchorPosX(0, 1.0f).SetEase(winease).OnComplete(()=>finishResultWinMove());
		while(!finishResultWin)yield return null; 
		yield return halfWait;

		rewardAnim();
		//Live2DVSDの停止
		CanvasAnim.enabled = false;
		Screen.SetActive(false);
		//Result Text Animation
		float gaugeTime = 2.0f;
		float _time = 0;
		float gaugeScore = 0;
		int starCnt = 0;
		Ease ease = Ease.InOutElastic;
		// gaugeScore is interpolated from 0 to score over two seconds, and the fill is relative to
		// the third star threshold. Example: score 15000 with StarScore[2] 20000 gives gaugeScore
		// 7500 and a fill of 0.375 at one second. Lerp clamps its factor at 1, so the loop ends
		// once two seconds have passed; a score of 0 skips the loop entirely.
		while(gaugeScore < score) {
			gaugeScore = Mathf.Lerp(0, score, _time / gaugeTime);
			ScoreGauge.fillAmount = gaugeScore / StageManager.StarScore[2];
			// Stars with an index above preStar - 1 were newly earned. With preStar 1, stars 1 and
			// 2 get the new-get crystal sprite.
			int _crysIdx = preStar - 1;
			if(gaugeScore > StageManager.StarScore[starCnt] && !Stars[starCnt].activeInHierarchy) {
				Stars[starCnt].SetActive(true);
				Stars[starCnt].transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(ease);
				if(starCnt > _crysIdx) {
					CrystalGetImg[starCnt].sprite = CrystalNewGetSprite;
				}
				//SE
				if(starCnt == 2) {
					AudioManager.PlaySoundEffect(AudioManager.GameSe.star3);
				} else if(starCnt == 1) {
					AudioManager.PlaySoundEffect(AudioManager.GameSe.star2);
				} else {
					AudioManager.PlaySoundEffect(AudioManager.GameSe.star1);
				}
				// starCnt stops at 2, so once the third star is active the check fails on every
				// later frame.
				if(starCnt < 2) {
					starCnt++;
				}
			}
			// The gauge sound is played on every frame while the gauge is filling.
			AudioManager.PlaySoundEffect(AudioManager.GameSe.gageUp);
			TotalScore.text = ((int)gaugeScore).ToString();
			_time += Time.deltaTime;
			yield return null;
		}
		// Sets the exact final values, since the last interpolated frame is truncated to an int
		// for display.
		ScoreGauge.fillAmount = score / StageManager.StarScore[2];
		TotalScore.text = ((int)score).ToString();
		//perfect
		if(isPerfect == 1) {
			yield return halfWait;
			PerfectObj.SetActive(true);
		}
		//High Score
		if(isHighScore == 1) {
			yield return halfWait;
			HighScore.SetActive(true);
			AudioManager.PlaySoundEffect(AudioManager.GameSe.highscore);
		}
		//tapで次へ
		yield return milTwoWait;
		TapToNextAnim();
	}
	void finishResultWinMove(){
		finishResultWin = true;
	}
	/// <summary>
	/// Drop icons were created at zero scale in setResultWindow, and here they grow to full size
	/// together.
	/// </summary>
	void rewardAnim() {
		if(rewards.Count < 1) {
			return;
		}
		Ease ease = Ease.InOutElastic;
		AudioManager.PlaySoundEffect(AudioManager.GameSe.itemDrop);
		for(int i = 0; i < rewards.Count; i++) {
			rewards[i].transform.DOScale(new Vector3(1, 1, 1), 1).SetEase(ease);
		}
	}
	void TapToNextAnim() {
		TapToNextImg.color = new Color(1, 1, 1, 0.3f);
		TapToNextImg.gameObject.SetActive(true);
		// Loops forever, fading between 0.3 and 1 alpha.
		TapToNextImg.DOFade(1, 1).SetLoops(-1, LoopType.Yoyo);
	}

	private IEnumerator kizunaWindowAnim() {
		if(iconLevel != null) {
			for(int i = 0; i < cardNum; i++) {
				iconLevel[i].text = nowLevel[i].ToString();
			}
		}
		EviNum.text = playerEviNum.ToString();
		// The total shown is the puzzle's evi plus all evi from drops.
		EviPlusNum.text = "+" + (GameManager.action.EviCount + allDropEviNum);
		BonusEvis[0].text = GameManager.action.EviCount.ToString();
		BonusEvis[1].text = allDropEviNum.ToString();
		KizunaWindow.SetActive(true);
		// Gauge coroutines are started without being awaited, so the four gauges animate at the
		// same time as the story windows below.
		for(int i = 0; i < cardNum; i++) {
			StartCoroutine(kizunaGauge(i));
		}
		if(kizunaStoryList.Count > 0){
			yield return twoWait;
			// Each story window opens after 0.55 s and is awaited until it closes, so windows
			// appear one at a time.
			for(int i = 0 ; i < kizunaStoryList.Count ; i++) {
				yield return new WaitForSeconds(0.55f);
				yield return StartCoroutine(showKizunaStoryWin(i));
			}
			KizunaStoryWin.SetWindow_InActive();
		}
	}

	/// <summary>
	/// Fills the bond gauge for one member: first through each gained level at 0.04 per frame, then
	/// toward the final experience. Example: start 100, next 200, exp 150 gives max 100 and a fill
	/// of 0.5; with a level gained, the bar reaches 1 after 13 frames, resets to 0 and raises the
	/// shown level.
	/// </summary>
	private IEnumerator kizunaGauge(int id) {
		int _nowlevel = nowLevel[id];
		int _nextlevel = nextLevel[id];
		float max = nowExpnext[id] - nowExpstart[id];
		float now = nowExp[id] - nowExpstart[id];
		float levelup = 0;
		// When the current experience equals the next threshold, the gauge is shown full and every
		// animation is skipped.
		if(nowExpnext[id] == nowExp[id]) {
			expGauge[id].fillAmount = 1;
			iconLevel[id].text = _nowlevel.ToString();
			yield break;
		}
		expGauge[id].fillAmount = now / max;
		Debug.Log("KIZUNA :" + id + "\n" + _nowlevel + " " + _nextlevel + " \n" + "nowlevelStart:" + nowExpstart[id] + " nextLevelStart:" + nextExpstart[id] + "\n" + "nowlevelnext:"
				+ nowExpnext[id] + " nextLevelNext:" + nextExpnext[id] + "\n" + "nowExp:" + nowExp[id] + " getExp:" + getExp[id] + " nextExp" + nextExp[id]);
		yield return halfWait;
		float bar = 0;
		if(_nextlevel - _nowlevel != 0) {
			float _bar = now / max;
			//レベルアップのとき
			while(_nowlevel < _nextlevel) {
				_bar += 0.04f;
				expGauge[id].fillAmount = _bar;
				if(_bar >= 1) {
					_bar = 0;
					expGauge[id].fillAmount = _bar;
					_nowlevel++;
					iconLevel[id].text = _nowlevel.ToString();
					//Level UPアニメーション
					if(!ParticleObj[id].activeInHierarchy) {
						ParticleObj[id].gameObject.SetActive(true);
					} else {
						ParticleObj[id].GetComponent<ParticleSystem>().Stop();
						ParticleObj[id].GetComponent<ParticleSystem>().Play();
					}
					//LevelUp Image
					if(!levelUpImg[id].activeInHierarchy) {
						levelUpImg[id].SetActive(true);
					}
					levelUpImg[id].transform.localScale = new Vector3(0.2f, 0.2f, 1);
					levelUpImg[id].transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.InOutBounce);
					AudioManager.PlaySoundEffect(AudioManager.GameSe.levelUp);
				}
				yield return null;
			}
			max = nextExpnext[id] - nextExpstart[id];
			now = nowExp[id];
			levelup = nextExpstart[id];
			bar = nextExpstart[id];
		} else {
			max = nowExpnext[id] - nowExpstart[id];
			now = nowExp[id] - nowExpstart[id];
			bar = now;
			levelup = 0;
			iconLevel[id].text = _nowlevel.ToString();
		}
		Debug.Log((bar) + "<" + now + "+" + getExp[id]);
		// Each frame adds 4% of getExp, so this phase takes about 25 frames whatever the amount of
		// experience.
		while(bar < now + getExp[id]) {
			bar += (getExp[id] * 0.04f);
			expGauge[id].fillAmount = (bar - levelup) / max;
			yield return null;
		}
	}

	/// <summary>
	/// Shows one unlocked story with the icon of its party slot and waits until the window reports
	/// it is closed.
	/// </summary>
	private IEnumerator showKizunaStoryWin(int idx) {
		int cardIdx = kizunaStoryidx[idx];
		KizunaStoryWin.SetKizunaWin(partyIcon[cardIdx] , kizunaStoryList[idx], kizunaStoryCharaIDList[idx]);
		KizunaStoryWin.SetWindow_Active();
		Debug.Log("showKizunaStoryWin: " + idx);
		while(true){
			if(!KizunaStoryWin.isOpened)break;
			yield return null;
		}
	}

	//Result Windowにデータ渡し
	private void setResultWindow(SimpleJSON.JSONNode drop) {
		// Only type 2 drops (card icons) and type 1 drops (evi counts) are handled; other types
		// are ignored.
		ScoreGauge.fillAmount = 0;
		score = GameManager.action.PuzzleScore;
		for(int j = 0; j < drop.Count; j++) {
			int _type = drop[j]["type"].AsInt;
			if(_type == 2) {
				GameObject obj = Instantiate(Reward);
				obj.transform.SetParent(rewardParent, false);
				obj.transform.localScale = new Vector3(0, 0, 1);
				//ドロップアイテムidは整数でくる・・・
				SimpleJSON.JSONNode _cardIdApi = drop[j]["id"];
				// The id node is converted to text and parsed with int.Parse, which throws if it
				// is not an integer.
				string file = cardData.GetCard(int.Parse(_cardIdApi)).SystemName + "_icons";
				cards.Add(file);
				obj.SetActive(true);
				rewards.Add(obj);
			} else if(_type == 1) {
				allDropEviNum += drop[j]["count"].AsInt;
			}
		}
		// Loads run one after another, so sprite i lands on rewards[i].
		StartCoroutine(setStartSprite());

	}

	private IEnumerator setStartSprite() {
		for(int i = 0; i < cards.Count; i++) {
			yield return StartCoroutine(setSprite(cards[i], i));
		}
		// The file list is cleared once every icon has been loaded.
		cards.Clear();
	}
	//リソースの読み込み（AssecBundle）
	private IEnumerator setSprite(string name, int j) {
		using(WWW www = new WWW("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + name)) {
			yield return www;
			var bundle = www.assetBundle;

			if(bundle != null) {
				rewards[j].GetComponent<Image>().sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", name));
				bundle.Unload(false);
			} else {
				Debug.LogError("GameClearProcess:");
				print("Fail to Load: " + name);
			}
		}
	}

	/// <summary>
	/// Marks the first preStar crystal images as obtained earlier. With preStar 2, indices 0 and 1
	/// get the plain sprite; a preStar above the image count would throw.
	/// </summary>
	private void setCrystalGetImgs(){
		if(preStar == 0)return;
		for(int i = 0 ; i< preStar ;i++){
			CrystalGetImg[i].sprite = CrystalGetSprite;
		}
	}

	private void setKizunaWindow(SimpleJSON.JSONNode party, SimpleJSON.JSONNode data) {
		for(int i = 0; i < cardNum; i++) {
			// The child paths must exist under each icon object, or GetComponent is called on a
			// null reference.
			iconLevel[i] = Icons[i].transform.FindChild("HeartNum/Num").GetComponent<Text>();
			expGauge[i] = Icons[i].transform.FindChild("KizunaGauge").GetComponent<Image>();
			levelUpImg[i] = Icons[i].transform.FindChild("levelUp").gameObject;
			ParticleObj[i] = Icons[i].transform.FindChild("Particle").gameObject;
		}
		//レベルに変化がある場合+アイコンの見た目を変化させる
		for(int i = 0; i < party.Count; i++) {
			for(int j = 0; j < party.Count; j++) {
				if(_party[i] == party[j]["uuid"].AsInt) {
					getExp[i] = party[j]["exp"].AsInt;
					nextExpnext[i] = party[j]["levelUp"]["expNext"].AsInt;
					nextExpstart[i] = party[j]["levelUp"]["expStart"].AsInt;
					nextLevel[i] = party[j]["levelUp"]["level"].AsInt;
					nextExp[i] = party[j]["levelUp"]["exp"].AsInt;
					preLevel[i] = party[j]["levelUp"]["level_before"].AsInt;
					break;
				}
			}
		}
		//キズナストーリーチェック
		checkKizunaStoryOpened(party);

		//初回クリアでHearのIconをTrue
		if(preStar == 0) {
			HeartIcon.SetActive(true);
		}
	}

	/// <summary>
	/// A member's story counts as unlocked when the level change crosses its threshold, meaning
	/// preLevel is below it and nextLevel at or above it. The card story is checked before the
	/// voice story, so at most one story is added per member. Example: levels 4 to 6 with a card
	/// threshold of 5 add the card story.
	/// </summary>
	private void checkKizunaStoryOpened(SimpleJSON.JSONNode party){
		kizunaStoryList.Clear();
		for(int i = 0; i < party.Count; i++) {
			for(int j = 0; j < party.Count; j++) {
				if(_party[i] == party[j]["uuid"].AsInt) {
					int _uuid = party[j]["uuid"].AsInt;
					int _cardScenarioLevel = SingletonMonoBehaviour<SceneDataManager>.Instance.CardData.GetCard(_uuid).CardScenarioLevel;
					int _voiceScenarioLevel = SingletonMonoBehaviour<SceneDataManager>.Instance.CardData.GetCard(_uuid).VoiceScenarioLevel;
					Debug.Log("KIZUNASTORY: preLevel" + preLevel[i] + "\nnextLevel" + nextLevel[i] + "\ncardLevel" + _cardScenarioLevel + "\n");
					if(preLevel[i] != nextLevel[i]) {
						if(preLevel[i] < _cardScenarioLevel && nextLevel[i] >= _cardScenarioLevel) {
							kizunaStoryList.Add(SingletonMonoBehaviour<SceneDataManager>.Instance.CardData.GetCard(_uuid).CardScenariolTitle);
							kizunaStoryidx.Add(i);
							kizunaStoryCharaIDList.Add(SingletonMonoBehaviour<SceneDataManager>.Instance.CardData.GetCard(_uuid).CharacterID);
							Debug.Log("CardStory解放" + _party[i]);
						} else if(preLevel[i] < _voiceScenarioLevel && nextLevel[i] >= _voiceScenarioLevel) {
							kizunaStoryList.Add(SingletonMonoBehaviour<SceneDataManager>.Instance.CardData.GetCard(_uuid).VoiceScenarioTitle);
							kizunaStoryidx.Add(i);
							kizunaStoryCharaIDList.Add(SingletonMonoBehaviour<SceneDataManager>.Instance.CardData.GetCard(_uuid).CharacterID);
							Debug.Log("VoiceStory解放" + _party[i]);
						}
					}
					break;
				}
			}
		}
	}
	//Heart問以降確認
	public void Retry() {
		// Shows the stage's heart cost before the player confirms the retry.
		heartNum.text = SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.ConstHeart.ToString();
		RetryWindow.Init();
		RetryWindow.WindowOpenAnimation();
	}
	/// <summary>
	/// Falls back to the first saved party when the stage has none, and reads four members from it.
	/// </summary>
	public void RetryConfirm() {
		if(isTapped)return;
		isTapped = true;
		StageDataManager _stage = SingletonMonoBehaviour<SceneDataManager>.Instance.StageData;
		int[] _clear = new int[cardNum];
		if(_stage.party == null) {
			_stage.party = SingletonMonoBehaviour<SceneDataManager>.Instance.PartyData.PartyInfo[0];
		}
		for(int i = 0; i < cardNum; i++) {
			_clear[i] = _stage.party.member[i].uuid;
		}
		WWWForm _form = new WWWForm();
		var _pram = new System.Collections.Hashtable() {
			{"party" , _clear},
			{"mapId" , _stage.MapId},
			{"stageId" , _stage.stageID}
        };
		_form.AddField("uid", SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.Uid);
		_form.AddField("params", LitJson.JsonMapper.ToJson(_pram));
		StartCoroutine(NetworkManager.Post(PuzzleAPIFinish, _form, "puzzleStartAPI"));
	}
	/// <summary>
	/// A failed check resets isTapped so the player can try again; on success the heart count and
	/// puzzle data are stored and the game scene is reloaded.
	/// </summary>
	private void PuzzleAPIFinish(SimpleJSON.JSONNode apiData) {
		if(!SingletonMonoBehaviour<SceneDataManager>.Instance.checkError.APIErrorCheck(apiData, SceneState.Map, String.Empty , "puzzleStartAPI")){
			isTapped = false;
			return;
		}
		SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.CurHeart = apiData["player"]["heart"].AsInt;
		SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.puzzleData = apiData;
		PieceManager.action.DeleteParticle();
		AudioManager.audioManager.SeUnload();
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadNextScene(SceneState.Game);
		PieceManager.action.DeleteCache();
		SingletonMonoBehaviour<Live2dController>.Instance.DeleteLive2D();
	}
	//Heart問以降確認-No
	public void RetryCancel() {
		RetryWindow.WindowCloseAnimation();
	}
	public void GoMapScene() {
		if(isTapped)return;
		isTapped = true;
		StartCoroutine(GoMapSceneCo());
	}
	/// <summary>
	/// Debug mode skips the clear story and goes straight to the map.
	/// </summary>
	private IEnumerator GoMapSceneCo() {
		if(GameManager.action.isDebug) {
			StageManager.DeleteIcon();
			PieceManager.action.DeleteParticle();
			AudioManager.audioManager.SeUnload();
			SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadNextScene(SceneState.Map);
			PieceManager.action.DeleteCache();
			SingletonMonoBehaviour<Live2dController>.Instance.DeleteLive2D();

			yield break;
		}
		//クリアストーリー再生
		if(SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.isPuzzleReplay == 1 || SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.isClear == 0) {
			resultBGM.DOFade(0, 2);
			yield return StartCoroutine(GoDialogue());
			mDialogueManager.PuzzleBGM = null;
			mDialogueManager.PuzzleBackGround = null;
		}
		StageManager.DeleteIcon();
		// The tutorial path sets progress 8 and stage id 1 and loads the tutorial instead of the
		// map.
		if(isTutorial) {
			SingletonMonoBehaviour<SceneLoadManager>.Instance.tutorialProgress = 8;
			SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadTutorial();
			SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.stageID = 1;
			PieceManager.action.DeleteParticle();
			AudioManager.audioManager.SeUnload();
			PieceManager.action.DeleteCache();
			SingletonMonoBehaviour<Live2dController>.Instance.DeleteLive2D();
			yield return 0;
		} else {
			PieceManager.action.DeleteParticle();
			AudioManager.audioManager.SeUnload();
			SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadNextScene(SceneState.Map);
			PieceManager.action.DeleteCache();
			SingletonMonoBehaviour<Live2dController>.Instance.DeleteLive2D();
		}
		
	}
	/// <summary>
	/// Hides the puzzle mask while the dialogue runs; the dialogue's PuzzleMask event calls
	/// FadeInPuzzleMask to show it again.
	/// </summary>
	private IEnumerator GoDialogue() {
		GameObject _dialogMana = Instantiate(GameManager.action.DialogueSet);
		GameManager.action.PuzzleMask.SetActive(false);
		_dialogMana.GetComponent<mDialogueManager>().PuzzleMask.AddListener(FadeInPuzzleMask);
		yield return StartCoroutine(_dialogMana.GetComponent<mDialogueManager>().StartDialogue(StageManager.dialogueFileB, true));
	}
	void FadeInPuzzleMask() {
		GameManager.action.PuzzleMask.SetActive(true);
	}
	void fadeOutBGMObj() {
		GameManager.action.BGMFadeOut();
	}

	/// <summary>
	/// Type 1 runs the result tutorial and type 2 the bond tutorial; any other value only activates
	/// the window.
	/// </summary>
	private IEnumerator ResultTutorialProcess(int type){
		puzzleTutorialwin.gameObject.SetActive(true);
		switch(type){
			case 1:
				yield return StartCoroutine(puzzleTutorialwin.ResultTutorialCo());
				break;
			case 2:
				yield return StartCoroutine(puzzleTutorialwin.KizunaTutorialCo());
				break;
			default:
				break;
		}		
	}
}
