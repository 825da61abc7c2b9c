/*
 * A boss that loses one hit point per hit, steps to a free neighbouring cell at the end of each
 * turn and may then drop bombs or change the dynamite count. BeginOfTurn clears the per-turn flags
 * Mak and dyna and counts down waitRound. Damage can set dyna, which decides which skill MakiMove
 * picks in the same turn's EndOfTurn.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;
using UnityEngine.Events;
using System.Collections.Generic;
using GameScene.Manager;

namespace GameScene.Object
{
	public class Maki : MoveGimmick
	{
		public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
		{
			boss = true;
			IsAnimationFinish = false;
			position = pos;
			hp = data["hp"].AsInt;
			animator = GetComponent<Animator> ();
			anim = GetComponent<Animation> ();
			IDs = data["id"].AsInt;

			bossChild.SetHp (hp);
			spriteRenderer = bossChild.GetComponent<SpriteRenderer>();
			PieceManager.action.LoadParticle(9);
			PieceManager.action.LoadParticle(56);
		}

		Vector3 nextPos = new Vector3(0, 0);

		int randomY;
		int randomX;
		bool Mak;
		bool dyna;
		int waitRound;
		int IDs;
		bool dead;

		[SerializeField] private BossJump bossChild;

		//ダメージ与える時のリアクション（SkillParentに書かないと適用されない）
		public override void SkillWait(int round)
		{
			// One extra round because BeginOfTurn decrements waitRound before EndOfTurn reads it.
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
			// Adds one back because Damage subtracts one more, so the net loss is num: num 3 on hp
			// 10 gives 8, then 7.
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
			Mak = false;
			dyna = false;

			randomY = 0;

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
			// No move or skill while a skill wait is active, and Mak keeps it to one MakiMove per
			// turn.
			if (waitRound > 0) { return;}
			if (!Mak)
			{	
				Mak = true;
				
				StartCoroutine(MakiMove());
			}
		}
		
		void Damage()
		{
			
			hp -= 1;
			AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit, 1);
			bossChild.Damage(hp,true);
			Debug.Log("Maki Hp" + hp);

			if (hp <= 0)
			{
				// Hits after death return here, so Delete runs only once.
				if(dead == true)
				{
					return;
				}
				dead = true;
				bossChild.SetHp(hp);
				Delete(IDs);
			}
			if(waitRound <= 0)
			{
				DamageIdleReturn();
				// Every fifth point arms bombs for this turn only: hp 6 to 5 sets dyna, 9 to 8
				// does not.
				if (hp % 5== 0)
				{
					dyna = true;
				}
			}
		
		}
		//爆弾ランダム x個
		void Skill0(int x)
		{
			Debug.Log("Maki Dynamite");	

			int att = 0;

			while (x > 0)
			{
				randomX = Random.Range(0, Grid.Width);
				// Rows 0 to 6 only, because Random.Range with ints excludes the upper bound.
				randomY = Random.Range(0, 7);
				
				if(GimmickManager.isPiece(randomX,randomY) == true)
				{
					PieceManager.action.RegenerationPiece(randomX, randomY,new Vector3(randomX,randomY), null, 56, true);
					PieceManager.action.InstantiateParticleTest(new Vector2(randomX, randomY), 9, -5);
					x--;
				}
				att++;
				// Gives up after 161 tries, so fewer than x bombs may be placed.
				if(att > 160)
				{
					break;
				}
			}
		}
		//爆弾回数減らす
		void Skill1(int x)
		{
			Debug.Log("Dynamite CoolDown " + x);
			PieceManager.DynaCountMinus = x;
		}

		////////////////////////////out source////////////////////////////

		IEnumerator MakiMove()
		{
			IsAnimationFinish = true;
			Vector3 nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(position);
			if (nextPos != GimmickManager.nilVector3)
			{
				GimmickManager.gimSwapTime = 0.1f;
				yield return new WaitForSeconds(GimmickManager.gimSwapTime);
				GimmickManager.SwapGimmickPiece(this, position, nextPos);
				yield return new WaitForSeconds(0.42f);
			}

			randomX = Random.Range(0, 100);
			// randomX is reused as a 0–99 roll. With dyna, 30% gives bombs plus cooldown and 70%
			// gives bombs only. Without dyna, 30% gives cooldown and 70% does nothing.
			if (randomX < 30)
			{
				if (dyna == true)
				{
					StartCoroutine(BossAnimation(3, 2, 0.2f));
				}
				else
				{
				StartCoroutine(BossAnimation(1, 2, 0.2f));
				}
			}
			else if (dyna == true)
			{
				StartCoroutine(BossAnimation(0, 2, 0.2f));
			}

			// Cleared without waiting for BossAnimation, which tracks itself with
			// IsAnimationFinish2.
			IsAnimationFinish = false;
		}

		//リアクションを戻す
		void DamageIdleReturn()
		{
			bossChild.Damage(hp, false);
		}

		IEnumerator BossAnimation(int skill = 0, int num = 0, float wait = 0.0f)
		{
			IsAnimationFinish2 = true;
			yield return new WaitForSeconds(wait);
			bossChild.ChildTrigger(position,"maki");
			yield return new WaitForSeconds(0.9f);
			// Skill 3 runs both skills with the same count, and any other value only plays the
			// trigger.
			if(skill == 0)
			{
				Skill0(num);
			}
			if(skill == 1)
			{
				Skill1(num);
			}
			if(skill == 3)
			{
				Skill0(num);
				Skill1(num);

			}
			yield return new WaitForSeconds(0.15f);
			IsAnimationFinish2 = false;
		}



	}

}
