/*
 * Runs a boss gimmick whose skill passes a turn count to StageManager.SubSkill_TurnChanger. Damage
 * from any source goes through the private Damage, which lowers hp, updates the bossChild display
 * and removes the boss at zero. Each hp multiple of 5 triggers the skill with 3. At each turn end
 * outside a skill wait, it moves to a random free neighbouring cell. A random roll then triggers
 * the skill with 2. SkillWait and BeginOfTurn share waitRound to pause that behaviour.
 */
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;
using System.Collections.Generic;
using GameScene.Manager;

namespace GameScene
{
	namespace Object
	{
		/***
		 * 関クリップ付きギミック
		 */
		public class Seki : MoveGimmick
		{
			Vector3 nextPos = new Vector3(0, 0);
			bool seki;
			int randomY;
        	int randomX;
        	int waitRound;
			int IDs;
			bool dead;

			[SerializeField] BossJump bossChild;

			// 初期化処理.
			public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
			{
				boss = true;
				this.position = pos;
				this.hp = data ["hp"].AsInt;
				IDs = data ["id"].AsInt;

				bossChild.SetHp(hp);
				this.spriteRenderer = bossChild.GetComponent<SpriteRenderer>();

				IsAnimationFinish = false;

				PieceManager.action.LoadParticle(56);
				PieceManager.action.LoadParticle(59);
			}

			/// <summary>
			/// スキルで破壊できなかった.
			/// </summary>
			/// <param name="round">Round.</param>
			public override void SkillWait(int round)
			{
				waitRound = round + 1;
				Debug.Log("スキルWait");
				bossChild.SkillWait();
			}

			/// <summary>
			/// 関はスキル通常に対応
			/// </summary>
			public override void PowerDamage()
			{
				Damage();
			}

			/// <summary>
			/// 関のスキル破壊時処理.
			/// </summary>
			public override void SkillDamage()
			{
				Damage();
			}

			/// <summary>
			/// 関のスキル破壊時処理.
			/// </summary>
			/// <param name="num">Number.</param>
			public override void SkillDamage(int num)
			{
				// Net loss is num: hp 15 with num 2 becomes 14 here and 13 after Damage.
				this.hp = hp - num + 1;
				Damage();
			}

			/// <summary>
			/// ギミック破壊時処理.
			/// </summary>
			/// <param name="gim">Gim.</param>
			public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
			{
				Damage();
			}

			/// <summary>
			/// ピース破壊時処理.
			/// </summary>
			/// <param name="matchX">Match x.</param>
			/// <param name="matchY">Match y.</param>
			/// <param name="type">Type.</param>
			public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
			{
				Damage();
			}

			/// <summary>
			/// 関ムーブ判定リセット
			/// </summary>
			public override void BeginOfTurn()
			{
				// Clears the once-per-turn move flag that EndOfTurn sets.
				seki = false;
				randomY = 0;
				// With SkillWait(1) waitRound is 2, so the second following BeginOfTurn reaches
				// zero and returns bossChild to its idle damage display.
				if (waitRound == 0)
				{
					return;
				}
				waitRound--;
				if (waitRound < 0)
				{
					waitRound = 0;
				}
				if (waitRound != 0)
				{
					return;
				}

				DamageIdleReturn();
			}

			/// <summary>
			/// 関ムーブ判定＆スキル発動判定
			/// </summary>
			public override 
			void EndOfTurn()
			{
				// No move and no skill roll while a skill wait is counting down.
				if (waitRound > 0)
				{
					return;
				}

				// 関ムーブ判定
				if (!seki)
				{
					seki = true;

					StartCoroutine (SekiMove());

					// 関スキル発動判定
					randomX = UnityEngine.Random.Range(0, 101);
					if (randomX < 30)
					{
						 StartCoroutine(BossAnimation(0, 2, 1.0f));
					}
				}
			}

			/// <summary>
			/// 関のスキル通常破壊時処理.
			/// </summary>
			private void Damage()
			{
				hp -= 1;
				Debug.Log("Seki Hp" + hp);

				bossChild.Damage(hp, true);
				if (hp <= 0)
				{
					if (dead)
					{
						return;
					}
					// The dead flag limits Delete to one call; the code then carries on to the hit
					// sound.
					dead = true;
					bossChild.SetHp(hp);
					Delete(IDs);
				}

				AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit, 1);

				if (waitRound > 0)
				{
					return;
				}
				DamageIdleReturn();

				// 本日のスキルに対応
				if (hp % 5 == 0)
				{
					StartCoroutine(BossAnimation(0, 3, 0.3f));
				}
			}

			/// <summary>
			/// ターン回数UP
			/// </summary>
			void RecastTurnUp(int turn)
			{
				Debug.Log("Seki RecastTurnUP" + turn);

				// Three particles at fixed positions, one column at x -4.32 with rows 1.54 apart,
				// not tied to this boss's cell.
				PieceManager.action.InstantiateParticleTest(new Vector2(-4.32f, 4.64f), 59, -126);
				PieceManager.action.InstantiateParticleTest(new Vector2(-4.32f, 3.10f), 59, -126);
				PieceManager.action.InstantiateParticleTest(new Vector2(-4.32f, 1.56f), 59, -126);

				StageManager.SubSkill_TurnChanger(turn);
			}

			/// <summary>
			/// 移動
			/// </summary>
			IEnumerator SekiMove()
			{
				IsAnimationFinish = true;

				Vector3 nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(position);
				if (nextPos != GimmickManager.nilVector3)
				{
				    // Sets the shared swap time before waiting on it; the 0.42 second wait
				    // outlasts the 0.4 second swap.
				    GimmickManager.gimSwapTime = 0.1f;
                    yield return new WaitForSeconds(GimmickManager.gimSwapTime);
					GimmickManager.SwapGimmickPiece(this, position, nextPos, 0.4f);
				    yield return new WaitForSeconds(0.42f);
				}

				IsAnimationFinish = false;
			}

			/// <summary>
			/// 関ダメージ中処理
			/// </summary>
			void DamageIdleReturn()
			{
				this.bossChild.Damage(this.hp, false);
			}
				
			/// <summary>
			/// 関ボス用アニメーション関数
			/// </summary>
			/// <returns>The animation.</returns>
			/// <param name="skill">Skill</param>
			/// <param name="num">ターン数</param>
			/// <param name="wait">待ち時間</param>
			IEnumerator BossAnimation(int skill = 0, int num = 0, float wait = 0.0f)
			{
				// Has its own IsAnimationFinish2 flag so it can overlap SekiMove; the flag stays
				// up for wait plus 1.05 seconds, 2.05 for the end-of-turn roll.
				IsAnimationFinish2 = true;
				yield return new WaitForSeconds(wait);
				this.bossChild.ChildTrigger(this.position, "seki_puzzle002");
				yield return new WaitForSeconds(0.9f);

				// スキル処理
				if (skill == 0)
				{
					RecastTurnUp(num);
				}

				yield return new WaitForSeconds(0.15f);
				IsAnimationFinish2 = false;
			}
		}
	}
}
