using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using SubStorySelectScene;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using multi;
using Xunit;

namespace Game.Tests
{
	/// <summary>Sub stories: carousel, scenario and story lists, purchase, the Utage cover and Novel, the mini dialogue player, cache delete.</summary>
	public class StoryTests : GameTest
	{
		public StoryTests()
		{
			// Static fields outlive a test. Clearing the flag keeps the carousel from opening a
			// character named by an earlier test.
			SubstoryDataSender.characterIsSpecified = false;
			SubstoryDataSender.characterId = 1;
			// a restart of the app clears the scenario button's double-tap guard (a 500 ms timer on real time)
			typeof(ScenarioButton).GetField("mIsRunning", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		}

		/// <summary>The seed's player (tutorial done), after a first launch that downloaded the bundles, enters the sub-story select scene.</summary>
		void Enter(int isTutorial = 5)
		{
			FirstLaunch();
			PlayerPrefs.SetString("uid", "uid0001");
			PlayerPrefs.SetString("first", "太郎");
			// 5 enters with the tutorial done; 4 starts the sub-story tutorial (see the tutorial
			// test).
			PlayerPrefs.SetInt("istutorial", isTutorial);
			PlayerPrefs.Save();
			Restart();
			Engine.LoadScene("ScenarioSelect");
			// Taps only work once the carousel has instantiated every character.
			Assert.True(Engine.RunUntil(() => CharacterScrollCtrl.Instance != null && CharacterScrollCtrl.Instance.IsFinishInstanciate, 10f));
			Engine.Wait(1.5f);
		}

		static Character[] Characters()
		{
			return CharacterObjListManager.Instance.mCharacterList.Select(g => g.GetComponent<Character>()).ToArray();
		}

		/// <summary>Taps the character's button, then the scenario (by id) in its list, and waits for the story list.</summary>
		void OpenScenario(int characterId, int scenarioId, string tab = null)
		{
			Characters().First(c => c.Id == characterId).GetComponent<Button>().onClick.Invoke();
			Assert.True(Engine.RunUntil(() => ScenarioButtons().Length > 0, 10f));
			Engine.Wait(0.5f);
			if (tab != null) Engine.Tap(tab);
			ScenarioButtons().First(b => b.MScenarioInfo.Id == scenarioId).GetComponent<Button>().onClick.Invoke();
			Assert.True(Engine.RunUntil(() => StoryButtons().Length > 0, 10f));
		}

		static ScenarioButton[] ScenarioButtons()
		{
			// Sibling order is the on-screen order, so the ids compared below follow the list as
			// shown.
			return Object.FindObjectsOfType<ScenarioButton>().Where(b => b.gameObject.activeInHierarchy).OrderBy(b => b.transform.GetSiblingIndex()).ToArray();
		}

		static StoryButton[] StoryButtons()
		{
			GameObject panel = Engine.FindActive("StoryWindow/StoryPanel");
			// An inactive panel yields an empty array, so callers can poll with RunUntil until the
			// list appears.
			return panel == null ? new StoryButton[0] : panel.GetComponentsInChildren<StoryButton>().ToArray();
		}

		static string Text(string path) { return Find<Text>(path).text; }

		// The carousel places the characters with a story in sort order and centres the one last chosen.
		[Fact]
		public void TheCarouselPlacesTheCharactersWithStoriesInSortOrder()
		{
			Enter();
			// This is sort order, not id order.
			Assert.Equal(new[] { 1, 7, 3 }, Characters().Select(c => c.Id).ToArray());
			Assert.Equal(new[] { "kirishima", "watabe", "seki" }, Characters().Select(c => c.SystemName).ToArray());
			Assert.True(Characters()[2].isNew);
			// The character at index 0 is centred and drawn larger than its neighbour.
			Assert.True(Characters()[0].transform.localScale.x > Characters()[1].transform.localScale.x);
			Assert.True(Find<AudioSource>("SubStoryAudioManager").isPlaying);
		}

		// A character named on entry (back from a story) is centred and its scenarios opened.
		[Fact]
		public void ACharacterNamedOnEntryIsOpened()
		{
			SubstoryDataSender.characterIsSpecified = true;
			SubstoryDataSender.characterId = 3;
			Enter();
			Assert.True(Engine.RunUntil(() => ScenarioButtons().Length > 0, 10f));
			Assert.Equal(3, SelectedObjectManager.Instance.MCharacter.GetComponent<Character>().Id);
			Assert.Equal(3, PlayerPrefs.GetInt("substoryCharacterID"));
			Assert.Equal(new[] { 201 }, ScenarioButtons().Select(b => b.MScenarioInfo.Id).ToArray());
		}

		// Jobs 1, 5: a drag turns the carousel, a touch opens the character at the centre; back to the carousel, then Home.
		[Fact]
		public void ADragTurnsTheCarouselATouchOpensTheCentreCharacterAndBackGoesHome()
		{
			Enter();
			// A 360 px drag to the right brings character 3 to the centre.
			Engine.Drag(540, 960, 900, 960);
			Engine.Wait(1f);
			Engine.Touch(540, 960);
			Assert.True(Engine.RunUntil(() => ScenarioButtons().Length > 0, 10f));
			Assert.Equal(3, SelectedObjectManager.Instance.MCharacter.GetComponent<Character>().Id);
			Engine.Tap("ScenarioBack");
			Engine.Wait(1f);
			Engine.Tap("CharacterBack");
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Home, 5f));
		}

