/*
 * Drives the gacha flow through the UI, from the select window through confirm, draw, reveal and
 * result, plus the tutorial. OpenGachaOnHome first does a download launch. It then sets the server
 * player's lastLogin to today, saves the uid and tutorial step, restarts and opens Home.
 * DrawFromHome and Launch issue taps and a drag, and the tests poll Current and
 * Gacha2Manager.gachaState to know when each stage is reached. Pool narrows a gacha to one card so
 * a draw's outcome is fixed. ServerPlayer is the server's live stored player, so writes to it
 * change what the server answers.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using multi;
using Gacha;
using Xunit;

namespace Game.Tests
{
	/// <summary>The gacha jobs: list and select window, confirm, the draw, the reveal and skip, the result, the tutorial.</summary>
	public class GachaTests : GameTest
	{
		static SceneState Current { get { return SceneLoadManager.Instance.CurScene; } }

		JObject ServerPlayer { get { return Server.State.Player("uid0001"); } }

		/// <summary>The seed's player on Home, its bundles downloaded, and the select window open.</summary>
		void OpenGachaOnHome(int isTutorial = 5)
		{
			FirstLaunch();
			// The date is written as yyyy-MM-dd.
			ServerPlayer["lastLogin"] = System.DateTime.Now.ToString("yyyy-MM-dd");
			PlayerPrefs.SetString("uid", "uid0001");
			PlayerPrefs.SetInt("istutorial", isTutorial);
			// Saved before Restart, because the engine reset drops unsaved PlayerPrefs.
			PlayerPrefs.Save();
			Restart();
			Engine.LoadScene("Home");
			Engine.Wait(1f);
			// Tap returns false when there is nothing active to tap, which fails the test here.
			Assert.True(Engine.Tap("GachaButton"));
			Engine.Wait(1f);
		}

		/// <summary>The carousel panel in the middle of the window (the selected gacha).</summary>
		static string Centre()
		{
			// The three carousel panels are Panel0 to Panel2, and the selected one sits at
			// anchored x 0.
			for (int i = 0; i < 3; i++)
				if (Engine.FindActive("Panel" + i).GetComponent<RectTransform>().anchoredPosition.x == 0f) return "Panel" + i;
			return null;
		}

		/// <summary>Picks a draw on the centre panel, confirms it and waits for the draw scene.</summary>
		void DrawFromHome(string button)
		{
			Assert.True(Engine.Tap(Centre() + "/" + button));
			Engine.Wait(0.5f);
			Assert.True(Engine.Tap("GachaConfirm/OK"));
			Assert.True(Engine.RunUntil(() => Current == SceneState.Gacha, 10f));
		}

		/// <summary>Waits for the capsule and drags it to the left past the judge distance.</summary>
		void Launch()
		{
			Assert.True(Engine.RunUntil(() => Gacha2Manager.gachaState == Gacha2Manager.GachaState.BeforeDragging, 10f));
			// The capsule's world position is converted to screen space, then dragged to x 0 at
			// the same height, a leftward drag of its full screen x.
			Vector3 p = Camera.main.WorldToScreenPoint(Engine.FindActive("Capsule").transform.position);
			Engine.Drag(p.x, p.y, 0f, p.y);
		}

		void Pool(int gachaId, int cardId)
		{
			// Every gacha with a matching id gets a pool of one card at weight 1, so each draw
			// from it yields that card. An unmatched id changes nothing.
			foreach (JObject g in Server.State.Data["gacha"])
				if ((int)g["id"] == gachaId) g["pool"] = new JArray(new JObject { { "cardId", cardId }, { "weight", 1 } });
		}

		[Fact]
		public void TheSelectWindowShowsTheListWithPricesAndTheDetailPopup()
		{
			OpenGachaOnHome();
			Assert.Equal("gacha_banner_crystal", Find<Image>("Panel0/Banner").sprite.name);
			Assert.Equal("50", Find<Text>("Panel0/10Ren/num").text);
			Assert.Equal("300", Find<Text>("Panel1/SingleButton/num").text);
			Assert.True(Engine.Tap("Panel0/Banner"));
			Engine.Wait(0.5f);
			Assert.Equal("gacha_detail_crystal", Find<Image>("GachaDetailImg").sprite.name);
			Assert.True(Engine.Tap("DetailCloseButton"));
			Engine.Wait(0.5f);
			Assert.False(Active("GachaDetailWin"));
			Assert.True(Engine.Tap("Tab1"));
			Engine.Wait(1f);
			Assert.Equal("window_tab_1", Find<Image>("GachaWindow").sprite.name);
		}

		[Fact]
		public void TheConfirmShowsTheGachasCurrencyAndWhatThePlayerHasAndAShortageOpensTheErrorWindow()
		{
			OpenGachaOnHome();
			// Only the client-side value changes; the confirm window shows it as numHave.
			SceneDataManager.Instance.PlayerData.CurEvi = 123;
			Assert.True(Engine.Tap("Tab1"));
			Engine.Wait(1f);
			Assert.True(Engine.Tap(Centre() + "/SingleButton"));
			Engine.Wait(0.5f);
			Assert.Equal("confirm_evi_1", Find<Image>("GachaConfirm/Back").sprite.name);
			Assert.Equal("123", Find<Text>("numHave").text);
			Assert.Equal(300, Gacha2DataManager.price_1);
			// The ten-draw price is ten times the single price: 300 and 3000.
			Assert.Equal(3000, Gacha2DataManager.price_10);

			// This is one below the single price of 300, so the server refuses. The balance stays
			// 299 and the scene stays Home.
			ServerPlayer["evi"] = 299;
			Assert.True(Engine.Tap("GachaConfirm/OK"));
			Assert.True(Engine.RunUntil(() => Active("ShortageWindow(Clone)"), 10f));
			Assert.Contains("エビが足りません", Find<Text>("ShortageWindow(Clone)/Text").text);
			Assert.Equal(299, (int)ServerPlayer["evi"]);
			Assert.Equal(SceneState.Home, Current);
		}

		[Fact]
		public void ADrawFromHomeSpendsCrystalsAndTheCapsuleLaunchesTowardsTheHighestRarity()
		{
			OpenGachaOnHome();
			DrawFromHome("10Ren");
			// The asserted balances fit a start of 100 crystals: 100 − 50 = 50 here, 50 − 5 = 45
			// after the later repeat single draw, and 100 − 5 = 95 for the tutorial draw.
			Assert.Equal(50, (int)ServerPlayer["crystal"]);
			Assert.Equal(50, SceneDataManager.Instance.PlayerData.CurCrystal);
			Assert.True(Engine.RunUntil(() => Gacha2Manager.gachaState == Gacha2Manager.GachaState.BeforeDragging, 10f));
			Assert.Equal(10, Gacha2Manager.resultNum);
			int highest = 0;
			// The highest rarity is taken from the results before the launch, to compare with
			// highestRarelevel once scrolling starts.
			foreach (Result r in Gacha2Manager.result) highest = Mathf.Max(highest, r.Rarity);
			Launch();
			Assert.True(Engine.RunUntil(() => Gacha2Manager.gachaState == Gacha2Manager.GachaState.Scrolling, 5f));
			Assert.Equal(highest, (int)Gacha2Manager.highestRarelevel);
			Assert.True(Engine.RunUntil(() => Gacha2Manager.gachaState == Gacha2Manager.GachaState.LastScene, 20f));
		}

		[Fact]
		public void EachCardIsRevealedInTurnThenTheResultLoads()
		{
			OpenGachaOnHome();
			// Card 104 is forced so the reveal reaches the SSR last scene and its cut-in sprite.
			Pool(2, 104);
			DrawFromHome("SingleButton");
			Launch();
			Assert.True(Engine.RunUntil(() => Active("LastScene_SSR(Clone)/character"), 30f));
			Engine.Wait(3f);
			Assert.Equal("watabe_ssr_cutin", Find<Image>("LastScene_SSR(Clone)/character").sprite.name);
			// A touch in the corner advances past the reveal.
			Engine.Touch(10f, 10f);
			Assert.True(Engine.RunUntil(() => Current == SceneState.GachaResult, 10f));
		}

		[Fact]
		public void SkipJumpsToTheResult()
		{
			OpenGachaOnHome();
			DrawFromHome("SingleButton");
			Engine.Wait(1f);
			Assert.True(Engine.Tap("SkipButton"));
			Assert.True(Engine.RunUntil(() => Current == SceneState.GachaResult, 5f));
			Engine.Wait(1f);
			Assert.True(Active("list/Party0"));
		}

		[Fact]
		public void TheResultListsTheCardsShowsADetailOpensTheBondStoryDrawsAgainAndGoesHome()
		{
			OpenGachaOnHome();
			// All ten draws become card 102. The first slot shows the new mark, and later copies
			// raise the bond level.
			Pool(2, 102);
			DrawFromHome("10Ren");
			Assert.True(Engine.Tap("SkipButton"));
			Assert.True(Engine.RunUntil(() => Current == SceneState.GachaResult, 5f));
			Engine.Wait(1.5f);
			Assert.Equal("imaoji_r_iconl", Find<Image>("list/Party9").sprite.name);
			Assert.True(Active("list/Party0/new"));
			Assert.True(Active("list/Party1/kizuna"));
			// 2枚目で絆レベル1→2: card_scenario_level 2 のストーリーが開く
			Assert.True(Active("KizunaStoryOpenWin"));
			Assert.Equal("今大路の休日", Find<Text>("StoryName").text);
			Assert.True(Engine.Tap("KizunaCloseButton"));
			Engine.Wait(1f);

			Assert.True(Engine.Tap("list/Party0"));
			Engine.Wait(1f);
			Assert.Equal("助手 今大路", Find<Text>("characterName").text);
			// The stock is ten because all ten draws were the same card.
			Assert.Equal("10", Find<Text>("stockNum").text);
			Assert.Equal("リーダースキルなし", Find<Text>("leaderSkill/Name").text);
			Assert.Equal("imaoji_r_card", Find<Image>("characterImage").sprite.name);
			Assert.Equal("skill_icon_2", Find<Image>("subSkill/Image").sprite.name);
			Assert.True(Engine.Tap("BigImageButton"));
			Engine.Wait(1f);
			Assert.Equal("imaoji_r_card", Find<Image>("bigImage").sprite.name);

			Assert.True(Engine.Tap("Gacha2PartyButton/SingleButton"));
			Engine.Wait(0.5f);
			Assert.True(Engine.Tap("GachaConfirm/OK"));
			Assert.True(Engine.RunUntil(() => Current == SceneState.Gacha, 10f));
			Assert.Equal(45, (int)ServerPlayer["crystal"]);
			// A draw started from the result screen sets repeated.
			Assert.True(Gacha2DataManager.repeated);
			Assert.True(Engine.Tap("SkipButton"));
			Assert.True(Engine.RunUntil(() => Current == SceneState.GachaResult, 5f));
			Engine.Wait(1f);
			Assert.True(Engine.Tap("BackButton"));
			Assert.True(Engine.RunUntil(() => Current == SceneState.Home, 5f));
			// Going back Home leaves no gacha BGM manager.
			Assert.True(Gacha2BGMManager.Instance == null);
		}

		[Fact]
		public void TheTutorialDrawUsesGachaTwoAndTheResultTutorialEndsAtHome()
		{
			// At tutorial step 2, the draw advances the saved step to 3 and uses gacha 2.
			OpenGachaOnHome(2);
			Assert.True(Engine.Tap("Tab1"));
			Engine.Wait(1f);
			Assert.True(Engine.Tap(Centre() + "/SingleButton"));
			Engine.Wait(0.5f);
			Assert.True(Engine.Tap("GachaConfirm/OK"));
			Assert.True(Engine.RunUntil(() => Current == SceneState.Gacha, 10f));
			Assert.Equal(3, PlayerPrefs.GetInt("istutorial"));
			Assert.Equal(2, Gacha2DataManager.Id);
			Assert.Equal(95, (int)ServerPlayer["crystal"]);
			Assert.True(Engine.Tap("SkipButton"));
			Assert.True(Engine.RunUntil(() => Active("Balloon(Clone)/Serif"), 15f));
			Assert.Contains("ガチャで新しい仲間が来たよ", Find<Text>("Balloon(Clone)/Serif").text);
			// The lambda touches every frame until the tutorial speech bubble appears, which steps
			// through the dialogue.
			Assert.True(Engine.RunUntil(() => { Engine.Touch(10f, 10f); return Active("Gacha2Tutorial/FukidashiObject"); }, 15f));
			Assert.Equal("seki_fukidashi_tutorial", Find<Image>("FukidashiImage").sprite.name);
			Assert.Equal("tap_to_next_tutorial", Find<Image>("TapToNextImage").sprite.name);
			Engine.Touch(10f, 10f);
			Assert.True(Engine.RunUntil(() => Current == SceneState.Home, 5f));
		}

		[Fact]
		public void ADrawWithNoResultGoesBackHomeInsteadOfCrashing()
		{
			OpenGachaOnHome();
			// An empty result is injected straight into the data manager, skipping the server.
			Gacha2DataManager.gachaType = 2;
			Gacha2DataManager.response = SimpleJSON.JSON.Parse("{\"status\":0,\"player\":{\"crystal\":1,\"evi\":1},\"result\":[],\"cardList\":[],\"levelUp\":[]}");
			SceneLoadManager.Instance.LoadNextScene(SceneState.Gacha);
			Assert.True(Engine.RunUntil(() => Current == SceneState.Gacha, 5f));
			Assert.True(Engine.RunUntil(() => Current == SceneState.Home, 10f));
			// The test fails on any log line that mentions both Exception and Gacha.
			Assert.DoesNotContain(Log, l => l.Contains("Exception") && l.Contains("Gacha"));
		}
	}
}
