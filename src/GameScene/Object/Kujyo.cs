/*
 * A boss gimmick that loses one hp per hit, shows damage through a BossJump child and is removed
 * by id at zero hp. Once per turn, after BeginOfTurn has run, its turn end moves it to a random
 * free neighbouring cell. If a hit during the turn left hp at 25 or below on a multiple of five,
 * the move is followed by an attack that sets the game's move count to a negative amount.
 * SkillWait suspends the turn-end action for a number of turns.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.UI;

using GameScene.Manager;
using System;

namespace GameScene.Object
{
	public class Kujyo:MoveGimmick
	{
		private const int DECREASE_AMOUNT = 5;				// 行動回数が減る数

		bool kujyo = false;
		int waitRound = 0;          // モブメーターが減らなくなるターン数
        /// <summary>
        /// Set in BeginOfTurn and cleared by EndOfTurn, so only one move happens per Begin/End
        /// pair.
        /// </summary>
        bool doesPassBegin = false;
        int IDs = 0;

		[SerializeField] BossJump bossChild;
        bool dead = false;

		public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
		{
			boss = true;
			IsAnimationFinish = false;
            IsAnimationFinish2 = false;
            position = pos;

			hp = data["hp"].AsInt;
			target = data["target"].AsInt;
			IDs = data["id"].AsInt;

			anim = GetComponent<Animation> ();
			animator = GetComponent<Animator> ();
            bossChild.SetHp(hp);
            spriteRenderer = bossChild.GetComponent<SpriteRenderer>();

            // パーティクルの再生
            PieceManager.action.LoadParticle(56);
			PieceManager.action.LoadParticle(58);
		}


        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            damageAction();
        }

        public override void SkillDamage()
        {
            damageAction();
        }

        public override void SkillDamage(int num)
        {
            // Adds one back for the decrement in damageAction, so the net loss is num.
            hp = hp - num + 1;
            damageAction();
        }

        public override void SkillDelete()
        {

        }

        public override void PowerDamage()
        {
            damageAction();
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            damageAction();
        }

        public override void SkillWait(int round)
        {
			// Stored as is: round 2 counts down to 1, then 0 over two BeginOfTurn calls, and at 0
			// the crack display is reset.
			waitRound = round;
			Debug.Log("スキルWait");
			bossChild.SkillWait();
		}

		public override void BeginOfTurn()
		{
			doesPassBegin = true;
			kujyo = false;

			// ここがスキルの終了を知らせる
			if (waitRound == 0) return;

			waitRound--;
			if (waitRound < 0)
				waitRound = 0;

			if (waitRound != 0) return;

			DamageIdleReturn();
		}

        public override void EndOfTurn()
        {
            if (waitRound > 0) return;

            if (!doesPassBegin)
                return;
            doesPassBegin = false;

            StartCoroutine(moveRandomly());
        }
        private void damageAction()
        {
            hp -= 1;
            GameScene.Manager.AudioManager.PlaySoundEffect(GameScene.Manager.AudioManager.GameSe.boss_hit, 1f);

            bossChild.Damage(hp, true);
            Debug.Log("kujyo hp " + hp);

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

            // Arms the attack at hp 25, 20, 15, 10, 5 and 0; e.g. 26 to 25 arms it, 25 to 24 does
            // not. BeginOfTurn clears it.
            if (hp <= 25)
            {
                if (hp % 5 == 0)
                {
                    kujyo = true;
                }
            }
        }
        private void decreaseTurn(int decreaseNum)
        {
            PieceManager.action.InstantiateParticleTest(new Vector2(-4.98f, 7.56f), 58, -126f);
            // Passes the negated amount to the MoveCount setter; the attack uses DECREASE_AMOUNT,
            // so -5.
            GameManager.action.MoveCount = -decreaseNum;
        }
		IEnumerator moveRandomly()
		{
			IsAnimationFinish = true;

            Vector3 nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(position, false);
            
            if (nextPos != GimmickManager.nilVector3)
            {
                GimmickManager.gimSwapTime = 0.1f;
                yield return new WaitForSeconds(GimmickManager.gimSwapTime);
                GimmickManager.SwapGimmickPiece(this, position, nextPos, 0.4f, 0f);
                yield return new WaitForSeconds(0.42f);
            }
            // The attack starts only after the move has finished, using the flag damageAction set
            // this turn.
            if (kujyo)
            {
                StartCoroutine(BossAnimation(0, 0));
            }
            IsAnimationFinish = false;
        }

        void DamageIdleReturn()
		{
			bossChild.Damage(hp, false);
		}

		IEnumerator BossAnimation(int skill = 0, int num = 0, float wait = 0f)
		{
			// IsAnimationFinish2 stays true for about 1.05 s around the attack.
			IsAnimationFinish2 = true;
			yield return new WaitForSeconds(wait);
            bossChild.ChildTrigger(position, "kujo");
			yield return new WaitForSeconds(0.9f);
			decreaseTurn(DECREASE_AMOUNT);
			yield return new WaitForSeconds(0.15f);
			IsAnimationFinish2 = false;
		}
	}
}
