/*
 * Drives the Home scene end to end against the in-process test server. Each test seeds the server
 * record of player uid0001, writes the PlayerPrefs read at startup, restarts, loads Home and waits
 * until the crystal count has arrived. Interaction goes through Engine.Tap, Type, Drag and Touch
 * on named objects. Results are checked in PlayerData on SceneDataManager, in visible UI texts,
 * and in the server state or PlayerPrefs. Fixed waits cover window animations; per the tests' own
 * comments, taps are not delivered while those animations play.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using UnityEngine.Purchasing;
using multi;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Home scene's jobs (load and popups, tutorial, navigation, banners, notices, presents, options, shop, heart timer).</summary>
	public class HomeTests : GameTest
	{
		/// <summary>
		/// The record is read again on each access, so after an action the tests see what the game
		/// sent to the server.
		/// </summary>
		JObject Me { get { return Server.State.Player("uid0001"); } }

		/// <summary>The seed's player opens Home (first visit of the day unless lastLogin says otherwise).</summary>
		void OpenHome(int isTutorial = 5, Action<JObject> seed = null)
		{
			// The server is started before the seed runs, so the seed edits the state this run
			// uses.
			StartServer();
			if (seed != null) seed(Me);
			PlayerPrefs.SetString("uid", "uid0001");
			PlayerPrefs.SetInt("istutorial", isTutorial);
			// The prefs are saved before Restart so the restarted game reads them; PlayerPrefs
			// written inside a seed are saved here too.
			PlayerPrefs.Save();
			Restart();
			Engine.LoadScene("Home");
			// Loading counts as done once CurCrystal is above 0, so a seed that sets crystals to 0
			// would time out here.
			Assert.True(Engine.RunUntil(() => SceneDataManager.Instance.PlayerData.CurCrystal > 0, 10f));
			Engine.Wait(1f);
		}

		/// <summary>Home with the day's popups already seen (no daily bonus: no popup).</summary>
		void OpenHomeSeen(int isTutorial = 5)
		{
			// With lastLogin set to today, no daily bonus is granted: crystals stay at 100 instead
			// of 105.
			OpenHome(isTutorial, p => p["lastLogin"] = DateTime.Now.ToString("yyyy-MM-dd"));
		}

		/// <summary>
		/// On failure, the message names the object that had no active instance to tap.
		/// </summary>
		void Tap(string name) { Assert.True(Engine.Tap(name), "no active " + name); }

		/// <summary>
		/// Taps the field first so the typed text goes into it.
		/// </summary>
		void Type(string field, string text) { Tap(field); Assert.True(Engine.Type(text)); }

		string TextOf(string name) { return Find<Text>(name).text; }

		// 1. ホームの読み込みと起動時のポップアップ
		[Fact]
		public void HomeLoadGrantsTheDailyBonusAndShowsTheStartupPopupsInOrder()
		{
			OpenHome(5, p =>
			{
				p["lastLogin"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
				// With the last login yesterday and a two-day chain, this visit is the third day
				// in a row.
				p["chainDays"] = 2;
			});
			Assert.Equal(105, SceneDataManager.Instance.PlayerData.CurCrystal);
			Assert.Equal(6000, SceneDataManager.Instance.PlayerData.CurEvi);
			Assert.Equal("デイリーボーナス", TextOf("DailyLoginWindow/win/bonusName"));
			Assert.False(Active("ChainLoginWindow/win"));
			Tap("DailyCloseButton");
			// The popups come one after another: daily bonus, then chain bonus, then the notice
			// list.
			Engine.Wait(3f);
			Assert.Equal("3日連続ログインボーナス", TextOf("ChainLoginWindow/win/bonusName"));
			Tap("ChainCloseButton");
			Engine.Wait(3f);
			Assert.Equal("メンテナンスのお知らせ", TextOf("InfoWindow/win/Content/Element(Clone)/Title"));
			Assert.False(Active("BirthWindow"));
			Tap("InfoCloseButton");
			Engine.Wait(1f);
			Assert.False(Active("InfoWindow/win"));
		}

		[Fact]
		public void TheBirthdayPopupComesOnTheHomeCharactersBirthdayOnceAYear()
		{
			// This seed writes to the shared data, not the player, setting character 1's birthday
			// to today.
			OpenHome(5, p => Server.State.Data["characterBirthdays"]["1"] = DateTime.Now.ToString("MM-dd"));
			Tap("DailyCloseButton");
			Engine.Wait(3f);
			Tap("InfoCloseButton");
			Engine.Wait(3f);
			Assert.True(Active("BirthWindow/win"));
			Tap("BirthCloseButton");
			Engine.Wait(1f);
			Assert.False(Active("BirthWindow"));
			// The bonus year is stored on the player, so the popup does not come again that year.
			Assert.Equal(DateTime.Now.Year, (int)Me["birthBonusYear"]);
		}

		[Fact]
		public void ASecondVisitTheSameDayGivesNoBonusAndNoPopup()
		{
			OpenHomeSeen();
			Assert.Equal(100, SceneDataManager.Instance.PlayerData.CurCrystal);
			Assert.False(Active("DailyLoginWindow"));
			Assert.False(Active("InfoWindow/win"));
		}

		// 2. ホームのチュートリアル
		[Fact]
		public void TheLastTutorialStepEndsWithTutorialFinish()
		{
			// Tutorial step 4 opens the review scroll.
			OpenHomeSeen(4);
			Assert.True(Active("OsaraiScroll"));
			ScrollRect pages = Find<ScrollRect>("OsaraiScrollView");
			Engine.Wait(1f);
			Engine.Touch(10, 10);
			// Each swipe advances one page, a quarter of the normalized position: page 1 is 0.25
			// and page 4 is 1.0, checked to three decimals.
			for (int page = 1; page <= 4; page++)
			{
				// 一枚ぶん左へスワイプして離すと次のページに吸い付く
				Engine.Drag(900, 960, 200, 960);
				Engine.Wait(1f);
				Assert.Equal(page * 0.25f, pages.horizontalNormalizedPosition, 3);
			}
			Assert.True(Active("TapToNext"));
			Engine.Touch(10, 10);
			Engine.Wait(0.5f);
			Assert.False(Active("OsaraiScroll"));
			// Up to three more touches are given for the remaining lines before the finish screen
			// must show.
			for (int i = 0; i < 3 && !Active("FinishTutorial"); i++) { Engine.Touch(10, 10); Engine.Wait(0.5f); }
			Assert.True(Active("FinishTutorial"));
			Engine.Touch(10, 10);
			Engine.Wait(0.5f);
			// Finishing writes 5 both to the prefs and to PlayerData, the value the other tests
			// start with.
			Assert.Equal(5, PlayerPrefs.GetInt("istutorial"));
			Assert.Equal(5, SceneDataManager.Instance.PlayerData.isTutorial);
		}

		[Fact]
		public void TheFirstTutorialStepPointsAtTheMapButtonAfterTheChibisLines()
		{
			OpenHomeSeen(0);
			Engine.Touch(10, 10);
			Engine.Wait(0.5f);
			Assert.True(Active("Aoyama/Fukidashi"));
			// Up to five touches, 1.5 seconds apart, step through the lines until the arrow
			// appears.
			for (int i = 0; i < 5 && !Active("Yajirushi0"); i++) { Engine.Touch(10, 10); Engine.Wait(1.5f); }
			Assert.True(Active("Yajirushi0"));
			// The map button has been moved under TutorialParent.
			Assert.Equal("TutorialParent", GameObject.Find("MapButton").transform.parent.name);
		}

		// 3. 画面遷移
		[Fact]
		public void TheHomeButtonsGoToTheirScenes()
		{
			OpenHomeSeen();
			Tap("MapButton");
			Engine.Wait(1f);
			Assert.Equal(SceneState.Map, SceneLoadManager.Instance.CurScene);
		}

		[Fact]
		public void TheStoryButtonAsksForTheDownloadFirstThenGoesToTheScenarioSelect()
		{
			OpenHomeSeen();
			Tap("StoryButton");
			Engine.Wait(0.5f);
			// Without the isutageloadend pref, the story button first asks for the download.
			Assert.True(Active("StoryDownloadWin/win"));
			Tap("DownloadOKButton");
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.UtageDialogue, 2f));

			// Home is reopened with isutageloadend set, which OpenHome saves before the restart.
			OpenHome(5, p =>
			{
				p["lastLogin"] = DateTime.Now.ToString("yyyy-MM-dd");
				PlayerPrefs.SetInt("isutageloadend", 1);
			});
			Tap("StoryButton");
			Engine.Wait(1f);
			Assert.Equal(SceneState.ScenarioSelect, SceneLoadManager.Instance.CurScene);
		}

		// 4. イベントバナー
		[Fact]
		public void TheBannerTurnsByItselfAndATapGoesWhereItsEventSays()
		{
			OpenHomeSeen();
			Transform pochi = GameObject.Find("Pochi").transform;
			Assert.Equal("pochi_on", pochi.GetChild(0).GetComponent<Image>().sprite.name);
			// After 32 seconds the banner has turned, and the second indicator shows the lit
			// sprite.
			Engine.Wait(32f);
			Assert.Equal("pochi_on", pochi.GetChild(1).GetComponent<Image>().sprite.name);
			Tap("EventBanner");
			Engine.Wait(1f);
			Assert.True(Active("GachaSelectWindow"));
		}

		[Fact]
		public void AMapBannerSetsTheEventMapAndGoesToTheMap()
		{
			OpenHomeSeen();
			// The seeded event map is 2; tapping the banner copies it into MapId before loading
			// the map.
			Assert.Equal(2, SceneDataManager.Instance.StageData.EventMapID);
			Tap("EventBanner");
			Engine.Wait(1f);
			Assert.Equal(2, SceneDataManager.Instance.StageData.MapId);
			Assert.Equal(SceneState.Map, SceneLoadManager.Instance.CurScene);
		}

		// 5. お知らせ
		[Fact]
		public void TheNoticeListOpensOneNoticesDetail()
		{
			OpenHome();
			Tap("DailyCloseButton");
			Engine.Wait(3f);
			Assert.False(Active("Detail"));
			Tap("InfoWindow/win/Content/Element(Clone)");
			Engine.Wait(0.5f);
			// Tapping a list entry fills Detail with that notice's body.
			Assert.Equal("メンテナンスを行います。", TextOf("Detail"));
		}

		// 6. プレゼント
		[Fact]
		public void PresentsAreReceivedOneOrAllIntoThePlayer()
		{
			OpenHomeSeen();
			// The seed holds three presents.
			Assert.Equal("3", TextOf("PresentNum"));
			Tap("PresentButton");
			Engine.Wait(2f);
			Tap("PresentWindow/win/PresentWin/Content/Element(Clone)/Button");
			Assert.Equal("運営からのメッセージ", TextOf("DetailTitle"));
			Tap("DetailReceiveButton");
			Engine.Wait(1f);
			// The first present adds 5 crystals to the starting 100.
			Assert.Equal(105, SceneDataManager.Instance.PlayerData.CurCrystal);
			Assert.Equal("2", TextOf("PresentNum"));
			Tap("ReceiveAllButton");
			Engine.Wait(3f);
			// The other two together add 10 crystals, and evi ends at 5500.
			Assert.Equal(115, SceneDataManager.Instance.PlayerData.CurCrystal);
			Assert.Equal(5500, SceneDataManager.Instance.PlayerData.CurEvi);
			Assert.False(Active("PresentBadge"));
			Assert.Empty((JArray)Server.State.Data["presents"]["uid0001"]);
			// 全部受け取ったあとのメッセージも開けるが、もう受け取れない (何も送らない)
			System.IO.StringWriter posts = new System.IO.StringWriter();
			Server.Log = posts;
			Tap("PresentWindow/win/PresentWin/Content/Element(Clone)/Button");
			Tap("DetailReceiveButton");
			Engine.Wait(1f);
			Assert.DoesNotContain(Log, l => l.Contains("ArgumentOutOfRange"));
			Assert.DoesNotContain("manageGetAPI", posts.ToString());
		}

		// 7. オプション
		void OpenOption(string button)
		{
			Tap("OptionButton");
			Engine.Wait(1f);
			Tap(button);
			Engine.Wait(1f);
		}

		[Fact]
		public void ANewNameIsSentAndSavedAndAnEmptyOneIsRefused()
		{
			OpenHomeSeen();
			OpenOption("OptName");
			Type("NickName", "");
			Tap("NameOK");
			Assert.True(Active("NameWarning"));
			Assert.False(Active("PopName"));
			Type("NickName", "じろう");
			Tap("NameOK");
			Engine.Wait(1f);
			Assert.True(Active("PopName"));
			Tap("NameConfirmYes");
			Engine.Wait(1f);
			Assert.Equal("じろう", (string)Me["name"]);
			Assert.Equal("じろう", PlayerPrefs.GetString("nick"));
		}

		[Fact]
		public void TheTransferIdIsSetOnceLongEnough()
		{
			OpenHomeSeen();
			OpenOption("OptBackUp");
			Type("IDinput", "abc");
			Type("Pswdinput", "secret1");
			Tap("BackUpOK");
			Assert.True(Active("BackUpWarning"));
			Assert.Null(Me["transferId"]);
			Type("IDinput", "abcdef");
			Tap("BackUpOK");
			Engine.Wait(1f);
			Assert.True(Active("BackUpSuccess"));
			Assert.Equal("abcdef", (string)Me["transferId"]);
			Assert.Equal("secret1", (string)Me["transferPassword"]);
			Assert.False(Active("OptBackUp"));
		}

		/// <summary>
		/// Converts a slider value to the decibels checked on the mixer: 0.5 gives 0 dB, 0.9 gives
		/// about 5.11, and 0.1 gives about -13.98.
		/// </summary>
		static float Db(float v) { return 20 * Mathf.Log10(2 * v); }

		static float MixerBGM()
		{
			float v;
			// Reads the exposed BGM parameter; the bool returned by GetFloat is not checked.
			SceneDataManager.Instance.AudioMaster.GetFloat("BGM", out v);
			return v;
		}

		[Fact]
		public void AVolumeIsKeptOnOkAndRestoredOnCancel()
		{
			OpenHomeSeen();
			OpenOption("OptVolume");
			Engine.Drag(540, 1260, 780, 1260);	// 音量バー (画面の x 240〜840) を 0.9 の所まで
			Tap("VolumeOK");
			Engine.Wait(1f);
			Assert.Equal(0.9f, PlayerPrefs.GetFloat("bgm"), 3);
			Tap("OptVolume");	// OK のあとはオプション一覧に戻っている
			Engine.Wait(1f);
			// Dragging to x 300 sets BGM to (300 - 240) / 600 = 0.1.
			Engine.Drag(540, 1260, 300, 1260);
			// x 200 lies left of the bar's start, which moves SE as far down as it goes.
			Engine.Drag(540, 1160, 200, 1160);	// SE を 0 に
			// The mixer follows the slider live, before OK or Cancel.
			Assert.Equal(Db(0.1f), MixerBGM(), 2);
			Tap("VolumeCancel");
			Assert.Equal(0.9f, SceneDataManager.Instance.PlayerData.BGMVolume, 3);
			Assert.Equal(Db(0.9f), MixerBGM(), 2);
			Engine.Wait(1f);
			Tap("OptVolume");	// 開き直して OK: キャンセル前の値のまま
			Engine.Wait(1f);
			Tap("VolumeOK");
			Assert.Equal(0.9f, PlayerPrefs.GetFloat("bgm"), 3);
			// Cancel also put SE back to 0.4.
			Assert.Equal(0.4f, PlayerPrefs.GetFloat("se"), 3);
		}

		[Fact]
		public void PuzzleReplaySwitchesAndIsKept()
		{
			OpenHomeSeen();
			OpenOption("OptReplay");
			// Replay starts switched off.
			Assert.True(Active("ReplayOff"));
			Tap("ReplaySwitch");
			Tap("ReplayOK");
			Assert.True(Active("ReplayOn") || SceneDataManager.Instance.PlayerData.isPuzzleReplay == 1);
			Assert.Equal(1, PlayerPrefs.GetInt("ispuzzlereplay"));
			Assert.Equal(1, SceneDataManager.Instance.PlayerData.isPuzzleReplay);
		}

		[Fact]
		public void TheHelpViewerShowsTheChosenPage()
		{
			OpenHomeSeen();
			OpenOption("OptHelp");
			Tap("HelpPage3");
			Engine.Wait(1f);
			Assert.True(Active("HelpText3"));
			Assert.False(Active("HelpText1"));
			// The title text must not be empty for the chosen page.
			Assert.NotEqual("", TextOf("Text_Title"));
			Tap("CloseButton");
			Engine.Wait(1f);
			Assert.False(Active("PopHelp"));
		}

		// 8. ショップ (クリスタルとの交換)
		[Fact]
		public void HeartsAreExchangedForCrystals()
		{
			OpenHomeSeen();
			Tap("heartShopButton");
			Engine.Wait(1f);
			// Heart item 1 costs 45 crystals.
			Assert.Equal("45", TextOf("HeartShopWindow(Clone)/PurchasePanel/PurchaseButton(1)/price"));
			Tap("PurchaseButton(1)");
			Tap("PurchaseCheckWindow(Clone)/DecitionButton");
			Engine.Wait(1f);
			// 100 - 45 leaves 55 crystals.
			Assert.Equal(55, SceneDataManager.Instance.PlayerData.CurCrystal);
			Assert.Equal(20, SceneDataManager.Instance.PlayerData.CurHeart);
			Assert.Contains("ハートを", TextOf("PurchaseCompleteWindow(Clone)/Text"));
		}

		[Fact]
		public void TheHeaderCountsAreCappedAndFollowAnExchange()
		{
			OpenHome(5, p => { p["lastLogin"] = DateTime.Now.ToString("yyyy-MM-dd"); p["heart"] = 95; p["evi"] = 123456; p["crystal"] = 321; });
			Assert.Equal("95", TextOf("heartNumbers/heart_num_text"));
			// Evi of 123456 is shown capped at 99999.
			Assert.Equal("99999", TextOf("ebiNumbers/evi_num_text"));
			Assert.Equal("321", TextOf("cristalNumbers/crystal_num_text"));
			Tap("heartShopButton");
			Engine.Wait(1f);
			Tap("PurchaseButton(1)");
			Tap("PurchaseCheckWindow(Clone)/DecitionButton");
			Engine.Wait(1f);
			// Hearts at 95 plus the exchange are shown as 99, with the plus mark enabled.
			Assert.Equal("99", TextOf("heartNumbers/heart_num_text"));
			Assert.True(Find<Image>("heartNumbers/heart_plus").enabled);
			// 321 - 45 = 276 crystals.
			Assert.Equal("276", TextOf("cristalNumbers/crystal_num_text"));
		}

		[Fact]
		public void ShopWindowsCloseByTheirButtonsAndTheCrystalShopReopenedShowsItsOwnItems()
		{
			OpenHomeSeen();
			Tap("cristalShopButton");
			Engine.Wait(2f);
			// The crystal shop opens behind the age check, which has to be accepted first.
			Tap("AgeVerificationWindow(Clone)/DecitionButton");
			Tap("CristalShopWindow(Clone)/ShopCloseButton");
			Assert.False(Active("CristalShopWindow(Clone)"));
			Tap("heartShopButton");
			Engine.Wait(2f);
			Tap("PurchaseButton(1)");
			Tap("PurchaseCheckWindow(Clone)/CloseButton");
			Assert.False(Active("PurchaseCheckWindow(Clone)"));
			Tap("HeartShopWindow(Clone)/ShopCloseButton");
			Engine.Wait(1f);
			Assert.False(Active("HeartShopWindow(Clone)"));
			// 使い回したクリスタルショップ: 15歳未満の上限 (5000) はクリスタルの値段で見る
			Tap("cristalShopButton");
			Engine.Wait(2f);
			Tap("Under15Button");
			Assert.True(Active("PurchaseButton(2)"));
			Assert.False(Active("PurchaseButton(3)"));
		}

		[Fact]
		public void TooFewCrystalsOpenTheShortageWindowWhichLeadsToTheCrystalShop()
		{
			OpenHome(5, p => { p["lastLogin"] = DateTime.Now.ToString("yyyy-MM-dd"); p["crystal"] = 10; });
			Tap("ebiShopButton");
			Engine.Wait(2f);	// 開くアニメーションのあいだはタップを受けない
			Tap("PurchaseButton(1)");
			Tap("PurchaseCheckWindow(Clone)/DecitionButton");
			Engine.Wait(1f);
			// With only 10 crystals, the evi exchange is refused and evi stays at 5000.
			Assert.Equal(5000, SceneDataManager.Instance.PlayerData.CurEvi);
			Assert.Contains("クリスタルが足りません", TextOf("ShortageWindow(Clone)/Text"));
			Tap("ShortageWindow(Clone)/DecitionButton");
			Engine.Wait(1f);
			Assert.True(Active("AgeVerificationWindow(Clone)"));
		}

		[Fact]
		public void AShopApiErrorLeavesTheShopButtonsUsable()
		{
			OpenHomeSeen();
			// Maintenance makes the server's replies fail, so the shop call returns an error.
			Server.State.Maintenance = true;
			Tap("heartShopButton");
			Engine.Wait(1f);
			Assert.True(Find<Button>("heartShopButton").interactable);
			Assert.False(Active("ShopCurtain"));
		}

		// 9. クリスタルの購入 (年齢確認、paymentBeforeAPI、ストア)
		[Fact]
		public void AnUnpaidStorePurchaseGrantsNothing()
		{
			OpenHomeSeen();
			Tap("cristalShopButton");
			Engine.Wait(2f);	// the shop's open animation keeps the EventSystem off until then
			Tap("AgeVerificationWindow(Clone)/DecitionButton");
			Engine.Wait(0.5f);
			Tap("CristalShopWindow(Clone)/PurchasePanel/PurchaseButton(0)");
			Engine.Wait(2f);
			// paymentBeforeAPI records the transaction before the store is asked, but the store
			// purchase is not paid, so neither the client nor the server gains crystals.
			Assert.Equal("txuid0001-1", ((JObject)Server.State.Data["transactions"]).Properties().First().Name);
			Assert.Equal(100, SceneDataManager.Instance.PlayerData.CurCrystal);
			Assert.Equal(100, (int)Me["crystal"]);
		}

		[Fact]
		public void AMinorSeesOnlyTheItemsUnderTheMonthlyLimit()
		{
			// 4000 already paid this month leaves only the items under the remaining monthly limit
			// visible.
			OpenHome(5, p => { p["lastLogin"] = DateTime.Now.ToString("yyyy-MM-dd"); p["monthPayment"] = new JObject { { DateTime.Now.ToString("yyyy-MM"), 4000 } }; });
			Tap("cristalShopButton");
			Engine.Wait(2f);
			Tap("Under15Button");
			Engine.Wait(0.5f);
			Assert.True(Active("PurchaseButton(0)"));
			Assert.True(Active("PurchaseButton(1)"));
			Assert.False(Active("PurchaseButton(2)"));
			Assert.True(Active("CheckPermissionWindow(Clone)"));
		}

		// 10. ハートの回復タイマー
		[Fact]
		public void TheHeartTimerCountsDownAndAsksAgainWhenItEnds()
		{
			OpenHome(5, p =>
			{
				p["lastLogin"] = DateTime.Now.ToString("yyyy-MM-dd");
				p["heart"] = 3;
				// The cure time is 585 seconds in the past, which leaves 15 seconds on the timer.
				p["heartCureTime"] = DateTime.Now.AddSeconds(-585).ToString("yyyy-MM-dd HH:mm:ss");
			});
			Assert.Equal(3, SceneDataManager.Instance.PlayerData.CurHeart);
			// 残り15秒 (実時間): 過ぎるとサーバーに聞き直して1つ回復する
			for (int i = 0; i < 250 && SceneDataManager.Instance.PlayerData.CurHeart == 3; i++)
			{
				Engine.Wait(0.1f);
				System.Threading.Thread.Sleep(100);
			}
			Assert.Equal(4, SceneDataManager.Instance.PlayerData.CurHeart);
		}

		// 11. ショップの開くアニメーション、おさらい、ランキング報酬、小物
		[Fact]
		public void TheEventMapsRankingRewardWindowListsTheBonusRows()
		{
			OpenHomeSeen();
			Tap("EventBanner");
			// Tapping the banner opens the event map, which has three stage buttons.
			Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectsOfType<StageButton>().Length == 3, 15f));
			Tap("RankingButton");
			Tap("BonusButton");
			Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "BonusBox(Clone)"));
			Image[] icons = UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.name == "Icon(Clone)").ToArray();
			// The reward icons, in order: crystal, character, evi, crystal.
			Assert.Equal(new[] { "crystalIcon", "2", "eviIcon", "crystalIcon" }, icons.Select(i => i.sprite.name));
			Assert.Equal(new[] { "クリスタル", "青山", "エビ", "クリスタル" }, icons.Select(i => i.transform.Find("Text").GetComponent<Text>().text));
		}

		[Fact]
		public void TheBannerCurtainStaysClear()
		{
			OpenHomeSeen();
			Image curtain = Find<Image>("EventBanner/BannerCurtain");
			// Whatever colour is set, the curtain goes back to clear within one frame.
			curtain.color = Color.white;
			Engine.Frame();
			Assert.Equal(Color.clear, curtain.color);
		}

		[Fact]
		public void ATapOnAFullScreenStillBringsItsMenuUpAndAnotherTakesItDown()
		{
			OpenHome(5, p =>
			{
				p["lastLogin"] = DateTime.Now.ToString("yyyy-MM-dd");
				PlayerPrefs.SetInt("isutageloadend", 1);
			});
			Tap("StoryButton");
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.ScenarioSelect, 5f));
			Engine.Wait(1f);
			Animator menu = Find<Animator>("FrontImageWindow/Menu");
			Tap("FrontImage");
			// The first tap starts the menu's up state, and the second starts its down state.
			Assert.True(menu.GetCurrentAnimatorStateInfo(0).IsName("Base.G_Menu_Up"));
			Tap("FrontImage");
			Assert.True(menu.GetCurrentAnimatorStateInfo(0).IsName("Base.G_Menu_Down"));
		}

		[Fact]
		public void TheShopOpenAnimationEndsWithTheEventSystemBack()
		{
			OpenHomeSeen();
			Tap("heartShopButton");
			Assert.True(Engine.RunUntil(() => Active("HeartShopWindow(Clone)"), 5f));
			Engine.Frame();
			// One frame after the window appears, the EventSystem is off, so Engine.Tap returns
			// false.
			Assert.False(Active("EventSystem"));
			Assert.False(Engine.Tap("PurchaseButton(1)"));	// Unity delivers nothing while the EventSystem is off
			Assert.True(Engine.RunUntil(() => Active("EventSystem"), 5f));
			// The animation component is gone from the window once it finishes.
			Assert.True(Find<openShopAnim_Script>("HeartShopWindow(Clone)") == null);
			// The button frame ends at a scale of 0.3.
			Assert.Equal(0.3f, Find<Transform>("PurchaseButton(1)/Frame").localScale.x, 3);
			Tap("PurchaseButton(1)");
			Assert.True(Active("PurchaseCheckWindow(Clone)"));
		}
	}
}
