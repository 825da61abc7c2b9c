using System;
using System.Linq;
using GameScene.Manager;
using GameScene.Object;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using multi;
using Xunit;

namespace Game.Tests
{
	/// <summary>The puzzle scene entered as from the map (puzzleStartAPI, then Game), played with drags and taps.</summary>
	public class PuzzleTests : GameTest
	{
		// The Game scene's camera shows cell (x, y) at screen (60 + 120x, 480 + 120y).
		static void Swap(int x1, int y1, int x2, int y2)
		{
			Engine.Drag(60 + 120 * x1, 480 + 120 * y1, 60 + 120 * x2, 480 + 120 * y2);
		}

		/// <summary>
		/// PieceMap is indexed x * 9 + y, so cell (4, 5) is index 41 and index i is cell (i / 9, i
		/// % 9).
		/// </summary>
		static Piece At(int x, int y) { return PieceManager.PieceMap[x * 9 + y]; }

		JObject ServerPlayer() { return Server.State.Player("uid0001"); }

		// uid0003 (seed/puzzle.json) holds the designation skills' cards 3001-3006; `party` replaces its first party.
		void EnterStage(int stage, string uid = "uid0001", params int[] party)
		{
			LoadStage(stage, uid, 5, party);
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 30f));
		}

		// Gives the piece at (x, y) that colour, as the shuffle does (its look and its piece id).
		static void Colour(int x, int y, int colour)
		{
			At(x, y).ChangeState(0, colour, 0);
			At(x, y).ID = colour;
		}

		/// <summary>
		/// `skip` leaves one piece (a clock or a donut) in its cell untouched by the paint.
		/// </summary>
		static void Paint(Func<int, int, int> colour, Piece skip = null)
		{
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					if (At(x, y) != skip) Colour(x, y, colour(x, y));
		}

		/// <summary>
		/// On a time stage the same counter shows the seconds left.
		/// </summary>
		static int Moves { get { return int.Parse(Engine.FindActive("GameManager/moveRender").GetComponent<Text>().text); } }

		void WaitForTurn()
		{
			// A turn is over once no drop runs and the state is back to Playing, or the game has
			// ended. The extra second lets the board settle before the assertions.
			Assert.True(Engine.RunUntil(() => !GameManager.CheckState(GameState.DropAndSpawn) && !PieceManager.action.pieceDropRunning
				&& (GameManager.CheckState(GameState.Playing) || GameManager.CheckState(GameState.Lose) || GameManager.CheckState(GameState.Win)), 20f));
			Engine.Wait(1f);
		}

		[Fact]
		public void TheStageBootsWithAFullBoardWithoutALineAndShowsTargetsAndMoves()
		{
			EnterStage(1);
			Assert.Equal(9, (int)ServerPlayer()["heart"]);  // cured to 10, one spent
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
				{
					Assert.NotNull(At(x, y));
					Assert.Equal(new Vector2(x, y), At(x, y).Position);
					// At the start no three pieces of one type line up in any row or column.
					if (x < 7) Assert.False(At(x, y).Type == At(x + 1, y).Type && At(x, y).Type == At(x + 2, y).Type);
					if (y < 7) Assert.False(At(x, y).Type == At(x, y + 1).Type && At(x, y).Type == At(x, y + 2).Type);
				}
			Assert.Equal(20, Moves);
			Assert.Equal("15", GameObject.Find("Canvas").transform.Find("puzzleTargetObj/targetNum2/num").GetComponent<Text>().text);
		}
		// Colour (x + 2y) % 5 leaves no line of three. Row 0 reads A A B after painting; cell (2,1) holds A: swapping (2,0) with (2,1) makes A A A.
		static void PaintWithAMove()
		{
			Paint((x, y) => (x + 2 * y) % 5);
			Colour(1, 0, 0);
			Colour(2, 1, 0);
		}

		static string TargetLeft(int i)
		{
			return GameObject.Find("Canvas").transform.Find("puzzleTargetObj/targetNum2").GetChild(i).GetComponent<Text>().text;
		}

		[Fact]
		public void ADragThatMakesNoLineBouncesBackAndOneThatDoesSwapsRemovesAndCountsAMove()
		{
			EnterStage(1);
			Paint((x, y) => (x + 2 * y) % 5 + 1);    // PaintWithAMove in colours 1-5: the line is of colour 1, the first target
			Colour(1, 0, 1);
			Colour(2, 1, 1);
			Piece left = At(3, 0), right = At(4, 0);
			Swap(3, 0, 4, 0);
			Engine.Wait(1f);
			// A swap that makes no line puts both pieces back: the same object at (3, 0), at its
			// old local position, and no move spent.
			Assert.Same(left, At(3, 0));
			Assert.Equal(new Vector3(3, 0, 0), left.transform.localPosition);
			Assert.Equal(20, Moves);

			Swap(2, 0, 2, 1);
			WaitForTurn();
			Assert.Equal(19, Moves);
			Assert.True(GameManager.action.PuzzleScore >= 60);
			Assert.Equal("12", TargetLeft(0));    // three of colour 1 taken off the first target
			Assert.Equal("15", TargetLeft(1));
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					Assert.Equal(new Vector2(x, y), At(x, y).Position);
		}

		[Fact]
		public void FourInALineMakeAnArrowPiece()
		{
			EnterStage(1);
			// Row 0 reads 0 0 4 0 4 after this, and (2, 1) holds 0. The swap then lines up four of
			// colour 0 over x 0-3.
			Paint((x, y) => (x + 2 * y) % 5);
			Colour(1, 0, 0);
			Colour(2, 0, 4);
			Colour(3, 0, 0);
			Colour(2, 1, 0);
			Swap(2, 0, 2, 1);
			WaitForTurn();
			int arrows = 0;
			foreach (Piece p in PieceManager.PieceMap)
				if (p.State == PieceManager.PieceState.arrowHorizontal || p.State == PieceManager.PieceState.arrowVertical) arrows++;
			Assert.Equal(1, arrows);
		}

		[Fact]
		public void TheLastMoveWithoutClearingLosesAndContinueSpendsCrystalsForMoreMoves()
		{
			EnterStage(1);
			// With MoveCount at -19, the coming swap is the stage's last move. The single line it
			// makes does not clear the stage, so the game goes to Lose.
			GameManager.action.MoveCount = -19;
			PaintWithAMove();
			Swap(2, 0, 2, 1);
			Assert.True(Engine.RunUntil(() => Active("ContinueWindow"), 20f));
			Assert.True(GameManager.CheckState(GameState.Lose));
			Assert.True(Engine.Tap("ContinueButton"));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing), 10f));
			// Continue takes 5 of the 100 crystals, both on the server and in PlayerData, and
			// gives 5 moves.
			Assert.Equal(95, (int)ServerPlayer()["crystal"]);
			Assert.Equal(95, SceneDataManager.Instance.PlayerData.CurCrystal);
			Assert.Equal(5, Moves);
		}

		[Fact]
		public void QuittingAtGameOverReportsItAndGoesBackToTheMap()
		{
			EnterStage(1);
			GameManager.action.MoveCount = -19;
			PaintWithAMove();
			Swap(2, 0, 2, 1);
			Assert.True(Engine.RunUntil(() => Active("ContinueWindow"), 20f));
			Assert.False(Engine.Tap("GameOverProcess/RetryWindow/RetryButton"));    // closed until No
			Assert.True(Engine.Tap("NoButton"));
			Engine.Wait(0.5f);
			Assert.True(Engine.Tap("QuitButton"));
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Map, 15f));
			// The loss is counted per "uid:stage" key.
			Assert.Equal(1, (int)Server.State.Data["puzzleLost"]["uid0001:1"]);
			// Quitting costs no crystals: still the 100 the player started with.
			Assert.Equal(100, (int)ServerPlayer()["crystal"]);
		}

		[Fact]
		public void ATimeStageThatRunsOutShowsTheContinueWindowAndTooFewCrystalsSaySo()
		{
			EnterStage(2);
			for (int i = 0; i < 2; i++) Post("gachaStartAPI", "uid0001", new JObject { { "gachaId", 2 }, { "frequency", 10 } });   // 100 crystals spent on the gacha
			Assert.Equal(60, Moves);
			Engine.Wait(30f);
			// After 30 s the 60 s timer reads 29-31, which allows a second of drift either way.
			Assert.InRange(Moves, 29, 31);
			Assert.True(Engine.RunUntil(() => Active("ContinueWindow"), 40f));
			Assert.Equal(0, Moves);
			Assert.True(Engine.Tap("ContinueButton"));
			Assert.True(Engine.RunUntil(() => Active("errorText"), 5f));
			// With the gacha's 100 crystals spent, nothing is left to pay for the continue.
			Assert.Equal("クリスタルが不足しています。", Engine.FindActive("errorText").GetComponent<Text>().text);
		}

		[Fact]
		public void PauseResumesAndRetryStartsTheStageAgainWithTheNewAnswer()
		{
			EnterStage(1);
			Assert.True(Engine.Tap("PauseButton"));
			Assert.True(GameManager.CheckState(GameState.Pause));
			Assert.True(Engine.Tap("ResumeButton"));
			Assert.True(GameManager.CheckState(GameState.Playing));

			SimpleJSON.JSONNode first = SceneDataManager.Instance.StageData.puzzleData;
			Assert.True(Engine.Tap("PauseButton"));
			Engine.Wait(0.5f);
			Assert.True(Engine.Tap("PauseController/PauseWindow/RetryButton"));
			Engine.Wait(0.5f);
			Assert.True(Engine.Tap("RetryOK"));
			// Retry asks the server again, so the stage data is replaced by a new answer. Hearts
			// go 10, 9, 8: one for each start.
			Assert.True(Engine.RunUntil(() => SceneDataManager.Instance.StageData.puzzleData != first, 10f));
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 30f));
			Assert.Equal(8, (int)ServerPlayer()["heart"]);
			Assert.Equal(8, SceneDataManager.Instance.StageData.puzzleData["player"]["heart"].AsInt);
			Assert.Equal(20, Moves);
		}

		// Targets done but the last line: the match clears the stage with 19 moves left and a bomb on the board.
		void ClearStage()
		{
			EnterStage(1);
			// With every target's disappearVal at 0, the next line clears the stage.
			foreach (GameManager.TargetScore t in GameManager.action.TargetScores) t.disappearVal = 0;
			PaintWithAMove();
			// A bomb left on the board at the clear is found and set off, so afterwards no piece
			// keeps a powerType.
			At(8, 8).ChangeState(PieceManager.PieceState.bomb, 3, 0);
			At(8, 8).powerType = PieceManager.PowerType.initiatingBomb;
			Swap(2, 0, 2, 1);
			// "tap to next" fades in (from 0.3) when the result window has shown everything
			Assert.True(Engine.RunUntil(() => Log.Contains("GameClearProcess: execute") && Find<Image>("TapToNextImg").color.a < 1f, 60f));
		}

		[Fact]
		public void ClearingTurnsTheMovesLeftIntoBonusShowsTheResultAndGoesToTheMap()
		{
			ClearStage();
			Assert.Contains("Clear Bonus Evi : 19", Log);
			Assert.Contains(Log, l => l.StartsWith("PowerPiece Find in"));
			foreach (Piece p in PieceManager.PieceMap) Assert.Equal(PieceManager.PowerType.none, p.powerType);
			int score = GameManager.action.PuzzleScore;
			// 3000 + 19 × 500 = 12500, and the score must be above it.
			Assert.True(score > 3000 + 19 * 500);
			Assert.Equal(score.ToString(), Find<Text>("TotalScore").text);
			Assert.True(Active("Star3") && Active("HighScore") && Active("Reward(Clone)"));
			// The high score is stored under mapProgress, then uid, map "1", stage "1".
			Assert.Equal(score, (int)Server.State.Data["mapProgress"]["uid0001"]["1"]["stages"]["1"]["hiScore"]);
			Assert.True(Active("PerfectObj"));
			Engine.Wait(1.5f);
			Engine.Touch(500, 500);    // a tap anywhere goes on to the bond window
			Assert.True(Engine.RunUntil(() => Active("KizunaWindow"), 10f));
			Assert.Equal("+219", Find<Text>("EviPlusNum").text);    // the 19 bonus evi pieces and the dropped 200
			Assert.Equal(5000 + 219 + 100, (int)ServerPlayer()["evi"]);    // and the stage's 100
			Assert.Equal((int)ServerPlayer()["evi"], SceneDataManager.Instance.PlayerData.CurEvi);
			Assert.True(Engine.Tap("OKButton"));
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Map, 30f));
		}

		[Fact]
		public void RetryOnTheResultStartsTheStageAgain()
		{
			ClearStage();
			Engine.Wait(1.5f);
			Engine.Touch(500, 500);    // a tap anywhere goes on to the bond window
			Assert.True(Engine.RunUntil(() => Active("KizunaWindow"), 10f));
			Assert.True(Engine.Tap("KizunaWindow/RetryButton"));
			Engine.Wait(0.5f);
			Assert.True(Engine.Tap("GameClearProcess/RetryWindow/RetryOK"));
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing) && Moves == 20, 30f));
			// 8 hearts: one spent on the first start and one on the retry.
			Assert.Equal(8, (int)ServerPlayer()["heart"]);
		}


		static int Count(PieceManager.PieceState state)
		{
			int n = 0;
			foreach (Piece p in PieceManager.PieceMap) if (p != null && p.State == state) n++;
			return n;
		}

		[Fact]
		public void FiveInALineMakeARainbow()
		{
			EnterStage(1);
			Paint((x, y) => (x + 2 * y) % 5);    // row 0: 0 1 [0 0 4 0 0] 2 3, and a 0 under the 4
			Colour(2, 0, 0); Colour(3, 0, 0); Colour(6, 0, 0); Colour(4, 1, 0);
			Swap(4, 0, 4, 1);
			WaitForTurn();
			Assert.Equal(1, Count(PieceManager.PieceState.rainbow));
		}

		[Fact]
		public void AnLMakesABomb()
		{
			EnterStage(1);
			// (4, 3) would also be 0, since (4 + 6) % 5 = 0. It is set to 3 so the column arm
			// stays three long.
			Paint((x, y) => (x + 2 * y) % 5);    // 0 0 _ in row 0 and 0 0 up column 4 meet at (4, 0), where the 0 of (5, 0) slides in
			Colour(2, 0, 0); Colour(3, 0, 0); Colour(4, 1, 0); Colour(4, 2, 0); Colour(4, 3, 3);
			Swap(5, 0, 4, 0);
			WaitForTurn();
			Assert.Equal(1, Count(PieceManager.PieceState.bomb));
		}

		// Sets a power piece of colour 0 at (1, 0): the swap of PaintWithAMove makes it part of a line, so it fires.
		static void PowerInTheLine(PieceManager.PieceState state, PieceManager.PowerType power)
		{
			PaintWithAMove();
			At(1, 0).ChangeState(state, 0, 0);
			At(1, 0).powerType = power;
			Engine.Wait(1f);    // the drop check that each change of look starts
		}

		/// <summary>
		/// A piece counts as gone by identity, once no cell of PieceMap holds it.
		/// </summary>
		static bool Gone(Piece p) { return Array.IndexOf(PieceManager.PieceMap, p) < 0; }

		// a bomb goes off 1.5 s after its match, while the turn looks idle
		void PowerTurn()
		{
			Engine.Wait(3f);
			WaitForTurn();
		}

		[Fact]
		public void ABombClearsItsSquareAndArrowsTheirRowAndColumn()
		{
			EnterStage(1);
			PowerInTheLine(PieceManager.PieceState.bomb, PieceManager.PowerType.initiatingBomb);
			// (0, 1) is next to the bomb at (1, 0). (4, 4) is well out of its reach.
			Piece nearBomb = At(0, 1), farFromBomb = At(4, 4);
			Swap(2, 0, 2, 1);
			PowerTurn();
			Assert.True(Gone(nearBomb));
			Assert.False(Gone(farFromBomb));

			// the game's "horizontal" arrow clears its column (destroyCollumn), the "vertical" one its row
			PowerInTheLine(PieceManager.PieceState.arrowVertical, PieceManager.PowerType.arrowVertical);
			Piece[] row = new Piece[6];
			// x 3-8 of row 0 lie beyond the line at x 0-2, so only the arrow's sweep of the row
			// can clear them.
			for (int x = 3; x < 9; x++) row[x - 3] = At(x, 0);
			Swap(2, 0, 2, 1);
			PowerTurn();
			Assert.Equal(6, Array.FindAll(row, Gone).Length);

			PowerInTheLine(PieceManager.PieceState.arrowHorizontal, PieceManager.PowerType.arrowHorizontal);
			Piece[] column = new Piece[8];
			for (int y = 1; y < 9; y++) column[y - 1] = At(1, y);
			Swap(2, 0, 2, 1);
			PowerTurn();
			// the sweep goes up 0.04 s a cell while the column already drops into the arrow's cell: the top pieces fall behind it
			Assert.True(Array.FindAll(column, Gone).Length >= 5);
		}

		// Two power pieces of a painted board swapped together fire their combination; true when the cells that
		// `hit` names are all empty of their pieces at once (before the drop: a combination holds it, and removed pieces come back from the pool).
		bool Combine(PieceManager.PieceState s1, PieceManager.PowerType p1, PieceManager.PieceState s2, PieceManager.PowerType p2, Func<int, int, bool> hit)
		{
			Paint((x, y) => (x + 2 * y) % 5);
			At(4, 4).ChangeState(s1, (int)At(4, 4).Type, 0);
			At(4, 4).powerType = p1;
			At(5, 4).ChangeState(s2, (int)At(5, 4).Type, 0);
			At(5, 4).powerType = p2;
			Engine.Wait(1f);
			// The snapshot is taken by cell, because cleared cells fill again with pieces from the
			// pool.
			Piece[] before = (Piece[])PieceManager.PieceMap.Clone();
			Swap(4, 4, 5, 4);
			bool fired = Engine.RunUntil(() => { for (int i = 0; i < 81; i++) if (hit(i / 9, i % 9) && !Gone(before[i])) return false; return true; }, 8f);
			// If the board never refills, the message reports the state, the drop flags, the empty
			// cells and the pool size.
			Assert.True(Engine.RunUntil(() => Array.TrueForAll(PieceManager.PieceMap, p => p != null) && GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 20f), GameManager.curState + " drop " + PieceManager.action.pieceDropRunning + " stop " + PieceManager.StopDrop + " nulls " + string.Join(",", Array.FindAll(Enumerable.Range(0, 81).ToArray(), i => PieceManager.PieceMap[i] == null)) + " box " + PieceManager.action.PieceBox.Count);
			WaitForTurn();
			return fired;
		}

		[Fact]
		public void TwoPowerPiecesSwappedTogetherFireTheirCombination()
		{
			EnterStage(4);    // targets the combinations cannot reach
			// arrow + bomb: three columns and three rows about the cell where they met, (5, 4)
			Assert.True(Combine(PieceManager.PieceState.arrowVertical, PieceManager.PowerType.arrowVertical, PieceManager.PieceState.bomb, PieceManager.PowerType.initiatingBomb,
				(x, y) => x >= 4 && x <= 6 || y >= 3 && y <= 5));
			// rainbow + arrow, rainbow + bomb: every piece of the other's colour ((5 + 2 * 4) % 5 = 3)
			Assert.True(Combine(PieceManager.PieceState.rainbow, PieceManager.PowerType.rainbow, PieceManager.PieceState.arrowHorizontal, PieceManager.PowerType.arrowHorizontal,
				(x, y) => (x + 2 * y) % 5 == 3));
			Assert.True(Combine(PieceManager.PieceState.rainbow, PieceManager.PowerType.rainbow, PieceManager.PieceState.bomb, PieceManager.PowerType.initiatingBomb,
				(x, y) => (x + 2 * y) % 5 == 3));
			// rainbow + rainbow: the whole board
			Assert.True(Combine(PieceManager.PieceState.rainbow, PieceManager.PowerType.rainbow, PieceManager.PieceState.rainbow, PieceManager.PowerType.rainbow, (x, y) => true));
		}

		[Fact]
		public void AfterFiveIdleSecondsAPossibleMoveWigglesAndABoardWithNoMoveIsShuffled()
		{
			EnterStage(1);
			PaintWithAMove();
			Engine.Wait(6f);
			// The hint wiggles by rotating the "normal" child of the piece that can move.
			Assert.NotEqual(Quaternion.identity, At(2, 1).transform.Find("normal").localRotation);
			Engine.Touch(1000, 1700);    // a touch stops the hint
			Assert.Equal(Quaternion.identity, At(2, 1).transform.Find("normal").localRotation);

			Paint((x, y) => (x + 2 * y) % 5);    // no move left
			Engine.Wait(6f);
			Assert.Contains("Shuffle", Log);
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing), 10f));
			// At least one piece no longer has its painted colour, so the shuffle changed the
			// board.
			Assert.Contains(PieceManager.PieceMap, p => (int)p.Type != (p.Position.x + 2 * p.Position.y) % 5);
		}

		// Stage 5 (moves) holds a clock at (3, 0), stage 6 (time) a donut there: the line of PaintWithAMove ends beside it.
		[Fact]
		public void AClockOrADonutBesideALineAddsItsFiveMovesOrSeconds()
		{
			EnterStage(5);
			Assert.IsType<GimmickPiece>(At(3, 0));
			Piece clock = At(3, 0);
			Paint((x, y) => (x + 2 * y) % 5, skip: clock);
			Colour(1, 0, 0);
			Colour(2, 1, 0);
			Swap(2, 0, 2, 1);
			WaitForTurn();
			Assert.Equal(20 - 1 + 5, Moves);
			Assert.True(Gone(clock));

			EnterStage(6);
			Piece donut = At(3, 0);
			Paint((x, y) => (x + 2 * y) % 5, skip: donut);
			Colour(1, 0, 0);
			Colour(2, 1, 0);
			int left = Moves; float t0 = Time.time;
			Swap(2, 0, 2, 1);
			WaitForTurn();
			int ran = (int)(Time.time - t0);    // the timer runs on through the turn
			// The bounds allow ±1 second around the 5 seconds added less the time the turn took.
			Assert.InRange(Moves, left + 5 - ran - 1, left + 5 - ran + 1);
			Assert.True(Gone(donut));
		}

		[Fact]
		public void OnATallScreenTheBoardShrinksToItsWidthAndOnAWideOneTheBackgroundStretches()
		{
			try
			{
				Screen.SetResolution(1125, 2436, true);
				EnterStage(1);
				// The height at 720/1280 is 2436 × 0.5625 = 1370.25. Against the width 1125 this
				// gives a scale of about 0.821.
				float tall = 1125f / (720f / 1280f * 2436f);
				Assert.Equal(new Vector3(tall, tall, 1f), Engine.FindActive("Board").transform.localScale);
				Assert.Equal(tall, Find<Image>("PuzzleBackGround").transform.localScale.x, 4);
				Screen.SetResolution(1536, 2048, true);
				EnterStage(1);
				Assert.Equal(Vector3.one, Engine.FindActive("Board").transform.localScale);
				// 2048 × 0.5625 = 1152, so the background widens by 1536 / 1152 ≈ 1.333 while the
				// board keeps scale 1.
				Assert.Equal(1536f / 1152f, Find<Image>("PuzzleBackGround").transform.localScale.x, 4);
			}
			finally
			{
				// The default resolution is restored even when an assertion fails, so later tests
				// see 1080 × 1920.
				Screen.SetResolution(1080, 1920, true);
			}
		}

		// Taps the sub skill of that slot, picks cell (4, 4) with a held finger; true when the cells of `hit` are all
		// empty of their pieces at once while (4, 5) keeps its own (before the drop and any cascade).
		bool Designate(int slot, Func<int, int, bool> hit)
		{
			Piece[] before = (Piece[])PieceManager.PieceMap.Clone();
			Assert.True(Engine.Tap("SkillIcon" + slot));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.WaitingInputInSkill), 10f));
			// A drag from a cell to the same cell is the held finger that picks it.
			Swap(4, 4, 4, 4);
			bool done = Engine.RunUntil(() =>
			{
				for (int i = 0; i < 81; i++) if (hit(i / 9, i % 9) && !Gone(before[i])) return false;
				// Index 4 * 9 + 5 is (4, 5), the cell above the picked one, which must keep its
				// piece.
				return !Gone(before[4 * 9 + 5]);
			}, 10f);
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 15f));
			WaitForTurn();
			return done;
		}

		[Fact]
		public void EachDesignationSkillWorksAroundThePickedCell()
		{
			EnterStage(4, "uid0003");
			// Heart: the cell, its row two each way and the three cells under it, the corners beside it; not the cell above
			Assert.True(Designate(1, (x, y) => y == 4 && Math.Abs(x - 4) <= 2 || x == 4 && y >= 2 && y <= 4 || Math.Abs(x - 4) == 1 && Math.Abs(y - 4) == 1));
			// X: the two diagonals, two cells each way
			Assert.True(Designate(2, (x, y) => Math.Abs(x - 4) == Math.Abs(y - 4) && Math.Abs(x - 4) <= 2));
			// V: the cell and the two arms going up
			Assert.True(Designate(3, (x, y) => y >= 4 && Math.Abs(x - 4) == y - 4 && y <= 6));

			EnterStage(4, "uid0003", 3001, 3005, 3006, 3002);
			// Row: the picked cell's whole row
			Assert.True(Designate(1, (x, y) => y == 4));
			// PowerForArrow: the picked piece becomes an arrow
			Piece picked = At(4, 4);
			// Nothing must vanish here. Only the piece at (4, 5) staying is checked.
			Assert.True(Designate(2, (x, y) => false));
			Assert.True(picked.powerType == PieceManager.PowerType.arrowHorizontal || picked.powerType == PieceManager.PowerType.arrowVertical);
		}

		static string Serif { get { return Find<Text>("PuzzleTutorial/win/ChibiChara/Serif").text; } }

		// Stage 7 clears with the one move of PaintWithAMove (three of colour 1 in row 0).
		[Fact]
		public void BelowTutorialFiveTheStartTheResultAndTheBondWindowEachBringTheirTutorial()
		{
			// This passes 4 where EnterStage passes 5: below tutorial five, so each tutorial
			// shows.
			LoadStage(7, "uid0001", 4);
			Assert.True(Engine.RunUntil(() => Active("TutorialManager/Slide"), 20f));    // the start's slide
			Assert.False(GameManager.GameStartFlag);
			Engine.Wait(0.5f);
			Assert.True(Engine.Tap("TutorialManager/Slide"));
			Assert.True(Engine.RunUntil(() => Active("PuzzleTutorial/win"), 5f));
			Assert.StartsWith("ピースを入れ替えて", Serif);
			// Each line of text is given 1.2 s before the touch that moves it on.
			Engine.Wait(1.2f);
			Engine.Touch(540, 300);
			Assert.True(Engine.RunUntil(() => Serif.StartsWith("目標"), 2f));
			Engine.Wait(1.2f);
			Engine.Touch(540, 300);
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 10f));
			Assert.False(Active("PuzzleTutorial"));

			Swap(2, 0, 2, 1);
			Assert.True(Engine.RunUntil(() => Active("PuzzleTutorial/win") && Serif.StartsWith("クリア"), 60f));    // on the result
			Assert.False(Active("KizunaWindow"));
			Engine.Wait(1.2f);
			Engine.Touch(540, 300);
			Assert.True(Engine.RunUntil(() => Active("KizunaWindow") && Active("PuzzleTutorial/win") && Serif.StartsWith("一緒に"), 10f));
			Assert.False(Active("KizunaWindow/RetryButton"));    // no retry in the tutorial
			Engine.Wait(1.2f);
			Engine.Touch(540, 300);
			Assert.True(Engine.RunUntil(() => Active("TutorialManager/Slide"), 5f));    // the bond slide
			Engine.Wait(0.5f);
			Assert.True(Engine.Tap("TutorialManager/Slide"));
			Assert.True(Engine.RunUntil(() => !Active("PuzzleTutorial"), 5f));
			Assert.True(Engine.Tap("OKButton"));
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Prologue, 30f));
			// Tutorial progress stands at 8 once the tutorial stage is done.
			Assert.Equal(8, SceneLoadManager.Instance.tutorialProgress);
		}

		// uid0003's leader (3001, Kirishima) is 10 exp short of bond level 11, where its card story opens.
		[Fact]
		public void TheBondStoryWindowOpensTheScenarioSelectOrFirstAsksToLoadTheStories()
		{
			LoadStage(7, "uid0003", 5);
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 30f));
			Swap(2, 0, 2, 1);
			Assert.True(Engine.RunUntil(() => Log.Contains("GameClearProcess: execute") && Find<Image>("TapToNextImg").color.a < 1f, 60f));
			Engine.Wait(1.5f);
			Engine.Touch(540, 300);
			Assert.True(Engine.RunUntil(() => Active("KizunaStoryWin/win/GoStory"), 10f));
			Assert.Equal("霧島の絆ストーリー", Find<Text>("KizunaStoryWin/win/StoryName").text);
			Assert.True(Engine.Tap("GoStory"));
			Assert.True(Engine.RunUntil(() => Active("StoryDownloadWin/downloadWin"), 2f));    // the stories not loaded yet
			Assert.True(Engine.Tap("DownloadCancelButton"));
			Engine.Wait(0.5f);

			PlayerPrefs.SetInt("isutageloadend", 1);
			SceneDataManager.Instance.PlayerData.isUtageLoadEnd = 1;    // as the story download leaves it
			Assert.True(Engine.Tap("GoStory"));
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.ScenarioSelect, 10f));
			Assert.Equal(1, PlayerPrefs.GetInt("substoryCharacterID"));
			Assert.True(SubstoryDataSender.characterIsSpecified);
		}
	}
}
