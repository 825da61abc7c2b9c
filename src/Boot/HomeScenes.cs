/*
 * Registers the shop window prefabs and the Home scene builder. BuildHome puts up a camera, an
 * event system and a canvas, then the HomeSceneManager and the character from BuildLive2d. It then
 * hands the canvas and manager to the info, present, banner, option, tutorial and shop-header
 * builders. Each builder makes its object tree and wires buttons to component methods through
 * GameStart.AddButton or PersistentCall.Bind, and private fields through GameStart.SetField. The
 * order in BuildHome matters, because later builders read what earlier ones stored on the manager
 * (infowin, storyDownloadWin, gachawin) or find earlier buttons by name. The shop prefabs share
 * Popup, PopupBody and ShopWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using multi;

namespace Boot
{
	/// <summary>The Home scene (home, popups, tutorial, options, help, presents, banners, gacha select, shop header, heart timer) and the shop's window prefabs.</summary>
	public static class HomeScenes
	{
		public static void Register()
		{
			// Shop windows are registered as prefabs; only the header that holds their buttons is
			// built in the scene.
			RegisterShopPrefabs();
			Engine.RegisterScene("Home", BuildHome);
		}

		/// <summary>The Live2D character (Home and the puzzle): its voice source and the "Live2dModel" collider its tap check hits.</summary>
		public static Live2dController BuildLive2d()
		{
			GameObject live2d = Obj("Live2dController", null);
			live2d.AddComponent<AudioSource>();
			Obj("Live2dModel", live2d.transform).AddComponent<BoxCollider2D>().size = new Vector2(4f, 8f);
			// Live2dController is added last, after its audio source and model child exist, and is
			// what the caller gets back.
			return live2d.AddComponent<Live2dController>();
		}

		/// <summary>
		/// Shorthands for GameStart's helpers and Resources.Load, used by every builder here.
		/// </summary>
		static GameObject Obj(string name, Transform parent, bool active = true) { return GameStart.Obj(name, parent, active); }
		static Button Btn(string name, Transform parent, params UnityAction[] onClick) { return GameStart.AddButton(name, parent, onClick); }
		static Text Txt(string name, Transform parent) { return Obj(name, parent).AddComponent<Text>(); }
		static Image Img(string name, Transform parent, bool active = true) { return Obj(name, parent, active).AddComponent<Image>(); }
		static Sprite Spr(string path) { return Resources.Load<Sprite>(path); }

		static WindowAnimation Win(Transform parent)
		{
			// Every window panel is a child named win, created active.
			return Obj("win", parent).AddComponent<WindowAnimation>();
		}

		static void Trigger(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> call)
		{
			// Each call adds a separate entry, so one trigger can carry several event types.
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = type;
			entry.callback.AddListener(call);
			trigger.triggers.Add(entry);
		}

		static void BuildHome()
		{
			PlayerDataManager player = SceneDataManager.Instance.PlayerData;
			GameObject cam = Obj("Main Camera", null);
			cam.tag = "MainCamera";
			// An orthographic size of half the screen height makes one world unit one pixel: a
			// 720-pixel screen gives size 360.
			cam.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
			Obj("EventSystem", null).AddComponent<EventSystem>();

			Transform canvas = Obj("HomeCanvas", null).transform;
			canvas.gameObject.AddComponent<Canvas>();
			HomeSceneManager home = Obj("HomeSceneManager", null).AddComponent<HomeSceneManager>();
			home.gameObject.AddComponent<AudioSource>();
			// bg and backImg are set by name, and the three backgrounds are day, evening and night
			// in that order.
			GameStart.SetField(home, "bg", Img("bg", canvas));
			GameStart.SetField(home, "backImg", new Sprite[] { Spr("Home/bg_day"), Spr("Home/bg_evening"), Spr("Home/bg_night") });
			// HomeBGM is the audio source added to the manager's object above.
			home.HomeBGM = home.GetComponent<AudioSource>();
			BuildLive2d().transform.localScale = Vector3.one * (Screen.height / 10f);	// as large on the screen as under a default camera

			// ホーム画面のボタン
			Btn("MapButton", canvas, home.__GoMapScene);
			// The tutorial finds MapButton and PartyButton by name, so those two names must stay
			// as they are.
			Btn("PartyButton", canvas, home.__GoPartySelectScene);
			Btn("StoryButton", canvas, home._GoScenarioSelectScene);

			// ポップアップ (デイリー、連続、お知らせ、誕生日)
			home.dailywin = Obj("DailyLoginWindow", canvas).AddComponent<DailyLoginWindow>();
			// The daily and chain login windows start active and the birthday window inactive;
			// each has its own audio player and a close button calling the manager.
			home.dailywin.gameObject.AddComponent<AudioPlayer>();
			home.dailywin.win = Win(home.dailywin.transform);
			home.dailywin.bonusName = Txt("bonusName", home.dailywin.win.transform);
			Btn("DailyCloseButton", home.dailywin.win.transform, home.daily_touch);
			home.chainwin = Obj("ChainLoginWindow", canvas).AddComponent<ChainLoginWindow>();
			home.chainwin.gameObject.AddComponent<AudioPlayer>();
			home.chainwin.win = Win(home.chainwin.transform);
			home.chainwin.bonusName = Txt("bonusName", home.chainwin.win.transform);
			Btn("ChainCloseButton", home.chainwin.win.transform, home.chain_touch);
			// The info window is built before the option windows, which hand it to their info
			// page.
			home.infowin = BuildInfoWindow(canvas, home);
			home.birthwin = Obj("BirthWindow", canvas, false).AddComponent<HomeBirthWidnow>();
			home.birthwin.gameObject.AddComponent<AudioPlayer>();
			home.birthwin.win = Win(home.birthwin.transform);
			home.birthwin.charaImg = Img("charaImg", home.birthwin.win.transform);
			Btn("BirthCloseButton", home.birthwin.win.transform, home.birth_touch);

			home.presentwin = BuildPresentWindow(canvas);
			// The story download window starts inactive and is stored on the manager before the
			// event banner reads it.
			home.storyDownloadWin = Obj("StoryDownloadWin", canvas, false).AddComponent<StoryDownloadWin>();
			home.storyDownloadWin.downloadWin = Win(home.storyDownloadWin.transform);
			Btn("DownloadOKButton", home.storyDownloadWin.downloadWin.transform, home.storyDownloadWin.DownloadOK);
			Btn("DownloadCancelButton", home.storyDownloadWin.downloadWin.transform, home.storyDownloadWin.DownloadCancel);
			// The gacha select window must exist before the banner and the tutorial, since both
			// read home.gachawin.
			home.gachawin = GachaScenes.BuildHome(canvas);
			home.eventbannerwin = BuildEventBanner(canvas, home);
			home.optionwin = BuildOptionWindows(canvas, home);
			// The tutorial comes after the home buttons it finds by name.
			home.tutorialWin = BuildTutorial(canvas, home);

			BuildShopHeader(canvas, player);
			Heart_time heart = Obj("HeartTime", canvas).AddComponent<Heart_time>();
			// The heart timer's three text fields are set by name, each on its own child.
			GameStart.SetField(heart, "m", Txt("m", heart.transform));
			GameStart.SetField(heart, "c", Txt("c", heart.transform));
			GameStart.SetField(heart, "s", Txt("s", heart.transform));
		}

		static InfoWindow BuildInfoWindow(Transform canvas, HomeSceneManager home)
		{
			InfoWindow info = Obj("InfoWindow", canvas).AddComponent<InfoWindow>();
			info.gameObject.AddComponent<AudioPlayer>();
			info.win = Win(info.transform);
			info.CategoryImg = new Sprite[] { Spr("Home/info_category1"), Spr("Home/info_category2"), Spr("Home/info_category3") };
			info.NoticeParentTrans = Obj("Content", info.win.transform).transform;
			// The notice row is an inactive template under Content, with a category bar image, a
			// title, a hidden detail text and a banner image.
			GameObject element = Obj("Element", info.NoticeParentTrans, false);
			Img("CategoryImg", Obj("CategoryBar", element.transform).transform);
			Txt("Title", element.transform);
			Obj("Detail", element.transform, false).AddComponent<Text>();
			Img("BannerImg", element.transform);
			// The row's button calls BarButton_ShowDetail on the info window with the row as its
			// argument; the method is named by string, so it must keep that name.
			PersistentCall.Bind(element.AddComponent<Button>(), info, "BarButton_ShowDetail", element);
			info.NoticeElementObj = element;
			// Closing runs the panel's close animation and then the manager's info_touch.
			Btn("InfoCloseButton", info.win.transform, info.win.WindowCloseAnimation, home.info_touch);
			return info;
		}

		static PresentWindow BuildPresentWindow(Transform canvas)
		{
			PresentWindow present = Obj("PresentWindow", canvas).AddComponent<PresentWindow>();
			present.winAnim = Win(present.transform);
			Transform win = present.winAnim.transform;
			// The curtain hangs under the window's root, beside the animated panel rather than
			// inside it.
			present.Curtain = Obj("Curtain", present.transform);
			present.PresentWin = Obj("PresentWin", win);
			present.ContentTransform = Obj("Content", present.PresentWin.transform).transform;
			// The present row is an inactive template whose button passes its presentDetailInfo to
			// SetDetailWindow_Active, a method named by string.
			GameObject element = Obj("Element", present.ContentTransform, false);
			presentDetailInfo detail = element.AddComponent<presentDetailInfo>();
			Button row = Obj("Button", element.transform).AddComponent<Button>();
			row.gameObject.AddComponent<Image>();
			Txt("Title", row.transform);
			Txt("Date", row.transform);
			PersistentCall.Bind(row, present, "SetDetailWindow_Active", detail);
			present.PresentElementObj = element;
			// The received window starts inactive, while the detail title and text sit directly on
			// the panel.
			present.ReceivedWindow = Obj("ReceivedWindow", win, false);
			present.DetailWindow_Title = Txt("DetailTitle", win);
			present.DetailWindow_Text = Txt("DetailText", win);
			// Both receive buttons are built by MapScenes.AnimButton.
			present.DetailReceiveButton = MapScenes.AnimButton("DetailReceiveButton", win, present.PresentReceive);
			present.ReceiveButton = MapScenes.AnimButton("ReceiveAllButton", win, present.ALLPresentReceive);
			Btn("PresentCloseButton", win, present.SetWindow_InActive);
			// ホーム画面のプレゼントボタン (未受け取りの数のバッジつき)
			present.NoticeButton = Obj("PresentBadge", canvas);
			present.NoticeNumText = Txt("PresentNum", present.NoticeButton.transform);
			// The home button first activates the present window's object and then calls
			// SetWindow_Active, in listener order.
			Btn("PresentButton", canvas, () => present.gameObject.SetActive(true), present.SetWindow_Active);
			return present;
		}

		static HomeEventBanner BuildEventBanner(Transform canvas, HomeSceneManager home)
		{
			HomeEventBanner banner = Obj("EventBanner", canvas).AddComponent<HomeEventBanner>();
			banner.gameObject.AddComponent<AudioPlayer>();
			banner.gameObject.AddComponent<AudioPlayer>();
			// The banner is 600 wide, and BannerImg must already have room for the three images
			// set below.
			banner.objWidth = 600f;
			banner.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -600f);	// below the centre (screen y 360)
			for (int i = 0; i < 3; i++) banner.BannerImg[i] = Img("Banner" + i, banner.transform);
			EventTrigger trigger = banner.gameObject.AddComponent<EventTrigger>();
			// Press, drag and release go to OnSwipe, OnDrug and OnFinish respectively.
			Trigger(trigger, EventTriggerType.PointerDown, e => banner.OnSwipe());
			Trigger(trigger, EventTriggerType.Drag, e => banner.OnDrug());
			Trigger(trigger, EventTriggerType.PointerUp, e => banner.OnFinish());
			// バナーの上の透明な幕 (BannerCurtain が毎フレーム透明にする)
			Image bannerCurtain = Img("BannerCurtain", banner.transform);
			bannerCurtain.gameObject.AddComponent<BannerCurtain>().BannerCur = bannerCurtain;
			// The dot indicator gets its parent, an inactive template image and two sprites, off
			// at index 0 and on at index 1.
			banner.PochiParent = Obj("Pochi", banner.transform).transform;
			banner.PochiImg = Img("PochiImg", banner.transform, false).gameObject;
			banner.PochiSprites = new Sprite[] { Spr("Home/pochi_off"), Spr("Home/pochi_on") };
			// The banner opens the story download and gacha windows stored on the manager, so both
			// must be built first.
			banner.storyWin = home.storyDownloadWin;
			banner.gachaWindow = home.gachawin.gameObject;
			return banner;
		}

		static HomeOptionWindows BuildOptionWindows(Transform canvas, HomeSceneManager home)
		{
			HomeOptionWindows opt = Obj("OptionWindows", canvas).AddComponent<HomeOptionWindows>();
			Transform t = opt.transform;
			opt.OptCurtain = Img("OptCurtain", t, false).gameObject;
			opt.PopOptCurtain = Img("PopOptCurtain", t, false).gameObject;
			// The array index is the number OpenWindow takes. Indices 0 (Option) to 5 (Help) are
			// full windows and 6 (PopName) to 11 (PopKiyaku) are popups, so OptPrologue's
			// OpenWindow(8) opens PopPrologue. Inserting a name shifts every number after it.
			string[] names = { "Option", "Name", "BackUp", "Volume", "Replay", "Help", "PopName", "PopBackUp", "PopPrologue", "PopTitle", "PopHelp", "PopKiyaku" };
			opt.OptWindows = new GameObject[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				GameObject w = Obj(names[i], t, false);
				HomeOptionWindowAnim anim = w.AddComponent<HomeOptionWindowAnim>();
				// Popups, from index 6 on, get isPop set to 1 and a WindowAnimation.
				if (i >= 6)
				{
					anim.isPop = 1;
					w.AddComponent<WindowAnimation>();
				}
				opt.OptWindows[i] = w;
			}
			Transform[] win = new Transform[names.Length];
			for (int i = 0; i < names.Length; i++) win[i] = opt.OptWindows[i].transform;
			Btn("OptionButton", canvas, () => opt.OpenWindow(0));

			// オプション一覧
			HomeOptionName name = opt.OptWindows[1].AddComponent<HomeOptionName>();
			HomeOptionBackUp backup = opt.OptWindows[2].AddComponent<HomeOptionBackUp>();
			HomeOptionVolume volume = opt.OptWindows[3].AddComponent<HomeOptionVolume>();
			HomeOptionReplay replay = opt.OptWindows[4].AddComponent<HomeOptionReplay>();
			HomeOptionWindowHelp help = opt.OptWindows[5].AddComponent<HomeOptionWindowHelp>();
			// The option list is window 0 itself, and its info page reuses the info window built
			// earlier.
			HomeOptionInfo info = opt.OptWindows[0].AddComponent<HomeOptionInfo>();
			info.infowin = home.infowin;
			// Buttons with two actions first fill the window's contents and then open it.
			Btn("OptName", win[0], name.OptWinNameOnDisplay, () => opt.OpenWindow(1));
			// The backup button is stored on the option windows and also handed to the backup page
			// below.
			opt.BackUpButton = Btn("OptBackUp", win[0], () => opt.OpenWindow(2)).gameObject;
			Btn("OptVolume", win[0], volume.OptWinVolumeOnDisplay, () => opt.OpenWindow(3));
			Btn("OptReplay", win[0], () => opt.OpenWindow(4));
			Btn("OptHelp", win[0], () => opt.OpenWindow(5));
			Btn("OptInfo", win[0], info.OpenInfo);
			Btn("OptPrologue", win[0], () => opt.OpenWindow(8));
			Btn("OptTitle", win[0], () => opt.OpenWindow(9));
			Btn("OptKiyaku", win[0], () => opt.OpenWindow(11));
			Btn("OptClose", win[0], opt.CloseOptionWindow);

			// 名前
			name.LastName = Obj("LastName", win[1]).AddComponent<InputField>();
			name.FirstName = Obj("FirstName", win[1]).AddComponent<InputField>();
			name.NickName = Obj("NickName", win[1]).AddComponent<InputField>();
			name.Warning = Txt("NameWarning", win[1]).gameObject;
			name.Warning_NG = Txt("NameWarningNG", win[1]).gameObject;
			Btn("NameOK", win[1], name.OpenNameConfirmWindow);
			Btn("NameBack", win[1], opt.CloseOptionWindow);
			// The name confirmation texts and buttons live on popup 6.
			name.ConfirmTrueName = Txt("ConfirmTrueName", win[6]);
			name.ConfirmNickName = Txt("ConfirmNickName", win[6]);
			name.BirthDay = Txt("BirthDay", win[6]);
			Btn("NameConfirmYes", win[6], name.SetNewName);
			// Cancelling first calls CancelSetName and then closes the popup.
			Btn("NameConfirmNo", win[6], name.CancelSetName, opt.ClosePopWindow);

			// 引継ぎ設定
			backup.IDinput = Obj("IDinput", win[2]).AddComponent<InputField>();
			backup.Pswdinput = Obj("Pswdinput", win[2]).AddComponent<InputField>();
			backup.Warning = Txt("BackUpWarning", win[2]).gameObject;
			backup.OptOKButton = Btn("BackUpOK", win[2], backup.CheckforTransferIDs).gameObject;
			backup.BackUpButton = opt.BackUpButton;
			Btn("BackUpBack", win[2], opt.CloseOptionWindow);
			// Backup success and failure texts live on popup 7, whose close button runs
			// BackUpFailed before closing it.
			backup.SccessWin = Txt("BackUpSuccess", win[7]).gameObject;
			backup.FailedWin = Txt("BackUpFailed", win[7]).gameObject;
			Btn("BackUpPopClose", win[7], backup.BackUpFailed, opt.ClosePopWindow);

			// 音量
			volume.BGMVol = Vol("BGMVol", win[3], 300f);
			// Sliders at heights 300, 200 and 100 put BGM on top and voice at the bottom.
			volume.SEVol = Vol("SEVol", win[3], 200f);
			volume.VoiceVol = Vol("VoiceVol", win[3], 100f);
			// The slider value is dropped, and each change calls OnChange with no arguments.
			volume.BGMVol.onValueChanged.AddListener(v => volume.OnChange());
			volume.SEVol.onValueChanged.AddListener(v => volume.OnChange());
			volume.VoiceVol.onValueChanged.AddListener(v => volume.OnChange());
			// OK calls ConfirmAudio and Cancel calls VolumeCanceled, each before closing the
			// window.
			Btn("VolumeOK", win[3], volume.ConfirmAudio, opt.CloseOptionWindow);
			Btn("VolumeCancel", win[3], volume.VolumeCanceled, opt.CloseOptionWindow);

			// パズルリプレイ
			replay.gameObject.AddComponent<Image>();
			replay.ReplayImg = new Sprite[] { Spr("Home/replay_off"), Spr("Home/replay_on") };
			// Index 0 is the off object and index 1 the on object, in the same order as ReplayImg.
			replay.OnOff = new GameObject[] { Obj("ReplayOff", win[4]), Obj("ReplayOn", win[4]) };
			Btn("ReplaySwitch", win[4], replay.SwitchReplayFlag);
			Btn("ReplayOK", win[4], replay.ChangeReplayFlag, opt.CloseOptionWindow);

			// ヘルプ (一覧 → ページ)
			help.text_title = Txt("Text_Title", win[10]);
			// The page texts and the close button for help pages live on popup 10.
			help.text_sub_title = Txt("Text_SubTitle", win[10]);
			Btn("CloseButton", win[10], opt.ClosePopWindow);
			// Eleven page types, one component type per help page.
			System.Type[] pages = { typeof(HelpText_1), typeof(HelpText_2), typeof(HelpText_3), typeof(HelpText_4), typeof(HelpText_5), typeof(HelpText_6),
				typeof(HelpText_7), typeof(HelpText_8), typeof(HelpText_9), typeof(HelpText_10), typeof(HelpText_11) };
			help.help_text = new GameObject[pages.Length];
			for (int i = 0; i < pages.Length; i++)
			{
				GameObject page = Obj("HelpText" + (i + 1), win[10], false);
				page.AddComponent<ScrollRect>();
				page.AddComponent(pages[i]);
				help.help_text[i] = page;
				// n copies the loop variable so that each button keeps its own page; a for loop's
				// variable is shared by every closure, so capturing i would give all of them 11.
				int n = i + 1;
				// Page buttons count from 1: HelpPage3 calls PutText(3) and then opens popup 10.
				Btn("HelpPage" + n, win[5], () => help.PutText(n), () => opt.OpenWindow(10));
			}
			opt.HelpTextViews = new GameObject[10];
			System.Array.Copy(help.help_text, opt.HelpTextViews, 10);
			Btn("HelpBack", win[5], opt.CloseOptionWindow);

			// プロローグ / タイトル / 規約
			Btn("PrologueYes", win[8], home.__GoPrologue);
			// Popups 8, 9 and 11 close through ClosePopWindow, while the Yes buttons leave for the
			// prologue or the title.
			Btn("PrologueNo", win[8], opt.ClosePopWindow);
			Btn("TitleYes", win[9], home.__GoTitleScene);
			Btn("TitleNo", win[9], opt.ClosePopWindow);
			Btn("KiyakuClose", win[11], opt.ClosePopWindow);
			return opt;
		}

		/// <summary>A volume slider: a bar 600 wide at height y over the screen's centre (screen x 240 to 840), its image what a press hits.</summary>
		static Slider Vol(string name, Transform parent, float y)
		{
			RectTransform bar = Img(name, parent).rectTransform;
			bar.sizeDelta = new Vector2(600f, 60f);
			bar.anchoredPosition = new Vector2(0f, y);
			return bar.gameObject.AddComponent<Slider>();
		}

		static HomeTutorial BuildTutorial(Transform canvas, HomeSceneManager home)
		{
			HomeTutorial tut = Obj("HomeTutorial", canvas).AddComponent<HomeTutorial>();
			Transform t = tut.transform;
			tut.SceneManager = home;
			tut.HomeTutorialObject = tut.gameObject;
			tut.Curtain = Img("TutorialCurtain", t, false).gameObject;
			tut.Parent = Obj("TutorialParent", t).transform;
			// GameObject.Find returns only active objects, so each named button must exist and be
			// active when this runs; the second and third slots hold the same lookup.
			tut.Buttons = new GameObject[] { GameObject.Find("MapButton"), GameObject.Find("GachaButton"), GameObject.Find("GachaButton"), GameObject.Find("PartyButton") };
			tut.TutorialObject = new GameObject[] { Obj("TutorialObject0", t, false), Obj("TutorialObject1", t, false) };
			tut.TutorialImages = new Image[] { tut.TutorialObject[0].AddComponent<Image>(), tut.TutorialObject[1].AddComponent<Image>() };
			// Seven arrow objects, each with its own image, all inactive.
			tut.YajirushiObject = new GameObject[7];
			tut.YajirushiImages = new Image[7];
			for (int i = 0; i < 7; i++)
			{
				tut.YajirushiImages[i] = Img("Yajirushi" + i, t, false);
				tut.YajirushiObject[i] = tut.YajirushiImages[i].gameObject;
			}
			tut.TutorialStartObjects = new GameObject[] { Obj("TutorialStart0", t, false), Obj("TutorialStart1", t, false) };
			tut.TutorialStartImages = new Image[] { tut.TutorialStartObjects[0].AddComponent<Image>(), tut.TutorialStartObjects[1].AddComponent<Image>() };
			tut.TextObject = new GameObject[] { Obj("TutorialText0", t, false), Obj("TutorialText1", t, false) };
			tut.Text = new Text[] { tut.TextObject[0].AddComponent<Text>(), tut.TextObject[1].AddComponent<Text>() };
			tut.ToParty = "パーティーを編成しよう！";
			GachaSelectWindow gacha = home.gachawin;
			tut.GachaParent = gacha.gameObject;
			tut.GachaTutorialCurtains = new GameObject[] { Obj("GachaTutorialCurtain0", t, false), Obj("GachaTutorialCurtain1", t, false), Obj("GachaTutorialCurtain2", t, false) };
			// All three gacha curtain parents are the gacha select window.
			tut.GachaTutorialCurtainParents = new Transform[] { gacha.transform, gacha.transform, gacha.transform };
			tut.CrystalGachaYajirushi = Obj("CrystalGachaYajirushi", t, false);
			tut.CrystalGachaOKYajirushi = Obj("CrystalGachaOKYajirushi", t, false);
			tut.CrystalGachaYajirushiParent = gacha.transform;
			// The OK arrow's parent is the gacha confirmation window instead.
			tut.CrystalGachaOKYajirushiParent = gacha.confirmwin.transform;
			tut.ReturnButton = Obj("GachaReturnButton", gacha.transform);
			tut.Arrows = gacha.Arrows;
			// Two little characters with their speech lines, five for the first and two for the
			// second.
			tut.littlecharacter = new TutorialLittleCharacter[] {
				Chibi("Aoyama", t, "ようこそ！", "ここが探偵事務所のホームだよ", "依頼はマップから受けられるよ", "まずはマップに行ってみよう", "下のボタンをタップしてね"),
				Chibi("Seki", t, "チュートリアルはここまで", "これからよろしくね") };
			tut.FinishTutorial = Img("FinishTutorial", t, false).gameObject;
			tut.OsaraiScroll = BuildOsarai(t);
			return tut;
		}

		static TutorialLittleCharacter Chibi(string name, Transform parent, params string[] lines)
		{
			// Each character starts inactive, with a speech bubble image and a text inside the
			// bubble.
			TutorialLittleCharacter chibi = Obj(name, parent, false).AddComponent<TutorialLittleCharacter>();
			chibi.Fukidashi = Img("Fukidashi", chibi.transform).gameObject;
			chibi.text = Txt("Text", chibi.Fukidashi.transform);
			chibi.lines = lines;
			return chibi;
		}

		static GameObject BuildOsarai(Transform parent)
		{
			// Builds the inactive five-page scroller: a view one screen in size holding a strip
			// five screens wide with one image per page, plus left and right arrows and a hidden
			// tap-to-next image.
			GameObject root = Obj("OsaraiScroll", parent, false);
			OsaraiScroll osarai = root.AddComponent<OsaraiScroll>();
			osarai.OsaraiScrollObject = root;
			osarai.Curtain = Obj("OsaraiCurtain", root.transform, false);
			osarai.ScrollRect = Obj("OsaraiScrollView", root.transform).AddComponent<ScrollRect>();
			// 5 pages side by side in a view one screen wide
			osarai.ScrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
			RectTransform pages = Img("OsaraiPages", osarai.ScrollRect.transform).rectTransform;
			pages.sizeDelta = new Vector2(5 * Screen.width, Screen.height);
			// With the pivot at its left edge, placing the strip half a screen left of the anchor
			// lines its left edge up with a centred view's: at 1280 wide the strip is 6400 wide
			// and starts at -640.
			pages.pivot = new Vector2(0f, 0.5f);
			pages.anchoredPosition = new Vector2(-Screen.width / 2f, 0f);
			osarai.ScrollRect.content = pages;
			osarai.LeftYajirushi = Obj("OsaraiLeft", root.transform);
			osarai.RightYajirushi = Obj("OsaraiRight", root.transform);
			// The five sprite slots stay empty here.
			osarai.OsaraiSprites = new Sprite[5];
			osarai.OsaraiImages = new Image[5];
			for (int i = 0; i < 5; i++) osarai.OsaraiImages[i] = Img("Osarai" + (i + 1), pages);
			osarai.TapToNextImage = Img("TapToNext", root.transform, false);
			osarai.TapToNextObject = osarai.TapToNextImage.gameObject;
			return root;
		}

		static void BuildShopHeader(Transform canvas, PlayerDataManager player)
		{
			PurchaseController shop = Obj("PurchaseController", canvas).AddComponent<PurchaseController>();
			GameStart.SetField(shop, "playerData", player);
			// The three arrays line up by index. The button field name is built from the kind
			// (heart gives heartButton), while the trigger and animator names are listed
			// separately because the second kind's trigger is eviTrigger, not ebiTrigger.
			string[] kinds = { "heart", "ebi", "cristal" };
			string[] triggerNames = { "heartTrigger", "eviTrigger", "cristalTrigger" };
			string[] animNames = { "heartButtonAnimator", "eviButtonAnimator", "cristalButtonAnimator" };
			for (int i = 0; i < 3; i++)
			{
				Button b = Obj(kinds[i] + "ShopButton", canvas).AddComponent<Button>();
				GameStart.SetField(shop, kinds[i] + "Button", b);
				GameStart.SetField(shop, triggerNames[i], b.gameObject.AddComponent<EventTrigger>());
				GameStart.SetField(shop, animNames[i], b.gameObject.AddComponent<Animator>());
				// ヘッダーの所持数 (ボタンの横)
				Numbers count = Obj(kinds[i] + "Numbers", canvas).AddComponent<Numbers>();
				// Exactly one of the three flags is true on each counter, chosen by index.
				count.heart = i == 0;
				count.evi = i == 1;
				count.crystal = i == 2;
			}
			// The parent field gets a ShopWindows object, and the curtain field an inactive
			// curtain image.
			GameStart.SetField(shop, "parent", Obj("ShopWindows", canvas).transform);
			GameStart.SetField(shop, "curtain", Img("ShopCurtain", canvas, false).gameObject);
		}

		// ---- ショップのウィンドウ (Resources/Prefabs) ----

		static void RegisterShopPrefabs()
		{
			// The two numbers are the item button count and the goods value: the evidence shop
			// gets eight buttons with Goods 2.
			ShopWindow<HeartWindow>("HeartShopWindow", 2, 3);
			ShopWindow<EvidenceWindow>("EvidenceShopWindow", 8, 2);
			ShopWindow<CristalWindow>("CristalShopWindow", 7, 1);
			// Only the purchase check and shortage popups get a close button.
			Popup<PurchaseCheckWindow>("PurchaseCheckWindow", true);
			Popup<PurchaseCompleteWindow>("PurchaseCompleteWindow", false);
			Popup<CheckPermissionWindow>("CheckPermissionWindow", false);
			Popup<PermissionNoneWindow>("PermissionNoneWindow", false);
			Popup<OverBuyAlartWindow>("OverBuyAlartWindow", false);
			Popup<ShortageWindow>("ShortageWindow", true);
			Popup<ImportantWindow>("ImportantWindow", false);
			Engine.Prefab("Prefabs/AgeVerificationWindow", go =>
			{
				AgeVerificationWindow age = PopupBody<AgeVerificationWindow>(go, false);
				// The age window adds its two age buttons after the shared popup body.
				GameStart.SetField(age, "under20Button", Btn("Under20Button", go.transform));
				GameStart.SetField(age, "under15Button", Btn("Under15Button", go.transform));
			});
		}

		/// <summary>A popup: its Window, the text, the decision button (and a close button when the popup can be cancelled).</summary>
		static void Popup<T>(string name, bool closable) where T : Window
		{
			Engine.Prefab("Prefabs/" + name, go => PopupBody<T>(go, closable));
		}

		static T PopupBody<T>(GameObject go, bool closable) where T : Window
		{
			T w = go.AddComponent<T>();
			// text and decitionButton are set by name; the close button, when there is one, calls
			// IsFinished with a null argument through a by-name binding.
			GameStart.SetField(w, "text", Txt("Text", go.transform));
			GameStart.SetField(w, "decitionButton", Btn("DecitionButton", go.transform));
			if (closable) PersistentCall.Bind(Btn("CloseButton", go.transform), w, "IsFinished", null);
			return w;
		}

		/// <summary>A shop window: the Window with its close animation, and a PurchaseManager with its item buttons under PurchasePanel.</summary>
		static void ShopWindow<T>(string name, int items, int goods) where T : Window
		{
			Engine.Prefab("Prefabs/" + name, go =>
			{
				T w = go.AddComponent<T>();
				Animator anim = go.AddComponent<Animator>();
				// Open and Close both last 0.2 s, Close's event at 0.2 s calls OnCloseAnimationEnd
				// as it ends, and Window.CLOSE_WINDOW is the trigger that starts Close.
				anim.AddState("Open", 0.2f, false);
				anim.AddState("Close", 0.2f, false, new AnimationEventData(0.2f, "OnCloseAnimationEnd"));
				anim.AddTransition(Window.CLOSE_WINDOW, "Close");
				GameStart.SetField(w, "text", Txt("Text", go.transform));
				Button close = Btn("ShopCloseButton", go.transform);
				PersistentCall.Bind(close, w, "IsFinished", null);
				GameStart.SetField(w, "decitionButton", close);	// init が拾う最初のボタン (空きのままだと最後の子に白紙が付く)
				// 開くアニメーション: 最後の子 (PurchasePanel) の商品ごとに、最初の子の枠を順に出す
				go.AddComponent<openShopAnim_Script>();
				PurchaseManager manager = go.AddComponent<PurchaseManager>();
				// The panel has to be the last child of the window, so nothing may be added to go
				// after it.
				Transform panel = Obj("PurchasePanel", go.transform).transform;
				manager.item = new PurchaseItem[items];
				for (int i = 0; i < items; i++)
				{
					// With items 2 the buttons are PurchaseButton(0) and PurchaseButton(1).
					GameObject b = Obj("PurchaseButton(" + i + ")", panel);
					Img("Frame", b.transform);
					b.AddComponent<Button>();
					b.AddComponent<EventTrigger>();
					PurchaseItem item = b.AddComponent<PurchaseItem>();
					// Each button carries the window's goods value, its price and count texts and
					// an inactive sale frame.
					item.Goods = goods;
					item.priceRender = Txt("price", b.transform);
					item.countRender = Txt("count", b.transform);
					Obj("saleFrame", b.transform, false);
					manager.item[i] = item;
				}
			});
		}
	}
}