		// The scenario list, its tabs and its sort orders.
		[Fact]
		public void TheScenarioListSortsByRecommendNewAndOldAndSwitchesTabs()
		{
			Enter();
			Characters()[0].GetComponent<Button>().onClick.Invoke();
			Assert.True(Engine.RunUntil(() => ScenarioButtons().Length > 0, 10f));
			// Recommended order; reverse time flips it, and time restores it.
			Assert.Equal(new[] { 102, 101 }, ScenarioButtons().Select(b => b.MScenarioInfo.Id).ToArray());
			Engine.Tap("SortWindowButton");
			Engine.Tap("mSortByReverseTimeButton");
			Assert.Equal(new[] { 101, 102 }, ScenarioButtons().Select(b => b.MScenarioInfo.Id).ToArray());
			Engine.Tap("mSortByTimeButton");
			Assert.Equal(new[] { 102, 101 }, ScenarioButtons().Select(b => b.MScenarioInfo.Id).ToArray());
			Engine.Tap("EventTab");
			Assert.Equal(new[] { 121 }, ScenarioButtons().Select(b => b.MScenarioInfo.Id).ToArray());
			Assert.Equal((int)SubstoryDataSender.ScenarioType.Event, ScenarioButtons()[0].MScenarioInfo.scenarioType);
			Engine.Tap("BondsTab");
			Assert.False(ScenarioButtons()[0].GetComponent<Button>().interactable);
			Engine.Tap("ScenarioBack");
			Engine.Wait(1f);
			// After going back, every character returns under the same carousel parent.
			Assert.Same(Characters()[0].transform.parent, Characters()[1].transform.parent);
		}

		// A tap on the chosen character shows its profile picture.
		[Fact]
		public void TheChosenCharacterOpensItsProfile()
		{
			Enter();
			Characters()[0].GetComponent<Button>().onClick.Invoke();
			Assert.True(Engine.RunUntil(() => ScenarioButtons().Length > 0, 10f));
			Engine.Wait(0.5f);
			// A second tap on the character already chosen opens its profile instead of
			// reselecting it.
			Characters()[0].GetComponent<Button>().onClick.Invoke();
			Assert.True(Engine.RunUntil(() => Find<Image>("ProfileWindow/profileImage").sprite != null, 5f));
			Assert.Equal("kirishima_profiles", Find<Image>("ProfileWindow/profileImage").sprite.name);
		}

