using System;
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
	/// <summary>Issue 3: the puzzle scene entered as from the map (puzzleStartAPI, then Game), played with drags and taps.</summary>
	public class PuzzleTests : GameTest
	{
		// The Game scene's camera shows cell (x, y) at screen (60 + 120x, 480 + 120y).
		static void Swap(int x1, int y1, int x2, int y2)
		{
			Engine.Drag(60 + 120 * x1, 480 + 120 * y1, 60 + 120 * x2, 480 + 120 * y2);
		}

		static Piece At(int x, int y) { return PieceManager.PieceMap[x * 9 + y]; }

		JObject ServerPlayer() { return Server.State.Player("uid0001"); }

		void EnterStage(int stage)
		{
			StartServer();
			PlayerPrefs.SetString("uid", "uid0001");
			PlayerPrefs.SetInt("istutorial", 5);
			PlayerPrefs.Save();
			Restart();
			SceneDataManager.Instance.StageData.stageID = stage;
			GameManager.GameStartFlag = false;    // a static the last test's scene left set
			Engine.LoadScene("Game");
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 30f));
		}

		// Gives the piece at (x, y) that colour, as the shuffle does (its look and its piece id).
		static void Colour(int x, int y, int colour)
		{
			At(x, y).ChangeState(0, colour, 0);
			At(x, y).ID = colour;
		}

		static void Paint(Func<int, int, int> colour)
		{
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					Colour(x, y, colour(x, y));
		}

		static int Moves { get { return int.Parse(Engine.FindActive("GameManager/moveRender").GetComponent<Text>().text); } }

		void WaitForTurn()
		{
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
					if (x < 7) Assert.False(At(x, y).Type == At(x + 1, y).Type && At(x, y).Type == At(x + 2, y).Type);
					if (y < 7) Assert.False(At(x, y).Type == At(x, y + 1).Type && At(x, y).Type == At(x, y + 2).Type);
				}
			Assert.Equal(20, Moves);
			Assert.Equal("15", GameObject.Find("Canvas").transform.Find("TargetWindow/targetNum2/num").GetComponent<Text>().text);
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
			return GameObject.Find("Canvas").transform.Find("TargetWindow/targetNum2").GetChild(i).GetComponent<Text>().text;
		}

		[Fact]
		public void ADragThatMakesNoLineBouncesBackAndOneThatDoesSwapsRemovesAndCountsAMove()
		{
			EnterStage(1);
			PaintWithAMove();
			Piece left = At(3, 0), right = At(4, 0);
			Swap(3, 0, 4, 0);
			Engine.Wait(1f);
			Assert.Same(left, At(3, 0));
			Assert.Equal(new Vector3(3, 0, 0), left.transform.localPosition);
			Assert.Equal(20, Moves);

			Swap(2, 0, 2, 1);
			WaitForTurn();
			Assert.Equal(19, Moves);
			Assert.True(GameManager.action.PuzzleScore >= 60);
			Assert.Equal("12", TargetLeft(0));    // three of colour 0 taken off the first target
			Assert.Equal("15", TargetLeft(1));
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					Assert.Equal(new Vector2(x, y), At(x, y).Position);
		}

		[Fact]
		public void FourInALineMakeAnArrowPiece()
		{
			EnterStage(1);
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
			GameManager.action.MoveCount = -19;
			PaintWithAMove();
			Swap(2, 0, 2, 1);
			Assert.True(Engine.RunUntil(() => Active("ContinueWindow"), 20f));
			Assert.True(GameManager.CheckState(GameState.Lose));
			Assert.True(Engine.Tap("ContinueButton"));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing), 10f));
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
			Assert.True(Engine.Tap("NoButton"));
			Engine.Wait(0.5f);
			Assert.True(Engine.Tap("QuitButton"));
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Map, 15f));
			Assert.Equal(1, (int)Server.State.Data["puzzleLost"]["uid0001:1"]);
			Assert.Equal(100, (int)ServerPlayer()["crystal"]);
		}

		[Fact]
		public void ATimeStageThatRunsOutShowsTheContinueWindow()
		{
			EnterStage(2);
			Assert.Equal(60, Moves);
			Engine.Wait(30f);
			Assert.InRange(Moves, 29, 31);
			Assert.True(Engine.RunUntil(() => Active("ContinueWindow"), 40f));
			Assert.Equal(0, Moves);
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
			foreach (GameManager.TargetScore t in GameManager.action.TargetScores) t.disappearVal = 0;
			PaintWithAMove();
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
			Assert.True(score > 3000 + 19 * 500);
			Assert.Equal(score.ToString(), Find<Text>("TotalScore").text);
			Assert.True(Active("Star3") && Active("HighScore") && Active("Reward(Clone)"));
			Assert.Equal(score, (int)Server.State.Data["puzzleClears"]["uid0001"]["1"]["score"]);
			Assert.True(Active("PerfectObj"));
			Engine.Wait(1.5f);
			Engine.Touch(500, 500);    // a tap anywhere goes on to the bond window
			Assert.True(Engine.RunUntil(() => Active("KizunaWindow"), 10f));
			Assert.Equal("+" + (GameManager.action.EviCount + 200), Find<Text>("EviPlusNum").text);    // bonus evi and the dropped 200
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
			Piece nearBomb = At(0, 1), farFromBomb = At(4, 4);
			Swap(2, 0, 2, 1);
			PowerTurn();
			Assert.True(Gone(nearBomb));
			Assert.False(Gone(farFromBomb));

			// the game's "horizontal" arrow clears its column (destroyCollumn), the "vertical" one its row
			PowerInTheLine(PieceManager.PieceState.arrowVertical, PieceManager.PowerType.arrowVertical);
			Piece[] row = new Piece[6];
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
	}
}
