using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using GameScene.Manager;
using GameScene.Object;
using multi;
using Xunit;

namespace Game.Tests
{
	/// <summary>The emitters, on the stages 41-47 entered as the map does (puzzleStartAPI, then Game) and played with drags.</summary>
	public class EmitterTests : GameTest
	{
		/// <summary>
		/// Same index rule as PieceMap: x * 9 + y.
		/// </summary>
		static MoveGimmick At(int x, int y) { return GimmickManager.moveGimmicks[x * 9 + y]; }

		static Piece PieceAt(int x, int y) { return PieceManager.PieceMap[x * 9 + y]; }

		// Cell (x, y) is at screen (60 + 120x, 480 + 120y); each stage's board holds one swap that makes a line.
		static void Swap(int x1, int y1, int x2, int y2)
		{
			Engine.Drag(60 + 120 * x1, 480 + 120 * y1, 60 + 120 * x2, 480 + 120 * y2);
		}

		void Enter(int stage)
		{
			LoadStage(stage, "uid0001", 5);
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 30f));
		}

		void WaitForTurn()
		{
			// Win counts as done too, since a match can clear the stage's target.
			Assert.True(Engine.RunUntil(() => !GameManager.CheckState(GameState.DropAndSpawn) && !PieceManager.action.pieceDropRunning
				&& (GameManager.CheckState(GameState.Playing) || GameManager.CheckState(GameState.Win)), 20f));
			Engine.Wait(1f);
		}

		/// <summary>A turn with no match: every gimmick's begin and end of turn.</summary>
		static void Turn()
		{
			// Nothing is matched between begin and end, so only the gimmicks' turn effects run.
			GimmickManager.callBeginOfTurn();
			GimmickManager.callEndOfTurn();
			Engine.Wait(1.5f);
		}

		static int Sleeping()
		{
			int n = 0;
			foreach (Piece p in PieceManager.PieceMap) if (p != null && p.State == PieceManager.PieceState.sle) n++;
			return n;
		}

		[Fact]
		public void AHitBellPutsItsNineCellsToSleepAndAHitKingyoFloodsItsNine()
		{
			Enter(41);
			Swap(2, 3, 3, 3);    // a column at x 3, between the bell (2,2) and the kingyo (4,2)
			WaitForTurn();
			// The bell's eight neighbours sleep; the bell's own cell is skipped.
			for (int x = 1; x <= 3; x++)
				for (int y = 1; y <= 3; y++)
					if (x != 2 || y != 2) Assert.Equal(PieceManager.PieceState.sle, PieceAt(x, y).State);
			// the kingyo's nine: the bell's sleeping column stays, the normal pieces become water
			foreach (Vector2Int c in new[] { new Vector2Int(4, 1), new Vector2Int(4, 3), new Vector2Int(5, 1), new Vector2Int(5, 2), new Vector2Int(5, 3) })
				Assert.IsType<Water>(At(c.x, c.y));
			Assert.IsType<Bell>(At(2, 2));
			Assert.IsType<Kingyo>(At(4, 2));
		}

		[Fact]
		public void AHitChimneySmokesItsEightNeighboursAndTheSlothSendsOnePieceToSleepEveryOtherTurn()
		{
			Enter(42);
			Swap(3, 0, 3, 1);    // a row at y 1 under the chimney (2,2)
			WaitForTurn();
			for (int x = 1; x <= 3; x++)
				for (int y = 1; y <= 3; y++)
					if (x != 2 || y != 2)
					{
						// Each smoked neighbour becomes a cloud of hp 2.
						Assert.IsType<Cloud>(At(x, y));
						Assert.Equal(2, At(x, y).hp);
					}
			// One sleeper after this turn, still one after the next, two after the one after.
			Assert.Equal(1, Sleeping());
			Turn();
			Assert.Equal(1, Sleeping());
			Turn();
			Assert.Equal(2, Sleeping());
		}

		[Fact]
		public void AHitCrackerStrikesTheThreeCellsAboveAndGoesAndAHitThunderStrikesItsColumnDownAndItDriftsEachTurn()
		{
			Enter(43);
			// Kept before the swap; different objects after it show the pieces were struck and
			// refilled.
			Piece[] above = { PieceAt(1, 2), PieceAt(2, 2), PieceAt(3, 2) };
			Swap(3, 1, 3, 0);    // a row at y 0 under the cracker (2,1)
			WaitForTurn();
			Assert.Equal(GimmickManager.MoveGimmickState.cell, At(2, 1).state);
			for (int i = 0; i < 3; i++) Assert.NotSame(above[i], PieceAt(1 + i, 2));
			// the thunder (6,4) took a step left or right at the end of the turn
			Assert.IsNotType<Thunder>(At(6, 4));
			// The thunder drifted one cell from x 6 to a random side, so that side is read back.
			int tx = At(5, 4) is Thunder ? 5 : 7;
			Assert.IsType<Thunder>(At(tx, 4));
			Piece[] below = { PieceAt(tx, 0), PieceAt(tx, 1), PieceAt(tx, 2), PieceAt(tx, 3) };
			Piece beside = PieceAt(tx, 5);
			// Hitting the cell above the thunder sets off its strike down to y 0.
			GridManager.GridObjDamage(tx, 5, PieceManager.PieceType.aoyama);
			Engine.Wait(1.5f);
			for (int y = 0; y < 4; y++) Assert.NotSame(below[y], PieceAt(tx, y));
			Assert.Same(beside, PieceAt(tx, 5));
		}

		[Fact]
		public void TheThunderDriftsAndThePieceItSwappedWithSwapsFromItsNewCell()
		{
			Enter(43);
			Turn();
			// o = 12 - tx is the other side of (6,4): tx 5 gives o 7, tx 7 gives o 5.
			int tx = At(5, 4) is Thunder ? 5 : 7, o = 12 - tx, c = (int)PieceAt(6, 4).Type;
			// a drag on (6,4) puts that piece between two of its colour, a line
			PieceAt(o, 3).ChangeState(0, c, 0);
			// A different colour in the middle, so nothing lines up before the drag.
			PieceAt(o, 4).ChangeState(0, (c + 1) % 5, 0);
			PieceAt(o, 5).ChangeState(0, c, 0);
			WaitForTurn();
			int score = GameManager.action.PuzzleScore;
			Swap(6, 4, o, 4);
			// The line is proved by the score rising within 3 s.
			Assert.True(Engine.RunUntil(() => GameManager.action.PuzzleScore > score, 3f));
		}

		[Fact]
		public void BalloonsSwellEachTurnNotHitTheHeavyOneFliesOffAtSixAndABurstOneBombsTwoCellsAround()
		{
			Enter(44);
			Swap(3, 8, 3, 7);    // a row far from both
			WaitForTurn();
			// Both balloons stand at hp 4 after the first turn.
			Assert.Equal(4, At(2, 2).hp);
			Assert.Equal(4, At(6, 2).hp);
			Turn();
			Turn();
			// The heavy balloon at (6,2) is gone after two more turns.
			Assert.Equal(GimmickManager.MoveGimmickState.cell, At(6, 2).state);
			MoveGimmick balloon = At(2, 2);
			Assert.Equal(6, balloon.hp);
			Turn();
			Assert.Equal(6, balloon.hp);    // six at most
			// Six hits on the cell under the balloon burst it at hp 6.
			for (int i = 0; i < 6; i++) GridManager.GridObjDamage(2, 1, PieceManager.PieceType.aoyama);
			Engine.Wait(1.5f);
			Assert.Equal(GimmickManager.MoveGimmickState.cell, At(2, 2).state);
			Assert.Equal(GimmickManager.MoveGimmickState.cell, At(2, 4).state);   // the cloud two above
		}

		[Fact]
		public void CannonsFireAwayFromTheMatchTheShatekiGunHitsOnlyTheFirstAndTheMovingBeamFollowsItsShot()
		{
			Enter(45);
			// The clouds are kept as objects, so their hp can be read even once they are gone.
			MoveGimmick[] clouds = { At(3, 5), At(3, 7), At(4, 5), At(4, 7) };
			Swap(5, 2, 5, 3);    // a row at y 3 under the three cannons (3,4) (4,4) (5,4)
			Engine.Wait(0.2f);   // the shots, before the refill's own lines
			// Only the cloud at (4,7) is left with hp 1.
			Assert.Equal(new[] { 0, 0, 0, 1 }, System.Array.ConvertAll(clouds, c => c.hp));
			WaitForTurn();
			Assert.IsType<BeamDrop>(At(3, 4));
			Assert.IsType<ShatekiGun>(At(4, 4));
			// the moving beam took a step where it last shot (up, unless a line of the refill hit it again)
			Assert.IsNotType<MovingBeam>(At(5, 4));
			Assert.Contains(new[] { At(5, 5), At(6, 4), At(5, 3) }, g => g is MovingBeam);
		}

		[Fact]
		public void OnlyTheLitOrderSwitchCountsAndItLightsAnother()
		{
			Enter(46);
			Swap(3, 8, 3, 7);    // the first turn lights one switch
			WaitForTurn();
			// Switches sit at (1,1), (4,4) and (7,1).
			List<int> switches = new List<int> { 1 * 9 + 1, 4 * 9 + 4, 7 * 9 + 1 };
			int lit = GimmickManager.GETSWITCH();
			Assert.Contains(lit, switches);
			GameManager.TargetScore target = GameManager.action.TargetScores[0];
			int left = target.disappearVal;
			int dark = switches.Find(s => s != lit);
			// Index / 9 gives x and index % 9 - 1 gives the cell under the switch. For example, 40
			// gives (4,3).
			GridManager.GridObjDamage(dark / 9, dark % 9 - 1, PieceManager.PieceType.aoyama);
			Assert.Equal(left, target.disappearVal);
			GridManager.GridObjDamage(lit / 9, lit % 9 - 1, PieceManager.PieceType.aoyama);
			Assert.Equal(left - 1, target.disappearVal);
			// A pressed switch hands the light to another of the three.
			Assert.NotEqual(lit, GimmickManager.GETSWITCH());
			Assert.Contains(GimmickManager.GETSWITCH(), switches);
			GridManager.GridObjDamage(lit / 9, lit % 9 - 1, PieceManager.PieceType.aoyama);   // once pressed, it counts no more
			Assert.Equal(left - 1, target.disappearVal);
		}

		[Fact]
		public void FootmarksHideUnderCloudsAndOnlyTheTargetOnesFlyToTheTargetWhenUncovered()
		{
			Enter(47);
			Swap(3, 8, 3, 7);    // the first turn picks the two target places of the four
			WaitForTurn();
			int[,] marks = { { 1, 1 }, { 3, 3 }, { 5, 1 }, { 7, 3 } };
			for (int i = 0; i < 4; i++)
			{
				Assert.IsType<Footmark>(At(marks[i, 0], marks[i, 1]));
				Assert.Equal(GimmickManager.MoveGimmickState.cloud, At(marks[i, 0], marks[i, 1]).state);
				// Each footmark is hit through the cell under it.
				GridManager.GridObjDamage(marks[i, 0], marks[i, 1] - 1, PieceManager.PieceType.aoyama);
			}
			Engine.Wait(0.5f);
			int left = 0;
			for (int i = 0; i < 4; i++) if (At(marks[i, 0], marks[i, 1]) is Footmark) left++;
			Assert.Equal(2, left);    // the others became cells at once
			// Time for the target footmarks to fly to the target.
			Engine.Wait(4f);
			for (int i = 0; i < 4; i++) Assert.Equal(GimmickManager.MoveGimmickState.cell, At(marks[i, 0], marks[i, 1]).state);
			Assert.Equal(0, GameManager.action.TargetScores[0].disappearVal);
		}
	}
}