		// The story list fills the missing number with a vacant slot and keeps the happy end locked below its intimacy,
		// also after the summary is closed.
		[Fact]
		public void TheStoryListHasVacantSlotsAndLocksTheHappyEndBelowItsIntimacy()
		{
			Enter();
			OpenScenario(1, 101);
			Engine.Wait(1f);
			StoryButton[] stories = StoryButtons();
			// No. 3 is missing from the scenario, so an inactive slot fills it.
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, stories.Select(s => s.mStoryInfo.No).ToArray());
			Assert.False(stories[2].mStoryInfo.IsActive);
			Assert.Equal("300", stories[1].transform.Find("costText").GetComponent<Text>().text);
			Assert.Equal("霧島の事件簿", Text("StoryWindow/mScenarioTitleText"));
			// No. 5, the happy end, stays locked while intimacy is below its requirement.
			Assert.False(stories[4].GetComponent<Button>().interactable);
			Assert.False(stories[1].GetComponent<Button>().interactable);    // the story before it unread
			Engine.Tap("SummaryButton");
			Engine.Tap("SummaryBack");
			Assert.False(stories[4].GetComponent<Button>().interactable);
			Engine.Tap("StillGalleryButton");
			Engine.Tap("GalleryBack");
			// Both buttons must be usable again after their windows close.
			Assert.True(Find<Button>("SummaryButton").interactable && Find<Button>("StillGalleryButton").interactable);    // they open again
		}

		// A touch opens each story of the list at its place (README): the first, the second once the first is read, then the normal end.
		[Fact]
		public void ATouchOpensEachStoryOfTheList()
		{
			Enter();
			OpenScenario(1, 101);
			for (int row = 0; row < 2; row++)
			{
				Engine.Wait(1f);
				// Rows sit 220 px apart from y 1560 down: row 0 at 1560, row 1 at 1340.
				Engine.Touch(540, 1560 - 220 * row);
				Engine.Tap("button_OK");
				Assert.True(Engine.RunUntil(() => Engine.FindActive("Novel") != null, 15f));
				// Taps keep advancing the Novel until it ends and the select scene shows the
				// scenario list again.
				Assert.True(Engine.RunUntil(() => { Engine.Touch(10, 10); return ScenarioButtons().Length > 0; }, 30f));
				// The guard runs on a 500 ms real-time timer, so the simulated waits do not clear
				// it. Without this reset the second tap on scenario 101 would be ignored.
				typeof(ScenarioButton).GetField("mIsRunning", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
				Engine.Wait(1f);
				ScenarioButtons().First(b => b.MScenarioInfo.Id == 101).GetComponent<Button>().onClick.Invoke();
				Assert.True(Engine.RunUntil(() => StoryButtons().Length > 0, 10f));
			}
			// Only the two stories read in the loop, in the order read.
			Assert.Equal(new[] { 1001, 1002 }, ((JArray)Server.State.Data["storyPlayers"]["uid0001"]["read"]).Select(t => (int)t).ToArray());
			Engine.Wait(1f);
			// 1560 − 3 × 220 = 900 is the fourth row, story no. 4, the normal end. Slot 3 is
			// vacant.
			Engine.Touch(540, 900);
			Assert.Equal("500", Text("MiniStoryWindow/text_costValue"));
		}

		// The summary shows the scenario's text; the gallery shows the read still, which opens full screen and saves.
		[Fact]
		public void TheSummaryAndTheGalleryShowTheScenarioAndSaveAStill()
		{
			Enter();
			((JArray)Server.State.Data["storyPlayers"]["uid0001"]["read"]).Add(1001);
			OpenScenario(1, 101);
			Engine.Wait(1f);
			Engine.Tap("SummaryButton");
			Assert.Equal("霧島と初めての事件に挑む。", Text("SummaryWindow/mText"));
			Engine.Tap("StillGalleryButton");
			Engine.Wait(1f);
			Button[] stills = Engine.FindActive("GalleryWindow/BoxOfPrefab").GetComponentsInChildren<Button>();
			Assert.Equal(new[] { true, false }, stills.Select(b => b.interactable).ToArray());
			Assert.Equal("still_101_1", stills[0].GetComponent<Image>().sprite.name);
			stills[0].onClick.Invoke();
			Assert.Equal("still_101_1", Find<Image>("FrontImageWindow/mFrontImage").sprite.name);
			Engine.Tap("Save");
			Assert.True(Engine.RunUntil(() => File.Exists(Application.persistentDataPath + "/images/screenshot.png"), 5f));
		}

		// The confirm shows cost and what the player owns; short evi opens the shortage window and spends nothing.
		[Fact]
		public void ShortEviOpensTheShortageWindow()
		{
			Enter();
			OpenScenario(1, 102);
			Engine.Wait(1f);
			SceneDataManager.Instance.PlayerData.CurEvi = 100;
			StoryButtons()[0].GetComponent<Button>().onClick.Invoke();
			Engine.Frames(2);
			Assert.Equal("消費エビ：", Text("MiniStoryWindow/text_costType"));
			Assert.Equal("9999", Text("MiniStoryWindow/text_costValue"));
			Assert.Equal("100", Text("MiniStoryWindow/text_haveValue"));
			Engine.Tap("button_OK");
			Engine.Wait(0.5f);
			Assert.Equal("エビが足りません\nショップへ移動しますか？", Text("ShortageWindow(Clone)/Text"));
			Assert.Equal(5000, (int)Server.State.Player("uid0001")["evi"]);
		}

		// The shortage window leads to the evi shop, which opens, buys through paymentAPI and closes; the story can then be bought.
		[Fact]
		public void TheShortageWindowOpensTheEviShopWhereEviIsBoughtForTheStory()
		{
			Enter();
			OpenScenario(1, 102);
			// Two rounds because one purchase is not enough: 5000 + 2875 = 7875 is still short of
			// the 9999 price, while 5000 + 2 × 2875 = 10750 covers it. The loop variable is the
			// server's evi expected after each round.
			for (int evi = 5000 + 2875; evi <= 5000 + 2 * 2875; evi += 2875)
			{
				Engine.Wait(1f);
				Engine.Touch(540, 1560);    // 9999 evi
				Engine.Tap("button_OK");
				Engine.Wait(0.5f);
				Engine.Tap("ShortageWindow(Clone)/DecitionButton");
				Engine.Wait(3f);    // the shop's open animation keeps the EventSystem off until then
				Engine.Tap("EvidenceShopWindow(Clone)/PurchasePanel/PurchaseButton(1)");    // 2875 evi for 25 crystals
				Engine.Tap("PurchaseCheckWindow(Clone)/DecitionButton");
				// Each purchase raises the server's evi by 2875 before the shop closes.
				Assert.True(Engine.RunUntil(() => (int)Server.State.Player("uid0001")["evi"] == evi, 5f));
				Engine.Wait(1f);
				Engine.Tap("PurchaseCompleteWindow(Clone)/DecitionButton");    // the purchase closes the shop
				Assert.True(Engine.RunUntil(() => !Active("EvidenceShopWindow(Clone)") && !Active("PurchaseCompleteWindow(Clone)"), 5f));
			}
			Engine.Wait(1f);
			Engine.Touch(540, 1560);
			Engine.Tap("button_OK");
			Assert.True(Engine.RunUntil(() => Engine.FindActive("Novel") != null, 15f));
			// 10750 − 9999 = 751, which is left after both purchases and the story.
			Assert.Equal(751, (int)Server.State.Player("uid0001")["evi"]);
		}

		// An event story shows the event points owned, its cost labels stay put when the confirm opens again,
		// and it is paid with event points.
		[Fact]
		public void AnEventStoryIsPaidWithEventPointsAndItsLabelsDoNotDrift()
		{
			Enter();
			Server.State.Player("uid0001")["eventPoint"] = 60;
			OpenScenario(1, 121, "EventTab");
			Engine.Wait(1f);
			SceneDataManager.Instance.PlayerData.CurEventPoint = 60;
			StoryButton story = StoryButtons()[0];
			story.GetComponent<Button>().onClick.Invoke();
			Assert.Equal("所持イベントP：", Text("MiniStoryWindow/text_haveType"));
			Assert.Equal("　　　60", Text("MiniStoryWindow/text_haveValue"));
			// This is taken after the first opening, so a second opening that shifts the labels
			// would fail the next equality.
			Vector3 first = Engine.FindActive("MiniStoryWindow/costValue").transform.localPosition;
			story.GetComponent<Button>().onClick.Invoke();
			Assert.Equal(first, Engine.FindActive("MiniStoryWindow/costValue").transform.localPosition);
			SceneDataManager.Instance.PlayerData.CurEvi = 0;
			Engine.Tap("button_OK");
			Assert.True(Engine.RunUntil(() => (int)Server.State.Player("uid0001")["eventPoint"] == 10, 5f));
			Assert.Equal(5000, (int)Server.State.Player("uid0001")["evi"]);
		}

		// Jobs 6, 7, 10: reading spends the evi, the cover leads to the Novel scene on the story's start file,
		// Shake2 shakes its target, the title is kept while reading and cleared at the end, then the character reopens.
		[Fact]
		public void ReadingAStorySpendsEviAndPlaysItInTheNovelScene()
		{
			Enter();
			// Loads the client's player data from the server record, so the client's evi starts
			// equal to the server's 5000.
			SceneDataManager.Instance.PlayerData.Init(SimpleJSON.JSON.Parse(Server.State.Player("uid0001").ToString()));
			OpenScenario(1, 101);
			Engine.Wait(1f);
			Assert.Equal(5000, SceneDataManager.Instance.PlayerData.CurEvi);
			StoryButtons()[1].GetComponent<Button>().onClick.Invoke();
			Engine.Tap("button_OK");
			Engine.Wait(1f);
			Assert.True(Find<AudioSource>("SubStoryAudioManager").volume < 1f);
			Assert.True(Engine.RunUntil(() => Engine.FindActive("Novel") != null, 15f));
			// 5000 − 300, the cost shown for the second story.
			Assert.Equal(4700, (int)Server.State.Player("uid0001")["evi"]);
			Assert.Equal(4700, SceneDataManager.Instance.PlayerData.CurEvi);
			Assert.Contains(1002, ((JArray)Server.State.Data["storyPlayers"]["uid0001"]["read"]).Select(t => (int)t));
			Utage.AdvEngine engine = Find<Utage.AdvEngine>("AdvEngine");
			Assert.True(Engine.RunUntil(() => engine.Page.IsWaitingInput, 5f));
			Assert.Equal("sub101_02", engine.CurrentScenarioLabel);
			Assert.Equal(SceneDataManager.Instance.NovelData.TitleName, PlayerPrefs.GetString("preTitleName"));
			Engine.Touch(10, 10);
			Engine.Frames(5);
			// Shake2 moves the background away from x = 0 for a few frames.
			Assert.NotEqual(0f, Engine.FindActive("AdvEngine/bg").transform.localPosition.x);
			Engine.Touch(10, 10);
			Engine.Frames(2);
			Engine.Touch(10, 10);
			Assert.True(Engine.RunUntil(() => ScenarioButtons().Length > 0, 15f));
			// The saved title is cleared once the story ends.
			Assert.Equal("", PlayerPrefs.GetString("preTitleName"));
		}

		// Each story the seed lists has its sheet, which the Novel plays to its end.
		[Fact]
		public void EachSeedStoryPlaysToItsEndInTheNovel()
		{
			Enter();
			foreach (JToken story in Server.State.Data["storyStories"])
			{
				SceneDataManager.Instance.NovelData.StartFile = (string)story["startFile"];
				Engine.LoadScene("Novel");
				// The Novel logs this line only when a sheet reaches its end.
				Assert.True(Engine.RunUntil(() => { Engine.Touch(10, 10); return Log.Contains("[utage] end of " + story["startFile"]); }, 20f));
			}
		}

		// A title left in the middle resumes at its page when it is opened again.
		[Fact]
		public void AnInterruptedTitleResumesWhereItWasLeft()
		{
			Enter();
			for (int visit = 0; visit < 2; visit++)
			{
				OpenScenario(1, 101);
				Engine.Wait(1f);
				StoryButtons()[0].GetComponent<Button>().onClick.Invoke();
				Engine.Tap("button_OK");
				Assert.True(Engine.RunUntil(() => Find<Utage.AdvEngine>("AdvEngine") != null && Find<Utage.AdvEngine>("AdvEngine").Page.IsWaitingInput, 15f));
				// The second visit stops at the first waiting page. It must already be the page
				// left on the first visit, not the opening page.
				if (visit == 1) break;
				Engine.Touch(10, 10);
				Engine.Frames(2);
				Assert.Equal("……今の揺れ、気づいたか？", Find<Utage.AdvEngine>("AdvEngine").Page.Text);
				// the player leaves the story (the app goes back to the select scene)
				Engine.LoadScene("ScenarioSelect");
				Assert.True(Engine.RunUntil(() => CharacterScrollCtrl.Instance != null && CharacterScrollCtrl.Instance.IsFinishInstanciate, 10f));
				Engine.Wait(1.5f);
				typeof(ScenarioButton).GetField("mIsRunning", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
			}
			Assert.Equal("……今の揺れ、気づいたか？", Find<Utage.AdvEngine>("AdvEngine").Page.Text);
			Assert.True(Active("AdvEngine/霧島"));    // the character shown before that page
		}

		// A story already read shows no cost and reading it again spends nothing, even with less evi than its price.
		[Fact]
		public void ReadingAStoryAgainCostsNothing()
		{
			Enter();
			// The first call has frequency 10 and the six others frequency 1. Whatever this
			// spends, the assertions below expect 200 evi left, which is under the 300 the second
			// story costs.
			for (int i = 0; i < 7; i++) Post("gachaStartAPI", "uid0001", new JObject { { "gachaId", 1 }, { "frequency", i == 0 ? 10 : 1 } });   // 4800 evi spent on the gacha: 200 left
			SceneDataManager.Instance.PlayerData.Init(SimpleJSON.JSON.Parse(Server.State.Player("uid0001").ToString()));
			((JArray)Server.State.Data["storyPlayers"]["uid0001"]["read"]).Add(1002);
			OpenScenario(1, 101);
			Engine.Wait(1f);
			StoryButtons()[1].GetComponent<Button>().onClick.Invoke();
			Assert.Equal("0", Text("MiniStoryWindow/text_costValue"));
			Engine.Tap("button_OK");
			Assert.True(Engine.RunUntil(() => Engine.FindActive("Novel") != null, 15f));
			// Still 200, so the story already read cost nothing even though the player holds less
			// than its price.
			Assert.Equal(200, (int)Server.State.Player("uid0001")["evi"]);
			Assert.Equal(200, SceneDataManager.Instance.PlayerData.CurEvi);
		}

		// The mini dialogue player plays a sheet (background, character, balloon with the player's name, info) on taps.
		// Jobs 9 and 8: the UtageDialogue scene plays its five intro dialogues, then opens the sub-story select.
		[Fact]
		public void TheUtageDialogueScenePlaysItsDialoguesThenOpensScenarioSelect()
		{
			Enter();
			Engine.LoadScene("UtageDialogue");
			Assert.True(Engine.RunUntil(() => Engine.FindActive("Balloon(Clone)/Serif") != null, 10f));
			Assert.Equal("太郎くん、事件だ。", Text("Balloon(Clone)/Serif"));
			Assert.Equal("霧島", Text("Balloon(Clone)/Back/Name"));
			Assert.Equal("bgm_substory", Find<AudioSource>("BGMObj(Clone)").clip.name);
			Engine.Wait(0.5f);
			Engine.Touch(10, 10);
			Engine.Wait(0.5f);
			Assert.Equal("探偵事務所にて", Text("Info(Clone)/Text"));
			Assert.Equal("se_door", Find<AudioSource>("DialogueSet(Clone)/SE").clip.name);
			Engine.Touch(10, 10);
			Engine.Wait(0.5f);
			Assert.Equal("voice_kirishima_01", Find<AudioSource>("DialogueSet(Clone)/Voice").clip.name);
			Engine.Touch(10, 10);
			Engine.Wait(2.5f);
			Assert.Equal(new[] { "kirishima_main", "kirishima_cutin", "kirishima_about" }, new[] { "Chara", "BGChara", "realText" }.Select(n => Find<Image>("CutIn(Clone)/" + n).sprite.name));
			Engine.Touch(10, 10);
			Engine.Wait(3.5f);
			Engine.Touch(10, 10);    // the poem, a tap a line
			Engine.Wait(0.5f);
			Assert.Equal("雨の夜、", Text("Poem(Clone)"));
			for (int i = 0; i < 3; i++) { Engine.Touch(10, 10); Engine.Wait(0.5f); }
			Engine.Wait(10f);    // the last page waits for a tap
			Assert.Equal("さあ、行こう。", Text("Balloon(Clone)/Serif"));
			// Taps go on until the select scene is reached; the flag then records that the
			// dialogue finished.
			Assert.True(Engine.RunUntil(() => { Engine.Touch(10, 10); return ScenarioButtons().Length > 0; }, 60f));
			Assert.Equal(1, PlayerPrefs.GetInt("isutageloadend"));
		}

		// The sub-story tutorial plays its dialogue, has the player tap the character, then ends on Home.
		[Fact]
		public void TheTutorialEndsOnHomeWithTheTutorialStepSaved()
		{
			Enter(isTutorial: 4);
			Assert.Equal("ここではキャラクターたちのサブストーリーが読めるよ！", Text("TutorialWin/ChibiChara/Serif"));
			Assert.True(Engine.RunUntil(() => { Engine.Touch(10, 10); return Active("TutorialCharaButton"); }, 20f));
			Engine.Tap("TutorialCharaButton");
			Assert.True(Engine.RunUntil(() => ScenarioButtons().Length > 0, 10f));
			Assert.True(Engine.RunUntil(() => { Engine.Touch(10, 10); return SceneLoadManager.Instance.CurScene == SceneState.Home; }, 20f));
			// The tutorial ends by saving step 2.
			Assert.Equal(2, PlayerPrefs.GetInt("istutorial"));
		}

		// A Live2D pose shows one part of each group with its linked parts, and switches to the part made visible.
		[Fact]
		public void ALive2DPoseShowsOnePartOfEachGroupWithItsLinks()
		{
			live2d.Live2DModelUnity model = live2d.Live2DModelUnity.loadModel(Encoding.UTF8.GetBytes("512 512"));
			Utage.Live2DPose pose = Utage.Live2DPose.LoadCustom("{\"fade_in\":500,\"parts_visible\":[{\"group\":[{\"id\":\"PARTS_ARM_A\",\"link\":[\"PARTS_HAND_A\"]},{\"id\":\"PARTS_ARM_B\"}]}]}");
			pose.initModel(model);
			// The group's first part starts visible, and its linked part with it; the other part
			// of the group is hidden.
			Assert.Equal(1f, model.getPartsOpacity("PARTS_ARM_A"));
			Assert.Equal(0f, model.getPartsOpacity("PARTS_ARM_B"));
			Assert.Equal(1f, model.getPartsOpacity("PARTS_HAND_A"));
			model.setParamFloat("VISIBLE:PARTS_ARM_A", 0f);
			model.setParamFloat("VISIBLE:PARTS_ARM_B", 1f);
			// The no-fade update sets each opacity straight to 0 or 1, so the exact equalities
			// below hold in one call.
			pose.updateParamNoFade(model);
			Assert.Equal(0f, model.getPartsOpacity("PARTS_ARM_A"));
			Assert.Equal(1f, model.getPartsOpacity("PARTS_ARM_B"));
			Assert.Equal(0f, model.getPartsOpacity("PARTS_HAND_A"));
		}

		// A story's Live2D character (霧島 in the Character sheet) is loaded by Live2DObject and drawn through
		// Live2DFadeManager's camera and plate, faded in; CharacterOff fades it out and removes the set.
		[Fact]
		public void ALive2DCharacterInTheNovelIsDrawnThroughItsFadeSetAndLetGo()
		{
			Enter();
			OpenScenario(1, 101);
			Engine.Wait(1f);
			StoryButtons()[0].GetComponent<Button>().onClick.Invoke();
			Engine.Tap("button_OK");
			Assert.True(Engine.RunUntil(() => Find<Utage.AdvEngine>("AdvEngine") != null && Find<Utage.AdvEngine>("AdvEngine").Page.IsWaitingInput, 15f));
			Engine.Wait(0.5f);
			Utage.Live2DObject model = Object.FindObjectOfType<Utage.AdvGraphicObjectLive2D>().Live2DObject;
			// This assumes the fade plate is the only MeshRenderer in the scene.
			MeshRenderer plate = Object.FindObjectOfType<MeshRenderer>();
			Assert.Equal(512f, model.Live2DModel.getCanvasWidth());
			Assert.True(model.Live2DModel.DrawCount > 0);
			Assert.Equal(1f, plate.material.GetColor("_Color").a);
			// The plate draws the texture the offscreen camera renders into.
			Assert.Same(plate.material.mainTexture, Object.FindObjectsOfType<Camera>().First(c => c.targetTexture != null).targetTexture);
			Engine.Touch(10, 10);
			Engine.Frames(5);
			Engine.Touch(10, 10);
			Engine.Wait(1f);
			Assert.Equal("霧島は事務所を出ていった。", Find<Utage.AdvEngine>("AdvEngine").Page.Text);
			// Unity's == reports destroyed objects as null. This is how the test sees that
			// CharacterOff removed the plate and the model.
			Assert.True(plate == null);
			Assert.True(model == null);
		}

		// The cache delete removes the scenario bundles only, or the whole download cache.
		[Fact]
		public void CacheDeleteRemovesTheScenarioDataOrAllOfIt()
		{
			Enter();
			string dir = Application.temporaryCachePath + "/cache/";
			Assert.True(File.Exists(dir + "still_101_1"));
			Engine.Tap("CacheDeleteButton");
			Engine.Tap("ScenarioDataButton");
			Engine.Wait(0.5f);
			Engine.Tap("CacheDeleteConfirm/window/OK");
			Assert.True(Engine.RunUntil(() => Active("finishWindow"), 5f));
			Assert.False(File.Exists(dir + "story01"));
			Assert.False(File.Exists(dir + "still_101_1"));
			// The scenario-only delete keeps character bundles such as the select image.
			Assert.True(File.Exists(dir + "kirishima_select"));
			Engine.Tap("GameDataButton");
			Engine.Wait(0.5f);
			Engine.Tap("CacheDeleteConfirm/window/OK");
			Assert.True(Engine.RunUntil(() => Directory.GetFiles(dir).Length == 0, 5f));
		}
	}
}
