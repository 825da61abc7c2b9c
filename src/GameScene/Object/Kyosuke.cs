/*
 * A boss gimmick that loses one hp per hit, mirrors it on a BossJump child and is removed by id at
 * zero hp. Certain hp values reached by a hit arm an attack that runs at the next turn end,
 * surrounding the boss with cube gimmicks, with the cube_1 variant at hp 3 and 7. SkillWait
 * suspends both the attack and the crack reset for the given number of turns.
 */
using UnityEngine;
using GameScene.Manager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJSON;
using DG.Tweening;

namespace GameScene.Object
{
	public class Kyosuke : MoveGimmick
    {
		
		/// <summary>
		/// Armed by Damage and consumed by EndOfTurn; BeginOfTurn also clears it.
		/// </summary>
		bool IsDamage=false;
		int randomY;
		int randomX;

        [SerializeField] BossJump bossChild;

        int waitRound = 0;          // モブメーターが減らなくなるターン数
        int IDs = 0;
        bool dead = false;
        bool cube1 = false;

        Vector3 nextPos = new Vector3 (0f, 0f);
		public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false){
            boss = true;
            IsAnimationFinish = false;
            position = pos;
			hp = data["hp"].AsInt;
			IDs = data["id"].AsInt;
            bossChild.SetHp(hp);

            spriteRenderer = bossChild.GetComponent<SpriteRenderer>();
            // パーティクルの再生
            PieceManager.action.LoadParticle(56);
        }

        public override void SkillWait(int round)
        {
            // One is added because BeginOfTurn decrements first: round 2 becomes 3 and is counted
            // down over three turns.
            waitRound = round + 1;
            Debug.Log("スキルWait");
            bossChild.SkillWait();
        }

        public override void SkillDamage()
        {
            Damage();
        }

        public override void SkillDamage(int num)
        {
            // Adds one back for the decrement in Damage, so the net loss is num.
            hp = hp - num + 1;
            Damage();
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            Damage();
        }
		public override void PowerDamage()
		{
			Damage();
		}

		public override void Damage(int matchX, int matchY, PieceManager.PieceType type){
			Damage ();
		}

		public override void BeginOfTurn(){
			IsDamage = false;
            cube1 = false;
            // ここがスキルの終了を知らせる
            if (waitRound == 0) return;

            waitRound--;
            if (waitRound < 0) waitRound = 0;

            if (waitRound != 0) return;
            
            DamageIdleReturn();

        }

		// 行動回数が減った後に呼ばれ、演出ごと終わらせる
		public override void EndOfTurn(){
            if (waitRound > 0) return;
            if (IsDamage == true)
			{
                StartCoroutine(BossAnimation());
                IsDamage = false;
			}

		}

		private void Damage(){
            hp -= 1;

            GameScene.Manager.AudioManager.PlaySoundEffect(GameScene.Manager.AudioManager.GameSe.boss_hit, 1f);
            bossChild.Damage(hp, true);
            Debug.Log("Kyousuke Hp" + hp);
			if (hp <= 0)
			{
                // Only the first drop to zero removes the boss; later hits return here.
                if (dead) return;
                dead = true;
                bossChild.SetHp(hp);
                Delete(IDs);
            }

            if (waitRound > 0) return;

            DamageIdleReturn();
            // Arms at any multiple of five and at 3 and 7: e.g. hp 8 to 7 arms with cube_1, 11 to
            // 10 arms with plain cubes, 9 to 8 does nothing.
            if (hp % 5 == 0||hp == 3 || hp == 7)
			{
				IsDamage = true;
				if (hp == 3 || hp == 7) {
					cube1 = true;
				}
			}

		}

        void CubeCreation()
        {
            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    // With i and j in -1..1 the product stays in -1..1, so this holds for all nine
                    // offsets; the next check drops the centre, leaving the eight surrounding
                    // cells.
                    if (i*j < 2 && i*j > -2)
                    {
                        if (i != 0 || j != 0)
                        {
                            int x = (int)position.x + i;
                            int y = (int)position.y + j;
                            // Cells off the board are skipped, so a boss on an edge places fewer
                            // cubes.
                            if (x >= 0 && y >= 0 && x < Grid.Width && y < Grid.Height)
                            {
								if (!cube1) {
								    GimmickManager.RegenerationGimmick (new Vector2 (x, y), GimmickManager.CreateGimmickType.cube, true);
								} else {
									GimmickManager.RegenerationGimmick (new Vector2 (x, y), GimmickManager.CreateGimmickType.cube_1, true);
								}
                                PieceManager.action.InstantiateParticle(new Vector2(x, y));
                            }
                        }
                    }
                }
            }
        }

        void DamageIdleReturn()
        {
            bossChild.Damage(hp, false);
        }

        /// <summary>
        /// IsAnimationFinish2 covers the child animation, the cube placement 0.9 s in and a 0.15 s
        /// tail.
        /// </summary>
        IEnumerator BossAnimation(int skill = 0,int num = 0)
        {
            IsAnimationFinish2 = true;
            bossChild.ChildTrigger(position, "kyosuke");
            yield return new WaitForSeconds(0.9f);
            CubeCreation();
            yield return new WaitForSeconds(0.15f);
            IsAnimationFinish2 = false;
        }
    }
}
