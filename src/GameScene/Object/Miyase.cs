/*
 * A boss that loses one hit point per hit, takes up to two steps to free neighbouring cells at
 * each turn end, and places one magma gimmick after every fifth move. A hit that leaves hp at a
 * multiple of five, while no skill wait is active, also puts up to four normal pieces to sleep.
 * BeginOfTurn resets the per-turn flag Miya and counts down waitRound.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;
using UnityEngine.Events;
using System.Collections.Generic;
using GameScene.Manager;

namespace GameScene.Object
{
	public class Miyase : MoveGimmick
	{
		public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
		{
			boss = true;
			IsAnimationFinish = false;
			position = pos;
			hp = data["hp"].AsInt;
			IDs = data["id"].AsInt;

			bossChild.SetHp (hp);
			spriteRenderer = bossChild.GetComponent<SpriteRenderer>();
			PieceManager.action.LoadParticle(9);
			PieceManager.action.LoadParticle(56);
		}

		Vector3 nextPos = new Vector3(0, 0);

		int randomY;
		int randomX;
		bool Miya;
		int round;
		int waitRound;
		int IDs;
		bool dead;

		[SerializeField] private BossJump bossChild;

		//ダメージ与える時のリアクション（SkillParentに書かないと適用されない）
		public override void SkillWait(int round)
		{
			// One extra round because BeginOfTurn decrements before EndOfTurn reads it.
			waitRound = round + 1;
			Debug.Log("スキルWait");
			bossChild.SkillWait ();
		}
		
		public override void SkillDamage()
		{
			Damage ();
		}

		public override void SkillDamage(int num)
		{
			// Net loss is num after Damage's own decrement.
			hp = hp - num + 1;
			Damage ();
		}

		public override void PowerDamage()
		{
			Damage ();
		}

		//真の害悪を倒した時のリアクション
		public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
		{
			Damage ();
		}

		public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
		{
			Damage ();
		}

		

		//ステージの処理
		public override void BeginOfTurn()
		{
			Miya = false;

			//スキルChargeを取得
			if (waitRound != 0)
			{
				waitRound--;

				if (waitRound < 0)
				{
					waitRound = 0;
				}
				if (waitRound == 0)
				{
					DamageIdleReturn();
				}
			}
		}

		public override void EndOfTurn()
		{
			if (waitRound > 0) { return;}

			nextPos = position;

			if (!Miya)
			{
				round++;
				Miya = true;
				
				// round counts eligible turns: turns 1 to 4 only move, and turn 5 resets it and
				// adds magma.
				if(round >= 5)
				{
					round = 0;
					StartCoroutine(MiyaseMove(1));
				}
				else
				{
					StartCoroutine(MiyaseMove(0));
				}
			}
		}
		
		void Damage()
		{
			
			hp -= 1;
			Debug.Log("Miyase Hp" + hp);
			bossChild.Damage(hp,true);
			if (hp <= 0)
			{
				if(dead == true)
				{
					// Repeat kills return before the hit sound, so Delete runs only once.
					return;
				}
				dead = true;
				bossChild.SetHp(hp);
				Delete(IDs);
			}
			AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit, 1);
			if(waitRound <= 0)
			{
				DamageIdleReturn();
				// hp going from 11 to 10 triggers the sleep skill; 10 to 9 does not.
				if (hp % 5== 0)
				{
					StartCoroutine(BossAnimation(1, 4, 0.25f));
				}
			}
		
		}

		////////////////////////////out source////////////////////////////

		IEnumerator MiyaseMove(int RandMuddy = 0)
		{
			IsAnimationFinish = true;

			// i counts only completed swaps. A target cell with no piece waits 0.1 s and retries,
			// and having no free neighbour ends the loop early.
			for (int i = 0; i < 2;)
			{
				Vector3 nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(position, true);
				if (nextPos != GimmickManager.nilVector3)
				{
					// PieceMap is indexed as x * Grid.Width + y.
					Piece p = PieceManager.PieceMap[(int)nextPos.x * Grid.Width + (int)nextPos.y];
					if (p != null)
					{
					GimmickManager.gimSwapTime = 0.1f;
					yield return new WaitForSeconds(GimmickManager.gimSwapTime);
					GimmickManager.SwapGimmickPiece(this, position, nextPos);
					i = i + 1;
					yield return new WaitForSeconds(0.42f);
					}
					else
					{
						yield return new WaitForSeconds(0.1f);
					}
				}
				else { break; }
			}

			if(RandMuddy == 1)
			{
				StartCoroutine(BossAnimation(0, 1,1.0f));
			}
			
			// Cleared before the magma animation finishes; that animation is tracked by
			// IsAnimationFinish2.
			IsAnimationFinish = false;
		}
		

		void RandomMagma(int x)
		{
			int att = 0;

			while (x > 0)
			{
				randomX = Random.Range(0, Grid.Width);
				randomY = Random.Range(0, 7);
				
				if(GimmickManager.isPiece(randomX,randomY) == true)
				{
					GimmickManager.RegenerationGimmick(new Vector2(randomX, randomY), GimmickManager.CreateGimmickType.magma, true);
					PieceManager.action.InstantiateParticleTest(new Vector2(randomX, randomY), 9, -5);
					x--;
				}
				att++;
				if(att > 160)
				{
					break;
				}
			}
		}

		void RandomSleepPiece(int x)
		{
			int att = 0;

			while (x > 0)
			{
				randomX = Random.Range(0, Grid.Width);
				randomY = Random.Range(0, 7);
				
				if(GimmickManager.isPiece(randomX,randomY) == true)
				{
					Piece p = PieceManager.PieceMap[randomX * Grid.Width + randomY];
					// Only normal pieces count toward x, but other states still use up an attempt.
					if(p.State == PieceManager.PieceState.normal)
					{
						p.ChangeState(PieceManager.PieceState.sle);
						//--Effect--
						PieceManager.action.InstantiateParticleTest(new Vector2(randomX, randomY), 9, -5);
						//------------
						x--;
					}
				}
				att++;
				// Gives up after 161 attempts, so fewer pieces may be put to sleep.
				if(att > 160)
				{
					break;
				}
			}
		}

		//リアクションを戻す
		void DamageIdleReturn()
		{
			bossChild.Damage(hp,false);
		}

		IEnumerator BossAnimation(int skill, int num,float wait = 0.0f)
		{
			IsAnimationFinish2 = true;

			

			yield return new WaitForSeconds(wait);
			bossChild.ChildTrigger(position,"miyase");
			yield return new WaitForSeconds(0.9f);
			// Skill 0 places magma and skill 1 puts pieces to sleep; num is the count either way.
			if(skill == 0)
			{
				RandomMagma(num);
			}
			if(skill == 1)
			{
				RandomSleepPiece(num);
			}
			yield return new WaitForSeconds(0.15f);
			IsAnimationFinish2 = false;
		}



	}

}
