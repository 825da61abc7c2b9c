/*
 * Builds the Map scene entirely in code: a camera, a canvas, and a root object carrying the map
 * creator, scroll view, icon animation and scene manager, followed by the stage, block, ranking,
 * bonus, event-button and tutorial windows, each assigned to component fields and bound to button
 * callbacks. Register hands BuildMap to Engine under the name "Map". BuildMap builds the map root
 * first, because the later builders take the MapSceneManager or store results on it. The dialogue
 * prefab is loaded once and shared by the stage tutorial, block window and map tutorial, and the
 * public helpers here are also used by PartySelectScenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using PartySelectScene;

namespace Boot
{
	/// <summary>The Map scene (map, stage window, blocks, event map, ranking, ending roll, map tutorial) and its prefabs.</summary>
	public static class MapScenes
	{
		public static void Register()
		{
			// Only passes BuildMap as a delegate, so no scene object exists until that delegate is
			// invoked.
			Engine.RegisterScene("Map", BuildMap);
		}

		// --- small builders shared with PartySelectScenes ---
		public static Image Img(string name, Transform parent, bool active = true)
		{
			// With active left at its default of true the object starts shown, and callers pass
			// false for objects that must start hidden.
			return GameStart.Obj(name, parent, active).AddComponent<Image>();
		}

		public static Text Txt(string name, Transform parent)
		{
			return GameStart.Obj(name, parent).AddComponent<Text>();
		}

		/// <summary>A ButtonAnimation whose Event calls onClick (an inspector binding).</summary>
		public static ButtonAnimation AnimButton(string name, Transform parent, params UnityAction[] onClick)
		{
			// Each action is added to b.Event in the order given, and with no actions the button
			// gets no listener at all.
			ButtonAnimation b = GameStart.Obj(name, parent).AddComponent<ButtonAnimation>();
			foreach (UnityAction a in onClick) b.Event.AddListener(a);
			return b;
		}

		/// <summary>An EventTrigger entry (an inspector binding).</summary>
		public static void Trigger(GameObject go, EventTriggerType type, UnityAction action)
		{
			// Reuses an existing EventTrigger, so the three calls on the swipe area add entries to
			// one component instead of stacking three components.
			EventTrigger t = go.GetComponent<EventTrigger>();
			if (t == null) t = go.AddComponent<EventTrigger>();
			EventTrigger.Entry e = new EventTrigger.Entry();
			e.eventID = type;
			// The BaseEventData argument is dropped and action is called with no arguments.
			e.callback.AddListener(x => action());
			t.triggers.Add(e);
		}

		public static Sprite[] Sprites(string path, int n)
		{
			Sprite[] s = new Sprite[n];
			// Names are path plus index, so Sprites("Map/point_", 2) loads "Map/point_0" and
			// "Map/point_1", and a name Resources.Load cannot find leaves null in that slot.
			for (int i = 0; i < n; i++) s[i] = Resources.Load<Sprite>(path + i);
			return s;
		}

		/// <summary>The dialogue player that the windows instantiate (the one dialogue set, StoryScenes').</summary>
		public static GameObject DialogueSet()
		{
			// Returns the loaded asset itself, not an instance, and the callers store this same
			// reference in their DialogueSet fields.
			return Resources.Load<GameObject>("Prefabs/DialogueSet");
		}

		/// <summary>The party skill overview: a leader skill and four sub skills, each with Name, Explanation, LevelImage, Image.</summary>
		public static SkillExplanationWindow SkillWindow(Transform parent)
		{
			GameObject go = GameStart.Obj("SkillExplanationWindow", parent);
			go.AddComponent<AudioPlayer>();
			SkillExplanationWindow w = go.AddComponent<SkillExplanationWindow>();
			w.win = GameStart.Obj("SkillWindow", go.transform).AddComponent<WindowAnimation>();
			// SkillWindow and win point at the same object, one as a GameObject and one as its
			// WindowAnimation.
			w.SkillWindow = w.win.gameObject;
			Transform frame = GameStart.Obj("LeaderSkillFrame", w.win.transform).transform;
			frame.gameObject.AddComponent<LeaderSkillFrameSpriteManager>();
			w.LeaderSkill = SkillPanel("LeaderSkill", frame);
			// Adds a second "LevelImage" text nested inside the leader panel's own LevelImage
			// child, so only the leader panel has this extra text.
			GameStart.Obj("LevelImage", w.LeaderSkill.transform.Find("LevelImage")).AddComponent<Text>();
			w.SubSkills = new GameObject[4];
			w.CharacterImage = new Image[4];
			// SubSkills and CharacterImage share indexes: the character image at index i is a
			// child of sub skill panel i, for i from 0 to 3.
			for (int i = 0; i < 4; i++)
			{
				w.SubSkills[i] = SkillPanel("SubSkill" + i, w.win.transform);
				w.CharacterImage[i] = Img("Character" + i, w.SubSkills[i].transform);
			}
			// The close button sits inside the animated window, not on its outer holder.
			GameStart.AddButton("SkillCloseButton", w.win.transform, w.CloseSkillWindow);
			return w;
		}

		public static GameObject SkillPanel(string name, Transform parent)
		{
			// The child names Name, Explanation, LevelImage and Image matter, because lookups by
			// name such as the Find in SkillWindow depend on them.
			GameObject p = GameStart.Obj(name, parent);
			Txt("Name", p.transform);
			Txt("Explanation", p.transform);
			Txt("LevelImage", p.transform);
			Img("Image", p.transform);
			return p;
		}

		// --- the Map scene ---
		static void BuildMap()
		{
			GameObject cam = GameStart.Obj("Main Camera", null);
			cam.tag = "MainCamera";
			// An orthographic size is half the visible height, so setting it to half of
			// Screen.height maps one world unit to one pixel; for example, a screen height of 1920
			// gives a size of 960.
			cam.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
			Transform canvas = GameStart.Obj("Canvas", null).transform;
			canvas.gameObject.AddComponent<Canvas>();
			// Loaded once here and handed to three builders, so all of them share the one asset
			// reference.
			GameObject dialogue = DialogueSet();

			// マップ本体 (MapSceneManager, MapCreator, MapViewAnim, IconAnimation)
			GameObject root = GameStart.Obj("MapSceneManager", canvas);
			// All four components sit on one root object, so each can reach the others through the
			// same GameObject.
			MapCreator creator = root.AddComponent<MapCreator>();
			MapViewAnim view = root.AddComponent<MapViewAnim>();
			IconAnimation icon = root.AddComponent<IconAnimation>();
			MapSceneManager manager = root.AddComponent<MapSceneManager>();

			view.ScrollDisplay = GameStart.Obj("ScrollDisplay", root.transform);
			view.scroll = view.ScrollDisplay.AddComponent<ScrollRect>();
			// Five scroll positions spaced 1000 apart downward, from 0 at index 0 to -4000 at
			// index 4.
			view.MapViewPos = new float[] { 0f, -1000f, -2000f, -3000f, -4000f };
			Transform map = view.ScrollDisplay.transform;
			creator.NormalMapBgObjParent = GameStart.Obj("NormalMapBg", map);
			creator.EventMapBgObjParent = GameStart.Obj("EventMapBg", map).transform;
			// The event background starts hidden, while the normal background holder starts
			// active.
			creator.EventBgImg = Img("EventBgImg", creator.EventMapBgObjParent, false);
			creator.PointParent = GameStart.Obj("Points", map).transform;
			// PointObj starts inactive under PointParent, and PointSprite holds point_0 and
			// point_1 for it.
			creator.PointObj = Img("PointObj", creator.PointParent, false).gameObject;
			creator.PointSprite = Sprites("Map/point_", 2);
			creator.MapButtonParent = GameStart.Obj("MapButtons", map).transform;
			creator.MapBossParent = GameStart.Obj("MapBoss", map).transform;
			creator.MapNumParent = GameStart.Obj("MapNum", map).transform;
			// The character icon is parented under MapNum and starts active.
			icon.IconObj = Img("CharaIcon", creator.MapNumParent).gameObject;
			icon.IconSprite = Sprites("Map/charaicon_", 2);
			// Both button prefabs are built through Engine.Prefab, and each builder then takes its
			// component from the returned object.
			creator.stageButton = StageButtonPrefab();
			creator.blockButton = BlockButtonPrefab();
			creator.MapBGM = GameStart.Obj("MapBGM", root.transform).AddComponent<AudioSource>();
			creator.Celebrate = GameStart.Obj("Celebrate", root.transform).AddComponent<AudioSource>();
			// DontAllowTouch starts inactive.
			manager.DontAllowTouch = GameStart.Obj("DontAllowTouch", canvas, false);
			GameStart.AddButton("HomeButton", canvas, manager.GoHomeScene);

			// Order matters here: BuildRankingWindow sets manager.bonusWin, and BuildEventButtons
			// needs the ranking window it returns to bind the ranking button.
			manager.stageWin = BuildStageWindow(canvas, dialogue);
			manager.blockWin = BuildBlockWindow(canvas, dialogue);
			manager.rankWin = BuildRankingWindow(canvas, manager);
			manager.eventButtons = BuildEventButtons(canvas, manager.rankWin);
			manager.TutorialWinObj = BuildMapTutorial(canvas, dialogue);
		}

		static StageButton StageButtonPrefab()
		{
			// The lambda fills in the prefab root p, and GetComponent afterwards returns the
			// StageButton that was added inside it.
			GameObject go = Engine.Prefab("Map/StageButton", p =>
			{
				StageButton b = p.AddComponent<StageButton>();
				p.AddComponent<ButtonAnimation>();
				b.ButtonSprite = Sprites("Map/stage_", 2);
				b.ButtonImage = p.AddComponent<Image>();
				b.StageNumberText = Txt("StageNumberText", p.transform);
				// 番号は表示だけ (タッチは下のボタンへ)
				b.StageNumberText.raycastTarget = false;
				b.Stars = new GameObject[3];
				// Stars are named Star1 to Star3 but stored at indexes 0 to 2, and all of them
				// start hidden.
				for (int i = 0; i < 3; i++) b.Stars[i] = GameStart.Obj("Star" + (i + 1), p.transform, false);
				b.IsBonus = GameStart.Obj("IsBonus", p.transform, false);
				b.BossImage = Img("BossImage", p.transform, false);
				// The prefab root is left inactive, like IsBonus, the stars and BossImage.
				p.SetActive(false);
			});
			return go.GetComponent<StageButton>();
		}

		static BlockButton BlockButtonPrefab()
		{
			GameObject go = Engine.Prefab("Map/BlockButton", p =>
			{
				BlockButton b = p.AddComponent<BlockButton>();
				p.AddComponent<Button>();
				// Index 0 is the closed book and index 1 the open one, and BookImg starts on the
				// closed sprite.
				b.BookSprite = new Sprite[] { Resources.Load<Sprite>("Map/book_close"), Resources.Load<Sprite>("Map/book_open") };
				b.ArrowImg = Img("ArrowImg", p.transform);
				b.ButtonImg = Img("ButtonImg", p.transform);
				b.BookImg = Img("BookImg", p.transform);
				b.BookImg.sprite = b.BookSprite[0];
				b.particle = GameStart.Obj("particle", p.transform).AddComponent<ParticleSystem>();
				p.SetActive(false);
			});
			return go.GetComponent<BlockButton>();
		}

		static StageWindow BuildStageWindow(Transform canvas, GameObject dialogue)
		{
			GameObject go = GameStart.Obj("StageWindow", canvas);
			StageWindow w = go.AddComponent<StageWindow>();
			// StageWindow, StartMapTutorial, WindowAnimation and CanvasGroup all sit on the one
			// window object.
			StartMapTutorial tutorial = go.AddComponent<StartMapTutorial>();
			w.win = go.AddComponent<WindowAnimation>();
			go.AddComponent<CanvasGroup>();
			w.TutorialFileList = Resources.Load<TextAsset>("TutorialFileList");
			tutorial.DialogueSet = dialogue;
			tutorial.MapTutorialManager = BuildTutorialManager(canvas);
			// This curtain goes under the canvas, not under the window, and starts hidden.
			tutorial.Curtain = Img("DialogueCurtain", canvas, false);
			Transform t = go.transform;
			w.StageNumText = Txt("StageNumText", t);
			w.GameTypeText = Txt("GameTypeText", t);
			w.StageTypePrefab = Img("StageType", t).gameObject;
			w.StageTypeImg = new Sprite[] { Resources.Load<Sprite>("Map/type_turn"), Resources.Load<Sprite>("Map/type_time") };
			w.HighScoreText = Txt("HighScoreText", t);
			w.ConstHertText = Txt("ConstHeartText", t);
			w.ScorePrefab = GameStart.Obj("Stars", t);
			for (int i = 1; i <= 3; i++) GameStart.Obj("star" + i, w.ScorePrefab.transform);
			// The four IDs 0 to 3 line up with the four sprites target_0 to target_3 loaded next.
			w.targetID = new int[] { 0, 1, 2, 3 };
			w.targetImg = Sprites("Map/target_", 4);
			// The number passed sets the box count, so Target1 holds one box, Target2 two and
			// Target3 three, and every frame starts hidden.
			w.Target1obj = TargetFrame("Target1", t, 1);
			w.Target2obj = TargetFrame("Target2", t, 2);
			w.Target3obj = TargetFrame("Target3", t, 3);
			w.GimmickButton = AnimButton("GimmickButton", t, tutorial.StartGimmickTutorial).gameObject;
			w.DialogueButton = AnimButton("DialogueButton", t, tutorial.StartDialogue).gameObject;
			// This full-canvas curtain is a button under the canvas that calls the same
			// StageWindow_Inactive as the close button.
			w.Curtainobj = GameStart.AddButton("StageCurtain", canvas, w.StageWindow_Inactive).gameObject;
			w.LongTapImg = Img("LongTapImg", t);
			w.second = GameStart.Obj("Second", t).AddComponent<CanvasGroup>();
			GameStart.AddButton("GoPuzzleButton", t, w.GoPuzzleButton);
			GameStart.AddButton("StageCloseButton", t, w.StageWindow_Inactive);

			// パーティ選択 (スワイプ、長押しでパーティ編成へ)、スキル確認、ギミック警告
			GameObject partyGo = GameStart.Obj("MapPartySelect", t);
			partyGo.AddComponent<AudioPlayer>();
			MapPartySelect party = partyGo.AddComponent<MapPartySelect>();
			w.mapPartySelect = party;
			// PartyObj is not allocated here, so it must already have at least three slots, and
			// the cast assumes GameStart.Obj gives each row a RectTransform.
			for (int i = 0; i < 3; i++)
			{
				Transform row = GameStart.Obj("Party" + (i + 1), partyGo.transform).transform;
				party.PartyObj[i] = (RectTransform)row;
				Transform leader = GameStart.Obj("Leader", row).transform;
				// The leader image sits inside a "Leader" holder while Member1 to Member3 sit
				// directly under the row, and each image gets a hidden "frame" child.
				GameStart.Obj("frame", Img("Leader", leader).transform, false);
				for (int j = 1; j < 4; j++) GameStart.Obj("frame", Img("Member" + j, row).transform, false);
			}
			party.TeamNumImg = Sprites("Map/teamnum_", 3);
			party.teamnumObj = Img("TeamNum", partyGo.transform).gameObject;
			// 窓の下寄り、横いっぱいのスワイプ面 (画面の (40..1040, 310..610))
			((RectTransform)partyGo.transform).anchoredPosition = new Vector2(0f, -500f);
			GameObject swipe = Img("PartySwipeArea", partyGo.transform).gameObject;
			((RectTransform)swipe.transform).sizeDelta = new Vector2(1000f, 300f);
			// Pointer down, drag and pointer up on the swipe area call SwipeStart, OnDrug and
			// SwipeFinish through one EventTrigger.
			Trigger(swipe, EventTriggerType.PointerDown, party.SwipeStart);
			Trigger(swipe, EventTriggerType.Drag, party.OnDrug);
			Trigger(swipe, EventTriggerType.PointerUp, party.SwipeFinish);
			GameStart.AddButton("SkillCheckButton", t, party.OpenSkillCheck);
			// The skill window is parented to the canvas, not to the stage window.
			party.skillcheck = SkillWindow(canvas);

			GameObject warnGo = GameStart.Obj("SkillWarningWin", canvas);
			SkillWarningWin warn = warnGo.AddComponent<SkillWarningWin>();
			warn.warningWin = GameStart.Obj("warningWin", warnGo.transform).AddComponent<WindowAnimation>();
			warn.WarningCardsParent = GameStart.Obj("WarningCards", warn.warningWin.transform).transform;
			warn.CardObj = Img("WarningCard", warn.WarningCardsParent, false).gameObject;
			GameStart.AddButton("WarningOKButton", warn.warningWin.transform, warn.OKButton);
			GameStart.AddButton("WarningCancelButton", warn.warningWin.transform, warn.Cancel);
			// The stage window and the party selector hold the same SkillWarningWin instance.
			w.warningWin = warn;
			party.warningWin = warn;
			return w;
		}

		/// <summary>A target frame with n boxes: target (Image), targetNum/Text, scoreNum/Text, ButtonAnimation.</summary>
		static GameObject TargetFrame(string name, Transform parent, int n)
		{
			// The frame starts hidden and its boxes are named Target0 to Target(n-1); for example,
			// n = 3 gives Target0, Target1 and Target2.
			GameObject frame = GameStart.Obj(name, parent, false);
			for (int i = 0; i < n; i++)
			{
				GameObject box = GameStart.Obj("Target" + i, frame.transform);
				box.AddComponent<ButtonAnimation>();
				Img("target", box.transform);
				// Both numbers are Text objects named "Text", so a lookup has to go through the
				// targetNum or scoreNum holder to tell them apart.
				Txt("Text", GameStart.Obj("targetNum", box.transform).transform);
				Txt("Text", GameStart.Obj("scoreNum", box.transform).transform);
			}
			return frame;
		}

		/// <summary>The tutorial slides: an image a tap dismisses.</summary>
		public static TutorialManager BuildTutorialManager(Transform parent)
		{
			GameObject go = GameStart.Obj("TutorialManager", parent);
			TutorialManager m = go.AddComponent<TutorialManager>();
			Image slide = Img("TutorialSlide", go.transform, false);
			// A tap anywhere on the slide image calls OnTapSlide.
			slide.gameObject.AddComponent<Button>().onClick.AddListener(m.OnTapSlide);
			// These fields are assigned by name string, so the strings must match the field names
			// in TutorialManager exactly.
			GameStart.SetField(m, "slideImage", slide);
			GameStart.SetField(m, "curtain", GameStart.Obj("TutorialCurtain", go.transform, false));
			return m;
		}

		static BlockWindow BuildBlockWindow(Transform canvas, GameObject dialogue)
		{
			// The block window and its CheckWin, CrystalWin and CheckedWin all start inactive.
			GameObject go = GameStart.Obj("BlockWindow", canvas, false);
			go.AddComponent<AudioPlayer>();
			BlockWindow w = go.AddComponent<BlockWindow>();
			w.DialogueSet = dialogue;
			w.Curtain = Img("BlockCurtain", go.transform, false);
			w.CheckWin = GameStart.Obj("CheckWin", go.transform, false);
			w.CheckWin.AddComponent<WindowAnimation>();
			// The star button calls BlockAPI(0), and the crystal button further down calls
			// BlockAPI(1).
			w.StarButton = GameStart.AddButton("StarButton", w.CheckWin.transform, () => w.BlockAPI(0)).gameObject;
			w.StarButton.AddComponent<Image>();
			GameStart.AddButton("ToCrystalButton", w.CheckWin.transform, w.CrystalWindow_Active);
			GameStart.AddButton("BlockCloseButton", w.CheckWin.transform, w.BlockWindow_InActive);
			w.allStarNum = Txt("allStarNum", w.CheckWin.transform);
			w.starNum = Txt("starNum", w.CheckWin.transform);
			w.crystalNum = Txt("crystalNum", w.CheckWin.transform);
			w.CrystalWin = GameStart.Obj("CrystalWin", go.transform, false);
			w.CrystalWin.AddComponent<WindowAnimation>();
			GameStart.AddButton("CrystalButton", w.CrystalWin.transform, () => w.BlockAPI(1));
			GameStart.AddButton("CrystalCloseButton", w.CrystalWin.transform, w.CrystalWindow_InActive);
			w.CheckedWin = GameStart.Obj("CheckedWin", go.transform, false);
			w.CheckedWin.AddComponent<WindowAnimation>();
			GameStart.AddButton("ReplayButton", w.CheckedWin.transform, w.StartDialogue);
			GameStart.AddButton("CheckedCloseButton", w.CheckedWin.transform, w.CheckedWindow_InActive);

			// エンドロール
			GameObject endGo = GameStart.Obj("Endroll", canvas, false);
			endGo.AddComponent<CanvasGroup>();
			MapEndrollManager end = endGo.AddComponent<MapEndrollManager>();
			// The two endroll file names pair with the two background images BackImg0 and
			// BackImg1.
			end.endroll_files = new string[] { "endroll_1", "endroll_2" };
			end.BackImgs = new Image[] { Img("BackImg0", endGo.transform), Img("BackImg1", endGo.transform) };
			end.EndrollText = (RectTransform)Txt("EndrollText", endGo.transform).transform;
			w.endrollWin = end;
			return w;
		}

		static RankingWindow BuildRankingWindow(Transform canvas, MapSceneManager manager)
		{
			GameObject go = GameStart.Obj("RankingWindow", canvas, false);
			RankingWindow w = go.AddComponent<RankingWindow>();
			w.mpsm = manager;
			w.RankParentTrans = GameStart.Obj("Ranks", go.transform).transform;
			// RankBox starts inactive and holds Name, RankingNum, ScoreObj and Leader children.
			GameObject box = GameStart.Obj("RankBox", w.RankParentTrans, false);
			Txt("Name", box.transform);
			GameStart.Obj("RankingNum", box.transform);
			GameStart.Obj("ScoreObj", box.transform);
			Img("Leader", box.transform);
			w.RankBoxObj = box;
			w.RankingNumObj = Img("RankingNumObj", go.transform, false).gameObject;
			w.RankingNumObj.AddComponent<LayoutElement>();
			w.PTNumObj = Img("PTNumObj", go.transform, false).gameObject;
			w.PTNumObj.AddComponent<LayoutElement>();
			// The Top10 button passes true to SetRankNumObjFromButton and the MyRank button passes
			// false, and each gets an Image added after the button is made.
			w.Top10Button = GameStart.AddButton("Top10Button", go.transform, () => w.SetRankNumObjFromButton(true)).gameObject.AddComponent<Image>();
			w.MyRankButton = GameStart.AddButton("MyRankButton", go.transform, () => w.SetRankNumObjFromButton(false)).gameObject.AddComponent<Image>();
			w.Top10Img = Sprites("Map/top10_", 2);
			w.MyRankImg = Sprites("Map/myrank_", 2);
			w.RankBoxImg = Sprites("Map/rankbox_", 2);
			GameStart.AddButton("RankingCloseButton", go.transform, w.RankingWindow_InActive);
			// The bonus window must be built and stored on manager before the next line, because
			// BonusButton binds manager.bonusWin.BonusWindow_Active.
			manager.bonusWin = BuildBonusWindow(canvas);
			GameStart.AddButton("BonusButton", go.transform, manager.bonusWin.BonusWindow_Active);
			return w;
		}

		/// <summary>The ranking reward window: a box per rank range (Ranking digits, Cards icons), an icon with NumImg and Text.</summary>
		static BounsWindow BuildBonusWindow(Transform canvas)
		{
			GameObject go = GameStart.Obj("BonusWindow", canvas, false);
			BounsWindow w = go.AddComponent<BounsWindow>();
			w.BoxParentTrans = GameStart.Obj("Boxes", go.transform).transform;
			w.BonusBoxObj = GameStart.Obj("BonusBox", w.BoxParentTrans, false);
			GameStart.Obj("Ranking", w.BonusBoxObj.transform);
			GameStart.Obj("Cards", w.BonusBoxObj.transform);
			w.IconObj = Img("Icon", go.transform, false).gameObject;
			Img("NumImg", w.IconObj.transform);
			Txt("Text", w.IconObj.transform);
			w.ItemNumObj = Img("ItemNum", go.transform, false).gameObject;
			w.ItemNumObj.AddComponent<LayoutElement>();
			w.RankNumObj = Img("RankNum", go.transform, false).gameObject;
			w.RankNumObj.AddComponent<LayoutElement>();
			// Closing only deactivates the window object and calls no BounsWindow method.
			GameStart.AddButton("BonusCloseButton", go.transform, () => go.SetActive(false));
			return w;
		}

		static EventButtonCtrl BuildEventButtons(Transform canvas, RankingWindow ranking)
		{
			GameObject go = GameStart.Obj("EventButtons", canvas);
			EventButtonCtrl e = go.AddComponent<EventButtonCtrl>();
			e.curtain = Img("EventCurtain", canvas, false);
			e.eventButton = GameStart.AddButton("ToEventMapButton", go.transform, e.ToEventMapButton).gameObject;
			// NormalRetButton is a plain object with no callback, unlike the two return buttons
			// built through AddButton.
			e.normalRetButton = GameStart.Obj("NormalRetButton", go.transform);
			e.eventRetButton = GameStart.AddButton("RetNormalMapButton", go.transform, e.RetNormalMapButton).gameObject;
			// This binds to the ranking window passed in, so it must be built before this method
			// runs.
			e.rankingButton = GameStart.AddButton("RankingButton", go.transform, ranking.RankingWindow_Active).gameObject;
			return e;
		}

		static GameObject BuildMapTutorial(Transform canvas, GameObject dialogue)
		{
			GameObject go = GameStart.Obj("TutorialWin", canvas, false);
			go.AddComponent<AudioPlayer>();
			Tutorial_Map t = go.AddComponent<Tutorial_Map>();
			t.DialogueSet = dialogue;
			// This tutorial manager is nested inside TutorialWin, while the stage window's is
			// placed under the canvas.
			t.TutorialSet = BuildTutorialManager(go.transform);
			// The curtain is created active, but it stays hidden while the TutorialWin parent is
			// inactive.
			t.Curtain = Img("TutorialMapCurtain", go.transform);
			t.win = GameStart.Obj("ChibiWin", go.transform, false).AddComponent<WindowAnimation>();
			t.win.gameObject.AddComponent<CanvasGroup>();
			t.ChibiCharaTrans = t.win.transform;
			Img("Chibi", t.ChibiCharaTrans);
			Txt("Serif", t.ChibiCharaTrans);
			// Two speech lines and two slide file names are set here for the map tutorial.
			t.serifs = new string[] { "ここがマップだよ！", "ステージを選んで事件を解決しよう！" };
			t.slideFiles = new string[] { "tutorial_map_1", "tutorial_map_2" };
			return go;
		}
	}
}
