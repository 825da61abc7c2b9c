/*
 * Runs one puzzle stage in a Unity scene, from loading the stage through play to the win or loss
 * sequence. Start loads shared player, stage and card data, reads the stage JSON from a cached
 * asset bundle or from Resources, and hands it to StageManager before GameStart sets up skills,
 * drop rates, targets and counters. The gameStart coroutine plays any dialogue and tutorials, then
 * switches the static curState to Playing, which other code reads through CheckState and SetState.
 * During play, the MoveCount, EviCount and PuzzleScore setters add to their totals and update the
 * UI. ClearJudgement, gameTimer, Lost and Clear decide the outcome, and Clear runs the bonus
 * coroutine that ends in the clear window.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using torretroLib;
using Dialogue;
using DataManager;
using DG.Tweening;
using GameScene.Controller;
using GameScene.Object;
using UnityEngine;
using UnityEngine.UI;
using M_ClassLibrary;
using multi;
using SimpleJSON;

namespace GameScene.Manager{
	public class GameManager : MonoBehaviour {
		[NonSerialized]
		public PlayerDataManager player;     //プレイヤーデータ

		//ConfigData.
		const float waitStartTime = 3.0f;

		public static int ClearTarget = 100;
		public static bool PushContinue = false;
		public static bool IsGameStart = false;

		public static bool GameStartFlag = false;

		StageDataManager stageData;

		CardDataManager cardData;

		//パーティ情報取得用
		PartyInfo party;

		public TutorialManager tutorialCtrl;
		public PuzzleTutorial puzzleTutorialwin;
		public GameObject PuzzleMask;
		public AudioSource BGMObj;
		public Image PuzzleBackGround;

		public GameObject DialogueSet;

		[SerializeField]
		SkillManager skill;

		/// <summary>
		/// Set in Awake to the most recently awakened instance, so static code and the clear bonus
		/// reach this scene's manager through it.
		/// </summary>
		public static GameManager action;
		TextAsset stage;


		[SerializeField]
		public bool SubskillRepeat;

		/// <summary>
		/// Holds one sub-voice asset name per party slot, filled in GameStart, where each name also
		/// starts a load into subVoiceSE at the same index.
		/// </summary>
		public static string[] subVoice = new string[4];

		[NonSerialized]
		public int RestOfTurn;


		[SerializeField]
		Text moveRender;
		int moveCount = 0;
		/// <summary>
		/// Moves in move stages, or seconds in timed stages, that are left. It is also the bonus
		/// budget consumed by ClearCleanProcess.
		/// </summary>
		public int MoveCount{
			get{
				return moveCount;
			}
			set{
				// The setter adds the assigned value instead of replacing the count, so "MoveCount
				// = -1" spends one. For example, a count of 3 given -5 becomes -2 and is clamped
				// to 0.
				moveCount += value;
				if (moveCount < 0) {
					moveCount = 0;
				}
				moveRender.text = moveCount.ToString ();
				// Once the stage is cleared, the bonus drain lowers the count, and returning here
				// keeps the near-game-over Live2D motion from playing then.
				if (clearFlag) {
					return;
				}
				if (StageManager.CurStageType == StageManager.StageType.move) {
					if (moveCount == 5) {
						if (curState != GameState.Playing) {
							Live2dController.Instance.MotionChange ("mostGameOver");
						}
					}
				} else {
					if (moveCount == 15) {
						Live2dController.Instance.MotionChange ("mostGameOver");
					}
				}
			}
			
		}

		[SerializeField]
		Text eviRender;
		int eviCount = 0;
		public int eviPer = 1;
		public float eviRate = 1;
		public int eviTurn = 0;
		/// <summary>
		/// Points collected during the stage; the setter adds rather than assigns, scaled by eviPer
		/// and eviRate.
		/// </summary>
		public int EviCount{
			get{
				return eviCount;
			}
			set{
				// With eviPer 2 and eviRate 1.5, assigning 1 adds floor(2 * 1.5 * 1) = 3.
				// Assigning 0 adds nothing, so "EviCount = 0" does not reset the total.
				eviCount += (int)Math.Floor(eviPer * eviRate * value);
				eviRender.text = eviCount.ToString ();
			}
		}

		[SerializeField]
		Text scoreRender;
		int puzScore = 0;
		public int puzScoPer = 1;
		public float puzScoRate = 1;
		public int puzScoTurn = 0;
		int audioScoreflag = 0;

		int score1 = 0;
		int score2 = 0;
		int score3 = 0;
		int chain = 0;
		int maxchain = 0;

		/// <summary>
		/// Each assignment adds points. The current ChainNum decides the bonus and which chain
		/// sound plays, so callers must update ChainNum before assigning.
		/// </summary>
		public int PuzzleScore{
			get{
				return puzScore;
			}
			set{

				// Above chain 7, the bonus is chain * 5 per point multiplier. A separate max-chain
				// sound plays on each of the first three such scores, counted by maxchain.
				if (chain > 7) {
					puzScore += (int)Math.Floor (puzScoPer * puzScoRate * ChainNum * 5 + puzScoPer * puzScoRate * value);
	
					if (maxchain == 0) {
						AudioManager.PlaySoundEffect (AudioManager.GameSe.chainMax1);
					}

					if (maxchain == 1) {
						AudioManager.PlaySoundEffect (AudioManager.GameSe.chainMax2);
					}

					if (maxchain == 2) {
						AudioManager.PlaySoundEffect (AudioManager.GameSe.chainMax3);
					}

					maxchain++;

				} else if (chain == 2) {
					// For example, chain 3 with puzScoPer 1, puzScoRate 1 and value 100 takes the
					// chain-3 branch: floor(3 * 2.5 + 100) = 107 points.
					puzScore += (int)Math.Floor (ChainNum * puzScoPer * puzScoRate * 1.5f + puzScoPer * puzScoRate * value);
					AudioManager.PlaySoundEffect (AudioManager.GameSe.chain2);
				} else if (chain == 3) {
					puzScore += (int)Math.Floor (ChainNum * puzScoPer * puzScoRate * 2.5f + puzScoPer * puzScoRate * value);
					AudioManager.PlaySoundEffect (AudioManager.GameSe.chain3);
				} else if (chain == 4) {
					puzScore += (int)Math.Floor (ChainNum * puzScoPer * puzScoRate * 3.5f + puzScoPer * puzScoRate * value);
					AudioManager.PlaySoundEffect (AudioManager.GameSe.chain4);
				} else if (chain == 5) {
					puzScore += (int)Math.Floor (ChainNum * puzScoPer * puzScoRate * 5f + puzScoPer * puzScoRate * value);
					AudioManager.PlaySoundEffect (AudioManager.GameSe.chain5);
				} else if (chain == 6) {
					puzScore += (int)Math.Floor (ChainNum * puzScoPer * puzScoRate * 5f + puzScoPer * puzScoRate * value);
					AudioManager.PlaySoundEffect (AudioManager.GameSe.chain6);
				} else if (chain == 7) {
					puzScore += (int)Math.Floor (ChainNum * puzScoPer * puzScoRate * 5f + puzScoPer * puzScoRate * value);
					AudioManager.PlaySoundEffect (AudioManager.GameSe.chain7);
				} else {
					// Chains of 0 or 1 add only the scaled value. In GameStart, assigning 0 with
					// chain 0 adds nothing, and no sound plays while the total is 0.
					puzScore += (int)Math.Floor (puzScoPer * puzScoRate * value);
					if (puzScore > 0) {
						AudioManager.PlaySoundEffect (AudioManager.GameSe.chain1);
					}
				}

				scoreRender.text = puzScore.ToString ();

				// The target-reached sound plays once per stage, the first time the score goes
				// strictly above StageManager.TargetScore, and audioScoreflag latches it.
				if ((int)StageManager.CurClearType == (int)StageManager.ClearType.score &&
				    audioScoreflag == 0) {
					if (StageManager.TargetScore < puzScore) {
						AudioManager.PlaySoundEffect (AudioManager.GameSe.targetClear);
						audioScoreflag = 1;
					}
				}

				scoreStarSE (puzScore);

				Game.Gauge.scoreGage.ChangeGauge(PuzzleScore);
			}
		}

		/// <summary>
		/// Checks the star thresholds from the highest down, so each call plays at most one sound,
		/// and flags keep each tier from repeating. A score that jumps straight past StarScore[2]
		/// skips the lower tiers' sounds.
		/// </summary>
		private void scoreStarSE(int score){

			if (score > StageManager.StarScore [2]) {
				if (score3 == 0) {
					AudioManager.PlaySoundEffect (AudioManager.GameSe.scoreGet3);
					score3 = 1;
				}
			} else if (score > StageManager.StarScore [1]) {
				if (score2 == 0) {
					AudioManager.PlaySoundEffect (AudioManager.GameSe.scoreGet12);
					score2 = 1;
				}
			} else if (score > StageManager.StarScore [0]) {
				if (score1 == 0) {
					AudioManager.PlaySoundEffect (AudioManager.GameSe.scoreGet12);
					score1 = 1;
				}
			}

		}

		/// <summary>
		/// Counts down the turns left on the evi and score multiplier boosts. When a counter
		/// reaches 0, it puts the matching per-value back to 1; the rate fields are not touched.
		/// </summary>
		public void callEndOfTurn(){

			if (eviTurn > 0) {
				eviTurn--;
				if (eviTurn == 0) {
					eviPer = 1;
				}
			}

			if (puzScoTurn > 0) {
				puzScoTurn--;
				if (puzScoTurn == 0) {
					puzScoPer = 1;
				}
			}

		}

		public int ChainNum{
			get{
				return chain;
			}
			set{
				chain = value;
			}
		}

		public int MaxChain{
			get{
				return maxchain;
			}
			set{
				maxchain = value;
			}
		}

		[SerializeField]
		[Header("ウインドウオブジェクト")]
		private GameObject TargetWindow;
		[SerializeField]
		private GameObject GameOverWindow;
		[SerializeField]
		private GameObject ClearWindow;
		[SerializeField]
		private Image clearTypeImg;
		[SerializeField]
		private Sprite[] clearTypeImgs;

		public bool isDebug;
		public bool isSubSkillDebug;

		/// <summary>
		/// Static, so it is shared across instances and survives scene reloads until Awake sets it
		/// to Pause again.
		/// </summary>
		private static GameState gameState;

		public int stageNumber = 0;

		private string _form;

		private bool isDialogue = false;

    /// <summary>
    /// loseFlag keeps Lost from running twice until Continue clears it. clearFlag is set only once
    /// per stage and blocks Lost afterwards.
    /// </summary>
    private bool loseFlag = false;
    private bool clearFlag = false;

		/// <summary>
		/// True while ClearPowerProcess is running; ClearCleanProcess polls it before it moves on.
		/// </summary>
		private bool cleaningPowerPiece = false;

		/// <summary>
		/// Set when ClearPowerProcess gives up after 45 passes, which lets ClearCleanProcess's
		/// final loop end anyway.
		/// </summary>
		private bool ForceFinish = false;

		/// <summary>
		/// Cast by number from StageManager.CurClearType in GameStart, so that enum must use the
		/// same values, PIECE = 1 through EVI = 5.
		/// </summary>
		public enum ClearType{
			PIECE = 1,
			SLATE,
			SCORE,
			GIMMICK,
			EVI,
		}

    public static GameState curState
    {
      get { return gameState; }
	  set{ gameState = value; }
    }
		
    void Awake(){

			// Frees assets left over from earlier scenes before this one loads its own. vSyncCount
			// is set to 0 because Unity ignores targetFrameRate while vSync is on.
			Resources.UnloadUnusedAssets ();
			action = this;
			curState = GameState.Pause;
			clearFlag = false;
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 60;
		}

		private void LoadData(){

			// Copies the shared scene data into local references. This must run before any use of
			// stageData, cardData or party.
			player = SceneDataManager.Instance.PlayerData;

			stageData = SceneDataManager.Instance.StageData;

			cardData = SceneDataManager.Instance.CardData;

			stageNumber = stageData.DebugStageNum;
			isDebug = stageData.isDebug;
			isSubSkillDebug = stageData.isSkillDebug;
			party = stageData.party;
        }

        public GameManager.ClearType _clearType;
        private int ScoreClearValue;

		public TargetScore[] TargetScores;


        /// <summary>
        /// Runs as a coroutine so stage loading can wait for the asset bundle before
        /// StageManager.Init parses the JSON.
        /// </summary>
        private System.Collections.IEnumerator Start(){

			GameStartFlag = false;

			// Sound.
			AudioManager.Init();

			// Initialize Pieces.
			PieceManager.Reset ();
			GimmickManager.Reset ();

			PuzzleMask.SetActive(true);

			LoadData();

			// When the tutorial flag is 0, stage 100001 is loaded instead of the selected stage.
			// In either case, Resources is used only if the bundle gave no asset.
			if (SceneDataManager.Instance.PlayerData.isTutorial == 0) {
				yield return StartCoroutine (getStageData (100001));
				if(stage == null){
					stage = (TextAsset)Resources.Load("stage/"+ 100001, typeof(TextAsset));
				}
			} else {
				yield return StartCoroutine(getStageData(stageData.stageID));

				if(stage == null){
					stage = (TextAsset)Resources.Load("stage/"+ stageData.stageID, typeof(TextAsset));
				}
				if (isDebug) {
					// In debug mode, a bundle found for DebugStageNum replaces the stage already
					// loaded. If none is found, the earlier asset is kept.
					yield return StartCoroutine(getStageData(stageNumber));
					string log = isDebug ? "Debug...Load" + " File: " + stageNumber : " Failed Loading" + " File: " + stageData.stageID;
					Debug.Log(log);
				}
			}

			StageManager.Init(SimpleJSON.JSONNode.Parse(stage.text));

			GameStart(stageData.puzzleData);
        }

		private IEnumerator getStageData(int stageNumber){

			string curStage = stageNumber.ToString ();

			// Reads a bundle named "stage<id>" from the cache path and takes the "stage<id>.json"
			// asset from it. Unload(false) frees the bundle but keeps the loaded TextAsset.
			using (WWW www = new WWW ("file://" + SceneDataManager.Instance.GameData.CachePath + "stage" + curStage)) {
				yield return www;
				AssetBundle bundle = www.assetBundle;
				if (bundle != null) {
					stage = bundle.LoadAsset<TextAsset> (string.Format ("{0}.json", "stage" + curStage));
					bundle.Unload (false);
				} else {
					// Leaves stage as it was, which is what lets the caller fall back to Resources
					// when stage is still null.
					yield break;
				}
			}
		}

		/// <summary>
		/// Loads one sub-voice clip into subVoiceSE[counter], so counter must be 0 to 3. A missing
		/// bundle only logs an error and leaves the slot as it was.
		/// </summary>
		private IEnumerator readSeFile(string file, int counter = 0){

			using (WWW www = new WWW ("file://" + SceneDataManager.Instance.GameData.CachePath + file)) {
				yield return www;
				AssetBundle bundle = www.assetBundle;
				if (bundle != null) {
					subVoiceSE [counter] = bundle.LoadAsset<AudioClip> (string.Format ("{0}.mp3", file));
					bundle.Unload (false);
				} else {
					Debug.LogError ("SubVoice: " + file);
					print ("Fail to Load: " + file);
					yield break;
				}
			}

		}

		public AudioClip[] subVoiceSE = new AudioClip[4];

        /// <summary>
        /// The order matters: sub-skills must exist before the party loop matches names against
        /// them, _clearType must be set before setTargetScores, and the counters are reset before
        /// gameStart starts play.
        /// </summary>
        public void GameStart(JSONNode data){

			// PieceManager Init.
            GetComponent<PieceManager>().Init();
			GridManager.mapCreate = false;

			// ClearWindow Init.
			ClearWindow.GetComponent<GameClearProcess>().SetExp(party);

			// UI Components.
			Live2dController.Instance.SetLive2d (cardData.GetCard (party.member[0].uuid).SystemName, Live2dState.Game);
			UnityAnalytics.LeaderCharacterEvent (cardData.GetCard (party.member [0].uuid).SystemName);
			StageManager.SubSkillInit (party, cardData, isSubSkillDebug );

			SkillStart ();


			JSONNode partyData = data ["party"];
            // Expects four party entries and four sub-skills. Each party member is matched by
            // systemName to a sub-skill, which gets the member's wave file and voice name. The
            // voice clips load in the background without being awaited.
            for (int i = 0; i < 4; i++)
            {
				string fileName = (string)partyData [i] ["skill_wave_file"];
				string systemName = (string)partyData [i] ["systemName"];

				for (int j = 0; j < 4; j++) {
					if( systemName.Equals( StageManager.SubSkill[j].charaname )){
						StageManager.SubSkill[j].waveFile = fileName;
						subVoice [j] = (string)partyData [i] ["sub_voice"];
						StartCoroutine (readSeFile (subVoice[j], j));
						break;
					}
				}
            }

			int skillUILength = StageManager.SubSkill.Length;
			int PDLength = StageManager.PieceDrop.Length;

			var pieceDropp = StageManager.PieceDrop;
            // Rebuilds the drop table from the stage data, keyed by piece id with its probability.
            PieceManager.dropPiece.Clear();
            for (int i = 0; i < PDLength; i++)
            {
				PieceManager.dropPiece.Add(pieceDropp[i].id,pieceDropp[i].probability);
            }

			TargetWindow.GetComponent<TargetWindow>().SetTargetWindow(StageManager.CurStageType);
			_clearType = (ClearType)StageManager.CurClearType;

            Game.Gauge.scoreGage.FillValue = StageManager.StarScore[2];

            setTargetScores();

			if (StageManager.CurStageType == StageManager.StageType.move) {
				clearTypeImg.sprite = clearTypeImgs [0];
				// Adds the stage's budget to a count that starts at 0. In move stages it is moves;
				// otherwise it is seconds for gameTimer.
				MoveCount = StageManager.MoveCount;
			} else {
				clearTypeImg.sprite = clearTypeImgs [1];
				MoveCount = StageManager.TimeCount;
			}

			EviCount = 0;
			ChainNum = 0;
			PuzzleScore = 0;


			if (isDebug == false) {
				// Dialogue plays only outside debug mode, and then only on a replay or on a stage
				// not yet cleared.
				if (SceneDataManager.Instance.PlayerData.isPuzzleReplay == 1 || stageData.isClear == 0) {
					isDialogue = true;
					PuzzleMask.SetActive (true);
				}
			} else {
				isDialogue = false;
			}

			StartCoroutine (gameStart ());

			// Called right after starting the gameStart coroutine, so the loading screen finishes
			// while dialogue and tutorials are still to come.
			SceneLoadManager.Instance.FinishLoadScene ();
        }

		private IEnumerator gameStart(){

			if (isDialogue) {
				
				GameObject obj = Instantiate (DialogueSet) as GameObject;
				mDialogueManager dialogue = obj.GetComponent<mDialogueManager> (); 

				dialogue.PuzzleMask.AddListener (PuzzleMaskDelete);
				yield return StartCoroutine(dialogue.StartDialogue (StageManager.dialogueFileA, true, false));
			
					// If the dialogue supplied a BGM source with a clip, it is parented under
					// BGMObj, and Continue and BGMFadeOut then control that child instead of
					// BGMObj. Otherwise the bundled track is loaded and played.
					if (mDialogueManager.PuzzleBGM != null && mDialogueManager.PuzzleBGM.GetComponent<AudioSource> ().clip != null) {
						mDialogueManager.PuzzleBGM.transform.SetParent (BGMObj.gameObject.transform);
					} else {
						yield return StartCoroutine (SetBundleBGM ());
						PlayBGM ();
					}
				
				if (mDialogueManager.PuzzleBackGround != null) {
					PuzzleBackGround.sprite = mDialogueManager.PuzzleBackGround;
				}


			} else {
				yield return StartCoroutine (SetBundleBGM ());
				PlayBGM ();
			}

			PuzzleMaskDelete ();

			// Map creation starts without being awaited, so the tutorials below run while it
			// builds.
			StartCoroutine( GridManager.create.MapCreate());


			if (SceneDataManager.Instance.PlayerData.isTutorial != 5) {
				puzzleTutorialwin.gameObject.SetActive (true);
				yield return StartCoroutine (puzzleTutorialwin.PuzzleStartTutorialCo());
			}

			// The gimmick tutorial runs only when the stage lists gimmick tutorials and has not
			// been cleared, with the state set to Tutorial for its duration.
			if (StageManager.gimTutorial.Count > 0 && stageData.isClear != 1) {
				SetState(GameState.Tutorial);
				yield return StartCoroutine (tutorialCtrl.StartGimmickTutorial(StageManager.gimTutorial));
			}

			TargetWindow.SetActive (true);

			// Waiting Start Time.
			SetState(GameState.Pause);
			// Shows the target window for waitStartTime seconds while Pause keeps the timer from
			// counting.
			yield return new WaitForSeconds(waitStartTime);

			TargetWindow.SetActive(false);


			 PieceManager.action.InstantiateParticleTest (new Vector2 (4, 4), 70, -5f);
				AudioManager.PlaySoundEffect (AudioManager.GameSe.balloon_break);

				// The countdown timer starts only for stage type 0 or evi stages. Move stages lose
				// through ClearJudgement instead.
				if ((int)StageManager.CurStageType == 0 || StageManager.CurStageType == StageManager.StageType.evi) {
					StartTimer ();
			}


			GameStartFlag = true;
			SetState(GameState.Playing);
			UnityAnalytics.StageLoadEvent (stageData.stageID.ToString ());

			yield return null;

		}

		private IEnumerator SetBundleBGM(){
			// Get Bundle.

			using (WWW www = new WWW ("file://" + SceneDataManager.Instance.GameData.CachePath + "norinori3")) {
				yield return www;
				AssetBundle bundle = www.assetBundle;
				if (bundle != null) {
					BGMObj.clip = bundle.LoadAsset<AudioClip> (string.Format ("{0}.mp3", "norinori3"));
					Debug.Log(BGMObj.clip);
					bundle.Unload (false);
				} else {
					Debug.LogError ("MapCreator: ");
					print ("Fail to Load: norinori3");
					yield break;
				}
			}
		}



		public void SkillStart ()
        {
            SkillManager.skillMana.Init(party, cardData);

        }

		public static void skillTriggering(string skillName)
		{
			curState = GameState.Skill;
        }

		public static bool CheckState(GameState state)
		{
			return (curState == state) ? true : false;
		}

		public static void SetState(GameState state)
		{
			curState = state;
		}

		/// <summary>
		/// Re-enables piece input and the timer tick. Use it when coming back to play from a paused
		/// state.
		/// </summary>
		public void Playing()
		{
            curState = GameState.Playing;
            PieceManager.SetPieceCollider(true);
			TimerController.action.TimeTick(true);
		}

		public void Lost()
		{
			// Does nothing once the stage is cleared or a loss is already in progress, so timer
			// and judgement code may both call it.
			if (clearFlag) {
				return;
			}

			if (loseFlag) {
				return;
			}

			loseFlag = true;

			BGMFadeOut ();
			GimmickManager.GimmickEffect(false);
			PieceManager.SetPieceCollider(false);
			SetState(GameState.Lose);
			GameOverWindow.GetComponent<GameOverProcess>().goGameOverProcess();
		}
			

		public bool ClearFlag{
			get{
				return clearFlag;
			}
		}


		/// <summary>
		/// Runs only once per stage. RestOfTurn stores the moves left before ClearCleanProcess
		/// spends them on bonuses.
		/// </summary>
		public void Clear()
		{
			if (clearFlag) {
				return;
			}

			clearFlag = true;

			GimmickManager.GimmickEffect(false);
			Debug.Log("GameClear");
			SetState(GameState.Win);
			RestOfTurn = MoveCount;
			StartCoroutine(ClearCleanProcess());
		}
			

		/// <summary>
		/// Clear bonus sequence: it clears power pieces, turns up to MoveCount random normal pieces
		/// into evi pieces, turns any remaining moves into EviCount, bursts the converted pieces
		/// for 500 points each, refills and clears power pieces again, then opens the clear window.
		/// </summary>
		private IEnumerator ClearCleanProcess(){

			int Height = Grid.Height;
			int Width = Grid.Width;

			yield return new WaitForSeconds(0.8f);

			AudioManager.PlaySoundEffect (AudioManager.GameSe.clear);

			ClearWindow.GetComponent<GameClearProcess>().PreClearProcess();

			yield return new WaitForSeconds(1.5f);

			yield return StartCoroutine(ClearPowerProcess());

			yield return new WaitForSeconds(1);			

			while (cleaningPowerPiece) {
				yield return new WaitForSeconds (0.7f);
			}

			int eviCounter = 0;
			int[] BufferX = new int[90];
			int[] BufferY = new int[90]; 

			if (!StageManager.timeSpeed) {
				yield return new WaitForSeconds (0.5f);
			}

			int leftPiece = PieceManager.NormalPieceLeft();

			yield return leftPiece;

			// Caps the number of conversions at the moves left; for example, 20 normal pieces with
			// 7 moves left gives 7.
			if (leftPiece >= MoveCount) {
				leftPiece = moveCount;
			}

			int luckyNum = 0;

			int luckyNum2 = 0;

			// With 13 or more conversions, the wait between them speeds up. It starts at 0.4 s and
			// drops 0.03 s per piece (0.4, 0.37, 0.34, ...). Once it falls to 0.1 or below, it is
			// reset to 0.12, so it settles near 0.12 s. Otherwise each conversion waits 0.3 s.
			if (leftPiece >= 13) {
				luckyNum2 = 2;
			}

			float tim = 0.4f;

			// Picks random cells and converts only those holding a piece in the normal state.
			// Cells that miss do not count, so the loop runs until enough pieces are converted.
			while (leftPiece > 0) {
				int randomY = UnityEngine.Random.Range (0, Height);
				int randomX = UnityEngine.Random.Range (0, Width);
				Piece Piece = PieceManager.PieceMap[randomX * Width + randomY];
				if (Piece) {
					if (Piece.State == PieceManager.PieceState.normal) { // Normal state
						// eviCounter is increased before it is stored, so the buffered coordinates
						// use indexes 1 to eviCounter. The burst loop below reads them back from
						// the top down to 1.
						eviCounter++;
						BufferX [eviCounter] = randomX;
						BufferY [eviCounter] = randomY;

						AudioManager.GameSe clearBounsSe = AudioManager.GameSe.clearBonus1;

						// Cycles the bonus sound through three effects by luckyNum % 3. The same
						// counter carries on into the move-drain loop.
						switch (luckyNum % 3) {
						case 0:
							break;
						case 1:
							clearBounsSe = AudioManager.GameSe.clearBonus2;
							break;
						case 2:
							clearBounsSe = AudioManager.GameSe.clear_bonus3;
							break;
						}

						luckyNum++;	
						AudioManager.PlaySoundEffect (clearBounsSe);

						Piece.ChangeState (PieceManager.PieceState.eviPiece, (int)Piece.Type, 1);
						PieceManager.action.InstantiateParticleTest (new Vector2 (randomX, randomY), 48, -5f);
						MoveCount = -1;
						leftPiece--;

						switch (luckyNum2) {
						case 0:
							yield return new WaitForSeconds (0.3f);
							break;
						case 1:
							yield return new WaitForSeconds (0.09f);
							break;
						case 2:
							if (tim <= 0.1) {
								tim = 0.12f;
							}
							yield return new WaitForSeconds (tim);
							tim -= 0.03f;
							break;
						}

					}
				}
			}
			// Drains any moves left after the conversions, one every 0.2 s, each giving EviCount
			// 1. It changes moveCount directly, so the setter's clamp and motion checks are
			// skipped.
			while (moveCount > 0) {
				moveCount--;
				moveRender.text = moveCount.ToString();

				AudioManager.GameSe clearBounsSe = AudioManager.GameSe.clearBonus1;

				switch(luckyNum % 3){
				case 0:
					break;
				case 1:
					clearBounsSe = AudioManager.GameSe.clearBonus2;
					break;
				case 2:
					clearBounsSe = AudioManager.GameSe.clear_bonus3;
					break;
				}

				luckyNum++;

				AudioManager.PlaySoundEffect (clearBounsSe);

				PieceManager.action.GenerateMarco (new Vector3(-466, 238, 70), transform.rotation, 2, 1);

				action.EviCount = 1;
				yield return new WaitForSeconds (0.2f);
			}

			if (!StageManager.timeSpeed) {
				yield return new WaitForSeconds (0.7f);
			}

			Debug.Log("Clear Bonus Evi : " + eviCounter);
			var gimmick = DataManager.GetPieceData(72);
			GameObject putGimmick = (GameObject)Instantiate (Resources.Load ((string)gimmick ["path"]));
			putGimmick.transform.localPosition = new Vector3 (-1, -1, 0);
			MoveGimmick eviGim = putGimmick.GetComponent<MoveGimmick> ();
			// Places the spawned gimmick on each converted piece that still exists and triggers
			// bombAround4 there. Every buffered entry adds 500 through PuzzleScore, so the current
			// chain bonus also applies.
			while (eviCounter > 0) {
				Piece Piece = PieceManager.PieceMap[BufferX[eviCounter] * Width + BufferY[eviCounter]];
				if (Piece) {
					eviGim.Position = Piece.Position;
					GimmickManager.bombAround4(new Vector3(BufferX [eviCounter], BufferY [eviCounter]), GimmickManager.MoveGimmickState.ballon, eviGim);
				}

				action.PuzzleScore = 500;
        eviCounter--;

			}

			AudioManager.PlaySoundEffect (AudioManager.GameSe.donutGet);
			PieceManager.action.DropPiece (0.42f);

			if (!StageManager.timeSpeed) {
				yield return new WaitForSeconds (0.5f);
			}


			// Waits for the refill and the board check to finish before looking for power pieces
			// again.
			while (PieceManager.action.pieceDropRunning || PieceManager.action.owariCheck) {
				yield return new WaitForSeconds (0.1f);
			}

			while (true) {
				if (CheckPowerPiece ()) {
					yield return StartCoroutine (ClearPowerProcess ());
				} else {
					break;
				}

				yield return new WaitForSeconds (0.5f);

				while (cleaningPowerPiece) {
					yield return new WaitForSeconds (0.5f);
				}

				// Ends when no power pieces remain and the board is idle. After a forced finish,
				// an idle board is enough.
				if ((!CheckPowerPiece () && !PieceManager.action.pieceDropRunning && !PieceManager.action.owariCheck) ||
				    (ForceFinish && !PieceManager.action.pieceDropRunning && !PieceManager.action.owariCheck)) {
					break;
				}
			}


			PieceManager.action.InstantiateParticleTest (new Vector2 (4, 4), 70, -5);
			AudioManager.PlaySoundEffect (AudioManager.GameSe.balloon_break);

			yield return new WaitForSeconds (1.1f);

			ClearWindow.GetComponent<GameClearProcess>().GoGameClearProcess();

		}

		/// <summary>
		/// Repeatedly scans the board and destroys power pieces, letting drops settle between
		/// passes, until none remain or 45 scan passes have run. count is not reset between outer
		/// iterations, so the 45-pass limit covers the whole call.
		/// </summary>
		private IEnumerator ClearPowerProcess(){

			cleaningPowerPiece = true;
			ForceFinish = false;

			int Height = Grid.Height;
			int Width = Grid.Width;

			bool powerCheck = false;

			int count = 0;

			while (CheckPowerPiece () || PieceManager.action.pieceDropRunning || PieceManager.action.owariCheck) {

				Debug.Log ("Cleaning PowerPiece");
				powerCheck = false;

				yield return new WaitForSeconds (0.7f);

				while (!powerCheck) {

					count++;

					for (int x = 0; x < Width; x++) {
						for (int y = 0; y < Height; y++) {

							Piece piece = PieceManager.PieceMap[x * Width + y];

							if (piece != null) {
								if (piece.powerType > PieceManager.PowerType.none) {

									if (piece.powerType == PieceManager.PowerType.rainbow) {
										// A rainbow piece first fires its power on a randomly
										// chosen piece type below StageManager.PieceLimit, and is
										// then destroyed by the check below.
										var Rainb = UnityEngine.Random.Range (0, StageManager.PieceLimit);
										PieceManager.action.PowerProcess (PieceManager.PowerType.rainbow, piece.Position, (PieceManager.PieceType)Rainb);
									}

									// exprosionBomb pieces are skipped by this destroy step. Every
									// other power type is destroyed, and that marks the pass as
									// having done work.
									if (piece.powerType != PieceManager.PowerType.exprosionBomb) {
										piece.Destory (false, false, false, false);
										powerCheck = true;
										Debug.Log ("PowerPiece Find in :" + piece.Position);
									}

									yield return new WaitForSeconds (0.1f);
								}
							}

						}
					}

					// After a pass that destroyed something, it waits 0.4 s and scans again. A
					// pass that finds nothing ends the inner loop, and the outer condition decides
					// whether to continue.
					if (powerCheck) {
						powerCheck = false;
						yield return new WaitForSeconds (0.4f);
					} else {
						powerCheck = true;
					}

					if (count >= 45) {
						Debug.LogError ("FORCE GAME CLEAR");
						ForceFinish = true;
						cleaningPowerPiece = false;
						yield break;
					}
				}

			}
			cleaningPowerPiece = false;
		}



		/// <summary>
		/// Returns true if any of the first 81 PieceMap entries holds a piece with a power type
		/// above none. Unlike ClearPowerProcess, it does not skip exprosionBomb.
		/// </summary>
		private bool CheckPowerPiece(){

			for (int x = 0; x < 81; x++) {
				

					Piece piece = PieceManager.PieceMap[x];

					if (piece != null) {
						if (piece.powerType > PieceManager.PowerType.none) {
							Debug.Log ("PowerPiece Find in :" + piece.Position);
							return true;
						}
					}

			}

			return false;
		}

		public void Continue()
		{
			Live2dController.Instance.MotionChange ("continue");

			// Restarts the BGM at full volume. When dialogue BGM was parented under BGMObj, the
			// child source is the one that plays.
			if (BGMObj.gameObject.transform.childCount != 0) {
				AudioSource audio = BGMObj.gameObject.transform.GetChild (0).GetComponent<AudioSource> ();
				audio.Stop ();
				audio.volume = 1f;
				audio.Play ();
			} else {
    	  	BGMObj.Stop();
    	     	BGMObj.volume = 1f;
				BGMObj.Play();
			}

			PieceManager.SetPieceCollider(true);
			if (StageManager.CurStageType == StageManager.StageType.move) {
				// Adds ContinueMoveCount to the current count rather than setting it. Timed stages
				// also need a new timer, because the previous gameTimer ended when the count ran
				// out.
				MoveCount = StageManager.ContinueMoveCount;
			} else {
				MoveCount = StageManager.ContinueMoveCount;
				StartTimer ();
			}

			SkillManager.skillMana.ContinueSubskills ();
            SetState(GameState.Playing);
			PushContinue = true;

			// Clearing loseFlag lets Lost run again if the continued game is also lost.
			loseFlag = false;
		}

		/// <summary>
		///クリア条件判定メソッド
		/// </summary>
		public bool ClearJudgement(){

			// Called by gameplay code to check the win condition. SLATE, GIMMICK and any other
			// value fall through and return false.
			switch(_clearType)
			{

			case ClearType.SCORE:

				// The score must go strictly above the target. In move stages, running out of
				// moves without that score calls Lost unless the state is already Win.
				if(PuzzleScore > ScoreClearValue) {
					Clear();
					return true;
				}

				if (StageManager.CurStageType == StageManager.StageType.move && MoveCount == 0) {
					if (curState != GameState.Win) {
						Lost ();
					}
				}
				return false;

			case ClearType.EVI:

				// Evi stages return true here without calling Clear. Their Clear comes from
				// gameTimer when the time runs out.
				return true;

			case ClearType.PIECE:
				// Stops at the first target that is not finished, so each later target's clear
				// sound waits until the earlier ones are done.
				for(int i = 0; i < TargetScores.Length; i++)
				{

					if(false == TargetScores[i].JudgeIsClear())
					{
						return false;
					}
				}

                Debug.Log("クリア");
                Clear ();
				return true;
			}

			return false;
		}

		/// <summary>
		///クリア条件に必要なポイントをセットするメソッド
		/// </summary>
		private void setTargetScores(){


            // Must run after _clearType is set. For piece targets, it builds one TargetScore per
            // stage target, each paired with the target window background at the same index.
            switch(_clearType)
			{

			case ClearType.SCORE:
				ScoreClearValue = StageManager.TargetScore;
				break;

			case ClearType.PIECE:
				int length = StageManager.targetCnt;
				
				TargetScores = new TargetScore[length];
				for(int i = 0; i < length; i++)
				{
					TargetScores[i] = new TargetScore(StageManager.Target [i].id, StageManager.Target [i].count, TargetWindow,TargetWindow.GetComponent<TargetWindow>().targetBG[i]);
				}
          
				break;
			}
		}

			/// <summary>
			/// Tracks one piece-collection target: disappearVal counts down from the required
			/// amount, and the number on the target window is updated with it.
			/// </summary>
			public class TargetScore
			{

				public int targetID;
				int clearValue;
				public int disappearVal;

				GameObject win;
				Transform targetPos;

				AudioSource Audio;
				int audioflag;

				public TargetScore(int id, int val, GameObject obj,Transform _trans){
					targetID = id;
					clearValue = val;
					disappearVal = val;
					win = obj;
					targetPos = _trans;
					audioflag = 0;
				}

				/// <summary>
				/// Called once per collected target piece. It stops at 0, so extra pieces neither
				/// go negative nor play the count sound.
				/// </summary>
				public void SubstructVal(){
					Debug.Log ("Target minus");
					if (disappearVal > 0) {
						disappearVal--;
						AudioManager.PlaySoundEffect (AudioManager.GameSe.targetCount);
						win.GetComponent<targetNumber> ().SetNumberRenderNums (targetID, disappearVal);
					}
				}

				public Vector3 TargetPos(){
					return targetPos.position;
				}

				/// <summary>
				/// The clear sound plays only the first time this is called after the count reaches
				/// 0. Later calls just return true.
				/// </summary>
				public bool JudgeIsClear(){

					if (disappearVal == 0) {
						if (audioflag == 0) {
							AudioManager.PlaySoundEffect (AudioManager.GameSe.targetClear);
							audioflag = 1;
						}
						return true;
					}

					return false;
				}

			}

			private void PlayBGM(){
				BGMObj.Play ();
			}

		public void PuzzleMaskDelete(){
			PuzzleMask.SetActive (false);
		}

		/// <summary>
		/// Fades over one second with DOTween, using the child dialogue source when there is one.
		/// </summary>
		public void BGMFadeOut(){
			if (BGMObj.gameObject.transform.childCount != 0) {
				BGMObj.gameObject.transform.GetChild(0).GetComponent<AudioSource> ().DOFade (0, 1f);
			} else {
				BGMObj.DOFade (0, 1f);
			}
		}

		public void StartTimer()
		{
			StartCoroutine (gameTimer ());
		}


		public IEnumerator StartDelayTimer(float time = 0.1f){
			yield return new WaitForSeconds (time);
			StartCoroutine (gameTimer ());
		}

		/// <summary>
		/// Takes one unit off MoveCount per second, but only in the Playing or DropAndSpawn state
		/// and before clear. In any other state, it waits a frame at a time without counting down.
		/// </summary>
		IEnumerator gameTimer(){

			
			while (MoveCount > 0) {
		
				if (curState == GameState.Playing || curState == GameState.DropAndSpawn) {
					if (!clearFlag) {
						MoveCount = -1;
						yield return new WaitForSeconds (1f);
					} else {
						yield return null;
					}

				} else {
					yield return null;
				}

			}

			// Sets Lose first. For evi clear types, Clear then switches the state to Win, so a
			// timed evi stage is won, not lost, when time runs out.
			SetState (GameState.Lose);

			if (StageManager.CurClearType == StageManager.ClearType.evi) {
				Clear ();
			}
			Debug.Log ("Move count" + MoveCount);
			// In timed stages, it waits until drops and board checks finish. If the count has
			// become positive again by then, the timer restarts after 0.03 s; otherwise, after
			// 0.65 s, Lost runs, and it does nothing if the stage was cleared.
			if ((int)StageManager.CurStageType == (int)StageManager.StageType.time) {
				while (true) {
					Debug.Log ("koko 1");
					yield return new WaitForSeconds (0.15f);
					if (!PieceManager.action.pieceDropRunning && !PieceManager.action.owariCheck) {
						if (MoveCount > 0) {
							StartCoroutine (StartDelayTimer (0.03f));
						} else {
							yield return new WaitForSeconds (0.65f);
							Debug.Log ("koko 2");
							Lost ();
						}
						break;
					}
				}
			} 

		}
    }
}
