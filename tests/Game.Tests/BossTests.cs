/*
 * Runs each boss on its own stage and checks its moves and skills, then its death. Enter loads the
 * stage and waits for play to begin. Small helpers read the 9×9 piece and gimmick maps through the
 * index x·9 + y, paint piece colours and count pieces or gimmicks in a given state. Turn and
 * TurnUntil drive a turn the way the puzzle does: GimmickManager's begin-of-turn call, then any
 * hits, then the end-of-turn call, then Settle to wait out the animations. Most tests first paint
 * a board with no line on it and then use SkillDamage to bring the boss's hp to the values that
 * set off its skills. They finish with Kill, which checks the 3000 points and the stage's cleared
 * target.
 */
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
			LoadStage(stageId, "uid0001", 5);
			// Play counts as started only once both the game's start flag is set and its state is
			// Playing, within 30 s.
			Assert.True(Engine.RunUntil(() => GameManager.GameStartFlag && GameManager.CheckState(GameState.Playing), 30f));
		}

		/// <summary>
		/// Array.Find gives null when no gimmick of type T is left, which is what Kill waits for
		/// once the boss dies.
		/// </summary>
		static T Boss<T>() where T : MoveGimmick { return (T)Array.Find(GimmickManager.moveGimmicks, g => g is T); }

		/// <summary>
		/// Both maps use the same index, for example cell (4,4) → 4·9 + 4 = 40 and (7,1) → 64.
		/// </summary>
		static Piece At(int x, int y) { return PieceManager.PieceMap[x * 9 + y]; }

		/// <summary>
		/// Empty cells are skipped. The colour is set both through ChangeState and on ID.
		/// </summary>
		static void Colour(int x, int y, int colour)
		{
			if (At(x, y) == null) return;
			At(x, y).ChangeState(0, colour, 0);
			At(x, y).ID = colour;
		}

		static int Count(Func<Piece, bool> rule)
		{
			int n = 0;
			// Empty cells are skipped.
			foreach (Piece p in PieceManager.PieceMap) if (p != null && rule(p)) n++;
			return n;
		}

		static int CountGimmicks(GimmickManager.MoveGimmickState state)
		{
			return Array.FindAll(GimmickManager.moveGimmicks, g => g != null && g.state == state).Length;
		}

		/// <summary>A turn as the puzzle runs it: begin (the hits come in it), end, then the bosses' moves and skills, waited for as the puzzle waits.</summary>
		static void Turn(Action hits = null)
		{
			GimmickManager.callBeginOfTurn();
			if (hits != null) hits();
			GimmickManager.callEndOfTurn();
			Settle();
		}

		static void Settle()
		{
			// Two frames give the bosses time to start their moves. The loop then waits up to 5 s
			// until no gimmick has either IsAnimationFinish flag set, ignores whether that
			// happened, and waits another 0.6 s.
			Engine.Frames(2);
			Engine.RunUntil(() => Array.TrueForAll(GimmickManager.moveGimmicks, g => g == null || !(g.IsAnimationFinish || g.IsAnimationFinish2)), 5f);
			Engine.Wait(0.6f);
		}

		/// <summary>The last hits: the boss leaves a cell, 3000 points and its target counted (the stage's one target: cleared).</summary>
		static void Kill<T>() where T : MoveGimmick
		{
			GameManager game = GameManager.action;
			int score = game.PuzzleScore;
			T boss = Boss<T>();
			// Damage equal to the remaining hp brings the boss to 0, and it must then leave the
			// gimmick map within 5 s.
			boss.SkillDamage(boss.hp);
			Assert.True(Engine.RunUntil(() => Boss<T>() == null, 5f));
			Assert.True(game.PuzzleScore >= score + 3000);
			// The first target's disappearVal must be back to 0, which the class summary calls the
			// stage's one target cleared.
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
			// Screen point (60 + 120·x, 480 + 120·y) is the centre of cell (x, y), so this drags
			// cell (4,2) onto (4,3). Traced through the colours: (4,2) has colour (4 + 4) % 5 = 3
			// and (4,3) has (4 + 6) % 5 = 0. After the swap, (4,3) holds 3 next to the 3s painted
			// at (2,3) and (3,3).
			Engine.Drag(60 + 120 * 4, 480 + 120 * 2, 60 + 120 * 4, 480 + 120 * 3);
			Assert.True(Engine.RunUntil(() => boss.hp < 12, 3f));
			Assert.True(Engine.RunUntil(() => GameManager.CheckState(GameState.Playing) && !PieceManager.action.pieceDropRunning, 20f));
			Engine.Wait(1f);
			// The sleeping pieces already on the board are counted first, so the asserts below
			// check only what each skill adds.
			int sleeping = Count(p => p.State == PieceManager.PieceState.sle);
			Turn(() => boss.SkillDamage(boss.hp - 9));          // hp 9: 3 の倍数で 2 つ眠らせる
			Assert.Equal(sleeping + 2, Count(p => p.State == PieceManager.PieceState.sle));
			Turn(() => boss.SkillDamage(boss.hp - 5));          // hp 5: 3 つ
			Assert.Equal(sleeping + 5, Count(p => p.State == PieceManager.PieceState.sle));
			Kill<Arakida>();
		}
		/// <summary>Colours (x + 2y) % 5: no line, and no line either when one piece moves by one cell (a boss's step).</summary>
		static void PaintStill()
		{
			// Along x the colour steps by 1 and along y by 2 (mod 5), so neighbouring cells always
			// differ. For example, row y = 0 reads 0 1 2 3 4 0 1 2 3.
			for (int x = 0; x < 9; x++) for (int y = 0; y < 9; y++) Colour(x, y, (x + 2 * y) % 5);
			Engine.Wait(0.5f);
		}

		static Vector2 Where(MoveGimmick boss) { return boss.Position; }

		/// <summary>
		/// Distance in whole cells along the grid, for example (4,4) to (5,6) is 1 + 2 = 3.
		/// </summary>
		static float Steps(Vector2 a, Vector2 b) { return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y); }

		[Fact]
		public void AsagiriWalksUpToFourCellsAndAtHp15DestroysEveryRedPiece()
		{
			Enter(53);
			PaintStill();
			Asagiri boss = Boss<Asagiri>();
			// Plain turns are run until the boss has left its start cell (4,4), and then it may be
			// at most four cells away.
			Assert.True(TurnUntil(() => { }, () => Where(boss) != new Vector2(4, 4)));
			Assert.True(Steps(new Vector2(4, 4), Where(boss)) <= 4);
			Assert.NotEqual(0, Count(p => p.Type == PieceManager.PieceType.aoyama));
			// The skill is set off inside a turn by hand, bringing hp to 15, so that all aoyama
			// pieces can be seen gone before the refill drops new ones.
			GimmickManager.callBeginOfTurn();
			Boss<Asagiri>().SkillDamage(Boss<Asagiri>().hp - 15);
			GimmickManager.callEndOfTurn();
			Assert.True(Engine.RunUntil(() => Count(p => p.Type == PieceManager.PieceType.aoyama) == 0, 5f));    // 落ちてくる前に
			Engine.Wait(2f);
			Kill<Asagiri>();
		}

		[Fact]
		public void HattoriWalksTwoCellsAndPlantsAWeedEachTurn()
		{
			Enter(54);
			PaintStill();
			for (int turn = 0; turn < 2; turn++)
			{
				Vector2 from = Where(Boss<Hattori>());
				int weeds = CountGimmicks(GimmickManager.MoveGimmickState.weed);
				// Each turn must add exactly one weed, and the boss's distance from where it stood
				// must be even.
				Assert.True(TurnUntil(() => { }, () => CountGimmicks(GimmickManager.MoveGimmickState.weed) == weeds + 1));
				Assert.Equal(0f, Steps(from, Where(Boss<Hattori>())) % 2f);
			}
			Kill<Hattori>();
		}

		[Fact]
		public void MakotoCallsTwoCloudsEverySecondTurnAndThreeFromHp6()
		{
			Enter(59);
			PaintStill();
			// The first turn calls no clouds and the second calls two. After hp is brought to 6,
			// the next call must add three more than were there.
			Turn();
			Assert.Equal(0, CountGimmicks(GimmickManager.MoveGimmickState.cloud));
			Assert.True(TurnUntil(() => { }, () => CountGimmicks(GimmickManager.MoveGimmickState.cloud) == 2));
			Turn(() => Boss<Makoto>().SkillDamage(Boss<Makoto>().hp - 6));
			int clouds = CountGimmicks(GimmickManager.MoveGimmickState.cloud);
			Assert.True(TurnUntil(() => { }, () => CountGimmicks(GimmickManager.MoveGimmickState.cloud) == clouds + 3));
			Kill<Makoto>();
		}

		static bool Around(Vector2 c, Func<MoveGimmick, bool> rule)
		{
			// Checks only the eight cells around c, not c itself. The rule also gets empty cells,
			// as null. The tests use it only around (4,4).
			for (int x = (int)c.x - 1; x <= c.x + 1; x++) for (int y = (int)c.y - 1; y <= c.y + 1; y++)
				if ((x != c.x || y != c.y) && !rule(GimmickManager.moveGimmicks[x * 9 + y])) return false;
			return true;
		}

		/// <summary>A turn whose hits bring a skill: true once what it makes is seen (before any cascade of the refill).</summary>
		static bool TurnUntil(Action hits, Func<bool> made)
		{
			GimmickManager.callBeginOfTurn();
			hits();
			GimmickManager.callEndOfTurn();
			// The result is checked while the turn plays out, before Settle, so something the
			// skill makes is counted even if a later cascade clears it.
			bool seen = Engine.RunUntil(made, 5f);
			Settle();
			return seen;
		}

		[Fact]
		public void KyosukeHitToAFiveWallsItselfInCubesAndAt7InSingleCubes()
		{
			Enter(62);
			PaintStill();
			Kyosuke boss = Boss<Kyosuke>();
			// At hp 10 the eight cells around the boss must all be cubes of hp 2; at hp 7 they
			// must all be cubes of hp 1.
			Turn(() => boss.SkillDamage(boss.hp - 10));
			Assert.True(Around(new Vector2(4, 4), g => g is Cube && g.hp == 2));
			Turn(() => boss.SkillDamage(boss.hp - 7));
			Assert.True(Around(new Vector2(4, 4), g => g is Cube && g.hp == 1));
			Kill<Kyosuke>();
		}

		[Fact]
		public void KirishimaMakesAYuiPieceEachTurnAndAtHp10PutsThemAllToSleep()
		{
			Enter(61);
			PaintStill();
			Turn();
			Assert.Equal(1f, Steps(new Vector2(4, 4), Where(Boss<Kirishima>())));
			// The one yui piece made on the first turn must be asleep after the hp-10 skill.
			// Exactly one awake yui piece must then be on the board.
			Piece[] yui = Array.FindAll(PieceManager.PieceMap, p => p != null && p.Type == PieceManager.PieceType.yui);
			Assert.Single(yui);
			Turn(() => Boss<Kirishima>().SkillDamage(Boss<Kirishima>().hp - 10));
			Assert.Equal(PieceManager.PieceState.sle, yui[0].State);
			Assert.Equal(1, Count(p => p.Type == PieceManager.PieceType.yui && p.State == PieceManager.PieceState.normal));
			Kill<Kirishima>();
		}

		[Fact]
		public void SekiAndSuganoHitToAFivePutTheSkillsThreeTurnsBack()
		{
			// Both stages run one after the other. Only the boss of the stage entered last, 65, is
			// killed, and it must be a Sugano.
			foreach (int stage in new int[] { 64, 65 })
			{
				Enter(stage);
				MoveGimmick boss = GimmickManager.moveGimmicks[4 * 9 + 4];
				int rest = StageManager.SubSkill[1].restTurn;
				boss.SkillDamage(boss.hp - 10);
				Engine.Wait(1.5f);
				// Damage to 10 hp must add 3 to the second sub skill's rest turns.
				Assert.Equal(rest + 3, StageManager.SubSkill[1].restTurn);
			}
			Kill<Sugano>();
		}

		[Fact]
		public void ShindoHitWhileAPowerPieceStandsRevertsItAtTheEndOfTurn()
		{
			Enter(66);
			PaintStill();
			Piece bomb = At(0, 0);
			bomb.ChangeState(PieceManager.PieceState.bomb, 0, 0);
			bomb.powerType = PieceManager.PowerType.initiatingBomb;
			Engine.Wait(1f);
			// A turn without a hit leaves the power piece as it is. A hit in the next turn must
			// turn it back into a normal piece with no power.
			Turn();
			Assert.Equal(PieceManager.PowerType.initiatingBomb, bomb.powerType);
			Turn(() => Boss<Shindo>().SkillDamage());
			Assert.Equal(PieceManager.PowerType.none, bomb.powerType);
			Assert.Equal(PieceManager.PieceState.normal, bomb.State);
			// HP 20 以下の 5 の倍数: 戻したあと、普通の駒をすべてレポート駒 (50 + 色) に
			At(0, 0).ChangeState(PieceManager.PieceState.bomb, 0, 0);
			At(0, 0).powerType = PieceManager.PowerType.initiatingBomb;
			Colour(3, 3, 0);    // (4,2) swapped with (4,3) makes (3..6, 3) a line of four
			Engine.Wait(1f);
			// More than 60 of the 81 cells must turn into dynaPiece report pieces, which leaves
			// the line painted at row 3 in place.
			Assert.True(TurnUntil(() => Boss<Shindo>().SkillDamage(Boss<Shindo>().hp - 20),
				() => Count(p => p.State == PieceManager.PieceState.dynaPiece) > 60));
			// レポート駒も入れ替えられて揃えば消え、4つ揃いは矢印の駒になる
			int reports = Count(p => p.State == PieceManager.PieceState.dynaPiece);
			// 540 = 60 + 120·4, 720 = 480 + 120·2 and 840 = 480 + 120·3, so this is the (4,2) →
			// (4,3) swap. The line of four it makes must give exactly one horizontal arrow piece.
			Engine.Drag(540, 720, 540, 840);
			Assert.True(Engine.RunUntil(() => Count(p => p.State == PieceManager.PieceState.dynaPiece) < reports, 5f));
			Assert.Equal(1, Count(p => p.powerType == PieceManager.PowerType.arrowHorizontal));
			Engine.Wait(3f);
			Kill<Shindo>();
		}

		[Fact]
		public void MiyaseWalksTwoCellsOntoPiecesAndAtAHpOfFivePutsFourPiecesToSleep()
		{
			Enter(60);
			PaintStill();
			Turn();
			Assert.Equal(0f, Steps(new Vector2(4, 4), Where(Boss<Miyase>())) % 2f);
			int sleeping = Count(p => p.State == PieceManager.PieceState.sle);
			// Bringing hp to 15 without a turn must put exactly four more pieces to sleep within
			// 1.5 s.
			Boss<Miyase>().SkillDamage(Boss<Miyase>().hp - 15);
			Engine.Wait(1.5f);
			Assert.Equal(sleeping + 4, Count(p => p.State == PieceManager.PieceState.sle));
			Kill<Miyase>();
		}
		[Fact]
		public void KaguraAndKanameHitToTheirHpsSpillMuddyWaterAndOil()
		{
			Enter(56);
			PaintStill();
			Kagura kagura = Boss<Kagura>();
			kagura.SkillDamage(kagura.hp - 10);                  // 5 の倍数: 泥水 2 つ
			Assert.True(Engine.RunUntil(() => CountGimmicks(GimmickManager.MoveGimmickState.muddyWater) == 2, 3f));
			Kill<Kagura>();
			Enter(57);
			PaintStill();
			Kaname kaname = Boss<Kaname>();
			kaname.SkillDamage(kaname.hp - 10);                  // 10 と 5: 油 2 つ (15% でもう 1 つ)
			Assert.True(Engine.RunUntil(() => CountGimmicks(GimmickManager.MoveGimmickState.oil) >= 2, 3f));
			Kill<Kaname>();
		}

		[Fact]
		public void WatabeBuildsAChimneyAt25ASlothAt18AndABellAt15()
		{
			Enter(67);
			PaintStill();
			Watabe boss = Boss<Watabe>();
			// Each threshold is hit in turn, 25, then 18, then 15, and each must add exactly one
			// gimmick of its own kind.
			boss.SkillDamage(boss.hp - 25);
			Assert.True(Engine.RunUntil(() => CountGimmicks(GimmickManager.MoveGimmickState.chimney) == 1, 3f));
			boss.SkillDamage(boss.hp - 18);
			Assert.True(Engine.RunUntil(() => CountGimmicks(GimmickManager.MoveGimmickState.sloth) == 1, 3f));
			boss.SkillDamage(boss.hp - 15);
			Assert.True(Engine.RunUntil(() => CountGimmicks(GimmickManager.MoveGimmickState.bell) == 1, 3f));
			Kill<Watabe>();
		}

		[Fact]
		public void ArakidaFesRingsItselfInCottonCandyEveryFifthTurnAndAt15HitsTheGoldfishAndTakesTheGun()
		{
			Enter(52);
			PaintStill();
			ArakidaFes boss = Boss<ArakidaFes>();
			// The gun stands at (7,1) and the goldfish at (1,1). Once hp is brought to 15, the gun
			// must leave its cell and the goldfish must be gone or have no hp left.
			Assert.IsType<ShatekiGun>(GimmickManager.moveGimmicks[7 * 9 + 1]);
			// Four plain turns make no cotton candy; the fifth must ring the boss with it on all
			// eight sides.
			for (int turn = 0; turn < 4; turn++) Turn();
			Assert.Equal(0, CountGimmicks(GimmickManager.MoveGimmickState.wataame));
			Assert.True(TurnUntil(() => { }, () => Around(new Vector2(4, 4), g => g is Wataame)));
			Kingyo kingyo = (Kingyo)GimmickManager.moveGimmicks[1 * 9 + 1];
			boss.SkillDamage(boss.hp - 15);
			Assert.True(Engine.RunUntil(() => !(GimmickManager.moveGimmicks[7 * 9 + 1] is ShatekiGun), 3f));
			Assert.True(kingyo == null || kingyo.hp < 1);
			Kill<ArakidaFes>();
		}

		[Fact]
		public void HiyamaHitInATurnPushesTheDonutEaterOneMoreStepAndTakesNoHitAfterItsTurn()
		{
			Enter(55);
			PaintStill();
			Hiyama boss = Boss<Hiyama>();
			DonutEater eater = Boss<DonutEater>();
			Turn();
			// Distances are measured from (1,1). After the turn with a hit, the eater must be
			// exactly 2 cells farther than after the plain turn.
			float walked = Steps(new Vector2(1, 1), eater.Position);
			Turn(() => boss.SkillDamage());
			Assert.Equal(walked + 2, Steps(new Vector2(1, 1), eater.Position));
			int hp = boss.hp;
			boss.SkillDamage();                                  // ターンの後: 通らない
			Assert.Equal(hp, boss.hp);
			// A new turn is begun so that Kill's damage lands, since the boss takes no hit after
			// its turn.
			GimmickManager.callBeginOfTurn();
			Kill<Hiyama>();
		}
		[Fact]
		public void MakiStepsOneCellAndAtAHpOfFiveLaysTwoDynamites()
		{
			Enter(58);
			PaintStill();
			Turn();
			// After one turn the boss must be one cell from (4,4). Bringing hp to 10 inside a turn
			// must make exactly two dynamite pieces.
			Assert.Equal(1f, Steps(new Vector2(4, 4), Where(Boss<Maki>())));
			Assert.True(TurnUntil(() => Boss<Maki>().SkillDamage(Boss<Maki>().hp - 10), () => Count(p => p.State == PieceManager.PieceState.dyna) == 2));
			Kill<Maki>();
		}

		[Fact]
		public void OtaniLaysAHeartBombEveryOtherTurnAndAtHp10ResetsAnArmedOne()
		{
			Enter(63);
			PaintStill();
			int[] bombs = new int[3];
			for (int turn = 0; turn < 3; turn++)
			{
				Turn();
				bombs[turn] = Count(p => p.State == PieceManager.PieceState.heartBomb);
			}
			// Heart bombs on the board after each of three turns: 1, 1, then 2.
			Assert.Equal(new int[] { 1, 1, 2 }, bombs);
			Piece armed = Array.Find(PieceManager.PieceMap, p => p != null && p.State == PieceManager.PieceState.heartBomb);
			armed.SkillDamage();                                 // 一度打たれて hp 1
			// After one hit, ReturnHp leaves the shared heart-bomb hp at 1. Once the boss's hp is
			// brought to 10, ReturnHp must give 2.
			armed.ReturnHp();
			Assert.Equal(1, PieceManager.HeartbBombHp);
			Boss<Otani>().SkillDamage(Boss<Otani>().hp - 10);
			Engine.Wait(1.5f);
			armed.ReturnHp();
			Assert.Equal(2, PieceManager.HeartbBombHp);
			Kill<Otani>();
		}
	}
}
