/*
 * Boss gimmick that, on each turn outside a skill wait, steps to a random free neighbouring cell
 * and, with a 30 in 101 chance, plays a skill that passes 2 to the stage turn changer. Each hit
 * costs one HP, shown on the child BossJump, and a hit that leaves HP at a multiple of five plays
 * the same skill with 3. The Suga flag limits the end-of-turn action to once per turn. BeginOfTurn
 * counts down the skill wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using GameScene.Manager;
using GameScene.Manager.Rule;
using UnityEngine;

namespace GameScene.Object
{
	public class Sugano : MoveGimmick
	{
        /// <summary>
        /// Set when EndOfTurn acts and reset at BeginOfTurn, giving one move per turn.
        /// </summary>
        private bool Suga;

        private int randomY;
		private int randomX;
		private int waitRound;

        private int IDs;
        private bool dead;

        [SerializeField] private BossJump bossChild;  

        private Vector3 nextPos = new Vector3(0, 0);

        /// <summary>
        /// Filled in Init with the first four children of the shared numberSkill object. These are
        /// the anchors for the particles RecastTurnUp spawns.
        /// </summary>
        private Transform[] skillPosition = new Transform[4];

		public override void Init(Vector3 pos, SimpleJSON.JSONNode data, bool createdBlast = false)
		{
            boss = true;
			position = pos;
            hp = data["hp"].AsInt;
            IDs = data["id"].AsInt;

            bossChild.SetHp(hp);
            spriteRenderer = bossChild.GetComponent<SpriteRenderer>();

            IsAnimationFinish = false;

            GameScene.Manager.PieceManager.action.LoadParticle(56);
            GameScene.Manager.PieceManager.action.LoadParticle(59);

            GameObject numberSkill = GameScene.Manager.PieceManager.action.numberSkill;
            // The numberSkill object must have at least four children.
            for (int i = 0; i < 4; ++i)
            {
                this.skillPosition[i] = GameScene.Manager.PieceManager.action.numberSkill.gameObject.transform.GetChild(i).gameObject.transform;
            }
		}

		public override void SkillWait(int round)
		{
            // One is added because BeginOfTurn decrements first. For example, round 1 stores 2,
            // and the second BeginOfTurn ends the wait.
            waitRound = round + 1;
            Debug.Log("スキルWait");

            bossChild.SkillWait();
        }

		public override void PowerDamage()
		{
			this.Damage();
		}

		public override void SkillDamage()
		{
			this.Damage();
		}

		public override void SkillDamage(int num)
		{
			hp = hp - num + 1;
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
            Suga = false;
            randomY = 0;
            if (waitRound == 0)
			{
				return;
			}
			this.waitRound--;
			if (this.waitRound < 0)
			{
				this.waitRound = 0;
			}
			if (this.waitRound != 0)
			{
				return;
			}
			this.DamageIdleReturn();
		}

        public override void EndOfTurn()
        {
            if (waitRound > 0)
            {
                return;
            }

            if (!Suga)
            {
                Suga = true;
                StartCoroutine(SuganoMove());

                // Range(0, 101) on integers returns 0 to 100, so values 0 to 29 give a 30 in 101
                // chance. The move and the delayed animation run at the same time.
                randomX = UnityEngine.Random.Range(0, 101);
                if (randomX < 30)
                {
                    StartCoroutine(BossAnimation(0,2, 1.0f));
                }
            }
        }

		// ダメージ
        private void Damage()
        {
            hp -= 1;

            Debug.Log("Sugano Hp" + hp);

            bossChild.Damage(hp, true);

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

			// The hit sound plays even during a skill wait. Only the idle redraw and the skill are
			// blocked.
			AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit, 1.0f);
            if (waitRound > 0)
			{
				return;
			}

            this.DamageIdleReturn();
            
            // For example, a hit that leaves HP at 25 plays the skill with 3. HP 0 also passes
            // this test.
            if(hp % 5 == 0)
            {
                StartCoroutine(BossAnimation(0,3, 0.3f));
            }
        }

        private void RecastTurnUp(int turn)
        {
            Debug.Log("Sugano RecastTurnUP" + turn);
            // Spawns particle 59 at each of the four skill positions before the turn count is
            // changed.
            for (int i = 0; i < 4; ++i)
            {

                GameScene.Manager.PieceManager.action.InstantiateParticleTest(new Vector2(0, 0),
                59, 0, this.skillPosition[i]);
            }

            GameScene.Manager.StageManager.SubSkill_TurnChanger(turn);
        }

        private IEnumerator SuganoMove()
        {
            IsAnimationFinish = true;
            Vector3 nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(position, false);
            // nilVector3 means no free neighbouring cell, so the boss stays in place.
            if (nextPos != GimmickManager.nilVector3)
            {
                // Sets the shared swap time and waits it out before swapping. It then waits 0.42
                // s, just longer than the 0.4 s swap, before clearing IsAnimationFinish.
                GimmickManager.gimSwapTime = 0.1f;
                yield return new WaitForSeconds(GimmickManager.gimSwapTime);
                GimmickManager.SwapGimmickPiece(this, position, nextPos, 0.4f);
                yield return new WaitForSeconds(0.42f);
            }
            IsAnimationFinish = false;
        }

        private void DamageIdleReturn()
		{
			bossChild.Damage(hp, false);
		}

        /// <summary>
        /// アニメ終了
        /// </summary>
        private IEnumerator BossAnimation(int skill = 0, int num = 0, float wait = 0)
        {
            IsAnimationFinish2 = true;
            yield return new WaitForSeconds(wait);

            bossChild.ChildTrigger(position, "sugano");
            yield return new WaitForSeconds(0.90f);

            if(skill == 0)
            {
                this.RecastTurnUp(num);
            }

            yield return new WaitForSeconds(0.15f);
            IsAnimationFinish2 = false;
        }
    }
}
