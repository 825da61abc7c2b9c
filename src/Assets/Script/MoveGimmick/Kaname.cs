/*
 * A boss that, at each end of turn, steps up to twice to random free neighbouring spaces without
 * spawning anything afterwards. All damage routes call Damage1, which lowers hp by one and deletes
 * the boss once at zero. When it is not waiting, a hit may spawn oil gimmicks on random piece
 * cells through BossAnimation. The oil count is the sum of two parts: 2 when the new hp is 10 or
 * 5, plus 1 on a 15 percent roll, so one hit spawns 0 to 3.
 */
using System.Collections;
using GameScene.Manager;
using SimpleJSON;
using UnityEngine;

namespace GameScene.Object
{
	public class Kaname : MoveGimmick
	{
		private bool Kana;
		private int randomY;
		private Vector3 nextPos = new Vector3(0.0f, 0.0f, 0.0f);
		private int randomX;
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
			this.Damage1();
		}
		public override void SkillDamage(int num)
		{
			// The net loss is num, since Damage1 subtracts one more.
			this.hp = (this.hp - num) + 1;
			this.Damage1();
		}
		public override void PowerDamage()
		{
			this.Damage1();
		}
		public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
		{
			this.Damage1();
		}

		public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
		{
			this.Damage1();
		}
		public override void BeginOfTurn()
		{
			this.Kana = false;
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
			if (this.Kana)
				return;
			this.Kana = true;
			this.StartCoroutine(this.KanameMove());
		}
		private void Damage1()
		{
			int i = 0;
			int j = 0;
			this.hp--;
			AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit);
			this.bossChild.Damage(this.hp);
			Debug.Log("Kaname Hp" + this.hp);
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
			if (this.hp == 10 || this.hp == 5)
			{
				i = 2;
			}

			// randomX is reused as the roll here. Random.Range(0, 100) yields 0 to 99, so values 0
			// to 14 give j = 1, which is 15 chances in 100. RandomOil draws randomX again, so this
			// reuse doesn't affect placement.
			this.randomX = Random.Range(0, 100);
			if (this.randomX < 15)
			{
				j = 1;
			}

			// For example, hp dropping to 5 with a roll of 8 gives 3 oils, while hp 7 with a roll
			// of 40 gives none and skips the animation.
			if (i + j != 0)
			{
				StartCoroutine(BossAnimation(0, i + j, 0.3f));
			}
		}

		private IEnumerator KanameMove()
		{
			this.IsAnimationFinish = true;
			for (int i = 0; i < 2; i++)
			{
				Vector3 nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(this.position, false);
				if (nextPos != GimmickManager.nilVector3)
				{
					GimmickManager.gimSwapTime = 0.1f;
					yield return new WaitForSeconds(GimmickManager.gimSwapTime);
					GimmickManager.SwapGimmickPiece(this, this.position, nextPos, 0.4f, 0f);
					yield return new WaitForSeconds(0.42f);
				}
				else
				{
					break;
				}
			}
			this.IsAnimationFinish = false;
		}
		private void RandomOil(int x)
		{
			Debug.Log("Kaname Oil");
			int times = 0;
			while (x > 0)
			{
				this.randomX = Random.Range(0, Grid.Width);
				this.randomY = Random.Range(0, 7);
				if (GimmickManager.isPiece(this.randomX, this.randomY))
				{
					GimmickManager.RegenerationGimmick(new Vector2(randomX, randomY), GimmickManager.CreateGimmickType.oil);
					PieceManager.action.InstantiateParticleTest(new Vector2(this.randomX, this.randomY), 9, -5f, null);
					x--;
				}
				times++;
				// Gives up after 101 draws, so fewer oils appear when piece cells are scarce.
				if (times > 100)
					break;
			}
		}
		private void DamageIdleReturn()
		{
			this.bossChild.Damage(this.hp, false);
		}

		private IEnumerator BossAnimation(int skill = 0, int num = 0, float wait = 0)
		{
			this.IsAnimationFinish2 = true;
			yield return new WaitForSeconds(wait);
			this.bossChild.ChildTrigger(position, "kaname");
			yield return new WaitForSeconds(0.9f);
			RandomOil(num);
			yield return new WaitForSeconds(0.15f);
			this.IsAnimationFinish2 = false;
		}
	}
}
