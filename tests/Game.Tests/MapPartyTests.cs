/*
 * Drives the Map and PartySelect scenes through simulated touches, drags and event-system calls,
 * and checks the result both on screen and in the server's JSON state for the seed player. Each
 * test starts with Play, which does a first launch, writes the uid and tutorial step to
 * PlayerPrefs and restarts so the game reads them. LoadMap or LoadPartySelect then waits until its
 * scene accepts input. Win and WinByOneLine rig a Game scene so that one drag clears it, then poll
 * the server's map progress until the clear is recorded. Click, Hold, Press and Replace wrap
 * clicks, long presses and buttons that act only after their animation.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using GameScene.Manager;
using GameScene.Object;
using multi;
using PartySelectScene;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Map and PartySelect scenes against the stand-in server, as the seed's player.</summary>
	public class MapPartyTests : GameTest
	{
		/// <summary>
		/// The player's record in the server state; tests write it directly to set hearts or event
		/// points, and read it to check what a call stored.
		/// </summary>
		JObject Player { get { return Server.State.Player("uid0001"); } }
		/// <summary>
		/// Map 1's progress for the player: "stages" gains one key per recorded stage, and "blocks"
		/// lists the released block numbers.
		/// </summary>
		JObject Progress { get { return (JObject)Server.State.Data["mapProgress"]["uid0001"]["1"]; } }

		/// <summary>The seed's player (uid saved, tutorial at the given step) after a first launch that downloaded the bundles.</summary>
		void Play(int tutorial = 5)
		{
			// The prefs written below take effect only through the Restart that follows, which
			// starts the game again so it reads them.
			FirstLaunch();
			PlayerPrefs.SetString("uid", "uid0001");
			PlayerPrefs.SetInt("istutorial", tutorial);
			PlayerPrefs.Save();
			Restart();
		}

		/// <summary>Stage `no` entered as `scene Game N` does and won by one line (a move left: a low score), its targets (or score) done.</summary>
		void Win(int no, int movesLeft = 20)
		{
			// The stage ID must be set before the Game scene loads. Clearing GameStartFlag makes
			// WinByOneLine wait for this stage's start instead of seeing a flag left over from a
			// previous stage.
			SceneDataManager.Instance.StageData.stageID = no;
			GameManager.GameStartFlag = false;
			Engine.LoadScene("Game");
			WinByOneLine(movesLeft);
			// Polls the server's progress, for up to 60 s, until it has this stage's key, so a
			// following Win or LoadMap sees the clear.
			Assert.True(Engine.RunUntil(() => Progress["stages"][no.ToString()] != null, 60f));
		}

		/// <summary>The stage the Game scene loads, won by one line as Win says.</summary>
		void WinByOneLine(int movesLeft)
		{
			// Taps a corner every frame until the stage has started and is Playing; the taps step
			// through the stage's opening talk.
			Assert.True(Engine.RunUntil(() => { Engine.Touch(10f, 10f); return GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing); }, 30f));    // a tap ends the stage's talk
			// A score stage has no TargetScores, so its private ScoreClearValue is zeroed by
			// reflection. A target stage instead gets each target's disappearVal zeroed.
			if (GameManager.action.TargetScores == null)    // a score stage
				typeof(GameManager).GetField("ScoreClearValue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(GameManager.action, 0);
			else foreach (GameManager.TargetScore t in GameManager.action.TargetScores) t.disappearVal = 0;
			// MoveCount becomes movesLeft minus its current value. For example, with MoveCount 20,
			// movesLeft 20 gives 0 and movesLeft 1 gives -19.
			GameManager.action.MoveCount = movesLeft - GameManager.action.MoveCount;
			// Pieces 0, 9 and 19 get colour ID 1 and the state set by ChangeState(0, 1, 0), so the
			// three cells named at the drag below share one colour.
			foreach (int i in new[] { 0, 9, 19 }) { PieceManager.PieceMap[i].ChangeState(0, 1, 0); PieceManager.PieceMap[i].ID = 1; }
			Engine.Drag(300, 480, 300, 600);    // (0, 0), (1, 0) and (2, 1) of one colour: (2, 1) to (2, 0) makes the line
		}

		/// <summary>
		/// Loads Map 1 and returns once its load has been logged, the touch blocker has gone and
		/// the stage window is open.
		/// </summary>
		void LoadMap()
		{
			// Without this removal, the wait below would pass at once on a second load, because
			// the line is still in the log from the earlier map.
			Log.Remove("MapSceneManager: Map LoadFinish");    // a map loaded before
			Engine.LoadScene("Map");
			Assert.True(Engine.RunUntil(() => Log.Contains("MapSceneManager: Map LoadFinish"), 15f));
			// Touches do nothing while DontAllowTouch is active, so tests start interacting only
			// after it goes and the stage window has opened.
			Assert.True(Engine.RunUntil(() => !Active("DontAllowTouch") && Active("StageWindow"), 15f));
		}

		/// <summary>
		/// Returns the StageButton the map builder placed for stage `no`.
		/// </summary>
		static StageButton Stage(int no) { return MapCreator.mapCreator.GetStageObj(no); }

		static string Text(string path) { return Find<Text>(path).text; }

		/// <summary>A click on that object, as the event system sends it.</summary>
		static void Click(Component c)
		{
			// Sends the click straight to the object, with no screen hit test, so it works
			// wherever the object is drawn. The frame after it lets the handlers' effects appear.
			ExecuteEvents.Execute(c.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			Engine.Frame();
		}

		/// <summary>A finger held on the object for that long.</summary>
		static void Hold(string name, float seconds)
		{
			// Sends only pointer-down and no pointer-up, so the finger stays down for the whole
			// wait. This is what a timed long press needs.
			ExecuteEvents.Execute(Engine.FindActive(name), new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
			Engine.Wait(seconds);
		}

		// --- Map ---

		[Fact]
		public void TheMapPlacesItsStagesAndTheIconMovesToTheNewestStageWhoseWindowOpens()
		{
			Play();
			LoadMap();
			// Map 1 places seven stage buttons. Only the newest reachable stage, 4, has its button
			// animation on, and the window and the saved mappos both point at it.
			Assert.Equal(7, Object.FindObjectsOfType<StageButton>().Length);
			Assert.True(Stage(4).GetComponent<ButtonAnimation>().enabled);
			Assert.False(Stage(5).GetComponent<ButtonAnimation>().enabled);
			Assert.Equal("4", Text("StageWindow/StageNumText"));
			Assert.Equal(4, PlayerPrefs.GetInt("mappos"));
		}

		[Fact]
		public void TheStageWindowShowsTheStageAndMarksThePartyCardsWhoseGimmickIsNotInIt()
		{
			Play();
			LoadMap();
			Engine.Touch(780, 960);  // stage 3, at (240, 0) from the map's centre
			Assert.Equal("3", Text("StageWindow/StageNumText"));
			Assert.Equal("20", Text("StageWindow/GameTypeText"));
			Assert.Equal("3200", Text("StageWindow/HighScoreText"));
			Assert.Equal("1", Text("StageWindow/ConstHeartText"));
			Assert.True(Active("Stars/star1"));
			Assert.False(Active("Stars/star2"));
			Assert.True(Active("DialogueButton"));
			// card 4 (gimmick 102) is not usable on stage 3 (gimmick 101); card 3 (101) is
			Assert.True(Active("Party1/Member3/frame"));
			// The frame sits on the member whose card's gimmick is not among the stage's.
			Assert.False(Active("Party1/Member2/frame"));
		}

		/// <summary>The party area of the stage window, on the screen (the Map builder's layout).</summary>
		const float PartyX = 540, PartyY = 460;

		[Fact]
		public void ASwipeChangesThePartyWhichIsKeptAfterARestartAndALongPressGoesToPartySelect()
		{
			Play();
			LoadMap();
			// A 30-pixel swipe leaves the party as it is, while the 70-pixel swipe below changes
			// it. The 0.6 s waits let the party slide finish.
			Engine.Drag(PartyX, PartyY, PartyX - 30, PartyY);    // under the threshold: the party stays
			Engine.Wait(0.6f);
			Assert.Equal(0, SceneDataManager.Instance.PartyData.SelectedParty);
			Engine.Drag(PartyX, PartyY, PartyX - 70, PartyY);
			Engine.Wait(0.6f);
			Assert.Equal(1, SceneDataManager.Instance.PartyData.SelectedParty);
			// The team-number sprite follows the selected index, so index 1 shows "teamnum_1".
			Assert.Equal("teamnum_1", Sprite("TeamNum"));
			Engine.Tap("SkillCheckButton");
			Engine.Wait(1f);
			Assert.Equal("青山のリーダースキル", Text("LeaderSkillFrame/LeaderSkill/Name"));
			// A 0.7 s press on the party area counts as a long press and opens PartySelect.
			Engine.Touch(PartyX, PartyY, 0.7f);
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.PartySelect, 5f));
			// The selected party is still 1 after the game restarts, so the choice outlives the
			// session.
			Restart();
			Assert.Equal(1, SceneDataManager.Instance.PartyData.SelectedParty);
		}

		[Fact]
		public void StartingAPuzzleSpendsTheHeartsOnTheServerAndLoadsTheGameScene()
		{
			Play();
			LoadMap();
			// No stage is clicked, so the puzzle starts from the window the map opened on, stage
			// 4.
			Engine.Tap("GoPuzzleButton");
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Game, 10f));
			StageDataManager stage = SceneDataManager.Instance.StageData;
			Assert.Equal(4, stage.stageID);
			// The client and the server both report 9 hearts, so the client took its count from
			// the server's answer.
			Assert.Equal(9, SceneDataManager.Instance.PlayerData.CurHeart);
			Assert.Equal(9, (int)Player["heart"]);
			// The puzzle data returned by the start call carries the selected party; its first
			// card's systemName is checked here.
			Assert.Equal("kirishima", (string)stage.puzzleData["party"][0]["systemName"]);
		}

		[Fact]
		public void AMarkedCardOpensTheSkillWarningFirstAndItsOkStartsThePuzzle()
		{
			Play();
			LoadMap();
			// Stage 3 has a party card marked unusable, so the start button opens the warning
			// first, and the scene stays Map until OK is pressed.
			Click(Stage(3));
			Engine.Tap("GoPuzzleButton");
			Engine.Wait(0.5f);
			Assert.True(Active("SkillWarningWin/warningWin"));
			Assert.Equal(SceneState.Map, SceneLoadManager.Instance.CurScene);
			Engine.Tap("WarningOKButton");
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Game, 10f));
		}

		[Fact]
		public void WithTooFewHeartsTheServerRefusesAndTheMapStays()
		{
			Play();
			// The player has no hearts when the map loads. The heart count is checked again after
			// the refused call, to show that call neither spent nor restored any.
			Player["heart"] = 0;
			Player["heartCureTime"] = GameServer.State.FormatTime(System.DateTime.Now);
			LoadMap();
			Engine.Tap("GoPuzzleButton");
			Engine.Wait(2f);
			Assert.Equal("ハートが不足しています。", SceneDataManager.Instance.ErrorWindow.errorText.text);
			Assert.Equal(SceneState.Map, SceneLoadManager.Instance.CurScene);
			Assert.Equal(0, (int)Player["heart"]);
		}

		[Fact]
		public void TheGimmickButtonShowsTheStagesTutorialSlidesOneATap()
		{
			Play();
			LoadMap();
			Assert.True(Active("GimmickButton"));
			Engine.Tap("GimmickButton");
			Engine.Wait(0.5f);
			// Three slides, one per tap, after which the slide object is gone. The log shows that
			// the gimmick-102 file was loaded for the default stage.
			for (int i = 0; i < 3; i++)
			{
				Assert.True(Active("TutorialSlide"));
				Engine.Tap("TutorialSlide");
				Engine.Wait(0.5f);
			}
			Assert.False(Active("TutorialSlide"));
			Assert.Contains("MapTutorial: filename: tutorial_gimmick_102", Log);
		}

		[Fact]
		public void ATargetTapStartsOneTutorialHoweverOftenTheWindowWasOpened()
		{
			Play();
			LoadMap();
			Click(Stage(2));
			// Two stage windows are opened before the target tap, yet a single tap on its slide
			// ends the tutorial, so only one tutorial was started.
			Click(Stage(4));
			Engine.Tap("Target2/Target1");
			Engine.Wait(0.5f);
			Assert.Equal("tutorial_target_1", Find<Image>("TutorialSlide").sprite.name);    // the served slide
			Engine.Tap("TutorialSlide");
			Engine.Wait(0.5f);
			Assert.False(Active("TutorialSlide"));    // one tap ends the one tutorial
		}

		[Fact]
		public void AClearedStagesStoryPlaysBothHalves()
		{
			Play();
			LoadMap();
			Click(Stage(3));
			Engine.Tap("DialogueButton");
			Assert.True(Engine.RunUntil(() => Active("Balloon(Clone)/Serif"), 10f));
			Assert.Equal("事件3の現場だ。手がかりを探そう", Text("Balloon(Clone)/Serif"));    // main1_3a, then a tap: main1_3b
			// Taps every frame until the balloon shows the story's second-half line.
			Assert.True(Engine.RunUntil(() => { Engine.Touch(10f, 10f); return Active("Balloon(Clone)/Serif") && Text("Balloon(Clone)/Serif") == "事件3は解決だ"; }, 10f));
		}

		// Stages 4 and 5 won by play: the map's 12 stars open block 1, then the last block (crystals) plays the ending roll.
		[Fact]
		public void StarsWonInPlayReleaseTheBlockAndTheLastBlockPlaysTheEndingRoll()
		{
			Play();
			// With the default 20 moves, each win leaves stage 5 showing three stars, and the
			// block window counts 12 in all.
			Win(4);
			Win(5);
			LoadMap();
			Assert.Equal(3, Stage(5).Stars.Count(s => s.activeSelf));
			Click(MapCreator.mapCreator.GetBlockObj(1));
			Engine.Wait(0.5f);
			Assert.Equal("12", Text("allStarNum"));
			Engine.Tap("StarButton");
			// Stage 6's button animation turning on shows that releasing block 1 made stage 6 the
			// newest reachable stage.
			Assert.True(Engine.RunUntil(() => Stage(6).GetComponent<ButtonAnimation>().enabled, 10f));
			Assert.Contains(1, Progress["blocks"].Select(b => (int)b));
			Assert.True(Engine.RunUntil(() => Active("Balloon(Clone)/Serif"), 10f));    // main1_10c, the block's talk
			Assert.Equal("この区画の事件は片付いたな", Text("Balloon(Clone)/Serif"));
			Assert.Equal(106, (int)Player["crystal"]);    // 3 a first clear; the stars are kept
			// Clearing stages 6 and 7 then releasing block 2 with stars, and tapping through its
			// talk, plays the ending roll.
			Win(6);
			Win(7);
			LoadMap();
			Click(MapCreator.mapCreator.GetBlockObj(2));
			Engine.Wait(0.5f);
			Engine.Tap("StarButton");
			Assert.True(Engine.RunUntil(() => { Engine.Touch(10f, 10f); return Active("Endroll"); }, 15f));
		}

		[Fact]
		public void TooFewStarsLeaveOnlyCrystalsWhichAreSpent()
		{
			Play();
			// Passing movesLeft 1 leaves too few stars, so the star button is disabled and the
			// crystal path is used. The client and the server then agree on 96 crystals.
			Win(4, 1);
			Win(5, 1);
			LoadMap();
			Click(MapCreator.mapCreator.GetBlockObj(1));
			Engine.Wait(0.5f);
			Assert.False(Find<Button>("StarButton").enabled);
			Engine.Tap("ToCrystalButton");
			Engine.Wait(0.5f);
			Engine.Tap("CrystalButton");
			Assert.True(Engine.RunUntil(() => Stage(6).GetComponent<ButtonAnimation>().enabled, 10f));
			Assert.Equal(96, (int)Player["crystal"]);
			Assert.Equal(96, SceneDataManager.Instance.PlayerData.CurCrystal);
		}

		[Fact]
		public void TheEventMapAndItsRankingTopTenAndMyRank()
		{
			Play();
			// The event points and event map ID are set before the map loads, so the load sees
			// them and offers the event map.
			Player["eventPoint"] = 15000;
			SceneDataManager.Instance.StageData.EventMapID = 2;
			LoadMap();
			Engine.Tap("ToEventMapButton");
			Assert.True(Engine.RunUntil(() => Active("RankingButton"), 10f));
			Assert.Equal(3, Object.FindObjectsOfType<StageButton>().Length);
			Engine.Tap("RankingButton");
			Engine.Wait(0.5f);
			// A ranking row is a RankBox clone with a Name text. The top list has ten rows, and
			// after MyRankButton one row is left, the player's own.
			Text[] names = Object.FindObjectsOfType<Text>().Where(t => t.name == "Name" && t.transform.parent.name == "RankBox(Clone)").ToArray();
			Assert.Equal(10, names.Length);
			// the leader icon of each row is its card's ("icon" 1 for the top player)
			Assert.Equal("1", names.Single(t => t.text == "探偵2").transform.parent.Find("Leader").GetComponent<Image>().sprite.name);
			Engine.Tap("MyRankButton");
			Engine.Wait(0.5f);
			names = Object.FindObjectsOfType<Text>().Where(t => t.name == "Name" && t.transform.parent.name == "RankBox(Clone)").ToArray();
			Assert.Equal("たろう", Assert.Single(names).text);
			Engine.Tap("RetNormalMapButton");
			// Going back to the normal map is confirmed by map 1's seven stage buttons.
			Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<StageButton>().Length == 7, 10f));
		}

		// The event map (map 2) from Home's banner: stage 101 played to its clear, its talks (main11_1a, main11_1b) tapped through.
		[Fact]
		public void AnEventStageFromHomesBannerIsPlayedToItsClearAndTheEventMapShowsItsStars()
		{
			Play();
			Engine.LoadScene("Home");
			// Waits out Home's daily events and popups so the banner can take the tap.
			Engine.Wait(3f);    // the day's events and popups
			Engine.Tap("Banner0");
			Assert.True(Engine.RunUntil(() => Log.Contains("MapSceneManager: Map LoadFinish") && Active("RankingButton"), 15f));
			Click(Stage(1));
			Engine.Tap("GoPuzzleButton");
			Engine.Wait(0.5f);
			Engine.Tap("WarningOKButton");
			Assert.True(Engine.RunUntil(() => Active("Balloon(Clone)/Serif"), 30f));
			Assert.Equal("イベントの事件1の現場だ。手がかりを探そう", Text("Balloon(Clone)/Serif"));
			WinByOneLine(20);
			// Once the result is shown, the server has map 2's stage 101 stored with 3 stars.
			Assert.True(Engine.RunUntil(() => Log.Contains("GameClearProcess: execute") && Find<Image>("TapToNextImg").color.a < 1f, 60f));    // the result shown
			Assert.Equal(3, (int)Server.State.Data["mapProgress"]["uid0001"]["2"]["stages"]["101"]["star"]);
			Engine.Wait(1.5f);
			Engine.Touch(500, 500);
			Assert.True(Engine.RunUntil(() => Active("KizunaWindow"), 10f));
			Engine.Tap("OKButton");
			Assert.True(Engine.RunUntil(() => Active("Balloon(Clone)/Serif") && Text("Balloon(Clone)/Serif") == "イベントの事件1は解決だ", 15f));
			// Removes the earlier load line, then taps through the closing talk until the event
			// map logs a fresh load.
			Log.Remove("MapSceneManager: Map LoadFinish");
			Assert.True(Engine.RunUntil(() => { Engine.Touch(10f, 10f); return Log.Contains("MapSceneManager: Map LoadFinish"); }, 30f));
			Assert.True(Active("RankingButton"));    // back on the event map
			Assert.Equal(3, Stage(1).Stars.Count(s => s.activeSelf));
		}

		[Fact]
		public void TheFirstVisitTutorialEndsAtHomeAndTheHomeButtonGoesHome()
		{
			// Tutorial step 0 plays the map's first-visit tutorial. Its slides end at Home, with
			// the saved step moved to 1.
			Play(0);
			Engine.LoadScene("Map");
			Assert.True(Engine.RunUntil(() => Active("Balloon(Clone)/Serif"), 15f));    // tutorial3's last page waits for a tap
			Engine.Wait(0.5f);
			Engine.Touch(540, 900);
			Assert.True(Engine.RunUntil(() => Active("ChibiWin"), 15f));
			Engine.Wait(1f);
			Engine.Touch(540, 900);
			Engine.Wait(1.5f);
			Engine.Touch(540, 900);
			Assert.True(Engine.RunUntil(() => Active("TutorialWin/TutorialManager/TutorialSlide"), 5f));
			Engine.Tap("TutorialWin/TutorialManager/TutorialSlide");
			Engine.Wait(0.2f);
			Engine.Tap("TutorialWin/TutorialManager/TutorialSlide");
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Home, 5f));
			Assert.Equal(1, PlayerPrefs.GetInt("istutorial"));

			Restart();
			// The step is set on the loaded player data after the restart, so this map load skips
			// the tutorial.
			SceneDataManager.Instance.PlayerData.isTutorial = 5;
			Log.Clear();
			Engine.LoadScene("Map");
			Assert.True(Engine.RunUntil(() => Log.Contains("MapSceneManager: Map LoadFinish"), 15f));
			Engine.Tap("HomeButton");
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Home, 5f));
		}
			// --- PartySelect ---

		static int Member(int party, int member) { return SceneDataManager.Instance.PartyData.PartyInfo[party].member[member].uuid; }

		/// <summary>
		/// Returns null while the image has no sprite, so waits can poll before the sprite is
		/// assigned.
		/// </summary>
		static string Sprite(string path) { Sprite s = Find<Image>(path).sprite; return s == null ? null : s.name; }

		void LoadPartySelect()
		{
			Engine.LoadScene("PartySelect");
			// Card6, the seventh list card, having a sprite shows the list is filled; the extra
			// second lets its animations settle.
			Assert.True(Engine.RunUntil(() => Active("Card6") && Sprite("Card6") != null, 10f));
			Engine.Wait(1f);
		}

		/// <summary>A party-select button (it acts once its press animation ends).</summary>
		static void Press(string name)
		{
			// The tap must hit the button, and the 0.5 s wait lets its press animation end so the
			// button acts.
			Assert.True(Engine.Tap(name));
			Engine.Wait(0.5f);
		}

		/// <summary>Replaces party 1's second member with the card shown at that place of the list, through the compare window.</summary>
		static void Replace(string card)
		{
			// Tapping the member and then a list card opens the compare window, and its OK button
			// commits the swap.
			Engine.Tap("Party1/Member2");
			Engine.Wait(0.5f);
			Engine.Tap(card);
			Engine.Wait(0.5f);
			Press("ReplaceOKButton");
		}

		[Fact]
		public void PartySelectShowsTheCardListTheThreePartiesAndTheHomeCharacter()
		{
			Play();
			LoadPartySelect();
			// The list holds seven cards. The first party button shows its "on" sprite, since
			// party 0 is selected at first.
			Assert.Equal(7, Object.FindObjectsOfType<ButtonAttachedToCardList>().Length);
			Assert.Equal("10", Text("Party1/Member1/LevelImage"));
			Assert.Equal("40", Text("Party2/Member4/LevelImage"));
			Assert.Equal("kirishima_icons", Sprite("HomeCharacter"));
			Assert.Equal("party_on_0", Sprite("PartyButton1"));
		}

		[Fact]
		public void APartyButtonShowsThatPartyAndTheCompareWindowReplacesAMember()
		{
			Play();
			LoadPartySelect();
			Press("PartyButton2");
			Engine.Wait(0.5f);
			Assert.Equal(1, Object.FindObjectOfType<PartySelectSceneManager>().SelectedParty);
			Assert.Equal("party_on_1", Sprite("PartyButton2"));
			Engine.Tap("Party1/Member2");
			Engine.Wait(0.5f);
			Engine.Tap("Card3");
			Engine.Wait(0.5f);
			Assert.Equal("青山", Text("Before/Name"));
			Assert.Equal("結衣", Text("After/Name"));
			Assert.Equal("リーダースキルなし", Text("After/LeaderSkillFrame/LeaderSkill/Name"));
			Press("ReplaceOKButton");
			Assert.Equal(6, Member(0, 1));
		}

		[Fact]
		public void ACardAlreadyInThePartySwapsPlaces()
		{
			Play();
			LoadPartySelect();
			// Card4 is already in the party, so the two members trade places: the second slot ends
			// with uuid 3 and the third with uuid 2.
			Replace("Card4");
			Assert.Equal(3, Member(0, 1));
			Assert.Equal(2, Member(0, 2));
		}

		[Fact]
		public void TheHomeCharacterIsChangedOnTheServer()
		{
			Play();
			LoadPartySelect();
			Press("HomeCharacter");
			Engine.Tap("Card1");
			Engine.Wait(0.5f);
			Press("ReplaceOKButton");
			// The server is updated by an asynchronous call, so the name is polled for up to 5 s
			// before the ID and icon are checked.
			Assert.True(Engine.RunUntil(() => (string)Player["homeCharacterName"] == "natsume", 5f));
			Assert.Equal(5, (int)Player["homeCharacterId"]);
			Assert.Equal("natsume_icons", Sprite("HomeCharacter"));
		}

		[Fact]
		public void AHeldMemberOpensItsDetailWhoseStoryButtonGoesToTheCharactersStory()
		{
			Play();
			LoadPartySelect();
			// A held member opens its detail menu; its Story button stores character ID 1 and the
			// Kizuna scenario type, then loads the dialogue scene.
			Hold("Party1/Member1", 0.7f);
			Engine.Wait(0.5f);
			Assert.Equal("霧島", Text("Menu/CharacterName"));
			Assert.Equal("0/1000", Text("Menu/Gauge/gaugeImage"));
			Press("StoryButton");
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.UtageDialogue, 5f));
			Assert.Equal(1, PlayerPrefs.GetInt("substoryCharacterID"));
			Assert.Equal(SubstoryDataSender.ScenarioType.Kizuna, SubstoryDataSender.scenarioType);
		}

		[Fact]
		public void AHeldCardOfTheListOpensItsDetail()
		{
			Play();
			LoadPartySelect();
			Press("ToCardListButton");
			Hold("Card2", 0.7f);
			Engine.Wait(0.5f);
			Assert.Equal("aoyama_iconl", Sprite("Card2"));
			Assert.Equal("青山", Text("Menu/CharacterName"));
		}

		[Fact]
		public void SortingByCardIdReordersTheListKeepsTheKindAndATapPicksTheCardShown()
		{
			Play();
			LoadPartySelect();
			Press("ToCardListButton");
			Press("SortButton");
			// Sort7 puts the list in card-ID order and stores sortkind 7. The display toggle
			// stores carddisplay 1, and Replace then picks uuid 7, the card now shown at Card6.
			Engine.Tap("Sort7");
			Assert.True(Engine.RunUntil(() => Sprite("Card6") == "watabe_iconl", 5f));
			Assert.Equal("kirishima_iconl", Sprite("Card0"));
			Assert.Equal(7, PlayerPrefs.GetInt("sortkind"));
			Assert.Equal("sort_on_7", Sprite("Sort7"));
			Press("DisplayButton");
			Assert.True(Active("Card0/skillDetail"));
			Assert.Equal(1, PlayerPrefs.GetInt("carddisplay"));
			Press("ReturnButton");
			Replace("Card6");
			Assert.Equal(7, Member(0, 1));
		}

		[Fact]
		public void SavingStoresThePartiesOnTheServerAndGoesBackToTheMap()
		{
			Play();
			LoadMap();
			// The same long press as in the swipe test opens PartySelect from the map.
			Engine.Touch(PartyX, PartyY, 0.7f);
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.PartySelect, 5f));
			Assert.True(Engine.RunUntil(() => Active("Card6") && Sprite("Card6") != null, 10f));
			Engine.Wait(1f);
			Press("SkillCheckButton");
			Assert.Equal("霧島のリーダースキル", Text("SkillExplanationWindow/SkillWindow/LeaderSkillFrame/LeaderSkill/Name"));
			Press("SkillCloseButton");
			Replace("Card3");
			Press("BackButton");
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Map, 10f));
			// The new member is on the server only after Back, so the parties are saved when
			// leaving PartySelect.
			Assert.Equal(6, (int)Server.State.Data["parties"]["uid0001"][0]["member"][1]["uuid"]);
		}

		[Fact]
		public void ThePartyTutorialEndsAtHome()
		{
			Play(3);
			LoadPartySelect();
			// At most eight rounds of a 3 s wait and a tap, stopping as soon as the scene is no
			// longer PartySelect; the saved step ends at 4.
			for (int i = 0; i < 8 && SceneLoadManager.Instance.CurScene == SceneState.PartySelect; i++)
			{
				Engine.Wait(3f);
				Engine.Touch(540, 900);
			}
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Home, 5f));
			Assert.Equal(4, PlayerPrefs.GetInt("istutorial"));
		}
	}
}
