/*
 * Exercises the board gimmicks and gimmick pieces of the Game scene on stages 11 to 18. Each test
 * loads a stage through the shared test base and waits until the board exists and, usually, until
 * play has started. It then drives the managers directly: it damages cells with
 * GridManager.GridObjDamage, calls skill and power damage on single gimmicks, runs turns through
 * the begin- and end-of-turn hooks, or paints the pieces and drags a real swap. The moveGimmicks,
 * fixGimmicks and PieceMap arrays are all read with the index x * 9 + y. Results are awaited with
 * Engine.RunUntil timeouts because removals, spreads and walks play out over animation frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using GameScene.Manager;
using GameScene.Object;
using multi;
using Xunit;

namespace Game.Tests
{
	/// <summary>The gimmicks on the board of the Game scene, entered as the map does (puzzleStartAPI, then Game) on the stages 11-19.</summary>
	public class GimmickTests : GameTest
	{
		/// <summary>
		/// The board is 9 by 9 with the column as the major index, so cell (x, y) is slot x * 9 +
		/// y; for example (3, 4) is slot 31 and (0, 8) is slot 8.
		/// </summary>
		static MoveGimmick At(int x, int y) { return GimmickManager.moveGimmicks[x * 9 + y]; }

		void Enter(int stageId, bool started = true)
		{
			// Loads the stage as player uid0001, the same player every test in this class uses.
			LoadStage(stageId, "uid0001", 5);
			// Waits for both the scene switch and a filled first slot, so At can be used straight
			// after Enter; the test fails after 15 seconds.
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Game && GimmickManager.moveGimmicks != null
				&& GimmickManager.moveGimmicks[0] != null, 15f));
			// Passing started as false lets a test inspect the board before the opening sequence
			// ends, as the layout test does.
			if (started) Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 15f));   // 開始の演出が終わるまで
		}

		[Fact]
		public void AStagesGimmickIdsBecomeTheirGimmicksOnTheBoard()
		{
			// Only the initial layout is checked here, so there is no need to wait for play to
			// start.
			Enter(11, false);
			Assert.IsType<Cloud>(At(4, 4));
			Assert.Equal(3, At(4, 4).hp);
			Assert.IsType<Cube>(At(1, 1));
			Assert.IsType<Water>(At(0, 8));
			Assert.IsType<Glassplate>(GimmickManager.fixGimmicks[2 * 9 + 0]);
			// (0,0) holds no movable gimmick, so its slot reports the plain cell state.
			Assert.Equal(GimmickManager.MoveGimmickState.cell, At(0, 0).state);
			// 空のマス (FixCell) はギミックではない
			Assert.False(GimmickManager.isGimmick(0));
			// isGimmick takes the flat index: 0 is (0,0), which is empty, and 40 is (4,4), where
			// the cloud sits.
			Assert.True(GimmickManager.isGimmick(4 * 9 + 4));
		}

		[Fact]
		public void AMatchNextToACloudDamagesItAndAtHpZeroItBecomesACellWithItsScore()
		{
			Enter(11);
			GameManager game = GameManager.action;
			int score = game.PuzzleScore;
			GridManager.GridObjDamage(3, 3, PieceManager.PieceType.aoyama);   // (3,4) の下のマッチ
			Assert.True(Engine.RunUntil(() => At(3, 4).state == GimmickManager.MoveGimmickState.cell, 3f));
			// The check is a lower bound because the damage may set off other scoring on top of
			// the cloud's 80.
			Assert.True(game.PuzzleScore >= score + 80);
			GridManager.GridObjDamage(4, 3, PieceManager.PieceType.aoyama);   // 3段の雲は一段減るだけ
			// A fixed wait is used here because nothing should change state: the 3-hp cloud only
			// drops to 2 and stays a Cloud.
			Engine.Wait(1f);
			Assert.IsType<Cloud>(At(4, 4));
			Assert.Equal(2, At(4, 4).hp);
		}

		[Fact]
		public void KujyoAtAHpOfFiveTimesShortensTheMovesAtTheEndOfTurnAndDiesFor3000()
		{
			Enter(12);
			GameManager game = GameManager.action;
			MoveGimmick boss = At(4, 4);
			Assert.IsType<Kujyo>(boss);
			int moves = game.MoveCount;
			// The damage has to fall between the begin and end hooks so that it counts as an
			// attack made during the turn.
			GimmickManager.callBeginOfTurn();
			boss.SkillDamage(); boss.SkillDamage();    // hp 12 -> 10 (ターン中の攻撃)
			GimmickManager.callEndOfTurn();
			// Taking hp from 12 to 10, a multiple of five, makes the end of the turn take exactly
			// five moves off the counter.
			Assert.True(Engine.RunUntil(() => game.MoveCount == moves - 5, 5f));
			// The boss is looked up again by type because after the turn it may no longer be at
			// (4,4).
			Kujyo moved = (Kujyo)System.Array.Find(GimmickManager.moveGimmicks, g => g is Kujyo);
			int score = game.PuzzleScore;
			// Ten damage takes the remaining 10 hp to zero, so the Kujyo must leave the array and
			// add at least 3000 points.
			moved.SkillDamage(10);
			Assert.True(Engine.RunUntil(() => System.Array.Find(GimmickManager.moveGimmicks, g => g is Kujyo) == null, 5f));
			Assert.True(game.PuzzleScore >= score + 3000);
		}
			/// <summary>
			/// One gimmick turn with no piece play: begin and end hooks, then 1.5 seconds for walks
			/// to animate. Unlike PieceTurn, it does not run the piece hooks.
			/// </summary>
			static void Turn()
		{
			GimmickManager.callBeginOfTurn();
			GimmickManager.callEndOfTurn();
			Engine.Wait(1.5f);
		}

		[Fact]
		public void ATraffickerWalksToTheJunkieAndReachingItLosesTheStage()
		{
			Enter(13);
			// The trafficker starts at (0,8) and walks one cell per turn along row 8 towards the
			// junkie at (3,8).
			Assert.IsType<Trafficker>(At(0, 8));
			Assert.IsType<Junkie>(At(3, 8));
			// Slot 72 is (8,0).
			Assert.IsType<Wall>(GimmickManager.fixGimmicks[8 * 9 + 0]);
			Turn();
			Assert.IsType<Trafficker>(At(1, 8));
			Assert.NotEqual(GameState.Lose, GameManager.curState);
			Turn();
			Assert.IsType<Trafficker>(At(2, 8));
			// After the second turn the trafficker stands at (2,8), next to the junkie, and the
			// stage is lost.
			Assert.Equal(GameState.Lose, GameManager.curState);
		}

		static Piece PieceAt(int x, int y) { return PieceManager.PieceMap[x * 9 + y]; }

		// A swap of (x, y+dy) with (x, y) that lines up three of a sixth colour on row y, centred on x: the board is painted
		// (x + 2y) % 5 around it, so nothing else lines up.
		static void MatchRowAt(int x, int y, int dy = -1)
		{
			// With the default dy of -1, the piece at the lower y is dragged onto (x, y). For
			// example, MatchRowAt(3, 3) drags (3,2) onto (3,3), between (2,3) and (4,3). A dy of 1
			// drags from the higher y instead, which is needed on row 0.
			MatchAt(new Vector2(x, y + dy), new Vector2(x, y), new Vector2(x - 1, y), new Vector2(x + 1, y));
		}

		// The board painted without a line, then the piece at `from` and the two cells of `line` in one colour, and `from` dragged onto `to`.
		static void MatchAt(Vector2 from, Vector2 to, params Vector2[] line)
		{
			// (i + 2j) % 5 changes by 1 along a row and by 2 along a column, so no three
			// neighbours share a colour. On row 3, for example, the colours run 1, 2, 3, 4, 0.
			// Only pieces in the normal state are repainted, so gimmick pieces keep theirs.
			for (int i = 0; i < 9; i++)
				for (int j = 0; j < 9; j++)
					if (PieceAt(i, j) != null && PieceAt(i, j).State == PieceManager.PieceState.normal) { PieceAt(i, j).ChangeState(0, (i + 2 * j) % 5, 0); PieceAt(i, j).ID = (i + 2 * j) % 5; }
			// Only the first two line cells and from get colour 5; any further line entries are
			// ignored, and to keeps its painted colour.
			foreach (Vector2 c in new Vector2[] { line[0], line[1], from })
			{
				// The colour is set both through ChangeState and in the ID field.
				PieceAt((int)c.x, (int)c.y).ChangeState(0, 5, 0);
				PieceAt((int)c.x, (int)c.y).ID = 5;
			}
			// Cell centres on screen are 60 + 120x across and 480 + 120y down; for example, (3,3)
			// maps to (420, 840).
			Engine.Drag(60 + 120 * from.x, 480 + 120 * from.y, 60 + 120 * to.x, 480 + 120 * to.y);
		}

		static bool TurnOver()
		{
			// The short pause lets the turn started by the drag begin before the idle conditions
			// are polled.
			Engine.Wait(0.5f);
			// The turn is over only when dropping, spawning and the end check have all stopped and
			// the game is back in Playing or has reached Lose. The method returns false after 15
			// seconds, so callers assert on the result.
			bool over = Engine.RunUntil(() => !GameManager.CheckState(GameState.DropAndSpawn) && !PieceManager.action.pieceDropRunning
				&& !PieceManager.action.owariCheck && (GameManager.CheckState(GameState.Playing) || GameManager.CheckState(GameState.Lose)), 15f);
			Engine.Wait(0.3f);                 // the last counters shown
			return over;
		}

		/// <summary>
		/// Counts the gimmicks currently on the board in the given state.
		/// </summary>
		static int Count(GimmickManager.MoveGimmickState state) { return GimmickManager.countSameGimmicks(state); }

		[Fact]
		public void ATurnWaitsForTheHitWeedAndItsEndReachesEveryGimmick()
		{
			Enter(14);
			MatchRowAt(3, 3);                  // (3,3) は草 (3,4, hp 1) の下
			Assert.True(TurnOver());           // 草の消えるアニメを待ってターンが終わる
			Assert.Equal(GimmickManager.MoveGimmickState.cell, At(3, 4).state);
			// The weed at (5,4) was not attacked, so the end of the turn reached it and it grew to
			// hp 3.
			Assert.Equal(3, At(5, 4).hp);      // 攻撃されなかった草は伸びる
			Assert.Equal(2, At(1, 1).hp);
		}

		[Fact]
		public void ASwapOntoTheBoardOrTheKeyHoleMakesItsLineAndTakesAMove()
		{
			foreach (int x in new[] { 0, 8 })     // 板 (0,0)、鍵穴 (8,0): 隣のピースを入れて縦の列を作る
			{
				// The stage is reloaded on each pass so that MoveCount and the board start fresh.
				Enter(14);
				int moves = GameManager.action.MoveCount;
				// For x = 0, the piece at (1,0) is dragged onto the board cell (0,0) to complete
				// (0,0)-(0,2). For x = 8, the piece at (7,0) is dragged onto the key hole.
				MatchAt(new Vector2(x == 0 ? 1 : 7, 0), new Vector2(x, 0), new Vector2(x, 1), new Vector2(x, 2));
				Assert.True(TurnOver());
				// Exactly one move is used, the same as a swap between ordinary cells.
				Assert.Equal(moves - 1, GameManager.action.MoveCount);
			}
		}

		[Fact]
		public void AMatchAPowerPieceAndASkillDamageAGimmickAndAtHpZeroItIsACell()
		{
			Enter(14);
			GameManager game = GameManager.action;
			int score = game.PuzzleScore;
			GridManager.GridObjDamage(1, 0, PieceManager.PieceType.aoyama);           // わたあめ (1,1) hp 2 の下のマッチ
			// The hit is applied at once: hp drops from 2 to 1 without any wait.
			Assert.Equal(1, At(1, 1).hp);
			// The bomb at (2,2) supplies the second hit on (1,1), which then becomes a cell.
			PieceManager.action.PowerProcess(PieceManager.PowerType.initiatingBomb, new Vector2(2, 2), PieceManager.PieceType.aoyama);
			Assert.True(Engine.RunUntil(() => At(1, 1).state == GimmickManager.MoveGimmickState.cell, 3f));
			Assert.True(game.PuzzleScore >= score + 80);
			GridManager.GridObjDamage(1, 3, PieceManager.PieceType.aoyama);    // ひびはマッチでは消えず、スキルで消える
			// The crack at (1,4) is still a Crack after the match below it.
			Assert.IsType<Crack>(At(1, 4));
			At(1, 4).SkillDelete();
			Assert.True(Engine.RunUntil(() => At(1, 4).state == GimmickManager.MoveGimmickState.cell, 3f));
		}

		[Fact]
		public void BlockersBreakAsTheirRulesSay()
		{
			Enter(14);
			GameManager game = GameManager.action;
			GameManager.TargetScore target = System.Array.Find(game.TargetScores, t => t.targetID == 95);
			int left = target.disappearVal;
			// 星キューブ hp 1 (94) はマッチで消え、隣の id (95) のターゲットを減らす; hp 2 (95) はマッチでは割れず、スキルで割れる
			GridManager.GridObjDamage(3, 0, PieceManager.PieceType.aoyama);
			// (5,0) lies below the 2-hp star cube at (5,1), which a match must leave at hp 2.
			GridManager.GridObjDamage(5, 0, PieceManager.PieceType.aoyama);
			Assert.True(Engine.RunUntil(() => At(3, 1).state == GimmickManager.MoveGimmickState.cell, 3f));
			// Removing the 1-hp star cube at (3,1) lowers the count of target 95 by one.
			Assert.Equal(left - 1, target.disappearVal);
			Assert.Equal(2, At(5, 1).hp);
			At(5, 1).SkillDamage();
			Assert.Equal(1, At(5, 1).hp);
			// ドーナツキューブ: パワーで一段、マッチで消える
			At(7, 1).PowerDamage();
			// The donut cube at (7,1) needs a power hit first and then the match at (7,0).
			GridManager.GridObjDamage(7, 0, PieceManager.PieceType.aoyama);
			// エビ: マッチ二回で消える
			GridManager.GridObjDamage(7, 3, PieceManager.PieceType.aoyama);
			GridManager.GridObjDamage(7, 5, PieceManager.PieceType.aoyama);
			Assert.True(Engine.RunUntil(() => At(7, 1).state == GimmickManager.MoveGimmickState.cell && At(7, 4).state == GimmickManager.MoveGimmickState.cell, 3f));
			// 板 (0,0): 同じ色のパワーで割れて 300 点、ふつうのマスに戻る; 鍵穴は何も受けない
			int score = game.PuzzleScore;
			// Slot 0 is the board on (0,0).
			GimmickManager.fixGimmicks[0].PowerDamage();
			Assert.True(Engine.RunUntil(() => GimmickManager.fixGimmicks[0] is FixCell, 3f));
			Assert.True(game.PuzzleScore >= score + 300);
			// Slot 72 is (8,0), the key hole; it is still there after everything above.
			Assert.IsType<KeyHole>(GimmickManager.fixGimmicks[8 * 9]);
			// (4,5) lies below the lock at (4,6).
			GridManager.GridObjDamage(4, 5, PieceManager.PieceType.aoyama);    // 鍵はマッチを受けない
			Assert.IsType<Lock>(At(4, 6));
		}

		[Fact]
		public void MudMagmaAndAHitOilSpreadAtTheEndOfTheTurn()
		{
			Enter(15);
			MatchRowAt(4, 4);                  // (4,4) は油 (4,5, hp 2) の下
			Assert.True(TurnOver());
			// After the turn, the oil that was hit must have spread so that two oil gimmicks are
			// on the board.
			Assert.True(Engine.RunUntil(() => Count(GimmickManager.MoveGimmickState.oil) == 2, 3f));
			Assert.Equal(2, Count(GimmickManager.MoveGimmickState.muddyWater));
			Assert.Equal(2, Count(GimmickManager.MoveGimmickState.magma));
			// (1,0) lies below the muddy water at (1,1); the change to Water is immediate.
			GridManager.GridObjDamage(1, 0, PieceManager.PieceType.aoyama);    // 泥水は攻撃されると水になる
			Assert.IsType<Water>(At(1, 1));
		}

		[Fact]
		public void ADonutEaterReachingTheMarkCostsTwoMovesAndBothRespawn()
		{
			Enter(16);
			GameManager game = GameManager.action;
			int moves = game.MoveCount;
			Turn();
			// The eater starts at (0,1) and steps down column 0 one cell per turn.
			Assert.IsType<DonutEater>(At(0, 2));
			Turn();                            // (0,3) でマーク (0,4) の隣: 食べて 2 手減り、元の場所に戻る
			Assert.True(Engine.RunUntil(() => At(0, 1) is DonutEater && At(0, 3) is MoveGimmickState, 3f));
			// Eating the mark costs exactly two moves, and no other moves are spent in this test.
			Assert.Equal(moves - 2, game.MoveCount);
			// 倒されたトラフィッカーは、次のターンの終わりにジャンキーが離れたところに生み直す
			// (イーターが元の場所 (0,1) にいるターンに: 空いた (0,1) に生むと、食べて戻るイーターがその上に生まれる)
			System.Array.Find(GimmickManager.moveGimmicks, g => g is Trafficker).PowerDamage();
			Assert.True(Engine.RunUntil(() => Count(GimmickManager.MoveGimmickState.trafficker) == 0, 3f));
			Turn();                            // マークもイーターを一体、離れたところに生む
			Assert.Equal(2, Count(GimmickManager.MoveGimmickState.donutEater));
			Assert.Equal(1, Count(GimmickManager.MoveGimmickState.trafficker));
		}

		static void PieceTurn()
		{
			// The piece hooks wrap the gimmick hooks, so counters on pieces (dynamite, report)
			// also tick each turn.
			PieceManager.callBeginOfTurn();
			GimmickManager.callBeginOfTurn();
			GimmickManager.callEndOfTurn();
			PieceManager.callEndOfTurn();
			Engine.Wait(0.5f);
		}

		/// <summary>
		/// Returns the first piece in that state, or null when none is left; tests wait for null to
		/// see a piece removed.
		/// </summary>
		static Piece Of(PieceManager.PieceState state) { return System.Array.Find(PieceManager.PieceMap, p => p != null && p.State == state); }

		/// <summary>
		/// Reads the number drawn on the piece's DynaNumRender child; it fails if no piece in that
		/// state exists.
		/// </summary>
		static int Shown(PieceManager.PieceState state) { return Of(state).GetComponentInChildren<DynaNumRender>().Num; }

		// A match on the cell below that piece.
		static void HitBelow(PieceManager.PieceState state)
		{
			// Position.y - 1 is the neighbouring cell with the lower y.
			GridManager.GridObjDamage((int)Of(state).Position.x, (int)Of(state).Position.y - 1, PieceManager.PieceType.aoyama);
		}

		[Fact]
		public void GimmickPiecesHeartBombBalloonEviBlockAndReport()
		{
			Enter(17);
			GameManager game = GameManager.action;
			// 報告書はターンごとに数が減る
			int report = Shown(PieceManager.PieceState.dynaPiece);
			PieceTurn();
			Assert.Equal(report - 1, Shown(PieceManager.PieceState.dynaPiece));
			// ハート爆弾: マッチでは割れず、パワーで点き、次のマッチで爆発して消える
			HitBelow(PieceManager.PieceState.heartBomb);
			// The first hit leaves the heart bomb standing; the power hit lights it, and the next
			// match removes it.
			Of(PieceManager.PieceState.heartBomb).PowerDamage();
			HitBelow(PieceManager.PieceState.heartBomb);
			Assert.True(Engine.RunUntil(() => Of(PieceManager.PieceState.heartBomb) == null, 3f));
			// 重い風船: 攻撃されないターンで膨らんだ (hp 4) ので、4 回で割れる
			for (int i = 0; i < 3; i++) HitBelow(PieceManager.PieceState.heavyBallon);
			// The fourth hit comes after a pause, once the first three have played out, and only
			// then must the balloon be gone.
			Engine.Wait(0.5f);
			HitBelow(PieceManager.PieceState.heavyBallon);
			Assert.True(Engine.RunUntil(() => Of(PieceManager.PieceState.heavyBallon) == null, 3f));
			// エビブロック (エビ 3): マッチで消えてエビを足す
			int evi = game.EviCount;
			HitBelow(PieceManager.PieceState.eviBlock);
			// Removing the block must raise EviCount.
			Assert.True(game.EviCount > evi);
			Assert.True(Engine.RunUntil(() => Of(PieceManager.PieceState.eviBlock) == null, 3f));
		}

		[Fact]
		public void AKeyFallingIntoTheKeyHoleFliesToItsTarget()
		{
			Enter(17);
			// Target 181 counts the keys still to deliver.
			GameManager.TargetScore keys = System.Array.Find(GameManager.action.TargetScores, t => t.targetID == 181);
			MatchRowAt(3, 0, 1);               // (4,0) が消え、鍵 (4,1) が鍵穴に落ちる
			Assert.True(TurnOver());
			// The key's target reaches 0, no key piece is left, and keyOver is set.
			Assert.Equal(0, keys.disappearVal);
			Assert.Null(Of(PieceManager.PieceState.key));
			Assert.True(PieceManager.keyOver);
		}

		[Fact]
		public void ADynamiteCountsDownEachTurnAndAtZeroLosesTheStage()
		{
			Enter(17);
			Assert.InRange(Shown(PieceManager.PieceState.dyna), 3, 7);     // ステージの dynaCount 3 から +4 まで
			// Each pass reads both counters, asserts that the stage is not yet lost, and runs one
			// piece turn. The loop stops after the turn that began with either counter at 1. For
			// example, with the dynamite at 4 and the report at 6, it runs turns at 4, 3, 2 and 1,
			// then breaks.
			while (true)
			{
				// ダイナマイトも報告書も、数が 0 になったターンで負け
				int dyna = Shown(PieceManager.PieceState.dyna), report = Shown(PieceManager.PieceState.dynaPiece);
				Assert.NotEqual(GameState.Lose, GameManager.curState);
				PieceTurn();
				if (dyna == 1 || report == 1) break;
				// On every other turn, the dynamite must have dropped by exactly one.
				Assert.Equal(dyna - 1, Shown(PieceManager.PieceState.dyna));
			}
			Assert.Equal(GameState.Lose, GameManager.curState);
		}

		[Fact]
		public void AContinueResetsTheDynamiteAndSendsTheChasersBack()
		{
			Enter(18);
			int count = Shown(PieceManager.PieceState.dyna);
			PieceTurn();
			PieceTurn();
			// The extra second lets both walkers finish their steps before the positions are read.
			Engine.Wait(1f);
			Assert.Equal(count - 2, Shown(PieceManager.PieceState.dyna));
			// After two turns, the trafficker has moved from (0,8) to (2,8) and the eater from
			// (8,1) to (8,3).
			Assert.IsType<Trafficker>(At(2, 8));
			Assert.IsType<DonutEater>(At(8, 3));
			// Forces a loss so that the continue window opens.
			GameManager.action.Lost();
			Assert.True(Engine.RunUntil(() => Active("ContinueWindow"), 10f));
			Assert.True(Engine.Tap("ContinueButton"));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing), 10f));
			Engine.Wait(1.5f);
			// Continuing restores the dynamite to its starting count and returns both walkers to
			// their starting cells.
			Assert.Equal(count, Shown(PieceManager.PieceState.dyna));
			Assert.IsType<Trafficker>(At(0, 8));
			Assert.IsType<DonutEater>(At(8, 1));
		}
	}
}
