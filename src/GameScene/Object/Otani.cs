/*
 * Runs a boss gimmick that shows its hp and animations through the bossChild BossJump component.
 * Every kind of damage goes through the private Damage, which lowers hp, updates bossChild and
 * removes the boss at zero. At hp multiples of 10 or at 5 it also checks the board's heart bombs
 * and may run Skill0 on them. At each turn end it moves to a random free neighbouring cell, and
 * alternate moves play a boss animation that calls Skill1 to place one heart bomb. SkillWait,
 * BeginOfTurn and waitRound pause the moves and the damage reaction for a number of rounds.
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
		 * 尾谷クリップ付きギミック
		 */
		public class Otani : MoveGimmick
		{
			Vector3 nextPos = new Vector3(0, 0);
        	bool Ota;
        	int randomY;
        	int randomX;

			/// <summary>
			/// Cached board width; PieceMap cells are read at x * witdh + y.
			/// </summary>
			int witdh = Grid.Width;

        	int waitRound;
			int IDs;
        	bool dead;

			[SerializeField] BossJump bossChild;
			bool bossaction;

			// 初期化処理.
			public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
			{
				boss = true;
				IsAnimationFinish = false;
				this.position = pos;
				this.hp = data ["hp"].AsInt;
				animator = GetComponent<Animator>();
				anim = GetComponent<Animation>();
				IDs = data ["id"].AsInt;

				bossChild.SetHp(hp);
				this.spriteRenderer = bossChild.GetComponent<SpriteRenderer>();

				PieceManager.action.LoadParticle(9);
				PieceManager.action.LoadParticle(56);
			}

			/// <summary>
			/// スキルで破壊できなかった.
			/// </summary>
			public override void SkillWait(int round)
			{
				waitRound = round + 1;
				Debug.Log("スキルWait");
				bossChild.SkillWait();
			}

			/// <summary>
			/// 尾谷はスキル通常に対応
			/// </summary>
			public override void PowerDamage()
			{
				Damage();
			}

			/// <summary>
			/// 尾谷のスキル破壊時処理.
			/// </summary>
			public override void SkillDamage()
			{
				Damage();
			}

			/// <summary>
			/// 尾谷のスキル破壊時処理.
			/// </summary>
			/// <param name="num">Number.</param>
			public override void SkillDamage(int num)
			{
				// Adds one back because Damage subtracts one: hp 20 with num 3 becomes 18 here and
				// 17 after Damage.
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
			/// ターン開始時
			/// </summary>
			public override void BeginOfTurn()
			{
				// Clears the once-per-turn move flag that EndOfTurn sets.
				Ota = false;
				randomY = 0;
				// waitRound counts down once per turn, and when this decrement reaches zero
				// bossChild returns to its idle damage display; SkillWait(1) sets 2, so the second
				// following BeginOfTurn ends the wait.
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
			/// ターンエンド時
			/// </summary>
			public 
			override void EndOfTurn()
			{
				if (waitRound > 0)
				{
					return;
				}
				if (Ota)
				{
					return;
				}
				Ota = true;
				// Raised here before the coroutine starts, and lowered by OtaniMove when the move
				// finishes.
				IsAnimationFinish = true;

				StartCoroutine(OtaniMove());
			}

			/// <summary>
			/// 尾谷のスキル通常破壊時処理.
			/// </summary>
			private void Damage()
			{
				hp -= 1;
				Debug.Log("Otani Hp" + hp);

				bossChild.Damage(hp, true);
				// Delete runs once because of the dead flag; the code then carries on to the hit
				// sound and the checks below.
				if (hp <= 0)
				{
					if (dead)
					{
						return;
					}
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
				if (hp % 10 == 0 || hp == 5)
				{
					// スキル条件チェック
					if(BombCheck())
					{
						//スキル実行
						StartCoroutine(BossAnimation(0, 0, 0.25f));
					}
				}
			}

			/// <summary>
			/// ハートボム追加
			/// </summary>
			void Skill1(int bomb)
			{
				int count = 0;
				randomX = 0;
				randomY = 0;
				int safeCt = 0;

				// Draws until bomb cells are converted or 161 draws are made; empty cells and
				// existing heart bombs are rejected, and rows run 0 to 6 because Random.Range's
				// int upper bound is exclusive.
				while (count < bomb)
				{
					randomX = UnityEngine.Random.Range(0, witdh);
					randomY = UnityEngine.Random.Range(0, 7);

					Piece mypiece = PieceManager.PieceMap [randomX * witdh + randomY];
					if (mypiece && 
						mypiece.State != PieceManager.PieceState.heartBomb) {
						
						Debug.Log ("Otani HeartBomb");
						PieceManager.action.RegenerationPiece (
							randomX, randomY, new Vector3 (randomX, randomY), null, 67, true);

						PieceManager.action.InstantiateParticleTest (new Vector2 (randomX, randomY), 9);

						count++;
					}

					safeCt++;
					if (safeCt >160) {
						break;
					}
				}
			}

			/// <summary>
			/// ハートボム発動
			/// </summary>
			void Skill0()
			{
				// Scans a 9 by 9 area; each heart bomb's ReturnHp is called before the shared
				// PieceManager.HeartbBombHp is read, so every bomb is tested against the value
				// left after its own call.
				for (int i = 0; i < 9; i++) {
					for (int j = 0; j < 9; j++) {
						Piece mypiece = PieceManager.PieceMap [i * witdh + j];
						if (!mypiece) {
							continue;
						}

						if (mypiece.State == PieceManager.PieceState.heartBomb) {
							mypiece.ReturnHp ();
							if (PieceManager.HeartbBombHp == 1) {
								mypiece.ChangeStatus ();

								PieceManager.action.InstantiateParticleTest (new Vector2 (i, j), 9);
							}
						}
					}
				}
			}

			/// <summary>
			/// 移動作成
			/// </summary>
			IEnumerator OtaniMove()
			{
				IsAnimationFinish = true;
				// A nilVector3 result means no free neighbour; the boss stays put but still
				// toggles bossaction below.
				Vector3 nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(position);
				if (nextPos != GimmickManager.nilVector3)
				{
				    // Writes the shared GimmickManager.gimSwapTime before waiting on it; the 0.42
				    // second wait covers the 0.4 second swap.
				    GimmickManager.gimSwapTime = 0.1f;
                    yield return new WaitForSeconds(GimmickManager.gimSwapTime);
					GimmickManager.SwapGimmickPiece(this, position, nextPos, 0.4f);
				    yield return new WaitForSeconds(0.42f);
				}

				// bossaction alternates, so the first move and every second one after it schedule
				// Skill1(1) after 0.5 seconds.
				if (!bossaction)
				{
					bossaction = true;
					StartCoroutine(BossAnimation(1, 1, 0.5f));
				}
				else
				{
					bossaction = false;
				}

				IsAnimationFinish = false;
			}

			/// <summary>
			/// 尾谷スキル発動判定
			/// </summary>
			/// <returns>The check.</returns>
			bool BombCheck()
			{
				// Uses the same scan as Skill0 but stops at the first bomb reading 1 and changes
				// no piece.
				for (int i = 0; i < 9; i++) {
					for (int j = 0; j < 9; j++) {
						Piece mypiece = PieceManager.PieceMap [i * witdh + j];
						if (!mypiece) {
							continue;
						}

						if (mypiece.State == PieceManager.PieceState.heartBomb) {
							mypiece.ReturnHp ();
							if (PieceManager.HeartbBombHp == 1) {
								return true;
							}
						}
					}
				}
				return false;
			}

			/// <summary>
			/// 尾谷ダメージ中処理
			/// </summary>
			void DamageIdleReturn()
			{
				this.bossChild.Damage(this.hp, false);
			}
				
			/// <summary>
			/// 尾谷ボス用アニメーション関数
			/// </summary>
			/// <returns>The animation.</returns>
			/// <param name="skill">Skill</param>
			/// <param name="num">ハート数</param>
			/// <param name="wait">待ち時間</param>
			IEnumerator BossAnimation(int skill, int num, float wait = 0.0f)
			{
				// Uses IsAnimationFinish2, not IsAnimationFinish, so it can overlap a move; the
				// flag stays raised for wait plus 1.05 seconds.
				IsAnimationFinish2 = true;
				yield return new WaitForSeconds(wait);
				this.bossChild.ChildTrigger(this.position, "otani");
				yield return new WaitForSeconds(0.9f);

				// スキル処理
				if (skill == 0)
				{
					Skill0();
				}
				if (skill == 1)
				{
					Skill1(num);
				}

				yield return new WaitForSeconds(0.15f);
				IsAnimationFinish2 = false;
			}
		}
	}
}
