/*
 * Builds the puzzle scene in code and registers the piece, gimmick-piece, cell and particle
 * prefabs, then the gimmick and skill prefabs. BuildGame checks StageData first. If puzzleData is
 * missing, it places a PuzzleEntry that asks the server to start the stage and reloads Game.
 * Otherwise it builds the camera, the managers on one object, the skill icons, the piece pool, the
 * board and the UI windows, wiring each script's fields directly. PuzzleEntry posts puzzleStartAPI
 * in Start. Started copies the answer into SceneDataManager and then loads Game, so the second
 * BuildGame finds puzzleData set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using LitJson;
using SimpleJSON;
using multi;
using GameScene.Manager;
using GameScene.Object;
using GameScene.Controller;

namespace Boot
{
	/// <summary>The Game (puzzle) scene, the piece, gimmick-piece, cell and particle prefabs, and the way in from the map.</summary>
	public static class GameScenes
	{
		const int PoolSize = 162;    // a full board plus a full board in flight: removed pieces come back only after their animation, and spawn() loops until each empty cell gets one

		public static void Register()
		{
			// The piece prefabs are registered before the gimmick and skill prefabs. Skill
			// particles registered later can replace same-named particle prefabs.
			RegisterPrefabs();
			Engine.RegisterScene("Game", BuildGame);
			GimmickPrefabs.Register();
			SkillPrefabs.Register();
		}

		static void BuildGame()
		{
			SceneDataManager sdm = SceneDataManager.Instance;
			// Nothing else is built on this pass. The scene holds only PuzzleEntry until the
			// reload.
			if (sdm.StageData.puzzleData == null)
			{
				// Entered straight (not from the map): post puzzleStartAPI as the map does, then load Game again.
				GameStart.Obj("PuzzleEntry", null).AddComponent<PuzzleEntry>();
				return;
			}
			GameObject cam = GameStart.Obj("Main Camera", null);
			cam.tag = "MainCamera";
			Camera view = cam.AddComponent<Camera>();
			// An orthographic size of 8 makes the view 16 world units tall, from y -4 to 12 around
			// the camera's y of 4. z -10 keeps the camera in front of objects at z 0.
			view.orthographic = true;
			view.orthographicSize = 8f;
			cam.transform.position = new Vector3(4f, 4f, -10f);

			GameObject managers = GameStart.Obj("GameManager", null);
			// All the managers are components of one GameManager object, so GetComponent on that
			// object reaches any of them.
			GameManager game = managers.AddComponent<GameManager>();
			PieceManager pieces = managers.AddComponent<PieceManager>();
			managers.AddComponent<GridManager>();
			managers.AddComponent<SupportManager>();
			managers.AddComponent<SkillManager>();
			managers.AddComponent<GimmickManager>();
			managers.AddComponent<PieceController>();
			managers.AddComponent<ParticleSpawnerManager>();
			SkillManager skills = managers.GetComponent<SkillManager>();
			Transform skillUI = GameStart.Obj("SkillUI", null).transform;
			Image[] icons = new Image[4];
			Text[] nums = new Text[4];
			GameObject[] readys = new GameObject[4], lights = new GameObject[3];
			for (int i = 0; i < 4; i++)
			{
				// スキルのアイコン: 0 はリーダー、1-3 はサブスキル (タップで発動)
				icons[i] = GameStart.Obj("SkillIcon" + i, skillUI).AddComponent<Image>();
				nums[i] = GameStart.Obj("num", icons[i].transform).AddComponent<Text>();
				readys[i] = GameStart.Obj("ready", icons[i].transform, false);
				// Only the sub-skill icons 1–3 get a light, so icon i uses lights[i - 1]: icon 3
				// fills lights[2], and the leader icon has none.
				if (i > 0) lights[i - 1] = GameStart.Obj("light", icons[i].transform, false);
			}
			GameStart.SetField(skills, "IconImg", new Image[] { icons[1], icons[2], icons[3] });    // サブスキル 1-3 (IconImg[i - 1])
			// IconNums and Readys keep all four entries, with the leader at 0. IconImg and Lights
			// hold only the three sub skills.
			GameStart.SetField(skills, "IconNums", nums);
			GameStart.SetField(skills, "Readys", readys);
			GameStart.SetField(skills, "Lights", lights);
			pieces.numberSkill = skillUI.gameObject;   // スキルの4つの位置 (菅野のターン延長の演出)
			// the leader character above the board (the camera looks at the board's centre, cell 4,4): its tap fires the leader skill
			BoxCollider2D leader = HomeScenes.BuildLive2d().transform.Find("Live2dModel").GetComponent<BoxCollider2D>();
			// At y 10.6 the leader sits 6.6 above the camera's centre. With a height of 2.5 its
			// top edge is at 11.85, just under the view's top at 12.
			leader.transform.localPosition = new Vector3(4f, 10.6f, 0f);
			leader.size = new Vector2(4f, 2.5f);

			// ピースの画像 (色ごと)
			GameStart.SetField(pieces, "PieceSprites", Sprites("piece/block", 6));
			GameStart.SetField(pieces, "ArrowSprites", Sprites("piece/arrow", 6));
			GameStart.SetField(pieces, "BoomSprites", Sprites("piece/bomb", 6));
			GameStart.SetField(pieces, "RainbowSprite", Sprites("piece/rainbow", 6));
			GameStart.SetField(pieces, "eviSprite", Sprites("piece/evi", 18));    // EviPieceState: type × 3 + (1, 3, 5 evi)
			GameStart.SetField(pieces, "sleSprite", Sprites("piece/sle", 6));
			// These three are prefabs loaded from the Pieces builders registered in
			// RegisterPrefabs. Their Sprites calls share the no-underscore naming of this class's
			// Sprites.
			GameStart.SetField(pieces, "Donuts", Resources.Load<GameObject>("Prefabs/Pieces/DonutGet"));
			GameStart.SetField(pieces, "Clock", Resources.Load<GameObject>("Prefabs/Pieces/ClockGet"));
			GameStart.SetField(pieces, "Evi", Resources.Load<GameObject>("Prefabs/Pieces/Evi"));

			// ピースのプール: シーンに置かれた UsualPiece (盤面の外)
			Transform box = GameStart.Obj("PieceBox", null).transform;
			// The pool sits at x -100, far outside the 16-unit view, so spare pieces are not seen.
			box.position = new Vector3(-100f, 0f, 0f);
			GameObject piece = Resources.Load<GameObject>("Prefabs/Pieces/Piece");
			for (int i = 0; i < PoolSize; i++)
			{
				GameObject p = Object.Instantiate(piece, box);
				// Without the rename, Instantiate would name each copy Piece(Clone).
				p.name = "Piece";
				pieces.PieceBox.Add(p.GetComponent<UsualPiece>());
			}

			// 盤面: 縦長の画面では幅に合わせて縮める (PlayResolution)
			Transform board = GameStart.Obj("Board", null).transform;
			// Pieces and both gimmick layers are children of Board, so the PlayResolution scaling
			// on Board also reaches them as children.
			board.gameObject.AddComponent<GameScene.SizeResolution.PlayResolution>();
			GameStart.SetField(managers.GetComponent<GridManager>(), "PieceParent", GameStart.Obj("PieceParent", board).transform);
			GameStart.SetField(managers.GetComponent<GridManager>(), "moveGimmickParent", GameStart.Obj("moveGimmickParent", board).transform);
			GameStart.SetField(managers.GetComponent<GridManager>(), "fixGimmickParent", GameStart.Obj("fixGimmickParent", board).transform);

			// UI
			Transform canvas = GameStart.Obj("Canvas", null).transform;
			// 背景: 画面の幅に合わせて横に伸ばす (MultiResolution)
			game.PuzzleBackGround = GameStart.Obj("PuzzleBackGround", canvas).AddComponent<Image>();
			game.PuzzleBackGround.gameObject.AddComponent<GameScene.SizeResolution.MultiResolution>();
			GameStart.Obj("ScoreGauge", canvas).AddComponent<Image>().gameObject.AddComponent<Game.Gauge>();
			// The game keeps these windows as GameObjects, set through the private fields by name.
			GameStart.SetField(game, "TargetWindow", BuildTargetWindow(canvas).gameObject);
			GameStart.SetField(game, "clearTypeImgs", Sprites("game/clear_type", 2));
			GameStart.SetField(game, "GameOverWindow", BuildGameOver(canvas).gameObject);
			GameStart.SetField(game, "ClearWindow", BuildClear(canvas).gameObject);
			BuildPause(canvas);
			BuildTutorial(canvas);
			TutorialManager tutorial = GameStart.Obj("TutorialManager", canvas).AddComponent<TutorialManager>();
			GameStart.SetField(tutorial, "slideImage", GameStart.AddButton("Slide", tutorial.transform, tutorial.OnTapSlide).gameObject.AddComponent<Image>());
			// The slide is created active and switched off at once. OnTapSlide is its click.
			tutorial.transform.Find("Slide").gameObject.SetActive(false);
			GameStart.Obj("AudioManager", null).AddComponent<AudioManager>();
			game.DialogueSet = Resources.Load<GameObject>("Prefabs/DialogueSet");
			// Skill objects are built last, after the SkillManager's icon fields above are set.
			SkillPrefabs.Build(skills);
		}

		static WindowAnimation Win(string name, Transform parent, bool active = true)
		{
			// Win creates active windows by default. Passing false gives a window that starts
			// hidden until its script opens it.
			return GameStart.Obj(name, parent, active).AddComponent<WindowAnimation>();
		}

		static PauseController BuildPause(Transform canvas)
		{
			PauseController pause = GameStart.Obj("PauseController", canvas).AddComponent<PauseController>();
			GameStart.AddButton("PauseButton", pause.transform, pause.Pause);
			pause.Curtain = GameStart.Obj("Curtain", pause.transform).AddComponent<Image>();
			pause.pauseWinAnim = Win("PauseWindow", pause.transform);
			GameStart.AddButton("ResumeButton", pause.pauseWinAnim.transform, pause.ResumeButton);
			GameStart.AddButton("SkillCheckButton", pause.pauseWinAnim.transform, pause.SkillCheckButton);
			GameStart.AddButton("GoMapButton", pause.pauseWinAnim.transform, pause.GoMapButton);
			GameStart.AddButton("RetryButton", pause.pauseWinAnim.transform, pause.RetryButton);
			// The pause, map and retry windows are all created active.
			pause.mapWinAnim = Win("MapWindow", pause.transform);
			GameStart.AddButton("MapOK", pause.mapWinAnim.transform, pause.MapOK);
			GameStart.AddButton("MapBack", pause.mapWinAnim.transform, pause.MapBack);
			pause.retryWinAnim = Win("RetryWindow", pause.transform);
			GameStart.AddButton("RetryOK", pause.retryWinAnim.transform, pause.RetryOK);
			GameStart.AddButton("RetryBack", pause.retryWinAnim.transform, pause.RetryBack);
			return pause;
		}

		static GameOverProcess BuildGameOver(Transform canvas)
		{
			GameOverProcess over = GameStart.Obj("GameOverProcess", canvas).AddComponent<GameOverProcess>();
			Transform t = over.transform;
			over.Curtain = GameStart.Obj("Curtain", t).AddComponent<Image>();
			over.ContinueWindow = Win("ContinueWindow", t);
			// ContinueWindow_img gets an Image, but the field keeps the GameObject.
			over.ContinueWindow_img = GameStart.Obj("ContinueWindow_img", over.ContinueWindow.transform);
			over.ContinueWindow_img.AddComponent<Image>();
			over.crystal_num = GameStart.Obj("crystal_num", over.ContinueWindow.transform).AddComponent<Text>();
			GameStart.AddButton("ContinueButton", over.ContinueWindow.transform, over.Continue);
			GameStart.AddButton("NoButton", over.ContinueWindow.transform, over.NoButton);
			over.RetryWindow = Win("RetryWindow", t, false);    // NoButton() opens it
			GameStart.AddButton("RetryButton", over.RetryWindow.transform, over.Retry);
			GameStart.AddButton("QuitButton", over.RetryWindow.transform, over.QuitGame);
			over.GameOverWindow = GameStart.Obj("GameOverImage", t, false);
			over.GameOverWindow.AddComponent<Image>();
			return over;
		}

		static GameClearProcess BuildClear(Transform canvas)
		{
			GameClearProcess clear = GameStart.Obj("GameClearProcess", canvas).AddComponent<GameClearProcess>();
			Transform t = clear.transform;
			clear.ResultWindow = GameStart.Obj("ResultWindow", t);
			// The stars, Star1 to Star3, start hidden. The crystal images beside them, Crystal1 to
			// Crystal3, start active.
			clear.Stars = new GameObject[3];
			clear.CrystalGetImg = new Image[3];
			for (int i = 0; i < 3; i++)
			{
				clear.Stars[i] = GameStart.Obj("Star" + (i + 1), clear.ResultWindow.transform, false);
				clear.CrystalGetImg[i] = GameStart.Obj("Crystal" + (i + 1), clear.ResultWindow.transform).AddComponent<Image>();
			}
			clear.TotalScore = GameStart.Obj("TotalScore", clear.ResultWindow.transform).AddComponent<Text>();
			clear.Reward = GameStart.Obj("Reward", GameStart.Obj("Rewards", clear.ResultWindow.transform).transform, false);
			clear.Reward.AddComponent<Image>();
			// Index 0 is the bonus evi count and index 1 the dropped evi count.
			clear.BonusEvis = new Text[] { GameStart.Obj("BonusEvi", clear.ResultWindow.transform).AddComponent<Text>(),
				GameStart.Obj("DropEvi", clear.ResultWindow.transform).AddComponent<Text>() };
			clear.KizunaWindow = GameStart.Obj("KizunaWindow", t);
			clear.Icons = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				// Each of the four kizuna icons gets a HeartNum/Num text, a gauge image, a hidden
				// levelUp marker and a hidden particle. Only the icon object itself is stored.
				GameObject icon = GameStart.Obj("Icon" + (i + 1), clear.KizunaWindow.transform);
				icon.AddComponent<Image>();
				GameStart.Obj("Num", GameStart.Obj("HeartNum", icon.transform).transform).AddComponent<Text>();
				GameStart.Obj("KizunaGauge", icon.transform).AddComponent<Image>();
				GameStart.Obj("levelUp", icon.transform, false);
				GameStart.Obj("Particle", icon.transform, false).AddComponent<ParticleSystem>();
				clear.Icons[i] = icon;
			}
			// Each button carries a ButtonAnimation, and the field keeps that component rather
			// than the Button.
			clear.OKButton = GameStart.AddButton("OKButton", clear.KizunaWindow.transform, clear.GoMapScene).gameObject.AddComponent<ButtonAnimation>();
			clear.RetryButton = GameStart.AddButton("RetryButton", clear.KizunaWindow.transform, clear.Retry).gameObject.AddComponent<ButtonAnimation>();
			clear.RetryWindow = Win("RetryWindow", t, false);    // Retry() opens it
			GameStart.AddButton("RetryOK", clear.RetryWindow.transform, clear.RetryConfirm);
			GameStart.AddButton("RetryCancel", clear.RetryWindow.transform, clear.RetryCancel);
			// The story window's root starts hidden. Its inner win animation, with GoStory, Icon,
			// StoryName and Close, is built active under it.
			clear.KizunaStoryWin = GameStart.Obj("KizunaStoryWin", t, false).AddComponent<KizunaStoryOpenWin>();
			clear.KizunaStoryWin.gameObject.AddComponent<AudioPlayer>();
			clear.KizunaStoryWin.win = Win("win", clear.KizunaStoryWin.transform);
			GameStart.AddButton("GoStory", clear.KizunaStoryWin.win.transform, clear.KizunaStoryWin.GoStory);
			clear.KizunaStoryWin.Icon = GameStart.Obj("Icon", clear.KizunaStoryWin.win.transform).AddComponent<Image>();
			clear.KizunaStoryWin.StoryName = GameStart.Obj("StoryName", clear.KizunaStoryWin.win.transform).AddComponent<Text>();
			GameStart.AddButton("Close", clear.KizunaStoryWin.win.transform, clear.KizunaStoryWin.SetWindow_InActive);
			// 宴のデータがまだのとき: 先に読み込む確認
			StoryDownloadWin download = GameStart.Obj("StoryDownloadWin", t, false).AddComponent<StoryDownloadWin>();
			download.downloadWin = Win("downloadWin", download.transform);
			GameStart.AddButton("DownloadOKButton", download.downloadWin.transform, download.DownloadOK);
			GameStart.AddButton("DownloadCancelButton", download.downloadWin.transform, download.DownloadCancel);
			// The download confirm is linked only to the kizuna story window, by the field name
			// storyDownloadWin.
			GameStart.SetField(clear.KizunaStoryWin, "storyDownloadWin", download);
			return clear;
		}

		// パズルのチュートリアル (isTutorial が 5 でないとき): ちびキャラの吹き出しとスライド
		static void BuildTutorial(Transform canvas)
		{
			PuzzleTutorial tutorial = GameStart.Obj("PuzzleTutorial", canvas, false).AddComponent<PuzzleTutorial>();
			tutorial.gameObject.AddComponent<CanvasGroup>();
			tutorial.gameObject.AddComponent<AudioPlayer>();
			tutorial.Curtain = GameStart.Obj("Curtain", tutorial.transform).AddComponent<Image>();
			tutorial.win = Win("win", tutorial.transform);
			tutorial.win.gameObject.AddComponent<CanvasGroup>();
			tutorial.ChibiCharaTrans = GameStart.Obj("ChibiChara", tutorial.win.transform).transform;
			tutorial.ChibiCharaTrans.gameObject.AddComponent<Image>();
			GameStart.Obj("Serif", tutorial.ChibiCharaTrans).AddComponent<Text>();
			// Both start entries use the same chibi name. puzzleStart_serifs holds two lines and
			// result_serifs holds three.
			tutorial.start_chibiNames = new string[] { "aoyama_fukidashi_tutorial", "aoyama_fukidashi_tutorial" };
			tutorial.puzzleStart_serifs = new string[] { "ピースを入れ替えて、同じピースを3つ以上並べよう！", "目標を集めきったらクリアだよ！" };
			tutorial.result_serifs = new string[] { "クリアおめでとう！スコアで星とクリスタルがもらえるよ", "一緒に戦うと絆が深まって、ストーリーが読めるようになるよ", "絆ストーリーはホームから読めるよ" };
		}

		static TargetWindow BuildTargetWindow(Transform canvas)
		{
			TargetWindow tw = GameStart.Obj("TargetWindow", canvas, false).AddComponent<TargetWindow>();
			tw.gameObject.AddComponent<targetNumber>();
			Transform t = tw.transform;
			tw.TargetParent = GameStart.Obj("TargetParent", t).transform;
			tw.TargetObj = GameStart.Obj("TargetObj", t, false);
			GameStart.Obj("TargetImg", tw.TargetObj.transform).AddComponent<Image>();
			tw.ScoreObj = GameStart.Obj("ScoreObj", t, false);
			GameStart.Obj("Score", tw.ScoreObj.transform).AddComponent<Text>();
			// targetBGImg has three entries while the other arrays have four, because the fourth,
			// score, slot has no background.
			tw.targetIcon = new Transform[4];
			tw.targetBGImg = new GameObject[3];
			tw.targetNumBGImg = new GameObject[4];
			tw.targetNumParent = new Transform[4];
			// プレイ中のターゲット (puzzleTargetObj): TargetWindow はスタートのポップアップで 3 秒後に閉じるので、その外に置く
			t = GameStart.Obj("puzzleTargetObj", canvas).transform;
			for (int n = 0; n < 4; n++)
			{
				// n+1 個のターゲットのアイコンと数 (4番目はスコア)
				tw.targetIcon[n] = GameStart.Obj("targetIcon" + (n + 1), t).transform;
				tw.targetNumParent[n] = GameStart.Obj("targetNum" + (n + 1), t).transform;
				tw.targetNumBGImg[n] = GameStart.Obj("targetNumBG" + (n + 1), t);
				if (n < 3) tw.targetBGImg[n] = GameStart.Obj("targetBG" + (n + 1), t);
				// For n from 0 to 2 the loop makes n+1 icon, num and bg children, that is 1, 2 and
				// 3. For n of 3 it makes one icon and one num and no bg.
				for (int i = 0; i < (n < 3 ? n + 1 : 1); i++)
				{
					GameStart.Obj("icon", tw.targetIcon[n]).AddComponent<Image>();
					GameStart.Obj("num", tw.targetNumParent[n]).AddComponent<Text>();
					if (n < 3) GameStart.Obj("bg", tw.targetBGImg[n].transform);
				}
			}
			return tw;
		}

		static void RegisterPrefabs()
		{
			// パーティクル (PieceManager.particleList の名前; スキルのものは SkillPrefabs が上書きする): 子 0 の ParticleSystem が 1 秒で終わると ParticleDestory が消す
			foreach (string name in (List<string>)typeof(PieceManager).GetField("particleList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(new PieceManager()))
				Engine.Prefab("Prefabs/Particles/prefabs/" + name, go =>
				{
					ParticleSystem.MainModule main = GameStart.Obj("particle", go.transform).AddComponent<ParticleSystem>().main;
					// Each particle plays once for one second, with one-second lifetimes, so the
					// effect ends by the one second that ParticleDestory waits for.
					main.loop = false;
					main.duration = 1f;
					main.startLifetime = 1f;
					go.AddComponent<ParticleDestory>();
				});
			Engine.Prefab("Prefabs/Pieces/Piece", go =>
			{
				BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
				collider.size = Vector2.one;
				Animation anim = go.AddComponent<Animation>();
				// The five clips are 0.3 long each with no events. The bounce and MoveBack clips
				// are named for the four directions.
				foreach (string clip in new string[] { "bounce", "MoveBack_Up", "MoveBack_Down", "MoveBack_Right", "MoveBack_Left" })
					anim.AddClip(clip, 0.3f);
				UsualPiece piece = go.AddComponent<UsualPiece>();
				UsualPieceState[] states = new UsualPieceState[] {
					State<NormalPieceState>(go, "normal"), State<ArrowHorizontalState>(go, "arrowHorizontal"),
					State<ArrowVerticalState>(go, "arrowVertical"), State<BombPieceState>(go, "bomb"),
					State<NormalPieceState>(go, "rainbow"), State<EviPieceState>(go, "eviPiece"), State<NormalPieceState>(go, "sle") };
				// rainbow and sle reuse NormalPieceState, so their myState is overwritten. They
				// are indices 4 and 6 in the array order above.
				GameStart.SetField(states[4], "myState", PieceManager.PieceState.rainbow);
				GameStart.SetField(states[6], "myState", PieceManager.PieceState.sle);
				// CurPieceState keeps the seven states in this order: normal, arrowHorizontal,
				// arrowVertical, bomb, rainbow, eviPiece, sle.
				GameStart.SetField(piece, "CurPieceState", states);
				piece.myCollider = collider;
				piece.myRender = go.AddComponent<SpriteRenderer>();
			});
			// ギミックピース (マスターの class 1): 中身は path のプレハブ (時計, ドーナツ) が子 0 として入る
			Engine.Prefab("Prefabs/Pieces/gimmick_piece", go =>
			{
				BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
				collider.size = Vector2.one;
				go.AddComponent<Animation>();
				GimmickPiece piece = go.AddComponent<GimmickPiece>();
				piece.myCollider = collider;
				piece.myRender = go.AddComponent<SpriteRenderer>();
			});
			// Clock and Donut differ only in their GimmickPieceState type and their sprite path.
			Engine.Prefab("Prefabs/Pieces/Clock", go => GimmickPieceBody<Clock>(go, "piece/clock"));
			Engine.Prefab("Prefabs/Pieces/Donut", go => GimmickPieceBody<Donut>(go, "piece/donut"));
			// 時計・ドーナツ・エビを取ったときに出る絵 (GenerateMarco が数だけ出す)
			foreach (string get in new string[] { "ClockGet", "DonutGet", "Evi" })
			{
				string name = get;
				// The sprite path is piece/ plus the name, for example piece/ClockGet for
				// Prefabs/Pieces/ClockGet.
				Engine.Prefab("Prefabs/Pieces/" + name, go => go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("piece/" + name));
			}
			// A plain cell is a MoveGimmickState set to cell, with no renderer added here.
			Engine.Prefab("Prefabs/Gimmicks/cell", go => go.AddComponent<MoveGimmickState>().state = GimmickManager.MoveGimmickState.cell);
			Engine.Prefab("Prefabs/Gimmicks/fixcell", go => go.AddComponent<FixCell>());
		}

		// 時計・ドーナツ: 1, 3, 5 の絵、戻りのアニメ
		static void GimmickPieceBody<T>(GameObject go, string sprites) where T : GimmickPieceState
		{
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<ParticleSystem>();
			go.AddComponent<AudioSource>();
			Animation anim = go.AddComponent<Animation>();
			foreach (string clip in new string[] { "MoveBack_Up", "MoveBack_Down", "MoveBack_Right", "MoveBack_Left" })
				anim.AddClip(clip, 0.3f);
			// Three sprites come from the path with a bare index, for example piece/clock0 to
			// piece/clock2.
			GameStart.SetField(go.AddComponent<T>(), "sprites", Sprites(sprites, 3));
		}

		static T State<T>(GameObject piece, string name) where T : UsualPieceState
		{
			GameObject go = GameStart.Obj(name, piece.transform);
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<ParticleSystem>();
			go.AddComponent<AudioSource>();
			return go.AddComponent<T>();
		}

		static Sprite[] Sprites(string path, int n)
		{
			Sprite[] sprites = new Sprite[n];
			// Unlike the gacha helper, no underscore goes between path and index: piece/block with
			// 6 loads piece/block0 to piece/block5.
			for (int i = 0; i < n; i++) sprites[i] = Resources.Load<Sprite>(path + i);
			return sprites;
		}

		/// <summary>The map's step into the puzzle: puzzleStartAPI with the selected party, the answer kept in StageData.puzzleData.</summary>
		class PuzzleEntry : MonoBehaviour
		{
			void Start()
			{
				SceneDataManager sdm = SceneDataManager.Instance;
				StageDataManager stage = sdm.StageData;
				// A stageID of 0 is treated as stage 1.
				if (stage.stageID == 0) stage.stageID = 1;
				PartyInfo party = sdm.PartyData.PartyInfo[sdm.PartyData.SelectedParty];
				List<int> uuids = new List<int>();
				// A missing party sends an empty list. Null member slots are skipped, so a party
				// with two filled slots sends two uuids.
				if (party != null) foreach (MemberInfo m in party.member) if (m != null) uuids.Add(m.uuid);
				WWWForm form = new WWWForm();
				form.AddField("uid", sdm.PlayerData.Uid);
				// The params field is a JSON object holding the party uuids, mapId and stageId. It
				// sits beside uid in the form.
				form.AddField("params", JsonMapper.ToJson(new System.Collections.Hashtable {
					{ "party", uuids.ToArray() }, { "mapId", stage.MapId }, { "stageId", stage.stageID } }));
				StartCoroutine(NetworkManager.Post(Started, form, "puzzleStartAPI"));
			}

			void Started(JSONNode data)
			{
				SceneDataManager sdm = SceneDataManager.Instance;
				// When APIErrorCheck returns false, nothing is stored and Game is not loaded
				// again. Further down, StageType reads moveCount from the stage/<stageID> text
				// asset: 25 gives 1, and 0 gives 2.
				if (!sdm.checkError.APIErrorCheck(data, SceneState.Map, string.Empty, "puzzleStartAPI")) return;
				sdm.PlayerData.CurHeart = data["player"]["heart"].AsInt;
				sdm.PlayerData.CurCrystal = data["player"]["crystal"].AsInt;    // the map has it from the player's data (the continue window shows it)
				// the map's stage row: its type (1 moves, 2 time), as the stage file has it
				sdm.StageData.StageType = JSON.Parse(Resources.Load<TextAsset>("stage/" + sdm.StageData.stageID).text)["moveCount"].AsInt > 0 ? 1 : 2;
				// the map has the cards and the party from partyListAPI; here they come with the answer
				List<string> members = new List<string>();
				// The first entry becomes the leader. Ids 12 and 34 give {"uuid":12,"isLeader":1}
				// and {"uuid":34,"isLeader":0}, joined into a party numbered 1.
				for (int i = 0; i < data["party"].Count; i++)
					members.Add("{\"uuid\":" + data["party"][i]["id"].AsInt + ",\"isLeader\":" + (i == 0 ? 1 : 0) + "}");
				// The card data is filled from the same party array the member list was built
				// from.
				sdm.CardData.Init(data["party"]);
				sdm.StageData.party = new PartyInfo(JSON.Parse("{\"no\":1,\"member\":[" + string.Join(",", members) + "]}"));
				// the map's party list holds the party that was sent (the pause's skill check reads it)
				sdm.PartyData.PartyInfo[sdm.PartyData.SelectedParty] = sdm.StageData.party;
				sdm.StageData.isClear = data["isClear"].AsInt;
				sdm.StageData.ContinueCrystal = data["continueCrystal"].AsInt;
				sdm.StageData.ContinueMove = data["continueMove"].AsInt;
				// puzzleData is stored last. The BuildGame that runs after the load below checks
				// it to build the board instead of another PuzzleEntry.
				sdm.StageData.puzzleData = data;
				SceneLoadManager.Instance.LoadNextScene(SceneState.Game);
			}
		}
	}
}
