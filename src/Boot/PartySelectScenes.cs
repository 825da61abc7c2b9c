/*
 * Builds the PartySelect scene in code. Register hands BuildPartySelect to Engine.RegisterScene,
 * and BuildPartySelect creates the camera, canvas, shared managers and the panels as GameObjects,
 * then links their components through field assignments and event listeners. The
 * PartySelectSceneAnimationManager instance anim is the hub that many panel objects are stored on,
 * while the party view, card list, detail menu and replace menu each get their own manager
 * component. PButton, Slide, Fade, Skill and LeaderFrame are small builders reused across the
 * panels. The tutorial is built last because it takes references to the formation panel, the party
 * scroll and the home character built earlier.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using PartySelectScene;
using static Boot.MapScenes;

namespace Boot
{
	/// <summary>The PartySelect scene (party panels, card list, sort, detail, compare window, home character, tutorial).</summary>
	public static class PartySelectScenes
	{
		/// <summary>
		/// Register itself creates no objects: it passes BuildPartySelect as a delegate under the
		/// scene name "PartySelect".
		/// </summary>
		public static void Register()
		{
			Engine.RegisterScene("PartySelect", BuildPartySelect);
		}

		/// <summary>A party-select button: pressed (PointerDown) it plays its animation, then calls onClick.</summary>
		static PartySelectSceneButtonAnimationManager PButton(string name, Transform parent, UnityAction onClick, UnityAction setBool = null)
		{
			GameObject go = Img(name, parent).gameObject;
			// The animation manager holds two events, Event for the click action and SetBool for
			// the optional state callback, and both are created fresh here so buttons never share
			// listeners.
			PartySelectSceneButtonAnimationManager b = go.AddComponent<PartySelectSceneButtonAnimationManager>();
			b.Event = new UnityEvent();
			b.Event.AddListener(onClick);
			b.SetBool = new UnityEvent();
			// When setBool is null, SetBool stays an empty UnityEvent, so invoking it does
			// nothing.
			if (setBool != null) b.SetBool.AddListener(setBool);
			// Only PointerDown is hooked, not a Button click, so the action path starts on press
			// through b.PointerDown rather than on release.
			Trigger(go, EventTriggerType.PointerDown, b.PointerDown);
			return b;
		}

		/// <summary>
		/// Returns the same object it was given so calls can wrap a creation expression, as in
		/// Slide(GameStart.Obj(...)); every sliding element in this scene gets time 10 and
		/// distanceperframe 80.
		/// </summary>
		static GameObject Slide(GameObject go)
		{
			PartySelectSceneSlideAnimationManger s = go.AddComponent<PartySelectSceneSlideAnimationManger>();
			s.time = 10;
			s.distanceperframe = 80f;
			return go;
		}

		/// <summary>
		/// The CanvasGroup sits on the same object as the fade component; firstDisplay is true only
		/// for PartyFormation, while CardList and DetailMenu pass false.
		/// </summary>
		static PartySelectFadeAnimationManager Fade(string name, Transform parent, bool firstDisplay)
		{
			GameObject go = GameStart.Obj(name, parent);
			go.AddComponent<CanvasGroup>();
			PartySelectFadeAnimationManager f = go.AddComponent<PartySelectFadeAnimationManager>();
			f.firstDisplay = firstDisplay;
			return f;
		}

		/// <summary>A skill box of the compare window and the detail: Image, Name, Explanation, LevelImage/LevelImage, SkillPower/LevelImage.</summary>
		static GameObject Skill(string name, Transform parent)
		{
			// Both level texts are named "LevelImage" but sit under different parents (LevelImage
			// and SkillPower), so a lookup by path needs the parent to tell them apart.
			GameObject s = GameStart.Obj(name, parent);
			Txt("Name", s.transform);
			Txt("Explanation", s.transform);
			Img("Image", s.transform);
			Txt("LevelImage", GameStart.Obj("LevelImage", s.transform).transform);
			Txt("LevelImage", GameStart.Obj("SkillPower", s.transform).transform);
			return s;
		}

		/// <summary>
		/// The leader skill box is nested under a LeaderSkillFrame that carries its sprite manager;
		/// the detail menu and both sides of the replace check use it.
		/// </summary>
		static GameObject LeaderFrame(Transform parent)
		{
			GameObject frame = GameStart.Obj("LeaderSkillFrame", parent);
			frame.AddComponent<LeaderSkillFrameSpriteManager>();
			Skill("LeaderSkill", frame.transform);
			return frame;
		}

		/// <summary>
		/// Sections run in order: camera and canvas, shared managers, formation, card list, detail,
		/// replace check, then skill window and tutorial; later sections use objects from earlier
		/// ones (formation, home, anim.PartyMember), so they can't be reordered freely.
		/// </summary>
		static void BuildPartySelect()
		{
			GameObject cam = GameStart.Obj("Main Camera", null);
			cam.tag = "MainCamera";
			// An orthographic size of half the screen height makes one world unit one pixel; a
			// 1920-pixel-tall screen gives 960.
			cam.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
			Transform canvas = GameStart.Obj("Canvas", null).transform;
			canvas.gameObject.AddComponent<Canvas>();

			PartySelectSceneManager manager = GameStart.Obj("PartySelectSceneManager", canvas).AddComponent<PartySelectSceneManager>();
			manager.PartyBGM = GameStart.Obj("PartyBGM", manager.transform).AddComponent<AudioSource>();
			SoundManager sound = GameStart.Obj("Sound", canvas).AddComponent<SoundManager>();
			sound.SoundEffect = new AudioClip[7];
			// Clips are loaded by index, partyselect_0 through partyselect_6; a path with no asset
			// leaves that slot null, since Resources.Load returns null.
			for (int i = 0; i < 7; i++) sound.SoundEffect[i] = Resources.Load<AudioClip>("Audio/se/partyselect_" + i);
			PartySelectSceneAnimationManager anim = GameStart.Obj("AnimationManager", canvas).AddComponent<PartySelectSceneAnimationManager>();
			anim.times = new int[] { 10, 10, 10, 10, 10 };
			EventTriggerManager events = GameStart.Obj("EventTriggerManager", canvas).AddComponent<EventTriggerManager>();
			events.hold = 3;
			// Created before the replace menu so the menu's three events at the end can be bound
			// to it.
			ReplaceMenuManager replaceManager = GameStart.Obj("ReplaceMenuManager", canvas).AddComponent<ReplaceMenuManager>();

			// パーティ編成 (3つのパーティ、選択ボタン、ホームキャラ)
			anim.PartyFormation = Fade("PartyFormation", canvas, true);
			// The formation transform parents the bar, title, arrows, member area, party buttons,
			// home character and the three lower buttons.
			Transform formation = anim.PartyFormation.transform;
			anim.PartyBar = Slide(GameStart.Obj("PartyBar", formation));
			anim.PartyTitle = GameStart.Obj("PartyTitle", formation);
			anim.PartyRightArrow = Slide(GameStart.Obj("PartyRightArrow", formation));
			anim.PartyLeftArrow = Slide(GameStart.Obj("PartyLeftArrow", formation));
			anim.PartyMember = Slide(GameStart.Obj("PartyMember", formation));
			// Parties sits under PartyMember, so sliding PartyMember moves the three party pages
			// with it.
			GameObject parties = GameStart.Obj("Parties", anim.PartyMember.transform);
			anim.Parties = parties;
			PartyViewManager view = parties.AddComponent<PartyViewManager>();
			// Three parties of four members; these counts must match the array sizes filled in the
			// loops below.
			view.CardSpritesManager = new PartyCardSpriteManager[3];
			for (int p = 0; p < 3; p++)
			{
				PartyCardSpriteManager party = GameStart.Obj("Party" + (p + 1), parties.transform).AddComponent<PartyCardSpriteManager>();
				party.partyCards = new Image[4];
				party.partyCardName = new Image[4];
				party.CardLevelImage = new GameObject[4];
				for (int m = 0; m < 4; m++)
				{
					Image card = Img("Member" + (m + 1), party.transform);
					// Each card gets an EventTrigger component, though no entry is added to it
					// here.
					card.gameObject.AddComponent<EventTrigger>();
					ButtonAttachedToMember member = card.gameObject.AddComponent<ButtonAttachedToMember>();
					member.partynumber = p;
					// Both indices are zero-based: the third party's first card gets partynumber 2
					// and membernumber 0.
					member.membernumber = m;
					// The level text, card image and name image of one member share index m, so
					// the three arrays stay parallel.
					party.CardLevelImage[m] = Txt("LevelImage", card.transform).gameObject;
					party.partyCards[m] = card;
					party.partyCardName[m] = Img("CardName", card.transform);
				}
				view.CardSpritesManager[p] = party;
			}
			// A separate swipe area over PartyMember takes the gesture: press starts it, drag
			// follows it and release finishes it, all on the view.
			GameObject swipe = Img("PartySwipeArea", anim.PartyMember.transform).gameObject;
			Trigger(swipe, EventTriggerType.PointerDown, view.SwipeStart);
			Trigger(swipe, EventTriggerType.Drag, view.OnDrug);
			Trigger(swipe, EventTriggerType.PointerUp, view.SwipeFinish);

			ButtonsSpriteManager partyButtons = GameStart.Obj("PartyButtons", formation).AddComponent<ButtonsSpriteManager>();
			// Three on and three off sprites, matched by index to the button images filled in
			// below.
			partyButtons.Onbuttons = Sprites("PartySelect/party_on_", 3);
			partyButtons.Offbuttons = Sprites("PartySelect/party_off_", 3);
			partyButtons.images = new Image[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject b = GameStart.Obj("PartyButton" + (i + 1), partyButtons.transform);
				ChoosePartyButton choose = b.AddComponent<ChoosePartyButton>();
				choose.num = i;
				choose.SpriteManager = partyButtons;
				b.AddComponent<Image>();
				// The same wiring as PButton, written out so ChoosePartyButton is on the object
				// before the Image and the animation manager, and SetBool always goes to
				// choose.SetButtonState.
				PartySelectSceneButtonAnimationManager pb = b.AddComponent<PartySelectSceneButtonAnimationManager>();
				pb.Event = new UnityEvent();
				pb.Event.AddListener(choose.clicked);
				pb.SetBool = new UnityEvent();
				pb.SetBool.AddListener(choose.SetButtonState);
				Trigger(b, EventTriggerType.PointerDown, pb.PointerDown);
				partyButtons.images[i] = b.GetComponent<Image>();
			}
			// One ButtonsSpriteManager and its images array are shared by the party view and the
			// scene manager.
			view.ButtonsSprite = partyButtons;
			view.PartySelectButtonsImage = partyButtons.images;
			manager.PartySelectButtonsSprite = partyButtons;

			GameObject home = Img("HomeCharacter", formation).gameObject;
			HomeCharacterInfo homeInfo = home.AddComponent<HomeCharacterInfo>();
			PartySelectSceneButtonAnimationManager homeButton = home.AddComponent<PartySelectSceneButtonAnimationManager>();
			homeButton.Event = new UnityEvent();
			homeButton.Event.AddListener(homeInfo.clicked);
			// The home character's SetBool is left with no listener, so only its click action
			// runs.
			homeButton.SetBool = new UnityEvent();
			Trigger(home, EventTriggerType.PointerDown, homeButton.PointerDown);
			view.homecharacter = homeInfo;
			// The one PButton in this scene that is given a state callback.
			view.ToCardListButton = PButton("ToCardListButton", formation, view.ToCardList, view.ToCardListState).gameObject;
			PButton("SkillCheckButton", formation, manager.OpenSkillCheck);
			PButton("BackButton", formation, manager.back);

			// 所持カード一覧 (並べ替え、表示切替)
			anim.PossetionMember = Fade("CardList", canvas, false);
			Transform list = anim.PossetionMember.transform;
			CardListViewManager cards = list.gameObject.AddComponent<CardListViewManager>();
			// The card list root is stored on anim under three fields (PossetionMember,
			// Possessions, Cardlist), all the same object.
			anim.Possessions = list.gameObject;
			anim.Cardlist = list.gameObject;
			anim.PossessionCard = Slide(GameStart.Obj("PossessionCard", list));
			cards.ScrollView = anim.PossessionCard.AddComponent<ScrollRect>();
			cards.CardParent = GameStart.Obj("CardParent", anim.PossessionCard.transform).transform;
			// The lambda sets up the CardObj prefab: an image, the list button component and three
			// children named levelImage, skillDetail and cardName.
			cards.CardObj = Engine.Prefab("PartySelect/CardObj", c =>
			{
				c.AddComponent<Image>();
				c.AddComponent<ButtonAttachedToCardList>();
				Txt("levelImage", c.transform);
				Txt("skillDetail", c.transform);
				Img("cardName", c.transform);
			});
			cards.WholeObject = list.gameObject;
			anim.PossessionText = Slide(Img("PossessionText", list).gameObject);
			anim.PossessionTextImg = anim.PossessionText.GetComponent<Image>();
			anim.PossessionTitle = Img("PossessionTitle", list).gameObject;
			anim.PossessionTitleImg = anim.PossessionTitle.GetComponent<Image>();
			anim.PossessionTextSprite = Sprites("PartySelect/possession_text_", 3);
			anim.PossessionTitleSprite = Sprites("PartySelect/possession_title_", 3);
			anim.PossessionButton = Slide(PButton("SortButton", list, cards.SortAppear).gameObject);
			// SetField is given the member name as a string, which must match the
			// CardListViewManager member exactly.
			GameStart.SetField(cards, "sortButton", anim.PossessionButton.GetComponent<Image>());
			anim.PossessionButton2 = Slide(PButton("DisplayButton", list, cards.ChangeDisplay).gameObject);
			cards.ChangeFlagImg = Img("ChangeFlag", anim.PossessionButton2.transform);
			cards.ChangeFlagSprite = Sprites("PartySelect/display_", 2);
			GameStart.SetField(cards, "button", GameStart.AddButton("ReturnButton", list, cards.Return));
			GameObject sortPanel = Img("SortPanel", list, false).gameObject;
			cards.SortObject = Img("SortWindow", sortPanel.transform).gameObject;
			cards.SortObject.AddComponent<PartySelectSceneWindowAnimationManager>();
			cards.SortButtonOnSprite = Sprites("PartySelect/sort_on_", 8);
			cards.SortButtonOffSprite = Sprites("PartySelect/sort_off_", 8);
			cards.SortButtonsImage = new Image[8];
			// Eight sort buttons; sort.num is their index into the eight-sprite on and off arrays
			// and into SortButtonsImage.
			for (int i = 0; i < 8; i++)
			{
				SortButton sort = GameStart.AddButton("Sort" + i, cards.SortObject.transform).gameObject.AddComponent<SortButton>();
				sort.num = i;
				sort.Manager = cards;
				// Sort buttons respond through an ordinary Button.onClick, unlike the press-driven
				// PButton controls.
				sort.GetComponent<Button>().onClick.AddListener(sort.clicked);
				cards.SortButtonsImage[i] = sort.gameObject.AddComponent<Image>();
			}
			GameStart.AddButton("SortCloseButton", cards.SortObject.transform, cards.CloseSort);
			anim.Mask = Img("Mask", canvas);
			events.cardlist = list.gameObject;
			// Both card list fields of the event manager point to the same list object.
			events.cardlistview = list.gameObject;
			events.party = formation.gameObject;

			// カード詳細
			anim.DetailMenu = Fade("DetailMenu", canvas, false);
			// Detail and DetailMenu name the same object, the fade root carrying
			// DetailMenuManager.
			anim.Detail = anim.DetailMenu.gameObject;
			DetailMenuManager detail = anim.Detail.AddComponent<DetailMenuManager>();
			Transform d = detail.transform;
			PButton("StoryButton", d, detail.ToStory);
			PButton("DetailCloseButton", d, detail.clicked);
			detail.Menu = GameStart.Obj("Menu", d);
			Transform menu = detail.Menu.transform;
			Txt("CharacterName", menu);
			LeaderFrame(menu);
			Skill("SubSkill", menu);
			Txt("gaugeImage", Img("Gauge", menu).transform);
			Transform level = GameStart.Obj("Level", menu).transform;
			Txt("LevelImageLeft", level);
			Txt("LevelImageRight", level);
			Img("KizunaGauge", level);
			Txt("num", GameStart.Obj("NumberofCard", menu).transform);
			detail.Belonging = Img("Belonging", d).gameObject.AddComponent<BelongingSpriteManager>();
			GameStart.SetField(detail.Belonging, "belongingSprites", Sprites("PartySelect/belonging_", 4));
			// The picture is both a pressable control and the Image the detail manager fills;
			// pressing it calls AppearBigImage.
			detail.picture = PButton("Picture", d, detail.AppearBigImage).GetComponent<Image>();
			GameObject bigPanel = Img("BigImagePanel", d, false).gameObject;
			detail.BigImage = Img("BigImage", bigPanel.transform).gameObject;
			detail.BigImage.AddComponent<DetailMenuBigImageAnimationManager>();
			PButton("BigImageCloseButton", bigPanel.transform, detail.DisappearBigImage);

			// 入れ替えの確認 (前と後)
			GameObject check = Img("ReplaceCheck", canvas, false).gameObject;
			events.replacecheck = check;
			ReplaceMenu replace = GameStart.Obj("ReplaceMenu", check.transform).AddComponent<ReplaceMenu>();
			replace.gameObject.AddComponent<PartySelectSceneWindowAnimationManager>();
			// Before and After get identical child layouts, so the replace menu can fill either
			// side through the same relative paths.
			foreach (string side in new string[] { "Before", "After" })
			{
				Transform s = GameStart.Obj(side, replace.transform).transform;
				LeaderFrame(s);
				Skill("SubSkill", s);
				Img("Image", s);
				Txt("Name", s);
				Txt("LevelImage", s);
			}
			// ReplaceMenu owns three events and each is forwarded to one ReplaceMenuManager
			// method; the menu itself picks which event to raise.
			replace.ForCancelClicked = new UnityEvent();
			replace.ForCancelClicked.AddListener(replaceManager.CancelClicked);
			replace.ForHomeCharacterReplace = new UnityEvent();
			replace.ForHomeCharacterReplace.AddListener(replaceManager.ReplaceForHomeCharacter);
			replace.ForPartyReplace = new UnityEvent();
			replace.ForPartyReplace.AddListener(replaceManager.ReplaceForParty);
			PButton("ReplaceOKButton", replace.transform, replace.OKclicked);
			PButton("ReplaceCancelButton", replace.transform, replace.CancelClicked);

			manager.skillcheck = SkillWindow(canvas);
			// Built last since it needs anim.PartyMember, the formation object and the home
			// character to exist.
			manager.TutorialWinObj = BuildPartyTutorial(canvas, anim.PartyMember, formation.gameObject, home);
		}

		static GameObject BuildPartyTutorial(Transform canvas, GameObject partyScroll, GameObject scrollParent, GameObject home)
		{
			GameObject go = GameStart.Obj("PartySelectTutorial", canvas, false);
			go.AddComponent<AudioPlayer>();
			PartySelectTutorial t = go.AddComponent<PartySelectTutorial>();
			TutorialLittleCharacter chara = go.AddComponent<TutorialLittleCharacter>();
			// The little character component starts disabled.
			chara.enabled = false;
			t.DialogueSet = DialogueSet();
			t.Curtain = Img("TutorialCurtain", go.transform).gameObject;
			t.Finger = Img("Finger", go.transform, false).gameObject;
			t.Finger1 = Img("Finger1", go.transform, false).gameObject;
			// The tutorial is given both the party scroll and the formation object it is created
			// under.
			t.PartyScroll = partyScroll;
			t.PartyScrollOriginalParent = scrollParent;
			t.HomeCharacter = home;
			chara.Fukidashi = Img("Fukidashi", go.transform).gameObject;
			chara.text = Txt("FukidashiText", chara.Fukidashi.transform);
			// Five speech lines for the tutorial's character.
			chara.lines = new string[] { "ここではパーティを編成できるよ！", "左右にスワイプするとパーティを切り替えられるよ", "カードをタップするとメンバーを入れ替えられるよ", "ホームのキャラもここで変えられるよ", "さっそくやってみよう！" };
			return go;
		}
	}
}
