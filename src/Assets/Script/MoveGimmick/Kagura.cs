/*
 * A boss that, at each end of turn, steps up to twice to random free neighbouring spaces. Every
 * third such turn it also spawns one muddy water gimmick on a random piece cell one second after
 * moving. Each damage route calls Damage, which lowers hp by one and deletes the boss once at
 * zero. When it is not waiting, a new hp that is a multiple of 5 or equal to 3 spawns two muddy
 * water gimmicks. SkillWait stops both movement and these spawns until BeginOfTurn has counted
 * waitRound down to zero.
 */
using System.Collections;
using System.Collections.Generic;
using GameScene.Manager;
using SimpleJSON;
using UnityEngine;

namespace GameScene.Object
{
	public class Kagura : MoveGimmick
	{
		private bool Kagu;
		/// <summary>
		/// Counts moving turns; for example turns 1 and 2 only move, and turn 3 resets it to 0 and
		/// also spawns muddy water.
		/// </summary>
		private int round;
		private int randomY;
		private int randomX;
		private Vector3 nextPos = new Vector3(0.0f, 0.0f, 0.0f);
		private int waitRound;
		private int IDs;

		[SerializeField] private BossJump bossChild;
		private bool dead;

		public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
		{
			this.boss = true;
			this.IsAnimationFinish = false;
			this.position = pos;
			this.hp = data["hp"].AsInt;
			this.IDs = data["id"].AsInt;
			this.bossChild.SetHp(this.hp);
			this.spriteRenderer = bossChild.GetComponent<SpriteRenderer>();
			PieceManager.action.LoadParticle(9);
			PieceManager.action.LoadParticle(56);
		}
		public override void SkillWait(int round)
		{
			this.waitRound = round + 1;
			Debug.Log("スキルWait");
			this.bossChild.SkillWait();
		}
		public override void SkillDamage()
		{
			this.Damage();
		}
		public override void SkillDamage(int num)
		{
			// The net loss is num, since Damage subtracts one more.
			this.hp = (this.hp - num) + 1;
			this.Damage();
		}
		public override void PowerDamage()
		{
			this.Damage();
		}
		public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
		{
			this.Damage();
		}

		public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
		{
			this.Damage();
		}

		public override void BeginOfTurn()
		{
			this.Kagu = false;
			if (this.waitRound == 0)
				return;
			this.waitRound--;
			if (this.waitRound < 0)
				this.waitRound = 0;
			if (this.waitRound != 0)
			{
				return;
			}
			this.DamageIdleReturn();
		}

		public override void EndOfTurn()
		{
			if (this.waitRound > 0)
				return;
			this.nextPos = this.position;
			if (this.Kagu)
				return;
			this.round++;
			this.Kagu = true;
			if (this.round >= 3)
			{
				this.round = 0;
				this.StartCoroutine(this.KaguraMove(1));
			}
			else
			{
				this.StartCoroutine(this.KaguraMove(0));
			}
		}

		private void Damage()
		{
			this.hp--;
			this.bossChild.Damage(this.hp);
			AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit);
			Debug.Log("Kagura Hp" + this.hp);
			if (this.hp <= 0)
			{
				if (this.dead)
					return;
				this.dead = true;
				this.bossChild.SetHp(this.hp);
				this.Delete(this.IDs);
			}
			if (this.waitRound > 0)
				return;
			this.DamageIdleReturn();


			// For example hp 10, 5 and 3 start the two-spawn animation after 0.25 s, and so does
			// 0, since 0 % 5 is 0.
			if (this.hp % 5 == 0 || this.hp == 3)
			{
				StartCoroutine(BossAnimation(0, 2, 0.25f));
				return;
			}
		}

		private IEnumerator KaguraMove(int RandMuddy = 0)
		{
			this.IsAnimationFinish = true;
			for (int i = 0; i < 2; i++)
			{
				Vector3 nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(this.position, false);
				if (nextPos != GimmickManager.nilVector3)
				{
					GimmickManager.gimSwapTime = 0.1f;
					yield return new WaitForSeconds(GimmickManager.gimSwapTime);
					GimmickManager.SwapGimmickPiece(this, this.position, nextPos,0.4f,0f);

					yield return new WaitForSeconds(0.42f);
				}
				else
				{
					break;
				}
			}
			if (RandMuddy == 1)
			{
				// Started without waiting, so IsAnimationFinish clears while BossAnimation is
				// still running under IsAnimationFinish2.
				StartCoroutine(BossAnimation(0, 1, 1f));
			}
			this.IsAnimationFinish = false;
		}

		private void RandomMuddyWater(int x)
		{
			int times = 0;
			while (x > 0)
			{
				this.randomX = Random.Range(0, Grid.Width);
				this.randomY = Random.Range(0, 7);
				if (GimmickManager.isPiece(this.randomX, this.randomY))
				{
					GimmickManager.RegenerationGimmick(new Vector2(randomX, randomY), GimmickManager.CreateGimmickType.muddyWater);
					PieceManager.action.InstantiateParticleTest(new Vector2(this.randomX, this.randomY), 9, -5f, null);
					x--;
				}
				times++;
				// Gives up after 161 draws, so fewer gimmicks appear when few piece cells exist in
				// rows 0 to 6.
				if (times > 160)
					break;
			}
		}

		private void DamageIdleReturn()
		{
			this.bossChild.Damage(this.hp, false);
		}

		private IEnumerator BossAnimation(int skill, int num, float wait = 0)
		{
			this.IsAnimationFinish2 = true;
			yield return new WaitForSeconds(wait);
			this.bossChild.ChildTrigger(position, "kagura");
			yield return new WaitForSeconds(0.9f);
			this.RandomMuddyWater(num);
			yield return new WaitForSeconds(0.15f);
			this.IsAnimationFinish2 = false;
		}
	}
}
