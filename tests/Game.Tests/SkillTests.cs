using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Xunit;
using multi;
using GameScene.Manager;
using GameScene.Object;

namespace Game.Tests
{
	/// <summary>Issue 5: the card skills in the Game scene. seed/skill.json's player uid0021 holds cards 2101-2113, each
	/// with a sub skill (and some a leader skill) named by its effect.</summary>
	public class SkillTests : GameTest
	{
		/// <summary>The Game scene entered as from the map (puzzleStartAPI with these four cards, then Game), until Playing.</summary>
		void Enter(int stage, params int[] cards)
		{
			if (Server != null) Server.Stop();
			StartServer();
			PlayerPrefs.SetString("uid", "uid0021");
			PlayerPrefs.SetInt("istutorial", 5);
			PlayerPrefs.Save();
			Server.State.Data["parties"]["uid0021"][0]["member"] = new JArray(cards.Select((c, i) => new JObject { { "uuid", c }, { "isLeader", i == 0 ? 1 : 0 } }));
			Restart();
			SceneDataManager.Instance.StageData.stageID = stage;
			GameManager.GameStartFlag = false;
			Engine.LoadScene("Game");
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 30f));
		}

		static string Num(int slot) { return Find<Text>("SkillIcon" + slot + "/num").text; }

		static int Score { get { return int.Parse(Find<Text>("GameManager/scoreRender").text); } }

		static int Count(PieceManager.PieceState state) { return PieceManager.PieceMap.Count(p => p != null && p.State == state); }

		/// <summary>Taps the icon of sub skill slot 1-3: the cut-in puts the game in the Skill state, the effect ends it.</summary>
		static void Use(int slot)
		{
			Assert.True(Engine.Tap("SkillIcon" + slot));
			Assert.True(Engine.RunUntil(() => !GameManager.CheckState(GameState.Playing), 1f));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 15f));
		}

		[Fact]
		public void TheHudShowsEachCardsRecastTheLeaderShortensItTurnsCountItDownAndAContinueRefillsAll()
		{
			Enter(21, 2101, 2102, 2103, 2104);
			// RandomDelete 3 - RecastDown 2; DesignationDelete 2; ScoreDouble 1; TurnRecover 0
			Assert.Equal(new[] { "1", "2", "1", "0" }, Enumerable.Range(0, 4).Select(Num).ToArray());
			Assert.False(Active("SkillIcon2/ready"));
			SkillManager.skillMana.SetSubSkillTurn();
			Assert.Equal(new[] { "0", "1", "0", "0" }, Enumerable.Range(0, 4).Select(Num).ToArray());
			Assert.True(Active("SkillIcon2/ready"));
			Assert.True(Active("SkillIcon2/light"));
			SkillManager.skillMana.ContinueSubskills();
			Assert.Equal(0, StageManager.SubSkill[1].restTurn);
			Assert.True(Active("SkillIcon1/ready"));
		}

		[Fact]
		public void ATappedSubSkillRunsOnceThenTheGameGoesOnPlaying()
		{
			Enter(21, 2101, 2102, 2103, 2104);
			Use(3);
			Assert.Equal(25, GameManager.action.MoveCount);    // TurnRecover 5 on a 20-move stage
			Assert.Equal(-1, StageManager.SubSkill[3].restTurn);
			Engine.Tap("SkillIcon3");
			Engine.Wait(4f);
			Assert.Equal(25, GameManager.action.MoveCount);
		}

		[Fact]
		public void LeaderPassivesChangeScoreRateMovesAndTime()
		{
			Enter(21, 2102, 2101, 2103, 2104);
			Assert.Equal(1.5f, GameManager.action.puzScoRate);    // ScoreUp 50
			Enter(21, 2105, 2101, 2103, 2104);
			Assert.Equal(25, GameManager.action.MoveCount);    // TurnUp 5
			Enter(22, 2113, 2101, 2102, 2103);
			Assert.Equal(new[] { 5, 4, 3 }, new[] { 1, 2, 3 }.Select(i => StageManager.SubSkill[i].restTurn).ToArray());    // RecastUpAll 2
		}

		[Fact]
		public void ARandomDeleteClearsPiecesAndScores()
		{
			Enter(21, 2104, 2101, 2103, 2102);
			SkillManager.skillMana.ContinueSubskills();
			Use(1);
			Assert.True(Score > 0);
		}

		[Fact]
		public void APickedTargetSkillWaitsForTheTapThenDeletesThere()
		{
			Enter(21, 2104, 2102, 2103, 2101);
			SkillManager.skillMana.ContinueSubskills();
			Assert.True(Engine.Tap("SkillIcon1"));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.WaitingInputInSkill), 10f));
			Engine.Wait(1f);
			Assert.Equal(0, Score);
			Engine.Drag(60 + 120 * 4, 480 + 120 * 4, 60 + 120 * 4, 480 + 120 * 4);    // a finger held on the piece for a few frames
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 15f), GameManager.curState + string.Join("\n", Log.Skip(Log.Count - 30)));
			Assert.True(Score > 0);
		}

		[Fact]
		public void RandomPowerForBombMakesThatManyBombs()
		{
			Enter(21, 2104, 2105, 2103, 2101);
			int before = Count(PieceManager.PieceState.bomb);
			Use(1);
			Assert.Equal(before + 3, Count(PieceManager.PieceState.bomb));
		}

		[Fact]
		public void SkillsWithNothingToHitStillGiveTheBoardBack()
		{
			Enter(21, 2104, 2111, 2110, 2103);    // DonutDelete and PlateDelete on a stage with no donut and no plate
			Use(1);
			Use(2);
		}

		[Fact]
		public void MachineGunCountsTapsForFiveSecondsThenClearsThatShare()
		{
			Enter(21, 2104, 2107, 2103, 2101);
			Assert.True(Engine.Tap("SkillIcon1"));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.WaitingInputInSkill), 10f));
			for (int i = 0; i < 10; i++) { Engine.Touch(500, 900); Engine.Wait(0.1f); }
			Assert.Equal(0, Score);
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 15f));
			Assert.True(Score > 0);
		}

		[Fact]
		public void ThePausesSkillCheckShowsThePartysSkills()
		{
			Enter(21, 2101, 2102, 2103, 2104);
			SceneDataManager sdm = SceneDataManager.Instance;
			sdm.PartyData.PartyInfo[sdm.PartyData.SelectedParty] = sdm.StageData.party;    // as the map's party list left it
			Assert.True(Engine.Tap("PauseButton"));
			Assert.True(Engine.Tap("SkillCheckButton"));
			Engine.Wait(1f);
			Assert.Equal("RecastDown", Find<Text>("LeaderSkillFrame/LeaderSkill/Name").text);
		}
	}
}
