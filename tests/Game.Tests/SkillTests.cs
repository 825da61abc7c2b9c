/*
 * Tests play card skills for player uid0021 with chosen four-card parties, the first card being
 * the leader whose passive the leader tests read. Enter loads a stage and waits for Playing, and
 * Use taps a sub skill icon and waits through the Skill state and the drop it starts. Assertions
 * then read the board arrays (indexed x * 9 + y), HUD texts, the log and StageManager.SubSkill
 * recasts. Paint gives the board known, line-free colours before skills whose result depends on
 * colour, and Turn runs the gimmick turn hooks without a move.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Xunit;
using multi;
using GameScene.Manager;
using GameScene.Object;

namespace Game.Tests
{
	/// <summary>The card skills in the Game scene. seed/skill.json's player uid0021 holds cards 2101-2113, each
	/// with a sub skill (and some a leader skill) named by its effect.</summary>
	public class SkillTests : GameTest
	{
		/// <summary>The Game scene entered as from the map (puzzleStartAPI with these four cards, then Game), until Playing.</summary>
		void Enter(int stage, params int[] cards)
		{
			LoadStage(stage, "uid0021", 5, cards);
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 30f));
			// Every cell whose move gimmick is in any state other than plain cell must hold a null
			// piece; i / 9 is x and i % 9 is y, so i = 40 checks (4, 4).
			Assert.DoesNotContain(Enumerable.Range(0, 81), i => Gimmick(i / 9, i % 9).state != GimmickManager.MoveGimmickState.cell && PieceManager.PieceMap[i] != null);    // no piece under a move gimmick
		}

		/// <summary>
		/// Slot 0 is the leader's icon, slots 1-3 the sub skills.
		/// </summary>
		static string Num(int slot) { return Find<Text>("SkillIcon" + slot + "/num").text; }

		static int Score { get { return int.Parse(Find<Text>("GameManager/scoreRender").text); } }

		/// <summary>
		/// Pieces are checked for null because cells under move gimmicks hold none.
		/// </summary>
		static int Count(PieceManager.PieceState state) { return PieceManager.PieceMap.Count(p => p != null && p.State == state); }

		static int Count(PieceManager.PieceType type) { return PieceManager.PieceMap.Count(p => p != null && p.Type == type); }

		static int Count(GimmickManager.MoveGimmickState state) { return GimmickManager.moveGimmicks.Count(g => g != null && g.state == state); }

		static int Count(GimmickManager.FixGimmickState state) { return GimmickManager.fixGimmicks.Count(g => g != null && g.state == state); }

		/// <summary>
		/// Column-major: index 9 is (1, 0), and y runs up the screen (480 + 120y).
		/// </summary>
		static Piece At(int x, int y) { return PieceManager.PieceMap[x * 9 + y]; }

		static MoveGimmick Gimmick(int x, int y) { return GimmickManager.moveGimmicks[x * 9 + y]; }

		/// <summary>The board in colours (x + 2y) % 5: no line, and no line either when one colour turns into the next.</summary>
		static void Paint()
		{
			// Horizontal neighbours differ by 1 and vertical ones by 2 mod 5, so three in a row
			// are c, c+1, c+2 and three in a column c, c+2, c+4: never equal. Every cell must hold
			// a piece, or the call throws NullReferenceException.
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++) { At(x, y).ChangeState(0, (x + 2 * y) % 5, 0); At(x, y).ID = (x + 2 * y) % 5; }
		}

		static void Turn()
		{
			// Begin before end, as a real turn runs them, with no swap made and no move spent.
			GimmickManager.callBeginOfTurn();
			GimmickManager.callEndOfTurn();
			// Gives what the hooks start time to play out before the test reads the gimmicks.
			Engine.Wait(1.5f);
		}

		/// <summary>Taps the icon of sub skill slot 1-3: the cut-in puts the game in the Skill state, the effect ends it.</summary>
		static void Use(int slot)
		{
			// The tap is made only from an idle Playing board.
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 15f));
			Assert.True(Engine.Tap("SkillIcon" + slot));
			// The failure message shows the state reached and the slot's recast, the usual reasons
			// the skill would not start.
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Skill), 1f), GameManager.curState + " " + StageManager.SubSkill[slot].restTurn);
			// Waiting twice around the pause catches the drop that the skill's end starts after
			// the first idle check has already passed.
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 15f));
			Engine.Wait(0.5f);    // the drop a skill starts when it ends
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 15f));
		}

		[Fact]
		public void TheHudShowsEachCardsRecastTheLeaderShortensItTurnsCountItDownAndAContinueRefillsAll()
		{
			Enter(21, 2101, 2102, 2103, 2104);
			// RandomDelete 3 - RecastDown 2; DesignationDelete 2; ScoreDouble 1; TurnRecover 0
			Assert.Equal(new[] { "1", "2", "1", "0" }, Enumerable.Range(0, 4).Select(Num).ToArray());
			// Slot 2's recast of 2 is not yet ready.
			Assert.False(Active("SkillIcon2/ready"));
			// Counts each recast down by one: 1 to 0, 2 to 1, 1 to 0, and 0 stays 0.
			SkillManager.skillMana.SetSubSkillTurn();
			Assert.Equal(new[] { "0", "1", "0", "0" }, Enumerable.Range(0, 4).Select(Num).ToArray());
			Assert.True(Active("SkillIcon2/ready"));
			Assert.True(Active("SkillIcon2/light"));
			// Sets every recast to 0, so slot 1 shows ready again.
			SkillManager.skillMana.ContinueSubskills();
			Assert.Equal(0, StageManager.SubSkill[1].restTurn);
			Assert.True(Active("SkillIcon1/ready"));
		}

		[Fact]
		public void ATappedSubSkillRunsOnceThenTheGameGoesOnPlaying()
		{
			// Needed before Enter so that the icons carry the member sprites checked below.
			FirstLaunch();    // the members' icons
			Enter(21, 2101, 2102, 2103, 2104);
			Assert.Equal(new[] { "aoyama_icons", "seki_icons", "imaoji_icons" }, new[] { 1, 2, 3 }.Select(i => Find<Image>("SkillIcon" + i).sprite.name).ToArray());
			Use(3);
			Assert.Equal(25, GameManager.action.MoveCount);    // TurnRecover 5 on a 20-move stage
			// -1 marks a skill spent for the rest of the stage.
			Assert.Equal(-1, StageManager.SubSkill[3].restTurn);
			// The second tap is not asserted; the unchanged move count shows that the spent skill
			// did not run again.
			Engine.Tap("SkillIcon3");
			Engine.Wait(4f);
			Assert.Equal(25, GameManager.action.MoveCount);
		}

		[Fact]
		public void ARecastHealLeavesAReadySkillReadyAndASpentOneSpent()
		{
			Enter(21, 2102, 2113, 2104, 2101);
			Use(1);    // HealOthersRecast 2: RandomDelete's 3 to 1; TurnRecover stays ready, the spent heal stays spent
			Assert.Equal(new[] { -1, 0, 1 }, new[] { 1, 2, 3 }.Select(i => StageManager.SubSkill[i].restTurn).ToArray());
			Enter(21, 2104, 2156, 2101, 2102);
			Use(1);    // HealLeaderRecast 2: the leader's TurnRecover stays ready
			Assert.Equal(0, StageManager.SubSkill[0].restTurn);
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
		public void LeaderPassivesChangeTimeTargetsEviRateTheStartBoardAndCanSkill()
		{
			Enter(22, 2108, 2101, 2102, 2103);
			// The moves text shows seconds on a time stage; the range allows a second or two to
			// tick off after Playing begins.
			Assert.InRange(int.Parse(Find<Text>("GameManager/moveRender").text), 68, 70);    // TimeUp 10 on a 60 s stage
			Enter(21, 2106, 2101, 2102, 2103);
			Assert.Equal("8", GameObject.Find("Canvas").transform.Find("puzzleTargetObj/targetNum2/num").GetComponent<Text>().text);    // TargetDown 50: 15 to 8
			Enter(21, 2107, 2101, 2102, 2103);
			Assert.Equal(1.5f, GameManager.action.eviRate);    // EviBonusUp 50
			Enter(21, 2109, 2101, 2102, 2103);
			// Polled, since the start bombs may appear after Playing is reached.
			Assert.True(Engine.RunUntil(() => Count(PieceManager.PieceState.bomb) == 3, 5f));    // PowerPieceUpStartForBomb 3
			Enter(21, 2110, 2101, 2102, 2103);
			Assert.Equal(new[] { 1, 1, 1 }, new[] { 1, 2, 3 }.Select(i => StageManager.SubSkill[i].restTurn).ToArray());    // CanSkillAll 100
		}

		[Fact]
		public void ARandomDeleteClearsPiecesAndScores()
		{
			Enter(21, 2104, 2101, 2103, 2102);
			// Makes slot 1's RandomDelete ready before Use taps it.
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
			// No score yet shows that nothing is deleted before a cell is picked.
			Assert.Equal(0, Score);
			Engine.Drag(60 + 120 * 4, 480 + 120 * 4, 60 + 120 * 4, 480 + 120 * 4);    // a finger held on the piece for a few frames
			// The message adds the last 30 log lines to show where the skill stopped.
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
			// Use's own waits are the check here: each skill must hand the board back to Playing.
			Use(1);
			Use(2);
		}

		[Fact]
		public void MachineGunCountsTapsForFiveSecondsThenClearsThatShare()
		{
			Enter(21, 2104, 2107, 2103, 2101);
			Assert.True(Engine.Tap("SkillIcon1"));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.WaitingInputInSkill), 10f));
			// Ten taps 0.1 s apart fall inside the five-second window.
			for (int i = 0; i < 10; i++) { Engine.Touch(500, 900); Engine.Wait(0.1f); }
			// The score is still 0 because the clearing comes only when the window ends.
			Assert.Equal(0, Score);
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 15f));
			Assert.True(Score > 0);
		}

		[Fact]
		public void ThePausesSkillCheckShowsThePartysSkills()
		{
			Enter(21, 2101, 2102, 2103, 2104);
			Assert.True(Engine.Tap("PauseButton"));
			Assert.True(Engine.Tap("SkillCheckButton"));
			Engine.Wait(1f);
			// The leader 2101's skill name is shown on the check frame.
			Assert.Equal("RecastDown", Find<Text>("LeaderSkillFrame/LeaderSkill/Name").text);
		}

		[Fact]
		public void StateAndTypeSkillsTurnPiecesIntoEviWakeTheSleepersAndRecolour()
		{
			Enter(25, 2101, 2106, 2117, 2115);    // RandomDelete 3 - RecastDown 2; StateChange 3 (normal -> evi), WakeUp 3, TypeChange 3 (seki -> natsume)
			int evi = Count(PieceManager.PieceState.eviPiece);
			Use(1);
			Assert.Equal(evi + 3, Count(PieceManager.PieceState.eviPiece));
			SkillManager.skillMana.SetSubSkillTurn();    // the next turn counts the recasts down
			Assert.Equal("0", Num(0));
			// Stage 25 starts with five sleepers; WakeUp 3 leaves two.
			Assert.Equal(5, Count(PieceManager.PieceState.sle));
			Use(2);
			Assert.True(Engine.RunUntil(() => Count(PieceManager.PieceState.sle) == 2, 2f));
			// Repainting gives the TypeChange known counts of each type.
			Paint();
			int seki = Count(PieceManager.PieceType.seki), natsume = Count(PieceManager.PieceType.natsume);
			Use(3);
			Assert.Equal(seki - 3, Count(PieceManager.PieceType.seki));
			Assert.Equal(natsume + 3, Count(PieceManager.PieceType.natsume));
		}

		[Fact]
		public void TypeDeleteAndBothShufflesChangeTheBoard()
		{
			Enter(21, 2104, 2116, 2118, 2109);    // TypeDelete 3 (imaoji), ShuffleS, ShuffleW
			Use(1);
			Assert.True(Score > 0);
			for (int slot = 2; slot <= 3; slot++)
			{
				// One digit per cell; p.Type would throw on a null piece, so this needs a full
				// board.
				string before = string.Concat(PieceManager.PieceMap.Select(p => (int)p.Type));
				Use(slot);
				// Each shuffle, ShuffleS and then ShuffleW, must change at least one cell's type.
				Assert.NotEqual(before, string.Concat(PieceManager.PieceMap.Select(p => (int)p.Type)));
			}
		}

		[Fact]
		public void SwapPieceSwapsTheTwoPickedPieces()
		{
			Enter(21, 2104, 2119, 2103, 2101);
			// Paint makes (0, 0) colour 0 and (1, 0) colour 1.
			Paint();
			Assert.True(Engine.Tap("SkillIcon1"));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.WaitingInputInSkill), 10f));
			Engine.Wait(1f);
			Engine.Drag(60, 480, 60, 480);    // (0,0) colour 0
			Engine.Wait(0.5f);
			Engine.Drag(180, 480, 180, 480);    // (1,0) colour 1
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing), 10f));
			// Each cell now holds the type of the other's former piece.
			Assert.Equal(new[] { PieceManager.PieceType.seki, PieceManager.PieceType.aoyama }, new[] { At(0, 0).Type, At(1, 0).Type });
		}

		[Fact]
		public void CubeAndCloudSkillsHitOnlyTheirGimmicks()
		{
			Enter(23, 2104, 2120, 2121, 2129);    // CubeDamage 2, CubeDelete 2, CloudDelete
			Use(1);    // the two cubes at hp 2 lose one; the one at hp 1 is not hit
			// Cubes at (1, 1), (7, 1) and (4, 1) all end at hp 1.
			Assert.Equal(new[] { 1, 1, 1 }, new[] { Gimmick(1, 1).hp, Gimmick(7, 1).hp, Gimmick(4, 1).hp });
			Use(2);
			Assert.True(Engine.RunUntil(() => Count(GimmickManager.MoveGimmickState.cube) == 1, 2f));
			Use(3);
			Assert.True(Engine.RunUntil(() => Count(GimmickManager.MoveGimmickState.cloud) == 0, 2f));
			// The water at (0, 8) survives the CloudDelete.
			Assert.IsType<Water>(Gimmick(0, 8));
		}

		[Fact]
		public void GimmickDeleteAndDamageSkillsHitTheirGimmick()
		{
			Enter(23, 2104, 2122, 2124, 2127);    // MoveGimicDelete (water), MoveGimmickDamage (weed), FixGimicDelete (wall)
			Use(1);
			Assert.True(Engine.RunUntil(() => Count(GimmickManager.MoveGimmickState.water) == 0, 2f));
			Use(2);
			// The weed at (8, 8) keeps hp 2 after its damage.
			Assert.Equal(2, Gimmick(8, 8).hp);
			Use(3);
			// Fix gimmick index 8 * 9 = 72 is cell (8, 0), where the wall stood.
			Assert.False(GimmickManager.fixGimmicks[8 * 9] is Wall);
		}

		[Fact]
		public void CreationSkillsMakeCloudsAndGlassPlatesAndPlateDeleteTakesHalf()
		{
			Enter(21, 2104, 2134, 2135, 2110);    // CreateMoveGimmick 2 (clouds), CreateFixGimmick 2, PlateDelete 50%
			Use(1);
			Assert.Equal(2, Count(GimmickManager.MoveGimmickState.cloud));
			Use(2);
			Assert.Equal(2, Count(GimmickManager.FixGimmickState.board));
			Use(3);
			Assert.True(Engine.RunUntil(() => Count(GimmickManager.FixGimmickState.board) == 1, 3f));
		}

		[Fact]
		public void BossSkillsHitTheBossAndHoldIt()
		{
			Enter(24, 2104, 2131, 2125, 2132);    // boss_attack 2, MoveGimmickDamageNum 3 (Kujyo), boss_delay 2
			Use(1);
			Assert.Equal(10, Gimmick(4, 4).hp);
			Use(2);
			// The 3 of MoveGimmickDamageNum takes the boss from 10 to 7.
			Assert.Equal(7, Gimmick(4, 4).hp);
			Use(3);
			// After boss_delay, one turn passes and the boss must still be a Kujyo at (4, 4).
			Turn();
			Assert.IsType<Kujyo>(Gimmick(4, 4));
		}

		[Fact]
		public void WaitNumHoldsTheTraffickerOffTheJunkie()
		{
			Enter(24, 2104, 2126, 2103, 2101);    // MoveGimmickWaitNum 2 (trafficker)
			Use(1);
			// Two turns pass with the trafficker held: it stays at (0, 8) and the stage is not
			// lost.
			Turn();
			Turn();
			Assert.IsType<Trafficker>(Gimmick(0, 8));
			Assert.NotEqual(GameState.Lose, GameManager.curState);
		}

		[Fact]
		public void AContinueAfterTheLastMoveRefillsEverySkillAndTheirLightsGlow()
		{
			Enter(21, 2101, 2104, 2103, 2102);
			Use(1);    // TurnRecover: used once a stage
			Assert.Equal(-1, StageManager.SubSkill[1].restTurn);
			// After TurnRecover MoveCount is 25, so this stores 1 - 25 = -24.
			GameManager.action.MoveCount = 1 - GameManager.action.MoveCount;
			Paint();
			// Row 0 reads 0 1 2 after Paint; (1, 0) becomes 0 and (2, 1), (2 + 2) % 5 = 4, becomes
			// 0, so swapping (2, 0) with (2, 1) makes 0 0 0.
			foreach (Piece p in new[] { At(1, 0), At(2, 1) }) { p.ChangeState(0, 0, 0); p.ID = 0; }
			// Screen x 300 is 60 + 120 * 2, and y 480 to 600 goes from row 0 to row 1.
			Engine.Drag(300, 480, 300, 600);    // (2,0) <-> (2,1): a line of colour 0 on the bottom row, the last move
			Assert.True(Engine.RunUntil(() => Active("ContinueWindow"), 20f));
			Assert.True(Engine.Tap("ContinueButton"));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing), 10f));
			// The continue resets every slot to 0, the spent TurnRecover's -1 included.
			Assert.Equal(new[] { 0, 0, 0, 0 }, StageManager.SubSkill.Select(s => s.restTurn).ToArray());
			Assert.True(Active("SkillIcon1/ready"));
			Engine.Wait(1f);
			Transform light = Engine.FindActive("SkillIcon1/light").transform;
			// After a second the light's animation has turned it and faded the second image.
			Assert.NotEqual(Quaternion.identity, light.Find("Light").rotation);
			Assert.True(light.Find("Light(1)").GetComponent<Image>().color.a < 1f);
		}

		[Fact]
		public void MoveGimmickActionPopsTheCrackerAndSwitchOnPressesTheLitSwitch()
		{
			Enter(26, 2104, 2123, 2103, 2101);    // MoveGimmickAction (the cracker pops and strikes the cloud above)
			Use(1);
			Assert.True(Engine.RunUntil(() => Count(GimmickManager.MoveGimmickState.cracker) == 0 && Count(GimmickManager.MoveGimmickState.cloud) == 0, 3f));
			Enter(27, 2104, 2133, 2103, 2101);    // switch_on
			// Left out, no switch would be lit for switch_on to press.
			Turn();    // the first turn lights a switch
			int left = GameManager.action.TargetScores[0].disappearVal;
			Use(1);
			// Pressing the lit switch takes one off the first target.
			Assert.Equal(left - 1, GameManager.action.TargetScores[0].disappearVal);
		}

		[Fact]
		public void RandomCreateThunderPutsThunderInTheTopRows()
		{
			Enter(21, 2104, 2137, 2103, 2101);
			Use(1);
			int[] thunder = Enumerable.Range(0, 81).Where(i => GimmickManager.moveGimmicks[i] is Thunder).ToArray();
			Assert.Equal(2, thunder.Length);
			// i % 9 is y, so y >= 6 means the top three rows.
			Assert.All(thunder, i => Assert.True(i % 9 >= 6));
		}

		[Fact]
		public void StateDeleteHeartBombOnAndFixGimmickDamageNumHitTheirTargets()
		{
			Enter(28, 2104, 2114, 2130, 2128);    // a clock at (3,0), a heart bomb at (5,0), no fix gimmick
			int moves = GameManager.action.MoveCount;
			Assert.Equal(1, Count(PieceManager.PieceState.clock));
			// The 5 moves are the clock's own, added when it is taken.
			Use(1);    // StateDelete (clocks): the clock is taken and adds its 5 moves
			Assert.Equal(0, Count(PieceManager.PieceState.clock));
			Assert.Equal(moves + 5, GameManager.action.MoveCount);
			Use(2);    // HeartBombOn: the heart bomb at hp 2 is lit, hp 1
			PieceManager.PieceMap.First(p => p != null && p.State == PieceManager.PieceState.heartBomb).ReturnHp();
			Assert.Equal(1, PieceManager.HeartbBombHp);
			Use(3);    // FixGimmickDamageNum: each of the 81 fix cells takes the skill's damage
			// 81 is every cell of the 9 × 9 board, each logging the exact line "fixcelldamage"
			// once.
			Assert.Equal(81, Log.Count(l => l == "fixcelldamage"));
		}

		[Fact]
		public void CreateMatoLeavesMatoPiecesThatAShotTakes()
		{
			Enter(21, 2104, 2136, 2103, 2101);    // CreateMato 2
			Use(1);
			Assert.Equal(2, Count(PieceManager.PieceState.mato));
			// First throws InvalidOperationException if the skill made no mato.
			PieceManager.PieceMap.First(p => p != null && p.State == PieceManager.PieceState.mato).GimmickDamage();    // a shateki gun's shot
			// One of the two mato pieces is taken, one stays.
			Assert.True(Engine.RunUntil(() => Count(PieceManager.PieceState.mato) == 1, 2f));
		}

		[Fact]
		public void AttributeLeadersCountTheMembersOfTheirAffiliation()
		{
			Enter(21, 2152, 2101, 2103, 2105);    // four of affiliation 1: AttributeTurnUp 100
			// 24 is stage 21's 20 moves plus 4.
			Assert.Equal(24, GameManager.action.MoveCount);
			Enter(21, 2147, 2101, 2103, 2105);    // AttributeRecastDown 2: RandomDelete's recast 3
			// RandomDelete's recast of 3, less 2, shows as 1.
			Assert.Equal("1", Num(1));
			Enter(21, 2145, 2101, 2103, 2105);    // AttributeRainbow 25 × 4 %
			Assert.True(Engine.RunUntil(() => Count(PieceManager.PieceState.rainbow) == 1, 5f));
		}

		[Fact]
		public void DesignationCreateMoveGimmickPutsACloudOnThePickedCellAndPlayGoesOn()
		{
			Enter(21, 2104, 2142, 2103, 2101);
			Assert.True(Engine.Tap("SkillIcon1"));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.WaitingInputInSkill), 10f));
			// A held finger on cell (4, 4), at screen (540, 960), picks it.
			Engine.Drag(60 + 120 * 4, 480 + 120 * 4, 60 + 120 * 4, 480 + 120 * 4);
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 15f));
			Assert.Equal(GimmickManager.MoveGimmickState.cloud, Gimmick(4, 4).state);
		}
	}
}
