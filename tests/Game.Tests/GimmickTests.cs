using System.Collections.Generic;
using Newtonsoft.Json.Linq;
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
		static MoveGimmick At(int x, int y) { return GimmickManager.moveGimmicks[x * 9 + y]; }

		void Enter(int stageId, bool started = true)
		{
			StartServer();
			PlayerPrefs.SetString("uid", "uid0001");
			PlayerPrefs.SetInt("istutorial", 5);
			PlayerPrefs.Save();
			Restart();
			SceneDataManager.Instance.StageData.stageID = stageId;
			Engine.LoadScene("Game");
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Game && GimmickManager.moveGimmicks != null
				&& GimmickManager.moveGimmicks[0] != null, 15f));
			if (started) Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag, 15f));   // 開始の演出が終わるまで
		}

		[Fact]
		public void AStagesGimmickIdsBecomeTheirGimmicksOnTheBoard()
		{
			Enter(11, false);
			Assert.IsType<Cloud>(At(4, 4));
			Assert.Equal(3, At(4, 4).hp);
			Assert.IsType<Cube>(At(1, 1));
			Assert.IsType<Water>(At(0, 8));
			Assert.IsType<Glassplate>(GimmickManager.fixGimmicks[2 * 9 + 0]);
			Assert.Equal(GimmickManager.MoveGimmickState.cell, At(0, 0).state);
			// 空のマス (FixCell) はギミックではない
			Assert.False(GimmickManager.isGimmick(0));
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
			Assert.True(game.PuzzleScore >= score + 80);
			GridManager.GridObjDamage(4, 3, PieceManager.PieceType.aoyama);   // 3段の雲は一段減るだけ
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
			GimmickManager.callBeginOfTurn();
			boss.SkillDamage(); boss.SkillDamage();    // hp 12 -> 10 (ターン中の攻撃)
			GimmickManager.callEndOfTurn();
			Assert.True(Engine.RunUntil(() => game.MoveCount == moves - 5, 5f));
			Kujyo moved = (Kujyo)System.Array.Find(GimmickManager.moveGimmicks, g => g is Kujyo);
			int score = game.PuzzleScore;
			moved.SkillDamage(10);
			Assert.True(Engine.RunUntil(() => System.Array.Find(GimmickManager.moveGimmicks, g => g is Kujyo) == null, 5f));
			Assert.True(game.PuzzleScore >= score + 3000);
		}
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
			Assert.IsType<Trafficker>(At(0, 8));
			Assert.IsType<Junkie>(At(3, 8));
			Assert.IsType<Wall>(GimmickManager.fixGimmicks[8 * 9 + 0]);
			Turn();
			Assert.IsType<Trafficker>(At(1, 8));
			Assert.NotEqual(GameState.Lose, GameManager.curState);
			Turn();
			Assert.IsType<Trafficker>(At(2, 8));
			Assert.Equal(GameState.Lose, GameManager.curState);
		}
	}
}
