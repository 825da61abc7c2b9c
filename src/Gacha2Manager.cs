/*
 * Plays a gacha draw presentation and hands the drawn results to the rest of the game through
 * public static fields. Start builds GachaInfo from Gacha2DataManager, binds five crystal or
 * evidence objects, and passes the stored server response to OnFinish. OnFinish checks the
 * response, updates player currencies and starts registrationResource, which parses results and
 * cards, loads asset bundles into the Gacha2LoadManager caches, derives scroll positions and calls
 * FinishLoadScene. audioStart, handed to SceneLoadManager as a callback, runs StartGacha: the
 * crystals gather into the capsule, then Scroll, ShadowCoroutine and LastSceneCoroutine run in
 * turn, with Update moving the backgrounds while gachaState is Scrolling or Flare.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using multi;
using torretroLib;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using SimpleJSON;

namespace Gacha
{
	public class Gacha2Manager : MonoBehaviour
	{
		/// <summary>
		/// Current step (0 to 6) of the Scroll state machine; Scroll resets it to 0 each time it
		/// starts.
		/// </summary>
		[NonSerialized]
		public static int scrollstate = 0;

		public GameObject kikyuu;
		/// <summary>
		/// Needs at least five slots, because Start fills indexes 0 to 4 for gacha types 1 and 2,
		/// and InstantiateCristals spaces every slot evenly around the capsule.
		/// </summary>
		public GameObject[] Cristals;
		public GameObject Capsule;
		public GameObject capsuleParticle;
		public GameObject capsuleParticle2;
		public GameObject capsuleParticle3;
		public GameObject rainParticle;
		public ParticleSystem windParticle;
		public ParticleSystem windParticle2;
		public GameObject ArrowWord;
		public GameObject background;
		public GameObject[] background2;
		public GameObject[] background3;
		public GameObject accelerateSE;
		public Gacha2WhiteMask flareWhiteMask;
        GameObject Flare2;
		GameObject Shadow;
		GameObject whiteout;
		GameObject whiteoutMask;
		GameObject whiteoutLine;
		GameObject lastscene;
		/// <summary>
		/// Cache of last-scene instances indexed by (int)Rarelevel; Awake sizes it to six, so
		/// rarity values must be 0 to 5.
		/// </summary>
		GameObject[] LastScene;

		/// <summary>
		/// Radius is the circle the crystals appear on, GatherTime is the number of 0.02 s gather
		/// steps, and GatherSpeed is turned into the per-step fraction gatherSpeed.
		/// </summary>
		public float Radius           = 4f;
		public int GatherTime         = 6;
		public float GatherSpeed      = 1.5f;

		public int CristalExpansionTime              = 5;
		public int CristalEffectExpansionTime        = 2;
		public int CristalEffectShrinkTime           = 4;
		public float CristalEffect2ExpansionTime     = 0.04f;
		public float CristalEffect2ExpansionRatio    = 0.16f;
		public float CristalWaitTime                 = 0.4f;
		public float CristalAppearTime               = 0.06f;
		public float ArrowWordWaitTime               = 0.1f;

		public int CapsuleExpansionTime              = 8;
		public int CapsuleEffectExpansionTime        = 5;
		public int CapsuleEffectShrinkTime           = 5;
		public float CapsuleEffect2ExpansionRatio    = 2f;
		public float CapsuleEffect2ExpansionTime     = 0.1f;

		public float ShakeSpeed2                      = 1f;
		public float ShakeAmplitude2                  = 0.06f;

		public float ShakeSpeed              = 8f;
		public float ShakeAmplitude          = 0.15f;

		/// <summary>
		/// NonSerialized, so an inspector value is never kept; Awake overwrites it from the camera
		/// on every load.
		/// </summary>
		[NonSerialized]
		public float DragJudgeDistance               = 4.5f;

		public float BalloonSpeed            = 5f;
		public Vector3 BalloonDirection      = new Vector3(1f, 2f, 0f);

		public float HotAirBalloonSpeed      = 8f;
		public Vector3 HotAirBalloonDirectin = new Vector3(-1f, 1f, 0f);

		public float ResizeSpeed             = 4f;
		public float ResizeScale             = 0.4f;

		public float ScrollSpeed             = 80f;
		public float ScrollSpeed2            = 16f;
		public float ScrollSpeed3            = 8f;
		/// <summary>
		/// Fraction of ScrollSpeed the scroll slows to when the background reaches an expand
		/// position; see decelate.
		/// </summary>
		public float decelationratio         = 0.1f;

		public float CapsuleResizeRatio      = 2f;
		/// <summary>
		/// Multiplied by ScrollStartPosition to get point, the lead distance before each expand
		/// position.
		/// </summary>
		public float pointratio              = 0.15f;

		public float AnimationTime           = 2f;
		public float whiteouttime            = 0.4f;
		public float ShadowSlideSpeed        = 0.1f;
		public float LastSceneSetTime        = 1f;
		public float VoiceTime               = 2f;
		public float SlideInSpeed            = 0.15f;

		/// <summary>
		/// These statics stay set after the scene is left, until the next draw overwrites them.
		/// </summary>
		public static GachaInfo gachaInfo;
		public static Gacha2Dictionaries.RareLevel Rarelevel;
		public static Gacha2Dictionaries.RareLevel highestRarelevel;
		/// <summary>
		/// Scroll and the flare states are assigned here, but this class never assigns Scrolling
		/// itself; StartGacha waits on that value.
		/// </summary>
		public static GachaState gachaState = GachaState.Notprepared;

		/// <summary>
		/// Fraction of the remaining distance to the capsule that each crystal covers per gather
		/// step.
		/// </summary>
		private float gatherSpeed;
		private float ScrollVerocity;
		private float point;

		/// <summary>
		/// Background x positions: the scroll runs from ScrollStartPosition to its mirror
		/// ScrollEndPosition, and the three expand positions lie between them.
		/// </summary>
		private float ScrollStartPosition;
		private float FirstExpandPosition;
		private float SecondExpandPosition;
		private float ThirdExpandPosition;
		private float ScrollEndPosition;

		/// <summary>
		/// Number of results still to show; the result on screen is always result[resultNum -
		/// JurenLength].
		/// </summary>
		public static int JurenLength;

		public static string currentCharacterName;

		/// <summary>
		/// Wrap distance for the two parallax tile rows; see scrollbackground.
		/// </summary>
		private float bg2width;
		private float bg3width;

		/// <summary>
		/// Capsule scale captured at load, restored after each expansion.
		/// </summary>
		private Vector3 CapsuleScale;

		/// <summary>
		/// Draw parameters; Start builds it from Gacha2DataManager with the three-argument
		/// constructor, and both constructors leave isRepeated false.
		/// </summary>
		public class GachaInfo
		{
			public int ID;
			public int type;
			public int frequency;
			public bool isRepeated;
			public GachaInfo ()
			{
				this.ID = 2;
				this.type = 2;
				this.frequency = 10;
				this.isRepeated = false;
			}
			public GachaInfo (int ID, int type, int freq)
			{
				this.ID = ID;
				this.type = type;
				this.frequency = freq;
				this.isRepeated = false;
			}
		}

		/// <summary>
		/// Presentation phase; Update moves the backgrounds only in Scrolling and Flare, and Scroll
		/// ends once the state is LastScene.
		/// </summary>
		public enum GachaState
		{
			Notprepared		= 0,
			BeforeDragging,
			Dragging,
			Released,
			Scrolling,
			Flare,
			Shadow,
			Voice,
			LastScene,
		}

		/// key = id, value = sysName
		public static Dictionary<int, string> kikyuID = new Dictionary<int, string>
		{
			{ 0, "kikyu_aoyama" },
			{ 1, "kikyu_imaoji" },
			{ 2, "kikyu_natsume" },
			{ 3, "kikyu_seki" },
			{ 4, "kikyu_watabe" },
			{ 5, "kikyu_yui" }
		};

		/// <summary>
		/// Filled by registrationResource from the response's "result" and "cardList" arrays;
		/// resultNum and CardNum are their lengths.
		/// </summary>
		public static Result[] result;
		public static JSONNode levelUp;
		public static DataManager.Card[] cardList;
		public static int resultNum;
		public static int CardNum;


		/// <summary>
		/// Chooses which Gacha2LoadManager dictionary setResource fills and whether a Sprite (.png)
		/// or an AudioClip (.mp3) is loaded.
		/// </summary>
		private enum SpriteType
		{
			cardIconl		= 0,
			cardIconlName,
			cardCutin,
			cutinName,
			charaLine,
			kikyu,
			gachaTama,
			wave,
		}

	    /// <summary>
	    /// Point a/b of the way from ScrollStartPosition to ScrollEndPosition; with start 10 and
	    /// end -10, (2, 7) gives 50/7 - 20/7 ≈ 4.29.
	    /// </summary>
	    private float DecidePosition(float a, float b)
	    {
	        return ScrollStartPosition * (b - a) / b + ScrollEndPosition * a / b;
	    }
	    
		void Awake()
		{
			// World x distance between the screen centre and 30% of the width, so
			// DragJudgeDistance equals a fifth of the screen width in world units.
			Vector3 p = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
			Vector3 q = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(Screen.width * 0.3f, Screen.height * 0.5f));
			DragJudgeDistance = p.x - q.x;
			Debug.Log("DragJudgeDistance = " + DragJudgeDistance);

			gachaState = GachaState.Notprepared;

			// The end is the mirror of the start about x = 0, so the scroll crosses the origin
			// halfway.
			ScrollStartPosition = background.transform.position.x;
			ScrollEndPosition = - background.transform.position.x;
			ScrollVerocity = ScrollSpeed;

			// Span from the first to the last tile, scaled by 800/600; tiles at -6 and 6 give 12 ×
			// 4/3 = 16.
			bg2width = background2[background2.Length - 1].transform.position.x - background2[0].transform.position.x;
			bg2width *= (800.0f/600.0f);
			bg3width = background3[background3.Length - 1].transform.position.x - background3[0].transform.position.x;
			bg3width *= (800.0f/600.0f);

			LastScene = new GameObject[6];
			capsuleParticle.gameObject.SetActive(false);
		}

		/// <summary>
		/// Empties all eight load caches, as CacheMemRelease does, and also clears the crystal
		/// slots.
		/// </summary>
		public void ClearCache()
		{
			Gacha2LoadManager.CardIconl.Clear();
			Gacha2LoadManager.CardIconlName.Clear();
			Gacha2LoadManager.CardCutin.Clear();
			Gacha2LoadManager.CutinName.Clear();
			Gacha2LoadManager.CharaLine.Clear();
			Gacha2LoadManager.KikyuImg.Clear();
			Gacha2LoadManager.GachaTamaImg.Clear();
			Gacha2LoadManager.WaveFile.Clear();

			for (int i = 0;i<Cristals.Length;i++){
				Cristals[i] = null;
			}

		}
		void Start()
		{

			// audioStart is handed to the loader as its callback, so the animation starts from the
			// loader rather than from here.
			SceneLoadManager.Instance.StartLoadScene(this.audioStart);

			Debug.Log (" GachaId = " + Gacha2DataManager.Id + " GachaType = " + Gacha2DataManager.gachaType + " Freq = " + Gacha2DataManager.frequency);

    		gachaInfo = new GachaInfo(Gacha2DataManager.Id, Gacha2DataManager.gachaType, Gacha2DataManager.frequency);

			// For any other type, the Cristals slots keep whatever the inspector assigned.
			if (gachaInfo.type == 1) {
				GameObject go = GameObject.Find("/Evidences");
				Cristals[0] = go.transform.FindChild("Evi").gameObject;
				Cristals[1] = go.transform.FindChild("Evi (1)").gameObject;
				Cristals[2] = go.transform.FindChild("Evi (2)").gameObject;
				Cristals[3] = go.transform.FindChild("Evi (3)").gameObject;
				Cristals[4] = go.transform.FindChild("Evi (4)").gameObject;
			} else if (gachaInfo.type == 2) {
				GameObject go = GameObject.Find("/Cristals");
				Debug.Assert(go.transform.FindChild("Cristal (1)").gameObject != null);
				Cristals[0] = go.transform.FindChild("Cristal").gameObject;
				Cristals[1] = go.transform.FindChild("Cristal (1)").gameObject;
				Cristals[2] = go.transform.FindChild("Cristal (2)").gameObject;
				Cristals[3] = go.transform.FindChild("Cristal (3)").gameObject;
				Cristals[4] = go.transform.FindChild("Cristal (4)").gameObject;
			}
			// Runs synchronously with the response already held by Gacha2DataManager.
			OnFinish(Gacha2DataManager.response);

		}

		/// <summary>
		/// Returns every result index whose ID matches; with no match it logs an error and returns
		/// null, which registrationResource turns into an empty list.
		/// </summary>
		public static List<int> getResultIndexesFromID(int ID)
		{
			List<int> ans = new List<int>();
			for (int i = 0; i < result.Length; i++) {
				if (result[i].ID == ID) {
					ans.Add(i);
				}
			}
			if (ans.Count != 0) {
				return ans;
			}
			else {
				Debug.LogError("invalid ID");
				return null;
			}
		}

		public void OnFinish( JSONNode data )
		{
	        // levelUp is stored before the error check, so it is set even for a failed response.
	        levelUp = data["levelUp"];
	        Debug.Log(levelUp.ToString());
            // On a failed check, BGM is stopped and released from persistence and nothing is
            // loaded, so FinishLoadScene is not reached from here.
            if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Gacha, string.Empty, string.Empty))
            {
                Debug.Log("Onfinishでエラーチェックした");

                Gacha2BGMManager.Instance.gameObject.GetComponent<AudioSource>().Stop();
                Gacha2BGMManager.Instance.gameObject.GetComponent<Gacha2BGMManager>().dontDestroyEnabled = false;
                return;
            }

            // Currency totals are overwritten with the server's values, not adjusted locally.
            SceneDataManager.Instance.PlayerData.CurEventPoint = data ["player"]["eventPoint"].AsInt;
            SceneDataManager.Instance.PlayerData.CurCrystal = data ["player"]["crystal"].AsInt;
            SceneDataManager.Instance.PlayerData.CurEvi = data["player"]["evi"].AsInt;

            StartCoroutine(registrationResource(data));
        }

		public static void CacheMemRelease(){
				Gacha2LoadManager.CardIconl.Clear();
				Gacha2LoadManager.CardIconlName.Clear();
				Gacha2LoadManager.CardCutin.Clear();
				Gacha2LoadManager.CutinName.Clear();
				Gacha2LoadManager.CharaLine.Clear();
				Gacha2LoadManager.KikyuImg.Clear();
				Gacha2LoadManager.GachaTamaImg.Clear();
				Gacha2LoadManager.WaveFile.Clear();
		}

		/// <summary>
		/// Loads the bundle named file from the local cache path and stores its asset under key
		/// file in the dictionary chosen by type; the asset inside must be named file plus the
		/// extension.
		/// </summary>
		IEnumerator setResource(string file, SpriteType type)
		{
			using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file))
			{
				yield return www;

				AssetBundle bundle = www.assetBundle;
				if (bundle != null)
				{
					switch (type)
					{
						case SpriteType.cardIconl:
							// A key that is already cached keeps its first asset; the new bundle
							// is unloaded and nothing is added.
							if (Gacha2LoadManager.CardIconl.ContainsKey(file))
							{
								bundle.Unload(false);
								yield break;
							}
							Gacha2LoadManager.CardIconl.Add(file, bundle.LoadAsset<Sprite>(file + ".png"));
							break;
						case SpriteType.cardIconlName:
							if (Gacha2LoadManager.CardIconlName.ContainsKey(file))
							{
								bundle.Unload(false);
								yield break;
							}
							Gacha2LoadManager.CardIconlName.Add(file, bundle.LoadAsset<Sprite>(file + ".png"));
							break;
						case SpriteType.cardCutin:
							if (Gacha2LoadManager.CardCutin.ContainsKey(file))
							{
								bundle.Unload(false);
								yield break;
							}
							Gacha2LoadManager.CardCutin.Add(file, bundle.LoadAsset<Sprite>(file + ".png"));
							break;
						case SpriteType.cutinName:
							if (Gacha2LoadManager.CutinName.ContainsKey(file))
							{
								bundle.Unload(false);
								yield break;
							}
							Gacha2LoadManager.CutinName.Add(file, bundle.LoadAsset<Sprite>(file + ".png"));
							break;
						case SpriteType.charaLine:
							if (Gacha2LoadManager.CharaLine.ContainsKey(file))
							{
								bundle.Unload(false);
								yield break;
							}
							Gacha2LoadManager.CharaLine.Add(file, bundle.LoadAsset<Sprite>(file + ".png"));
							break;
						case SpriteType.kikyu:
							if (Gacha2LoadManager.KikyuImg.ContainsKey(file))
							{
								bundle.Unload(false);
								yield break;
							}
							Gacha2LoadManager.KikyuImg.Add(file, bundle.LoadAsset<Sprite>(file + ".png"));
							break;
						case SpriteType.gachaTama:
							if (Gacha2LoadManager.GachaTamaImg.ContainsKey(file))
							{
								bundle.Unload(false);
								yield break;
							}
							Gacha2LoadManager.GachaTamaImg.Add(file, bundle.LoadAsset<Sprite>(file + ".png"));
							break;
						case SpriteType.wave:
							if (Gacha2LoadManager.WaveFile.ContainsKey(file))
							{
								bundle.Unload(false);
								yield break;
							}
							Gacha2LoadManager.WaveFile.Add(file, bundle.LoadAsset<AudioClip>(file + ".mp3"));
							break;
					}
					// Unload(false) frees the bundle but keeps the asset just loaded, so the
					// cached Sprite or AudioClip stays usable.
					bundle.Unload(false);
				}
				else
				{
					Debug.LogError("Gacha2Manager: ");
					print("Fail to Load: " + file);
				}
			}
		}

		/// <summary>
		/// Parses the response, loads all assets the presentation needs, links results to cards,
		/// derives scroll values, and finally tells the loader the scene is ready.
		/// </summary>
		IEnumerator registrationResource(JSONNode data)
		{
		    // Defers the work by one frame.
		    yield return 0;

            resultNum = data["result"].Count;
            result = new Result[resultNum];
			for (int i = 0; i<resultNum; i++) {
				result[i] = new Result (data["result"][i]);
			}

			CardNum = data["cardList"].Count;
			cardList = new DataManager.Card[CardNum];
			for (int i = 0; i<CardNum; i++) {
				cardList[i] = new DataManager.Card (data["cardList"][i]);
			}

			int resultCount = 0;

			// resources
			while (resultCount < resultNum) {
				Debug.Log("result = " + result[resultCount].LinesFile);
				// Results without a lines file load neither lines nor voice; for the others the
				// lines sprite loads in the background while the voice clip is awaited.
				if (result[resultCount].LinesFile == null) {
					resultCount++;
				}
				else {
					StartCoroutine(setResource(result[resultCount].LinesFile + "_lines", SpriteType.charaLine));
					yield return StartCoroutine(setResource(result[resultCount].WaveFile , SpriteType.wave ));
					resultCount++;
				}
			}

			// card infomation
			for (int maxcount = cardList.Length ,count = 0 ; count < maxcount; count++) {
				// These four loads per card are started without waiting; they run alongside the
				// awaited balloon and capsule loads below.
				StartCoroutine(setResource(cardList[count].SystemName + "_cutin" , SpriteType.cardCutin ));
				StartCoroutine(setResource(cardList[count].SystemName + "_name"  , SpriteType.cutinName ));
				StartCoroutine(setResource(cardList[count].SystemName + "_iconl" , SpriteType.cardIconl ));
				StartCoroutine(setResource(cardList[count].SystemName + "_iconl_name", SpriteType.cardIconlName ));
			}
			// kikyuu
			for (int i = 0; i < 6; i++) {
				// kikyuID must contain the keys 0 to 5.
				Debug.Log("kikyuID = " + kikyuID[i]);
				yield return StartCoroutine(setResource(kikyuID[i], SpriteType.kikyu ));
			}
			// Runs only after all six balloon sprites are cached.
			Gacha.kikyuu.instance.Init();
			// gacha tama
			for (int i = 1; i <= 2; i++) {
				yield return StartCoroutine(setResource("gachadama" + i, SpriteType.gachaTama ));
			}

			// EvidenceのIndexを探す
			for (int i = 0; i < CardNum; i++) {
				// Each result records the index of its card; if two cards share an ID, the later
				// card wins.
				foreach (int resultIndex in getResultIndexesFromID(cardList[i].Id) ?? new List<int>()) {
								result[resultIndex].indexOfCardList = i;
				}
			}

			Debug.Assert(resultNum != 0);
			
			// Without results or cards the draw cannot be shown, so the player is returned to
			// Home.
			if (resultNum == 0 || CardNum == 0) {
				Debug.LogError("evi error");
				Gacha2BGMManager.Instance.dontDestroyEnabled = false;
				SceneLoadManager.Instance.LoadNextScene(SceneState.Home);
				yield break;
			}
			Debug.Log("resultNum = " + resultNum);
			Debug.Log("cardNum   = " + CardNum);

			// Only 1 or 10 results are expected, but any other count only logs and continues.
			if (resultNum != 1 && resultNum != 10) {
				Debug.LogError("resultNum error : resultNum = " + resultNum);
			}

			Debug.Log(getHighestRareLevel());

			JurenLength = resultNum;
			// The first result is shown first; Juren later uses RareLevelName for the next ones.
			Rarelevel = (Gacha2Dictionaries.RareLevel)result[0].Rarity;
			highestRarelevel = Gacha2Dictionaries.RareLevelName((int)getHighestRareLevel());
			currentCharacterName = cardList[result[0].indexOfCardList].SystemName;

			// With GatherSpeed 1.5 this is 0.5/1.5 = 1/3, so each step keeps 2/3 of the offset;
			// after six steps (2/3)^6 ≈ 0.088 remains, about 0.35 of a radius of 4.
			gatherSpeed     = (GatherSpeed - 1f) / GatherSpeed;
			// These are 2/7, 4/7 and 6/7 of the way along the scroll; with start 10 they are about
			// 4.29, -1.43 and -7.14.
			FirstExpandPosition  = DecidePosition(2f, 7f);
			SecondExpandPosition = DecidePosition(4f, 7f);
			ThirdExpandPosition  = DecidePosition(6f, 7f);

			ScrollVerocity = ScrollSpeed;
			CapsuleScale = Capsule.transform.localScale;
			// With start 10 and pointratio 0.15, point is 1.5.
			point = ScrollStartPosition * pointratio;

			SceneLoadManager.Instance.FinishLoadScene();
		}
		/// <summary>
		/// Starts the animation and the BGM together.
		/// </summary>
		void audioStart(){
				StartCoroutine(StartGacha());
				Gacha2BGMManager.Instance.BGMPlay();
		}
		void Update()
		{
			switch (gachaState) {
				case GachaState.Scrolling:
					// Only capsuleParticle3 travels with the background, and only while Scrolling.
					background.transform.Translate(-ScrollVerocity * Time.deltaTime, 0f, 0f);
					capsuleParticle3.transform.Translate(-ScrollVerocity * Time.deltaTime, 0f, 0f);
					scrollbackground (background2, ScrollSpeed2, bg2width);
					scrollbackground (background3, ScrollSpeed3, bg3width);
					break;
				case GachaState.Flare:
					background.transform.Translate(-ScrollVerocity * Time.deltaTime, 0f, 0f);
					scrollbackground (background2, ScrollSpeed2, bg2width);
					scrollbackground (background3, ScrollSpeed3, bg3width);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Moves each tile left faster than the main background by speed, giving parallax.
		/// </summary>
		private void scrollbackground(GameObject[] bgs, float speed, float width)
		{
			foreach (GameObject bg in bgs) {
				bg.transform.Translate(new Vector3(-(ScrollVerocity + speed) * Time.deltaTime, 0f, 0f));
				// A tile that passes -width/2 jumps right by one width; with width 16, a tile at
				// -8.1 moves to 7.9.
				if (bg.transform.position.x < -width/2.0f) {
					bg.transform.Translate(new Vector3(width, 0, 0));
				}
			}
		}
        public static GameObject dummyload(string path)
        {
            return Gacha2LoadManager.GetPrefab(path);
        }

        /// <summary>
        /// Destroys obj, then asks Unity to unload assets no longer referenced.
        /// </summary>
        public static void dummydestroy(GameObject obj)
        {
            Destroy(obj);
            Resources.UnloadUnusedAssets();
        }

		/// <summary>
		/// Runs the whole presentation for the first result; later results continue through Juren,
		/// which starts new LastSceneCoroutine instances that this method does not wait for.
		/// </summary>
		public IEnumerator StartGacha()
		{
			yield return StartCoroutine(InstantiateCristals());
			capsuleParticle2.gameObject.SetActive(true);
			capsuleParticle3.gameObject.SetActive(true);

			while (gachaState != GachaState.Scrolling) yield return null;

			// Not awaited: the arrow text is removed 0.5 s later while Scroll runs.
			StartCoroutine(Destroys());
			yield return StartCoroutine(Scroll());
			rainParticle.GetComponent<ParticleSystem>().Stop();
			windParticle.Stop();
			windParticle2.Stop();
			yield return StartCoroutine(ShadowCoroutine());
			yield return StartCoroutine(LastSceneCoroutine());
		}

		/// <summary>
		/// Relies on gatherSpeed already being set by registrationResource.
		/// </summary>
		IEnumerator InstantiateCristals()
	    {
	        yield return new WaitForSeconds(0.5f);

        	for (int i = 0;i < Cristals.Length; i++) {
        		Cristals[i].SetActive(true);
        		// Angle 2π(0.25 + i/n) starts at the top and goes counter-clockwise; five crystals
        		// sit at 90°, 162°, 234°, 306° and 18°.
        		Cristals[i].transform.position = Capsule.transform.position + new Vector3(Radius * Mathf.Cos(2f * (0.25f + ((float)i)/Cristals.Length) * Mathf.PI), Radius * Mathf.Sin(2f * (0.25f + ((float)i)/Cristals.Length) * Mathf.PI), 0f);
        		yield return new WaitForSeconds(CristalAppearTime);
        	}

	    	yield return new WaitForSeconds(CristalWaitTime);

        	for (int j = 0;j < GatherTime; j++) {
        		for (int i = 0;i < Cristals.Length; i++) {
        			Cristals[i].transform.position = Cristals[i].transform.position * (1 - gatherSpeed) + Capsule.transform.position * gatherSpeed;
        		}
        		yield return new WaitForSeconds(0.02f);
        	}
        	Capsule.SetActive(true);
        	StartCoroutine(AppearArrowWord());

        	// The gathered crystals are destroyed once the capsule is shown.
        	for (int i = 0;i < Cristals.Length; i++) {
        		dummydestroy(Cristals[i]);
        	}
		}
		IEnumerator AppearArrowWord()
		{

			yield return new WaitForSeconds(ArrowWordWaitTime);

			ArrowWord.SetActive(true);
		}

		IEnumerator Destroys()
		{
			yield return new WaitForSeconds(0.5f);

			dummydestroy (ArrowWord);
		}

		/// <summary>
		/// Linear slowdown: ScrollSpeed at expand + point, down to ScrollSpeed × decelationratio at
		/// the expand position; with 80, 0.1 and point 1.5, halfway gives 80 × (0.9 × 0.5 + 0.1) =
		/// 44.
		/// </summary>
		private void decelate(float expandposition)
		{
				ScrollVerocity = ScrollSpeed * ((1f - decelationratio) * (background.transform.position.x - expandposition) / point + decelationratio);
		}

		/// <summary>
		/// Runs each frame until gachaState is LastScene; the step advances as the background
		/// passes the expand positions, and the highest rarity decides at which of the three the
		/// flare ends the scroll.
		/// </summary>
		IEnumerator Scroll()
		{
            // Loaded now but kept hidden until a step triggers the flare.
            Flare2 = (GameObject)Instantiate(dummyload("flare"), new Vector3(0.5f, 0, 0), Quaternion.identity);
			Flare2.SetActive(false);

			capsuleParticle.gameObject.SetActive(true);

			bool playedAccelerateSE = false;

			scrollstate = 0;
			windParticle.Play();
			windParticle2.Play();

			while (gachaState != GachaState.LastScene) {
				switch (scrollstate) {
					case 0:
						// Step 0: at point before the first position, ranks up to 2 go to step 1
						// (flare at the first position); higher ranks go to step 2 and start the
						// balloon.
						if (background.transform.position.x < FirstExpandPosition + point) {
							if ((int)highestRarelevel <= 2) {	// N R SR
								scrollstate += 1;
							}
							else {
								scrollstate += 2;
								kikyuu.GetComponent<Gacha.kikyuu>().start();	//出現kikyu_start呼び出し
							}
						}
						break;
					case 1:
						if (background.transform.position.x < FirstExpandPosition) {
							gachaState = GachaState.Flare;
							Flare2.SetActive(true);
							StartCoroutine(flareWhiteMask.whiteIn());
							// Update keeps scrolling during this wait because gachaState is Flare.
							yield return new WaitForSeconds(AnimationTime);
							gachaState = GachaState.LastScene;
						}
                        break;
					case 2:
							// Step 2: the capsule grows while the scroll slows toward the first
							// position, then resets and continues at full speed; rain Play is
							// called on every frame of this step.
							rainParticle.SetActive(true);
							rainParticle.GetComponent<ParticleSystem>().Play();
							if (background.transform.position.x > FirstExpandPosition) {
								// The growth factor runs from 0 at first + point to 1 at the first
								// position; with ratio 2, halfway adds (0.9, 1, 0).
								Capsule.transform.localScale = CapsuleScale + CapsuleResizeRatio * (1f - (background.transform.position.x - FirstExpandPosition)/point) * new Vector3(0.9f, 1f, 0f);
								decelate(FirstExpandPosition);
							}
							else {
								Capsule.transform.localScale = CapsuleScale;
								ScrollVerocity = ScrollSpeed;
								scrollstate += 1;
							}
						break;
					case 3:
							// The flag makes the accelerate sound start once per step.
							if (!playedAccelerateSE) {
							accelerateSE.GetComponent<AudioSource> ().Play ();
								playedAccelerateSE = true;
							}
							// Step 3: at point before the second position, SR goes to step 4
							// (flare there); any other rank goes to step 5.
							if (background.transform.position.x < SecondExpandPosition + point) {
								if (highestRarelevel == Gacha2Dictionaries.RareLevel.SR) {
									scrollstate += 1;
								}
								else {
									scrollstate += 2;
								}
							}
						break;
					case 4:
							// Step 4 stops the accelerate sound on every frame until the flare
							// fires at the second position.
							accelerateSE.GetComponent<AudioSource> ().Stop ();
						playedAccelerateSE = false;
							if (background.transform.position.x < SecondExpandPosition) {
								gachaState = GachaState.Flare;
								Flare2.SetActive(true);
								StartCoroutine(flareWhiteMask.whiteIn());
								yield return new WaitForSeconds(AnimationTime);
								gachaState = GachaState.LastScene;
							}
						break;
					case 5:
						// Step 5: same growth and slowdown as step 2, at the second position; the
						// flag is cleared so step 6 plays the sound again.
						playedAccelerateSE = false;
						if (background.transform.position.x > SecondExpandPosition) {
								Capsule.transform.localScale = CapsuleScale + CapsuleResizeRatio * (1f - (background.transform.position.x - SecondExpandPosition) / point) * new Vector3(0.9f, 1f, 0f);
								decelate(SecondExpandPosition);
							}
							else {
							Capsule.transform.localScale = CapsuleScale;
							ScrollVerocity = ScrollSpeed;
								scrollstate += 1;
							}
						break;
					case 6:
						if (!playedAccelerateSE) {
							accelerateSE.GetComponent<AudioSource> ().Play ();
							playedAccelerateSE = true;
						}
						// Step 6 always ends with the flare at the third position.
						if (background.transform.position.x < ThirdExpandPosition) {
								gachaState = GachaState.Flare;
								Flare2.SetActive(true);
								StartCoroutine(flareWhiteMask.whiteIn());
								yield return new WaitForSeconds(AnimationTime);
								gachaState = GachaState.LastScene;
							}
						break;
					}

				yield return null;
			}

			// The parallax tiles and capsule go once the scroll ends; the main background is
			// removed in ShadowCoroutine.
			foreach (GameObject bg in background2)
				dummydestroy (bg);
			foreach (GameObject bg in background3)
				dummydestroy (bg);
			dummydestroy(Capsule);
		}

		/// <summary>
		/// Builds the shadow and whiteout objects, removes the flare, and fades to white;
		/// whiteoutMask and whiteoutLine set here are used by LastSceneCoroutine.
		/// </summary>
		IEnumerator ShadowCoroutine()
		{
			Shadow = (GameObject)Instantiate(dummyload("CharacterShadowPrefabSecond"), Vector3.zero, Quaternion.identity);
            whiteout = (GameObject)Instantiate(dummyload("whiteout"), Vector3.zero, Quaternion.identity);
			whiteoutMask = whiteout.transform.FindChild("mask").gameObject;
			whiteoutLine = whiteout.transform.FindChild("line").gameObject;
			Debug.Assert(whiteoutMask != null);

            dummydestroy (Flare2);
			flareWhiteMask.gameObject.SetActive(false);
			
			// With the defaults, 1 - 0.4 = 0.6 s, so the fade ends LastSceneSetTime after the
			// flare is removed.
			yield return new WaitForSeconds(LastSceneSetTime - whiteouttime);
			
			dummydestroy (background);
			
			yield return StartCoroutine(whiteoutMask.GetComponent<Gacha2WhiteOut>().Appear(whiteouttime));
			
			dummydestroy(Shadow);
		}

		/// <summary>
		/// Shows the result at result[resultNum - JurenLength]; each pass ends either in Juren for
		/// the next result or in the GachaResult scene.
		/// </summary>
		IEnumerator LastSceneCoroutine()
		{
			// From rank 3 up, the character line and voice play with the BGM lowered, until a
			// click or the end of the voice.
			if ((int)Rarelevel >= 3) {
				Gacha2RenderLine renderLine = whiteoutLine.GetComponent<Gacha2RenderLine>();
				renderLine.init(result[resultNum - JurenLength].LinesFile, result[resultNum - JurenLength].WaveFile);

				StartCoroutine(renderLine.appear(whiteouttime));
				StartCoroutine(fadeoutBGM());
					
				float time = 0f;

				VoiceTime = renderLine.voiceDuration;
				while ((!Input.GetMouseButtonDown (0)) && (time < VoiceTime)) {
					time += Time.deltaTime;
					yield return null;
				}
			}
			StartCoroutine(whiteoutMask.GetComponent<Gacha2WhiteOut>().Disappar(whiteouttime));
			StartCoroutine(fadeinBGM());

			// One instance per rarity is created, parented to the main camera, and reused for
			// later results of the same rarity.
			if (LastScene[(int)Rarelevel] == null) {
                LastScene[(int)Rarelevel] = (GameObject)Instantiate(dummyload(Gacha2Dictionaries.Lastscenepath(Rarelevel)), Vector3.zero, Quaternion.identity);
				LastScene[(int)Rarelevel].transform.SetParent(Camera.main.transform);
			}
			lastscene = LastScene[(int)Rarelevel];
			// Waits a frame before activating the cached or new instance.
			yield return null;
			lastscene.SetActive(true);
			lastscene.GetComponent<Gacha2LastScene>().Set();
			
			StartCoroutine(whiteoutLine.GetComponent<Gacha2RenderLine>().disappear(whiteouttime));
			
			yield return StartCoroutine(lastscene.GetComponent<Gacha2LastScene>().makeLastScene());
			while (!Input.GetMouseButtonDown (0)) yield return null;

			// After a click, whiteout covers the screen before the scene is hidden.
			yield return StartCoroutine(whiteoutMask.GetComponent<Gacha2WhiteOut>().Appear(whiteouttime));
			lastscene.SetActive(false);
			// With 10 results, the first pass shows index 0 and leaves 9, so Juren shows index 1;
			// when it reaches 0 the result scene loads.
			if (--JurenLength > 0) {
				Juren();
			}
			else {
				SceneLoadManager.Instance.LoadNextScene(SceneState.GachaResult);
			}
		}

		/// <summary>
		/// Covers the screen at once, switches the rarity and character to the next result, and
		/// starts a fresh LastSceneCoroutine.
		/// </summary>
		private void Juren()
		{
	        StartCoroutine(whiteoutMask.GetComponent<Gacha2WhiteOut>().Appear(0));

			Rarelevel = Gacha2Dictionaries.RareLevelName(result[resultNum - JurenLength].Rarity);
			Debug.Log("cardList.size = " + cardList.Length);
			Debug.Log("10 - jurenlength = " + (10 - JurenLength));
	        currentCharacterName = cardList[result[resultNum - JurenLength].indexOfCardList].SystemName;

	        StartCoroutine(LastSceneCoroutine());
		}

		/// <summary>
		/// Maximum rarity over all results, compared by the enum's numeric value and starting from
		/// N.
		/// </summary>
		private Gacha2Dictionaries.RareLevel getHighestRareLevel()
		{
			Gacha2Dictionaries.RareLevel highestlevel = Gacha2Dictionaries.RareLevel.N;
			for (int i = 0; i < resultNum; i++) {
				if (highestlevel < (Gacha2Dictionaries.RareLevel)result[i].Rarity)
					highestlevel = (Gacha2Dictionaries.RareLevel)result[i].Rarity;
			}
			return highestlevel;
		}

		/// <summary>
		/// Lowers BGM volume from 1 to 0.2 over 0.5 s; Lerp clamps the final frame's t/0.5 above 1
		/// to 0.2.
		/// </summary>
		IEnumerator fadeoutBGM ()
		{
			float t = 0;
			while (t < 0.5f) {
				t += Time.deltaTime;
				Gacha2BGMManager.Instance.gameObject.GetComponent<AudioSource> ().volume = Mathf.Lerp (1f, 0.2f, t / 0.5f);
				yield return null;
			}			
		}

		/// <summary>
		/// Raises BGM volume from 0.2 back to 1 over 0.5 s.
		/// </summary>
		IEnumerator fadeinBGM ()
		{
			float t = 0;
			while (t < 0.5f) {
				t += Time.deltaTime;
				Gacha2BGMManager.Instance.gameObject.GetComponent<AudioSource> ().volume = Mathf.Lerp (0.2f, 1f, t / 0.5f);
				yield return null;
			}
		}
	}
}
