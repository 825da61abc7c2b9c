using System;
using UnityEngine;
using UnityEngine.StandIn;
using GameScene.Manager;
using GameScene.Object;
using multi;
using Xunit;

namespace Game.Tests
{
	/// <summary>The bosses, each on its own stage (51-67, the boss at (4,4), its kill the stage's one target), entered as the map does.</summary>
	public class BossTests : GameTest
	{
		void Enter(int stageId)
		{
			if (Server == null) StartServer();
			PlayerPrefs.SetString("uid", "uid0001");
			PlayerPrefs.SetInt("istutorial", 5);
			PlayerPrefs.Save();
			Restart();
			SceneDataManager.Instance.StageData.stageID = stageId;
			GameManager.GameStartFlag = false;
			Engine.LoadScene("Game");
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 30f));
		}

		static T Boss<T>() where T : MoveGimmick { return (T)Array.Find(GimmickManager.moveGimmicks, g => g is T); }

		static Piece At(int x, int y) { return PieceManager.PieceMap[x * 9 + y]; }

		static void Colour(int x, int y, int colour)
		{
			if (At(x, y) == null) return;
			At(x, y).ChangeState(0, colour, 0);
			At(x, y).ID = colour;
		}

		static int Count(Func<Piece, bool> rule)
		{
			int n = 0;
			foreach (Piece p in PieceManager.PieceMap) if (p != null && rule(p)) n++;
			return n;
		}

		static int CountGimmicks(GimmickManager.MoveGimmickState state)
		{
			return Array.FindAll(GimmickManager.moveGimmicks, g => g != null && g.state == state).Length;
		}

		/// <summary>A turn as the puzzle runs it: begin (the hits come in it), end, then the bosses' moves and skills.</summary>
		static void Turn(Action hits = null)
		{
			GimmickManager.callBeginOfTurn();
			if (hits != null) hits();
			GimmickManager.callEndOfTurn();
			Engine.Wait(2.5f);
		}

		/// <summary>The last hits: the boss leaves a cell, 3000 points and its target counted (the stage's one target: cleared).</summary>
		static void Kill<T>() where T : MoveGimmick
		{
			GameManager game = GameManager.action;
			int score = game.PuzzleScore;
			T boss = Boss<T>();
			boss.SkillDamage(boss.hp);
			Assert.True(Engine.RunUntil(() => Boss<T>() == null, 5f));
			Assert.True(game.PuzzleScore >= score + 3000);
			Assert.Equal(0, game.TargetScores[0].disappearVal);
		}

		[Fact]
		public void AMatchUnderArakidaHitsItItPutsPiecesToSleepAtItsHpAndDiesFor3000AndItsTarget()
		{
			Enter(51);
			Arakida boss = Boss<Arakida>();
			Assert.Same(boss, GimmickManager.moveGimmicks[4 * 9 + 4]);
			Assert.Equal(12, boss.hp);
			// 市松の色 (x + 2y) % 5 に、(2,3) (3,3) を (4,2) の色にしておき、(4,2) と (4,3) を入れ替えると (2..4, 3) が揃う
			for (int x = 0; x < 9; x++) for (int y = 0; y < 9; y++) Colour(x, y, (x + 2 * y) % 5);
			Colour(2, 3, 3); Colour(3, 3, 3);
			Engine.Drag(60 + 120 * 4, 480 + 120 * 2, 60 + 120 * 4, 480 + 120 * 3);
			Assert.True(Engine.RunUntil(() => boss.hp < 12, 3f));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 20f));
			Engine.Wait(1f);
			int sleeping = Count(p => p.State == PieceManager.PieceState.sle);
			Turn(() => boss.SkillDamage(boss.hp - 9));          // hp 9: 3 の倍数で 2 つ眠らせる
			Assert.Equal(sleeping + 2, Count(p => p.State == PieceManager.PieceState.sle));
			Turn(() => boss.SkillDamage(boss.hp - 5));          // hp 5: 3 つ
			Assert.Equal(sleeping + 5, Count(p => p.State == PieceManager.PieceState.sle));
			Kill<Arakida>();
		}
	}
}
