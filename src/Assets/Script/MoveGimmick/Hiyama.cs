/*
 * A boss that stays in place (Move is empty). If it is hit before its EndOfTurn, it plays its
 * child animation and then damages every donut eater on the board with its own state. BeginOfTurn
 * opens a damage window by setting isPassBegin and clearing isPassEnd, and EndOfTurn closes it.
 * Hits that arrive after EndOfTurn and before the next BeginOfTurn are therefore ignored. While
 * waitRound is above zero, EndOfTurn returns early and leaves the window open.
 */
using System.Collections;
using System.Collections.Generic;
using GameScene.Manager;
using SimpleJSON;
using UnityEngine;

namespace GameScene.Object
{
	public class Hiyama : MoveGimmick
	{
		private bool isDamage;
		/// <summary>
		/// Guards EndOfTurn so it acts only once after each BeginOfTurn.
		/// </summary>
		private bool isPassBegin;
		private bool isPassEnd;
		private int waitRound;
		private int IDs;

		private List<Vector3> donutsEaterList = new List<Vector3>();

		[SerializeField] private BossJump bossChild;
		private bool dead;

		public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
		{
			this.boss = true;
			this.IsAnimationFinish = false;
			this.position = pos;
			this.hp = data["hp"].AsInt;
			this.target = data["target"].AsInt;
			Debug.Log("hp :" + this.hp);
			this.anim = this.GetComponent<Animation>();
			this.animator = this.GetComponent<Animator>();
			this.IDs = data["id"].AsInt;
			this.bossChild.SetHp(this.hp);
			this.spriteRenderer = bossChild.GetComponent<SpriteRenderer>();
			PieceManager.action.LoadParticle(56);
		}
		public override void Move()
		{
		}
		public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
		{
			this.damageAction();
		}
		public override void PowerDamage()
		{
			this.damageAction();
		}
		public override void SkillDamage()
		{
			this.damageAction();
		}
		public override void SkillDamage(int num)
		{
			// The net loss is num, because damageAction subtracts one more.
			this.hp = (this.hp - num) + 1;
			this.damageAction();
		}
		public override void SkillDelete()
		{
		}
		public override void SkillWait(int round)
		{
			this.waitRound = round + 1;
			Debug.Log("スキルWait");
			this.bossChild.SkillWait();
		}
		public override void BeginOfTurn()
		{
			this.isDamage = false;
			this.isPassBegin = true;
			this.isPassEnd = false;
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
			if (!this.isPassBegin)
			{
				return;
			}
			this.isPassEnd = true;
			this.isPassBegin = false;
			if (this.isDamage)
			{
				StartCoroutine(BossAnimation(0, 2));

			}
		}
		private void Skill0()
		{
			// Cleared first because setGimmickPlaces adds the position of every donutEater gimmick
			// to the list.
			this.donutsEaterList.Clear();
			GimmickManager.setGimmickPlaces(this.donutsEaterList, GimmickManager.MoveGimmickState.donutEater);
			foreach (var donutEater in donutsEaterList)
			{
				// Each position is turned into an index into moveGimmicks to reach the gimmick
				// object.
				int gimNumber = GimmickManager.reverseVector3toNum(donutEater);
				GimmickManager.moveGimmicks[gimNumber].GimmickDamage(this.state);
			}

		}
		public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
		{
			this.damageAction();
		}
		private void damageAction()
		{
			if (this.isPassEnd)
			{
				Debug.Log("ダメージ通らない");
				return;
			}
			this.hp--;
			this.bossChild.Damage(this.hp);
			this.isDamage = true;
			AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit);
			if (this.hp <= 0)
			{
				if (this.dead)
					return;
				this.dead = true;
				this.bossChild.SetHp(this.hp);
				this.Delete(this.IDs);
				// Returns so DamageIdleReturn isn't called after death.
				return;
			}

			this.DamageIdleReturn();
		}

		private void DamageIdleReturn()
		{
			this.bossChild.Damage(this.hp, false);
		}

		private IEnumerator BossAnimation(int skill, int num, float wait = 0)
		{
			this.IsAnimationFinish2 = true;
			this.bossChild.ChildTrigger(position, "hiyama");
			yield return new WaitForSeconds(0.9f);
			this.Skill0();
			yield return new WaitForSeconds(0.15f);
			this.IsAnimationFinish2 = false;
		}
	}
}
