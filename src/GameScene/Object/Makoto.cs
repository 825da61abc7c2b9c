/*
 * A boss that loses one hit point per hit and drops random cloud gimmicks onto the grid on every
 * second turn it is free to act. EndOfTurn flips kawaisou to pace the attack, and Damage raises
 * the cloud count from two to three once hp falls to 6 or less.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;
using UnityEngine.Events;
using System.Collections.Generic;
using GameScene.Manager;

namespace GameScene.Object
{
	public class Makoto : MoveGimmick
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
			PieceManager.action.LoadParticle(56);
		}

		Vector3 nextPos = new Vector3(0, 0);

		int randomY;
		int randomX;
		bool Mako;
		int numCloud = 2;
		int waitRound;
		int randomCloud;
		int IDs;
		bool dead;
		bool kawaisou;


		[SerializeField] private BossJump bossChild;

		//ダメージ与える時のリアクション（SkillParentに書かないと適用されない）
		public override void SkillWait(int round)
		{
			// One extra round because BeginOfTurn decrements before EndOfTurn checks it.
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
			// Damage subtracts one more, so the net loss is num.
			hp = hp - num + 1;
			Damage ();
		}

		//真の害悪を倒した時のリアクション
		public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
		{
			Damage ();
		}

		public override void PowerDamage()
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
			Mako = false;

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
			if (!Mako)
			{
				Mako = true;

				// Alternates turns: the first eligible turn only sets kawaisou, and the next one
				// attacks and clears it. Turns skipped by a skill wait do not advance it.
				if (!kawaisou)
				{
					kawaisou = true;
				}
				else
				{
					StartCoroutine(BossAnimation(0,numCloud));
					kawaisou = false;
				}
			}
		}
		
		void Damage()
		{
			
			hp -= 1;
			Debug.Log("Makoto Hp" + hp);
			bossChild.Damage(hp,true);
			AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit, 1);
			if (hp <= 0)
			{
				// Keeps Delete to a single call once hp reaches zero.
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
				if (hp <= 6)
				{
					// Never reset, so every later attack places three clouds.
					numCloud = 3;
				}
			}
		
		}
		//雲ランダム z個
		void RandomCloud(int z)
		{
			int att = 0;

			while (z > 0)
			{
				randomX = Random.Range(0, Grid.Width);
				randomY = Random.Range(0, 7);
				
				if(GimmickManager.isPiece(randomX,randomY) == true)
				{
					// The roll is 0–100 inclusive: 0–45 gives cloud_1 (46 of 101), 46–87 gives
					// cloud_2 (42), and 88–100 gives cloud_3 (13).
					randomCloud = Random.Range(0, 101);
					if (randomCloud >= 0 && randomCloud <= 45)
					{
					GimmickManager.RegenerationGimmick(new Vector2(randomX, randomY), GimmickManager.CreateGimmickType.cloud_1, true);
					}
					if (randomCloud >= 46 && randomCloud <= 87)
					{
					GimmickManager.RegenerationGimmick(new Vector2(randomX, randomY), GimmickManager.CreateGimmickType.cloud_2 , true);
					}
					if (randomCloud > 87)
					{
					GimmickManager.RegenerationGimmick(new Vector2(randomX, randomY), GimmickManager.CreateGimmickType.cloud_3 , true);
					}
					PieceManager.action.InstantiateParticle(new Vector2(randomX, randomY));
					z--;
				}
				att++;
				// Stops after 161 tries, so fewer than z clouds can appear.
				if(att > 160)
				{
					break;
				}
			}
		}

		////////////////////////////out source////////////////////////////

		//リアクションを戻す
		void DamageIdleReturn()
		{
			bossChild.Damage(hp,false);
		}

		IEnumerator BossAnimation(int skill, int num, float wait = 0.0f)
		{	
			// IsAnimationFinish2 stays set from the trigger until 0.15 s after the clouds are
			// placed.
			IsAnimationFinish2 = true;

			yield return new WaitForSeconds(wait);
			bossChild.ChildTrigger(position,"makoto");
			yield return new WaitForSeconds(0.9f);
			RandomCloud(num);
			yield return new WaitForSeconds(0.15f);
			IsAnimationFinish2 = false;
		}



	}

}
