/*
 * Builds the sub-story scenes and the prefabs they load. Register first gives Engine builders for
 * the button, camera, plane and DialogueSet prefabs, then registers the ScenarioSelect, Novel and
 * UtageDialogue scene builders. BuildScenarioSelect lays out ten WindowCtrl windows under one
 * canvas through Window<T>; each starts closed with an Animator whose clips switch its
 * CanvasGroup's touch blocking through WindowClip. It also wires tabs, back, sort and purchase
 * buttons to the window controllers. BuildNovel sets up Utage's AdvEngine with a custom command,
 * save and load helpers and Live2D fades, and links page and end events to title saving and the
 * return to ScenarioSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Dialogue;
using LoadAsset;
using SubStorySelectScene;

namespace Boot
{
	/// <summary>The sub-story scenes (ScenarioSelect, UtageDialogue, Novel) and the prefabs they instantiate.</summary>
	public static class StoryScenes
	{
		public static void Register()
		{
			Engine.Prefab("Prefabs/characterButton", go =>
			{
				go.AddComponent<RectTransform>();
				go.AddComponent<Image>();
				go.AddComponent<Button>();
				go.AddComponent<AudioPlayer>();
				// The Character component's newImage is a child image named newImage.
				go.AddComponent<Character>().newImage = GameStart.Obj("newImage", go.transform).AddComponent<Image>();
				go.AddComponent<CharacterButton>();
			});
			Engine.Prefab("Prefabs/scenarioButton", go =>
			{
				go.AddComponent<Image>();
				ScenarioButton sb = go.AddComponent<ScenarioButton>();
				sb.MIsNewImage = GameStart.Obj("isNew", go.transform).AddComponent<Image>();
				// Scenario buttons respond through Button.onClick to ScenarioButton.OnTap.
				go.AddComponent<Button>().onClick.AddListener(sb.OnTap);
			});
			// Both story prefabs share one layout; only storyButton gets a click listener.
			StoryButtonPrefab("Prefabs/storyButton", true);
			StoryButtonPrefab("Prefabs/storyVacant", false);
			Engine.Prefab("Prefabs/stillButton", go =>
			{
				go.AddComponent<RectTransform>();
				go.AddComponent<Image>();
				go.AddComponent<Button>();
				GameStart.SetField(go.AddComponent<StillButton>(), "mFrameImage", GameStart.Obj("frame", go.transform).AddComponent<Image>());
			});
			Engine.Prefab("Prefabs/Live2DRenderCamera", go => go.AddComponent<Camera>());
			Engine.Prefab("Prefabs/Live2DPlane", go => go.AddComponent<MeshRenderer>());
			// Registers the Prefabs/DialogueSet builder, the path that ScenarioSelect's tutorial
			// and the UtageDialogue scene load.
			RegisterDialogueSet();
			Engine.RegisterScene("ScenarioSelect", BuildScenarioSelect);
			Engine.RegisterScene("Novel", BuildNovel);
			Engine.RegisterScene("UtageDialogue", () =>
			{
				GameObject go = GameStart.Obj("UtageDialogue", null);
				// The UtageDialogue manager gets the DialogueSet prefab loaded by path.
				GameStart.SetField(go.AddComponent<UtageDialogueManager>(), "DialogueSet", Resources.Load<GameObject>("Prefabs/DialogueSet"));
			});
		}

		/// <summary>
		/// Every sub-story window is built through here, so they all share the same closed start
		/// and open and close clips.
		/// </summary>
		static T Window<T>(string name, Transform parent) where T : WindowCtrl
		{
			GameObject go = GameStart.Obj(name, parent);
			// 閉じて始まり (最初の状態)、開く・閉じるクリップ: 閉じた窓はタッチを通す (カルーセルは CharacterViewCtrl.Open が開く)
			Animator animator = go.AddComponent<Animator>();
			animator.AddState("Closed", 0f);
			// Open lasts 0.3 seconds and fires "Opened" at its start, so the window takes touches
			// as soon as it starts opening.
			animator.AddState("Open", 0.3f, new AnimationEventData(0f, "Opened"));
			// Close fires "Closed" at 0.3 seconds, its end, so the window keeps taking touches
			// until it has finished closing.
			animator.AddState("Close", 0.3f, new AnimationEventData(0.3f, "Closed"));
			animator.AddTransition("isOpen", "Open");
			// Both isOpen and isVisualize lead to the Open state.
			animator.AddTransition("isVisualize", "Open");
			animator.AddTransition("isClose", "Close");
			go.AddComponent<WindowClip>();
			// Touch blocking starts off, matching the Closed state the animator starts in.
			go.AddComponent<CanvasGroup>().blocksRaycasts = false;
			// The controller component is added last, when the Animator, WindowClip and
			// CanvasGroup are already on the object.
			return go.AddComponent<T>();
		}

		// the story list's layout: each story button a row of its own from the top, in sibling order (story n at y 1560 - 220 (n - 1) on the screen)
		class StoryList : MonoBehaviour
		{
			/// <summary>
			/// Runs every frame; only children with a StoryButton take a row, so the summary and
			/// gallery buttons in the same panel don't shift the rows. The third story button gets
			/// row 2, local y 600 - 440 = 160; the fifth gets -280.
			/// </summary>
			void LateUpdate () {
				int row = 0;
				foreach (Transform child in transform)
					if (child.GetComponent<StoryButton>() != null) child.localPosition = new Vector3(0f, 600f - 220f * row++, 0f);
			}
		}

		// what the windows' clips set: an open window takes touches, a closed one lets them through
		class WindowClip : MonoBehaviour
		{
			/// <summary>
			/// Called by name from the animation events "Opened" and "Closed" set up in
			/// Window&lt;T&gt;.
			/// </summary>
			void Opened () { GetComponent<CanvasGroup>().blocksRaycasts = true; }
			void Closed () { GetComponent<CanvasGroup>().blocksRaycasts = false; }
		}

		static void BuildScenarioSelect()
		{
			GameStart.Obj("EventSystem", null).AddComponent<EventSystem>();
			Transform root = GameStart.Obj("ScenarioSelect", null).transform;
			root.gameObject.AddComponent<Canvas>();
			// WindowCtrl.OnEnable registers with WindowsManager: it comes first
			GameStart.Obj("WindowsManager", root).AddComponent<WindowsManager>();
			GameStart.Obj("SelectedObjectManager", root).AddComponent<SelectedObjectManager>();
			GameStart.Obj("ScenarioListManager", root).AddComponent<ScenarioListManager>();
			// One StoryInfosData instance is shared by the story window and the gallery window.
			StoryInfosData stories = ScriptableObject.CreateInstance<StoryInfosData>();

			// 0: character carousel
			CharacterViewCtrl view = Window<CharacterViewCtrl>("CharacterView", root);
			// The scroll controller sits on the carousel window's own object.
			CharacterScrollCtrl scroll = view.gameObject.AddComponent<CharacterScrollCtrl>();
			GameStart.Obj("CharacterObjListManager", root).AddComponent<CharacterObjListManager>();
			RectTransform viewPort = GameStart.Obj("Viewport", view.transform).AddComponent<RectTransform>();
			// The viewport is the full screen width and 600 units tall.
			viewPort.sizeDelta = new Vector2(Screen.width, 600f);
			RectTransform content = GameStart.Obj("Content", viewPort).AddComponent<RectTransform>();
			// 横にだけ動くスクロール: 巡回とスナップは CharacterScrollCtrl
			ScrollRect scrollRect = viewPort.gameObject.AddComponent<ScrollRect>();
			scrollRect.content = content;
			scrollRect.vertical = false;
			// The view and the scroll controller get the same viewport and content through
			// identically named fields.
			foreach (MonoBehaviour owner in new MonoBehaviour[] { view, scroll })
			{
				GameStart.SetField(owner, "mViewPort", viewPort);
				GameStart.SetField(owner, "mParent", content);
			}
			GameObject tutorial = GameStart.Obj("TutorialWin", root, false);
			tutorial.AddComponent<AudioPlayer>();
			Tutorial_SubStory tutorialCtrl = tutorial.AddComponent<Tutorial_SubStory>();
			tutorialCtrl.DialogueSet = Resources.Load<GameObject>("Prefabs/DialogueSet");
			// Four tutorial lines for the chibi character.
			tutorialCtrl.serifs = new string[] {
				"ここではキャラクターたちのサブストーリーが読めるよ！",
				"ストーリーを読むにはエヴィを使うんだ。",
				"読みたいストーリーをタップしてね！",
				"これでサブストーリーの説明はおしまい！" };
			tutorialCtrl.ChibiCharaTrans = GameStart.Obj("ChibiChara", tutorial.transform).transform;
			tutorialCtrl.ChibiCharaTrans.gameObject.AddComponent<Image>();
			GameStart.Obj("Serif", tutorialCtrl.ChibiCharaTrans).AddComponent<Text>();
			GameObject win = GameStart.Obj("win", tutorial.transform);
			win.AddComponent<CanvasGroup>();
			tutorialCtrl.win = win.AddComponent<WindowAnimation>();
			tutorialCtrl.phase3Win = GameStart.Obj("phase3Win", tutorial.transform);
			GameStart.AddButton("TutorialCharaButton", tutorialCtrl.phase3Win.transform, tutorialCtrl.Button1);
			// The carousel window holds the tutorial object.
			view.TutorialWinObj = tutorial;
			GameStart.AddButton("CharacterBack", view.transform, view.OnTapBack);

			// 1: scenario list
			ScenarioWindowCtrl scenario = Window<ScenarioWindowCtrl>("ScenarioWindow", root);
			// Scenario list rows come from the Prefabs/scenarioButton builder registered above.
			GameStart.SetField(scenario, "prefab", Resources.Load<GameObject>("Prefabs/scenarioButton"));
			GameStart.AddButton("MainTab", scenario.transform, scenario.OnTapMain);
			GameStart.AddButton("BondsTab", scenario.transform, scenario.OnTapBonds);
			GameStart.AddButton("EventTab", scenario.transform, scenario.OnTapEvent);
			// The back button is both wired to OnTapBack and stored on the window.
			GameStart.SetField(scenario, "backButton", GameStart.AddButton("ScenarioBack", scenario.transform, scenario.OnTapBack));
			ScenarioSortWindowButton sortOpen = GameStart.Obj("SortWindowButton", scenario.transform).AddComponent<ScenarioSortWindowButton>();
			sortOpen.gameObject.AddComponent<Button>().onClick.AddListener(sortOpen.OnTap);

			// 2: story list
			StoryWindowCtrl story = Window<StoryWindowCtrl>("StoryWindow", root);
			GameStart.SetField(story, "storyInfosData_", stories);
			GameObject panel = GameStart.Obj("StoryPanel", story.transform);
			// StoryList on the panel positions the story buttons instantiated under it.
			panel.AddComponent<StoryList>();
			GameStart.SetField(story, "mContentsParent", panel);
			// mPrefab is the tappable story button and mVacant the one with no click listener.
			GameStart.SetField(story, "mPrefab", Resources.Load<GameObject>("Prefabs/storyButton"));
			GameStart.SetField(story, "mVacant", Resources.Load<GameObject>("Prefabs/storyVacant"));
			// タイトルと新着の印は表示だけ (タッチはリストのボタンへ)
			Text title = GameStart.Obj("mScenarioTitleText", story.transform).AddComponent<Text>();
			title.raycastTarget = false;
			GameStart.SetField(story, "mScenarioTitleText", title);
			// あらすじとギャラリーのボタンはリストの中 (setInteractive が戻す)
			SummaryButton summary = GameStart.Obj("SummaryButton", panel.transform).AddComponent<SummaryButton>();
			summary.gameObject.AddComponent<Button>().onClick.AddListener(summary.OnTap);
			StillGalleryButton gallery = GameStart.Obj("StillGalleryButton", panel.transform).AddComponent<StillGalleryButton>();
			gallery.gameObject.AddComponent<Button>().onClick.AddListener(gallery.OnTap);
			Image badge = GameStart.Obj("mStillGalleryButtonIsNewImage", gallery.transform).AddComponent<Image>();
			badge.raycastTarget = false;
			GameStart.SetField(story, "mStillGalleryButtonIsNewImage", badge);
			GameStart.AddButton("StoryBack", story.transform, story.OnTapBack);

			// 3: story purchase confirm
			MiniStoryWindowCtrl mini = Window<MiniStoryWindowCtrl>("MiniStoryWindow", root);
			GameObject ok = GameStart.Obj("button_OK", mini.transform);
			MiniStoryButton read = ok.AddComponent<MiniStoryButton>();
			Button okButton = ok.AddComponent<Button>();
			// OK runs MiniStoryButton.Evi_Check rather than a window method, and the button is
			// also stored on the window.
			okButton.onClick.AddListener(read.Evi_Check);
			GameStart.SetField(mini, "button_OK", okButton);
			GameStart.SetField(mini, "button_cancel", GameStart.AddButton("button_cancel", mini.transform, mini.OnTapBack));

			// 4: tabs, 5: profile, 6: gallery, 7: still full screen, 8: sort, 9: summary
			Window<TabCtrl>("Tab", root);
			ProfileWindowCtrl profile = Window<ProfileWindowCtrl>("ProfileWindow", root);
			GameStart.AddButton("ProfileBack", profile.transform, profile.OnTapBack);
			GalleryWindowCtrl galleryWin = Window<GalleryWindowCtrl>("GalleryWindow", root);
			GameStart.SetField(galleryWin, "storyInfosData_", stories);
			GameStart.SetField(galleryWin, "prefab", Resources.Load<RectTransform>("Prefabs/stillButton"));
			GameStart.AddButton("GalleryBack", galleryWin.transform, galleryWin.OnTapBack);
			FrontImageWindowCtrl front = Window<FrontImageWindowCtrl>("FrontImageWindow", root);
			GameObject menu = GameStart.Obj("Menu", front.transform);
			// the menu is down (hidden) over a full-screen still; a tap on the still brings it up, another takes it down
			Animator menuAnimator = menu.AddComponent<Animator>();
			// Down and Up clips last 0.3 seconds each; isUp and isDown pick between them.
			menuAnimator.AddState("G_Menu_Down", 0.3f);
			menuAnimator.AddState("G_Menu_Up", 0.3f);
			menuAnimator.AddTransition("isUp", "G_Menu_Up");
			menuAnimator.AddTransition("isDown", "G_Menu_Down");
			GameStart.SetField(front, "mMenuAnimation", menu.AddComponent<MenuAnimation>());
			front.gameObject.AddComponent<AudioPlayer>();
			// A full-window button on the still calls OnTapFrontImage, which the comment above
			// ties to moving the menu.
			GameStart.AddButton("FrontImage", front.transform, front.OnTapFrontImage);
			GameStart.AddButton("Save", menu.transform, front.OnTapSave);
			GameStart.AddButton("FrontBack", menu.transform, front.OnTapBack);
			ScenarioSortWindowCtrl sort = Window<ScenarioSortWindowCtrl>("SortWindow", root);
			// Each sort button's object name doubles as the field on the sort window that stores
			// it, and each carries its own order.
			SortButton(sort, "mSortByTimeButton", ScenarioWindowCtrl.Order.New);
			SortButton(sort, "mSortByReverseTimeButton", ScenarioWindowCtrl.Order.Old);
			SortButton(sort, "mSortByRecommendButton", ScenarioWindowCtrl.Order.Recommend);
			SummaryWindowCtrl summaryWin = Window<SummaryWindowCtrl>("SummaryWindow", root);
			GameStart.AddButton("SummaryBack", summaryWin.transform, summaryWin.OnTapBack);

			// BGM, the Utage cover, cache delete
			GameObject bgm = GameStart.Obj("SubStoryAudioManager", root);
			SubStoryAudioManager audio = bgm.AddComponent<SubStoryAudioManager>();
			audio.audi = bgm.AddComponent<AudioSource>();
			// The sub-story BGM loops.
			audio.audi.loop = true;
			audio.BGM = Resources.Load<AudioClip>("Audio/bgm/substory");
			GameObject cover = GameStart.Obj("UtageStarter", root);
			// The Utage cover starts without blocking touches.
			cover.AddComponent<CanvasGroup>().blocksRaycasts = false;
			cover.AddComponent<UtageStarterCtrl>();
			// the header's shop (a short evi opens its shortage window)
			GameObject header = GameStart.Obj("PurchaseController", root);
			// Reads SceneDataManager.Instance, so the shared data manager must exist before this
			// scene is built.
			GameStart.SetField(header.AddComponent<PurchaseController>(), "playerData", multi.SceneDataManager.Instance.PlayerData);
			// ダウンロードデータの削除: 種類を選ぶ窓、確認の窓、完了の窓
			GameObject cache = GameStart.Obj("CacheDelete", root, false);
			cache.AddComponent<CacheDelete>();
			CacheDeleteCtrl cacheCtrl = cache.AddComponent<CacheDeleteCtrl>();
			// The open button sits under the root, outside the cache object, which holds the
			// windows.
			GameStart.AddButton("CacheDeleteButton", root, cacheCtrl.Open);
			WindowAnimation kinds = PopUp("window", cache.transform);
			GameStart.SetField(cacheCtrl, "window", kinds);
			GameStart.AddButton("GameDataButton", kinds.transform, cacheCtrl.OnTapGame);
			GameStart.AddButton("ScenarioDataButton", kinds.transform, cacheCtrl.OnTapScenario);
			CacheDeleteConfirmWindow confirm = GameStart.Obj("CacheDeleteConfirm", cache.transform).AddComponent<CacheDeleteConfirmWindow>();
			GameStart.SetField(cacheCtrl, "confirm", confirm);
			WindowAnimation confirmWin = PopUp("window", confirm.transform);
			GameStart.SetField(confirm, "window", confirmWin);
			// OK and Cancel go to the confirm window's yes and no handlers.
			GameStart.SetField(confirm, "OK", PopUpButton("OK", confirmWin.transform, confirm.OnTapYes));
			GameStart.SetField(confirm, "Cancel", PopUpButton("Cancel", confirmWin.transform, confirm.OnTapNo));
			WindowAnimation finish = PopUp("finishWindow", confirm.transform);
			GameStart.Obj("finishText", finish.transform).AddComponent<Text>().text = "データを削除しました";
			GameStart.SetField(confirm, "finishWindow", finish);
			GameStart.Obj("nextCurtain", confirm.transform).AddComponent<Image>();
			// The curtain is found back by name right after it is created, and the confirm window
			// stores its GameObject rather than the Image.
			GameStart.SetField(confirm, "nextCurtain", confirm.transform.Find("nextCurtain").gameObject);
		}

		// Utage on the story's start file, with the project's extensions
		static void BuildNovel()
		{
			Transform root = GameStart.Obj("Novel", null).transform;
			// The novel data is read once here and captured by the event lambdas below.
			NovelDataManager novel = multi.SceneDataManager.Instance.NovelData;
			Utage.AdvEngine engine = GameStart.Obj("AdvEngine", root).AddComponent<Utage.AdvEngine>();
			GameStart.Obj("bg", engine.transform).AddComponent<Image>();
			// Registered before the starter runs the scenario, so a row naming Shake2 builds an
			// AdvCommandShake2.
			Utage.AdvEngine.CustomCommands["Shake2"] = (row, dataManager) => new AdvCommandShake2(row, dataManager);
			CommandManager commands = GameStart.Obj("CommandManager", root).AddComponent<CommandManager>();
			commands.engine = engine;
			// easeid 0: 片側に振れて戻る, 1: 両側に振れる
			commands.animationCurves = new AnimationCurve[] {
				new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)),
				new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.75f, -1f), new Keyframe(1f, 0f)) };
			UtageUguiMainGame mainGame = GameStart.Obj("UtageUguiMainGame", root).AddComponent<UtageUguiMainGame>();
			AutoSaver saver = GameStart.Obj("AutoSaver", root).AddComponent<AutoSaver>();
			// Saver and loader both work against the same UtageUguiMainGame.
			GameStart.SetField(saver, "mUtageMainGame", mainGame);
			AutoLoader loader = GameStart.Obj("AutoLoader", root).AddComponent<AutoLoader>();
			GameStart.SetField(loader, "mUtageMainGame", mainGame);
			// Live2Dのフェード: モデルごとのカメラと、その絵を貼る板
			Live2DFadeManager fade = GameStart.Obj("Live2DFadeManager", root).AddComponent<Live2DFadeManager>();
			// Both prefabs are loaded as Transform from the Prefabs/Live2DRenderCamera and
			// Prefabs/Live2DPlane builders registered above.
			GameStart.SetField(fade, "mCameraPrefab", Resources.Load<Transform>("Prefabs/Live2DRenderCamera"));
			GameStart.SetField(fade, "mPlanePrefab", Resources.Load<Transform>("Prefabs/Live2DPlane"));
			GameStart.Obj("Live2DForUtage", root).AddComponent<Utage.Live2DForUtage>();
			// ページが進むたびに読みかけのタイトルを残し、読み終えたら消す
			engine.OnPageTextChange.AddListener(e => { AutoSaver.SaveTitle(novel.TitleName); saver.OnPageTextChange(); });
			engine.OnEndScenario.AddListener(() =>
			{
				AutoSaver.SaveTitle(string.Empty);
				// When the scenario ends, characterIsSpecified is set before ScenarioSelect is
				// loaded.
				SubstoryDataSender.characterIsSpecified = true;
				multi.SceneLoadManager.Instance.LoadNextScene(SceneState.ScenarioSelect);
			});
			Utage.AdvEngineStarter starter = engine.gameObject.AddComponent<Utage.AdvEngineStarter>();
			starter.engine = engine;
			// The starter runs the story's start file taken from the novel data.
			starter.scenarioLabel = novel.StartFile;
			// 読みかけのタイトルなら続きから
			loader.LoadForContinueOnDemand();
		}

		/// <summary>
		/// Each popup gets a CanvasGroup next to its WindowAnimation.
		/// </summary>
		static WindowAnimation PopUp(string name, Transform parent)
		{
			GameObject go = GameStart.Obj(name, parent, false);
			go.AddComponent<CanvasGroup>();
			return go.AddComponent<WindowAnimation>();
		}

		static ButtonAnimation PopUpButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
		{
			ButtonAnimation b = GameStart.Obj(name, parent).AddComponent<ButtonAnimation>();
			// Uses the Event that ButtonAnimation already holds; unlike PButton in the party
			// scene, no event is created here.
			b.Event.AddListener(onClick);
			return b;
		}

		/// <summary>
		/// The field name doubles as the button object's name; the order is stored on the
		/// ScenarioSortButton and the Button is stored on the sort window under that field.
		/// </summary>
		static void SortButton(ScenarioSortWindowCtrl sort, string field, ScenarioWindowCtrl.Order order)
		{
			GameObject go = GameStart.Obj(field, sort.transform);
			go.AddComponent<Image>();
			ScenarioSortButton b = go.AddComponent<ScenarioSortButton>();
			GameStart.SetField(b, "mOrder", order);
			Button button = go.AddComponent<Button>();
			button.onClick.AddListener(b.OnTap);
			GameStart.SetField(sort, field, button);
		}

		// a story button: new badge and cost text as children; the vacant slot has no click
		static void StoryButtonPrefab(string path, bool tappable)
		{
			Engine.Prefab(path, go =>
			{
				// 200 units tall, against StoryList's 220-unit row step, which leaves 20 units
				// between rows.
				go.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(900f, 200f);
				StoryButton sb = go.AddComponent<StoryButton>();
				Button button = go.AddComponent<Button>();
				// The vacant slot still gets a Button, just with no listener.
				if (tappable) button.onClick.AddListener(sb.OnTap);
				GameStart.Obj("storyIsNewImage", go.transform).AddComponent<Image>();
				GameStart.Obj("costText", go.transform).AddComponent<Text>();
			});
		}

		// the mini dialogue player (the stories', the puzzle's and the gacha tutorial's): its templates (inactive) and the layers they go under
		static void RegisterDialogueSet()
		{
			// Layers the dialogue draws into sit directly under the root, and the templates it
			// copies sit under Templates.
			Engine.Prefab("Prefabs/DialogueSet", go =>
			{
				go.AddComponent<CanvasGroup>();
				mDialogueBGMList lists = go.AddComponent<mDialogueBGMList>();
				lists.BGMFileList = Resources.Load<TextAsset>("Dialogue/BGMFileList");
				lists.SEFileList = Resources.Load<TextAsset>("Dialogue/SEFileList");
				lists.CharacterPosList = Resources.Load<TextAsset>("Dialogue/CharacterPosList");
				mDialogueManager m = go.AddComponent<mDialogueManager>();
				Transform t = go.transform;
				m.BGTransform = GameStart.Obj("BG", t).transform;
				m.CharacterTransform = GameStart.Obj("Characters", t).transform;
				m.BalloonTransform = GameStart.Obj("Balloons", t).transform;
				m.CutInTransform = GameStart.Obj("CutIns", t).transform;
				m.InfoTransform = GameStart.Obj("Infos", t).transform;
				m.PoemTransform = GameStart.Obj("PoemRoot", t).AddComponent<RectTransform>();
				Transform templates = GameStart.Obj("Templates", t, false).transform;
				m.BGObj = GameStart.Obj("BGObj", templates);
				m.BGObj.AddComponent<Image>();
				m.CharacterObj = GameStart.Obj("Character", templates);
				m.CharacterObj.AddComponent<RectTransform>();
				m.CharacterObj.AddComponent<Image>();
				GameObject chara = GameStart.Obj("CharacterObj", m.CharacterObj.transform);
				chara.AddComponent<RectTransform>();
				chara.AddComponent<Image>();
				chara.AddComponent<Animator>();
				m.BalloonObj = GameStart.Obj("Balloon", templates);
				m.BalloonObj.AddComponent<RectTransform>();
				m.BalloonObj.AddComponent<Animator>();
				GameStart.Obj("Serif", m.BalloonObj.transform).AddComponent<Text>();
				GameObject back = GameStart.Obj("Back", m.BalloonObj.transform);
				back.AddComponent<Image>();
				GameStart.Obj("Name", back.transform, false).AddComponent<Text>();
				m.InfoObj = GameStart.Obj("Info", templates);
				m.InfoObj.AddComponent<Animator>();
				GameStart.Obj("Text", m.InfoObj.transform).AddComponent<Text>();
				// Info2 sits directly under the root, not under Templates like Info.
				m.InfoObj2 = GameStart.Obj("Info2", t, false);
				m.InfoObj2.AddComponent<Animator>();
				GameStart.Obj("Text", m.InfoObj2.transform).AddComponent<Text>();
				m.CutInObj = GameStart.Obj("CutIn", templates);
				m.CutInObj.AddComponent<Animator>();
				GameStart.Obj("target", m.CutInObj.transform);
				// The cut-in has four image parts and a target object.
				foreach (string part in new[] { "Chara", "CharaShadow", "BGChara", "realText" }) GameStart.Obj(part, m.CutInObj.transform).AddComponent<Image>();
				m.BGMObj = GameStart.Obj("BGMObj", templates);
				m.BGMObj.AddComponent<AudioSource>();
				// ポエムの雛形はポエムの親の下 (ClearPoemが名前で残す)
				m.Poemobj = GameStart.Obj("Poem", m.PoemTransform, false).AddComponent<Text>();
				m.Poemobj.gameObject.AddComponent<CanvasGroup>();
				m.SE = GameStart.Obj("SE", t).AddComponent<AudioSource>();
				m.Voice = GameStart.Obj("Voice", t).AddComponent<AudioSource>();
				m.TapSE = GameStart.Obj("TapSE", t).AddComponent<AudioSource>();
				m.Skip = GameStart.Obj("Skip", t).AddComponent<Image>();
				// The skip image is also a button that calls SkipDialogue.
				m.Skip.gameObject.AddComponent<Button>().onClick.AddListener(m.SkipDialogue);
				// 吹き出しの画像 (16種)
				m.balloonimg = new Sprite[16];
				// Sixteen balloon sprites, balloon_0 to balloon_15; a path with no asset leaves
				// that slot null.
				for (int i = 0; i < m.balloonimg.Length; i++) m.balloonimg[i] = Resources.Load<Sprite>("Dialogue/balloon_" + i);
			});
		}

	}
}
