/*
 * Builds the gacha's objects in code. Register adds prefab builders for the draw effects and the
 * six rarity end scenes, and hooks BuildDraw and BuildResult to the Gacha3 and GachaResult scenes.
 * BuildHome is called with Home's canvas to add the select window. Each builder creates objects
 * with GameStart.Obj, adds the scripts and assigns their fields and button listeners directly. The
 * scripts therefore reach their parts through these assignments. BuildConfirm serves both Home and
 * the result scene. The small helpers make numbered object groups, load indexed sprites and add
 * event-trigger entries.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using multi;
using Gacha;

namespace Boot
{
	/// <summary>The gacha: its part of Home (select window, confirm, detail), the draw scene Gacha3, the result scene GachaResult, and their prefabs.</summary>
	public static class GachaScenes
	{
		public static void Register()
		{
			Engine.Prefab("Prefabs/flare", go => go.AddComponent<SpriteRenderer>());
			Engine.Prefab("Prefabs/CharacterShadowPrefabSecond", go =>
			{
				// The shadow image starts 10 units to the left and the slide image 10 units to the
				// right.
				GameStart.Obj("shadow", go.transform).AddComponent<Image>().gameObject.AddComponent<Gacha2ShadowSlideIn>().StartPosition = new Vector3(-10f, 0f, 0f);
				GameStart.Obj("slide", go.transform).AddComponent<Image>().gameObject.AddComponent<Gacha2SlideIn>().StartPosition = new Vector3(10f, 0f, 0f);
			});
			Engine.Prefab("Prefabs/whiteout", go =>
			{
				GameStart.Obj("mask", go.transform).AddComponent<Image>().gameObject.AddComponent<Gacha2WhiteOut>();
				GameObject line = GameStart.Obj("line", go.transform);
				line.AddComponent<SpriteRenderer>();
				line.AddComponent<AudioSource>();
				line.AddComponent<Gacha2RenderLine>();
			});
			// r runs from 0 to 5 inclusive, giving six prefabs, one for each RareLevel value cast
			// from r. Each is registered at the path Lastscenepath returns for it.
			for (int r = 0; r <= 5; r++)
			{
				Engine.Prefab("Prefabs/" + Gacha2Dictionaries.Lastscenepath((Gacha2Dictionaries.RareLevel)r), go =>
				{
					Gacha2LastScene last = go.AddComponent<Gacha2LastScene>();
					last.character = GameStart.Obj("character", go.transform).AddComponent<Image>().gameObject;
					last.charactername = GameStart.Obj("charactername", go.transform).AddComponent<Image>().gameObject;
					last.rareWord = GameStart.Obj("rareWord", go.transform).AddComponent<Image>().gameObject;
					last.frame = new GameObject[] { GameStart.Obj("frame0", go.transform), GameStart.Obj("frame1", go.transform) };
				});
			}
			Engine.RegisterScene("Gacha3", BuildDraw);
			Engine.RegisterScene("GachaResult", BuildResult);
		}

		/// <summary>The gacha objects of Home: the button that opens the select window, the window with its carousel and tabs, the confirm and the detail popup.</summary>
		public static GachaSelectWindow BuildHome(Transform canvas)
		{
			PlayerDataManager player = SceneDataManager.Instance.PlayerData;
			// The third argument false creates the window inactive until SetWindow_Active opens
			// it. The confirm and detail windows use the same argument.
			GameObject winObj = GameStart.Obj("GachaSelectWindow", canvas, false);
			winObj.AddComponent<AudioPlayer>();
			GachaSelectWindow window = winObj.AddComponent<GachaSelectWindow>();
			window.win = winObj.AddComponent<WindowAnimation>();
			window.player = player;
			// The four tutorial objects, HomeTutorialObject0 to HomeTutorialObject3, go on the
			// canvas rather than under the window, and Objs creates them inactive.
			window.HomeTutorialObjects = Objs("HomeTutorialObject", canvas, 4);
			window.Arrows = Objs("Arrow", winObj.transform, 2);
			window.Curtains = Objs("Curtain", winObj.transform, 2);
			// The button that opens the window sits on the canvas, outside the inactive window, so
			// it can be reached while the window is hidden.
			window.GachaButton = GameStart.AddButton("GachaButton", canvas, window.SetWindow_Active).gameObject;
			GameStart.AddButton("CloseButton", winObj.transform, window.SetWindow_InActive);

			GachaSelecter selecter = GameStart.Obj("GachaSelecter", winObj.transform).AddComponent<GachaSelecter>();
			selecter.gameObject.AddComponent<AudioPlayer>();
			window.selecter = selecter;
			selecter.GachaWindow = GameStart.Obj("GachaWindow", selecter.transform).AddComponent<Image>();
			selecter.WindowSprite = Sprites("gacha/window_tab", 3);
			selecter.currency = Sprites("gacha/currency", 3);
			EventTrigger carousel = GameStart.Obj("Carousel", selecter.transform).AddComponent<EventTrigger>();
			// Down, Drag and Up on the carousel drive the swipe. Trigger drops the event data, so
			// these selecter methods receive no pointer data from this path.
			Trigger(carousel, EventTriggerType.PointerDown, selecter.OnSwipe);
			Trigger(carousel, EventTriggerType.Drag, selecter.OnDrug);
			Trigger(carousel, EventTriggerType.PointerUp, selecter.OnFinish);
			// Three panels match the three tabs and the three window_tab sprites.
			selecter.Panels = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject panel = GameStart.Obj("Panel" + i, carousel.transform);
				GameStart.Obj("Banner", panel.transform).AddComponent<Image>().rectTransform.sizeDelta = new Vector2(600f, 400f);	// a swipe starts on it, beside the buttons
				// Each panel gets a single-draw button and a ten-draw button, and each button gets
				// a num text and a Type image.
				foreach (string name in new string[] { "SingleButton", "10Ren" })
				{
					Button b = GameStart.AddButton(name, panel.transform);
					b.gameObject.AddComponent<GachaButton>();
					GameStart.Obj("num", b.transform).AddComponent<Text>();
					GameStart.Obj("Type", b.transform).AddComponent<Image>();
				}
				selecter.Panels[i] = panel;
			}
			selecter.Buttons = new Button[3];
			for (int tab = 1; tab <= 3; tab++)
			{
				// t copies the loop variable for each lambda. With a for loop's shared variable,
				// every tab would call changeGacha with 4, the value tab holds when the loop ends.
				// Tab1 sits at Buttons[0].
				int t = tab;
				selecter.Buttons[tab - 1] = GameStart.AddButton("Tab" + tab, selecter.transform, () => selecter.changeGacha(t));
			}

			GameObject detailObj = GameStart.Obj("GachaDetailWin", canvas, false);
			GachaDetailWin detail = detailObj.AddComponent<GachaDetailWin>();
			detail.GachaDetailWinAnim = detailObj.AddComponent<WindowAnimation>();
			// One AudioPlayer serves as both the open sound and the close sound.
			detail.open = detail.close = detailObj.AddComponent<AudioPlayer>();
			detail.GachaDetailImg = GameStart.Obj("GachaDetailImg", detailObj.transform).AddComponent<Image>();
			GameStart.AddButton("DetailCloseButton", detailObj.transform, detail.Close);
			selecter.gachaDetailWindow = detail;

			// BuildConfirm adds no listeners. Each caller wires its own: here OK goes to the draw
			// scene and Cancel closes the confirm.
			window.confirmwin = BuildConfirm(winObj.transform, player);
			window.confirmwin.OK.onClick.AddListener(window.GOGachaScene);
			window.confirmwin.Cancel.onClick.AddListener(window.confirmwin.Close);
			return window;
		}

		/// <summary>The confirm of a draw (Home and the result scene): the window animates itself, so it is the confirm's own object.</summary>
		static GachaConfirm BuildConfirm(Transform parent, PlayerDataManager player)
		{
			GameObject obj = GameStart.Obj("GachaConfirm", parent, false);
			GachaConfirm confirm = obj.AddComponent<GachaConfirm>();
			confirm.win = obj.AddComponent<WindowAnimation>();
			confirm.Player = player;
			confirm.Back = GameStart.Obj("Back", obj.transform).AddComponent<Image>();
			// Index 0 holds the single-draw picture and index 1 the ten-draw picture, going by the
			// _1 and _10 paths.
			confirm.Crystal = new Sprite[] { Resources.Load<Sprite>("gacha/confirm_crystal_1"), Resources.Load<Sprite>("gacha/confirm_crystal_10") };
			confirm.Evi = new Sprite[] { Resources.Load<Sprite>("gacha/confirm_evi_1"), Resources.Load<Sprite>("gacha/confirm_evi_10") };
			confirm.numHave = GameStart.Obj("numHave", obj.transform).AddComponent<Text>();
			confirm.OK = GameStart.AddButton("OK", obj.transform);
			confirm.Cancel = GameStart.AddButton("Cancel", obj.transform);
			return confirm;
		}

		/// <summary>Gacha3: Gacha2Manager on the main camera, the crystals or evidences, the capsule, the balloon, the backgrounds, the BGM.</summary>
		static void BuildDraw()
		{
			GameObject cam = GameStart.Obj("Main Camera", null);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			// The load manager shares the camera object with the Gacha2Manager added below.
			cam.AddComponent<Gacha2LoadManager>();

			GameObject bgm = GameStart.Obj("Gacha2BGMManager", null);
			bgm.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Gacha/bgm");
			bgm.AddComponent<Gacha2BGMManager>();

			Gacha2Manager manager = cam.AddComponent<Gacha2Manager>();
			// The array is only sized here, to the five stones each Stones call builds. Stones
			// does not fill it.
			manager.Cristals = new GameObject[5];
			Stones("Cristals", "Cristal");
			Stones("Evidences", "Evi");
			// The backgrounds are spaced along x: the main one at 100, and each of the two pairs
			// at 0 and 20.
			manager.background = At(GameStart.Obj("background", null), 100f);
			manager.background2 = new GameObject[] { At(GameStart.Obj("background2", null), 0f), At(GameStart.Obj("background2 (1)", null), 20f) };
			manager.background3 = new GameObject[] { At(GameStart.Obj("background3", null), 0f), At(GameStart.Obj("background3 (1)", null), 20f) };

			GameObject capsule = GameStart.Obj("Capsule", null, false);
			// The capsule starts inactive at x -1.5.
			capsule.transform.position = new Vector3(-1.5f, 0f, 0f);
			capsule.AddComponent<SpriteRenderer>();
			capsule.AddComponent<AudioSource>();
			capsule.AddComponent<Gacha2AppearEffect>();
			// The 2x2 collider gives the capsule an area that 2D physics queries can hit.
			capsule.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
			capsule.AddComponent<Gacha2Capsule>();
			manager.Capsule = capsule;

			manager.kikyuu = GameStart.Obj("kikyuu", null);
			manager.kikyuu.AddComponent<SpriteRenderer>();
			manager.kikyuu.AddComponent<kikyuu>();
			manager.rainParticle = GameStart.Obj("rainParticle", null, false);
			manager.rainParticle.AddComponent<ParticleSystem>();
			GameObject arrow = GameStart.Obj("ArrowWord", null, false);
			arrow.AddComponent<SpriteRenderer>();
			arrow.AddComponent<Gacha2ArrowWard>();
			manager.ArrowWord = arrow;
			manager.accelerateSE = GameStart.Obj("accelerateSE", null);
			manager.accelerateSE.AddComponent<AudioSource>();
			manager.flareWhiteMask = GameStart.Obj("flareWhiteMask", null).AddComponent<Gacha2WhiteMask>();
			manager.flareWhiteMask.image = manager.flareWhiteMask.gameObject.AddComponent<Image>();
			// The white mask starts fully transparent, with alpha 0.
			manager.flareWhiteMask.image.color = new Color(1f, 1f, 1f, 0f);

			GameObject canvas = GameStart.Obj("Canvas", null);
			Button skip = GameStart.AddButton("SkipButton", canvas.transform);
			// The skip button's listener is OnTapSkipButton on the Gacha2SkipButton added to the
			// same button object.
			skip.onClick.AddListener(skip.gameObject.AddComponent<Gacha2SkipButton>().OnTapSkipButton);
		}

		/// <summary>GachaResult: the list of cards drawn, the draw-again and back buttons, the card detail, the bond window and the tutorial.</summary>
		static void BuildResult()
		{
			PlayerDataManager player = SceneDataManager.Instance.PlayerData;
			GameObject cam = GameStart.Obj("Main Camera", null);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			Transform canvas = GameStart.Obj("Canvas", null).transform;

			Gacha2PartyManager manager = GameStart.Obj("Gacha2PartyManager", canvas).AddComponent<Gacha2PartyManager>();
			// This loads the whiteout prefab whose builder Register adds. The manager keeps it as
			// a template.
			manager.whiteout = Resources.Load<GameObject>("Prefabs/whiteout");
			manager.list = GameStart.Obj("list", manager.transform);
			// Ten cards, Party0 to Party9, sit under the inactive PartyPool. Each card's kizuna
			// and new markers start hidden.
			Transform pool = GameStart.Obj("PartyPool", manager.transform, false).transform;
			manager.Party = new GameObject[10];
			for (int i = 0; i < 10; i++)
			{
				GameObject party = GameStart.Obj("Party" + i, pool);
				party.AddComponent<Image>();
				Gacha2Party p = party.AddComponent<Gacha2Party>();
				p.kizuna = GameStart.Obj("kizuna", party.transform, false);
				p.newww = GameStart.Obj("new", party.transform, false);
				p.nameTag = GameStart.Obj("nameTag", party.transform).AddComponent<Image>();
				// Each card's click goes to its own Gacha2Party.Card.
				party.AddComponent<Button>().onClick.AddListener(p.Card);
				manager.Party[i] = party;
			}

			GameObject kizunaObj = GameStart.Obj("KizunaStoryOpenWin", canvas, false);
			kizunaObj.AddComponent<AudioPlayer>();
			KizunaStoryOpenWin kizuna = kizunaObj.AddComponent<KizunaStoryOpenWin>();
			kizuna.win = kizunaObj.AddComponent<WindowAnimation>();
			kizuna.Icon = GameStart.Obj("Icon", kizunaObj.transform).AddComponent<Image>();
			kizuna.StoryName = GameStart.Obj("StoryName", kizunaObj.transform).AddComponent<Text>();
			GameStart.AddButton("KizunaCloseButton", kizunaObj.transform, kizuna.SetWindow_InActive);
			GameStart.AddButton("KizunaGoStoryButton", kizunaObj.transform, kizuna.GoStory);
			manager.KizunaStoryWin = kizuna;

			Gacha2PartyButton buttons = GameStart.Obj("Gacha2PartyButton", canvas).AddComponent<Gacha2PartyButton>();
			GachaConfirm confirm = BuildConfirm(canvas, player);
			// gachaConfirm is set through SetField rather than direct assignment, like the other
			// string-named fields in these builders.
			GameStart.SetField(buttons, "gachaConfirm", confirm);
			confirm.OK.onClick.AddListener(buttons.OnTapOK);
			confirm.Cancel.onClick.AddListener(confirm.Close);
			GameStart.AddButton("BackButton", buttons.transform, buttons.back);
			GameStart.AddButton("SingleButton", buttons.transform, buttons.single);
			GameStart.AddButton("JurenButton", buttons.transform, buttons.juren);

			GameObject detailObj = GameStart.Obj("Gacha2DetailMenuCtrl", canvas);
			// An alpha of 0 on the CanvasGroup hides the detail menu without deactivating it.
			detailObj.AddComponent<CanvasGroup>().alpha = 0f;
			Gacha2DetailMenuCtrl detail = detailObj.AddComponent<Gacha2DetailMenuCtrl>();
			detail.AffiliationSet = Sprites("gacha/affiliation", 4);
			Gacha2DetailCardData data = GameStart.Obj("data", detailObj.transform).AddComponent<Gacha2DetailCardData>();
			GameStart.SetField(data, "subSkill", SkillTexts("subSkill", data.transform));
			GameStart.SetField(data, "leaderSkill", SkillTexts("leaderSkill", data.transform));
			GameStart.SetField(detail, "data", data);
			GameObject big = GameStart.Obj("Gacha2BigImagePanel", canvas);
			// The big image panel also starts invisible, with alpha 0, and stays active.
			big.AddComponent<CanvasGroup>().alpha = 0f;
			Gacha2BigImagePanel bigPanel = big.AddComponent<Gacha2BigImagePanel>();
			GameStart.SetField(detail, "bigImagePanel", bigPanel);
			Image white = GameStart.Obj("white", canvas).AddComponent<Image>();
			white.color = new Color(1f, 1f, 1f, 0f);
			GameStart.SetField(detail, "white", white);
			GameStart.AddButton("DetailBackButton", detailObj.transform, detail.OnTapBack);
			GameStart.AddButton("BigImageButton", detailObj.transform, detail.AppearBigImage);
			GameStart.AddButton("BigImageCloseButton", big.transform, bigPanel.Close);

			Gacha2Tutorial tutorial = GameStart.Obj("Gacha2Tutorial", canvas).AddComponent<Gacha2Tutorial>();
			// The tutorial reads the dialogue named gacha_tutorial and uses the DialogueSet
			// prefab. Its four parts start inactive.
			tutorial.dialogueFileName = "gacha_tutorial";
			tutorial.dialogueSet = Resources.Load<GameObject>("Prefabs/DialogueSet");
			tutorial.BlackCurtain = GameStart.Obj("BlackCurtain", tutorial.transform, false);
			tutorial.FukidashiObject = GameStart.Obj("FukidashiObject", tutorial.transform, false);
			tutorial.TextObject = GameStart.Obj("TextObject", tutorial.transform, false);
			tutorial.TapToNextObject = GameStart.Obj("TapToNextObject", tutorial.transform, false);
			manager.tutorial = tutorial.gameObject;
		}

		static GameObject[] Objs(string name, Transform parent, int n)
		{
			// The objects are named name0 to name(n-1), all inactive. An n of 0 gives an empty
			// array.
			GameObject[] objs = new GameObject[n];
			for (int i = 0; i < n; i++) objs[i] = GameStart.Obj(name + i, parent, false);
			return objs;
		}

		static Sprite[] Sprites(string path, int n)
		{
			Sprite[] sprites = new Sprite[n];
			// An underscore joins path and index: gacha/currency with 3 loads gacha/currency_0 to
			// gacha/currency_2. A path with nothing behind it leaves null, as Resources.Load
			// returns.
			for (int i = 0; i < n; i++) sprites[i] = Resources.Load<Sprite>(path + "_" + i);
			return sprites;
		}

		static void Trigger(EventTrigger trigger, EventTriggerType type, UnityEngine.Events.UnityAction action)
		{
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = type;
			// The event data is dropped, so any parameterless UnityAction can serve a pointer
			// event.
			entry.callback.AddListener(_ => action());
			trigger.triggers.Add(entry);
		}

		/// <summary>The five stones under /name that gather into the capsule (the inactive children Gacha2Manager finds).</summary>
		static void Stones(string root, string name)
		{
			Transform parent = GameStart.Obj(root, null).transform;
			for (int i = 0; i < 5; i++)
			{
				// Names follow Unity's duplicate naming: i 0 gives Cristal, and i 1 to 4 give
				// Cristal (1) to Cristal (4). All are inactive.
				GameObject stone = GameStart.Obj(i == 0 ? name : name + " (" + i + ")", parent, false);
				stone.AddComponent<SpriteRenderer>();
				stone.AddComponent<Gacha2AppearEffect>();
				stone.AddComponent<Gacha2Cristal>();
			}
		}

		static GameObject At(GameObject go, float x)
		{
			// Only x is set. y and z become 0 whatever they were before.
			go.transform.position = new Vector3(x, 0f, 0f);
			return go;
		}

		static Gacha.Skill SkillTexts(string name, Transform parent)
		{
			Transform t = GameStart.Obj(name, parent).transform;
			// A plain Gacha.Skill holder. Its Image and its four texts are children of a new
			// object named name under parent.
			Gacha.Skill skill = new Gacha.Skill();
			skill.Image = GameStart.Obj("Image", t).AddComponent<Image>();
			skill.Name = GameStart.Obj("Name", t).AddComponent<Text>();
			skill.Level = GameStart.Obj("Level", t).AddComponent<Text>();
			skill.Desc = GameStart.Obj("Desc", t).AddComponent<Text>();
			skill.PowerLevel = GameStart.Obj("PowerLevel", t).AddComponent<Text>();
			return skill;
		}
	}
}
