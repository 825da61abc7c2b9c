/*
 * Boss gimmick that loses one HP per hit from any damage source and mirrors that HP on the child
 * BossJump, which also draws its hit and idle states. Each hit sets a flag that the next EndOfTurn
 * uses: if a powered piece exists, it plays an animation that strips the power from one piece.
 * BeginOfTurn clears that flag and counts down a skill wait that blocks both the hit reaction and
 * the end-of-turn action. When a hit leaves HP at a multiple of five no higher than twenty, the
 * next animation also regenerates every normal piece. Board cells are read at index x * Grid.Width
 * + y.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameScene.Manager;
using GameScene.Manager.Rule;
using UnityEngine;

namespace GameScene.Object
{
	public class Shindo : MoveGimmick
	{
	    /// <summary>
	    /// Set by every Damage call and cleared at BeginOfTurn and when EndOfTurn acts, so the
	    /// end-of-turn power strip can run only after a hit in the same turn.
	    /// </summary>
	    private bool Shind;
        /// <summary>
        /// Set by a hit that lands outside a skill wait; EndOfTurn acts only once this is true.
        /// </summary>
        private bool IsDamage;
        private int random;
    	private int waitRound;
        private bool Action;
        private bool finalSkill;

        /// <summary>
        /// The JSON "id", passed to Delete when HP first drops to zero or below.
        /// </summary>
        private int IDs;
        /// <summary>
        /// Makes Delete run only once, even if more hits arrive after HP is already at or below
        /// zero.
        /// </summary>
        private bool dead;

        [SerializeField] private BossJump bossChild;  

        /// <summary>
        /// The child's SpriteRenderer becomes this gimmick's spriteRenderer. Particle 9 is
        /// preloaded for the effect ShindoPower spawns.
        /// </summary>
        public override void Init(Vector3 pos, SimpleJSON.JSONNode data, bool createdBlast = false)
        {
            boss = true;
            IsAnimationFinish = false;
            position = pos;
            hp = data["hp"].AsInt;
            IDs = data["id"].AsInt;


            bossChild.SetHp(hp);
            spriteRenderer = bossChild.GetComponent<SpriteRenderer>();

            GameScene.Manager.PieceManager.action.LoadParticle(9);
            GameScene.Manager.PieceManager.action.LoadParticle(56);
        }

        public override void EndOfTurn()
        {
            if(waitRound > 0)
            {
                return;
            }

            if (!Shind)
            {
                return;
            }
            Shind = false;
            Debug.Log("Shindo Action");
            // If no powered piece is on the board, nothing happens this turn, and Shind is already
            // cleared, so a new hit is needed.
            if (IsDamage && this.ShindoPowerCheck())
            {
                StartCoroutine(BossAnimation(0,0, 0.0f));
            }
        }

        public override void SkillWait(int round)
        {
            // One is added because BeginOfTurn decrements before checking. For example, round 2
            // stores 3, and the third BeginOfTurn brings it to zero and restores the idle display.
            waitRound = round + 1;
            Debug.Log("スキルWait");

            bossChild.SkillWait();
		}

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
		{
			this.Damage();
		}

		public override void SkillDamage()
		{
			this.Damage();
		}

		public override void SkillDamage(int num)
		{
			// One is added back because Damage subtracts one, so the net loss is num. For example,
			// hp 30 and num 5 gives 26, then Damage gives 25.
			hp = hp - num + 1;
			this.Damage();
		}

		public override void PowerDamage()
		{
			this.Damage();
		}

		public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
		{
			this.Damage();
		}

		public override void BeginOfTurn()
		{
            Shind = false;
            if (waitRound == 0)
			{
				return;
			}
			// Clamped so that a wait never goes negative and zero keeps meaning "not waiting".
			this.waitRound--;
			if (this.waitRound < 0)
			{
				this.waitRound = 0;
			}
			if (this.waitRound != 0)
			{
				return;
			}
			// On the turn the wait ends, the child is redrawn in its non-hit state.
			this.DamageIdleReturn();
		}

        // ダメージ
        void Damage()
		{
            hp -= 1;
            Shind = true;

            Debug.Log("Shindo Hp" + hp);

            // The child is told about the hit before the death check, so the display also shows
            // hits that kill.
            bossChild.Damage(hp, true);
            if (hp <= 0)
			{
                // After the first death, the code does not return, so the hit sound and flags
                // below still apply on that call.
                if (dead)
                {
                    return;
                }
                dead = true;
                bossChild.SetHp(hp);
                Delete(IDs);
			}

			// During a skill wait, a hit still costs HP and sets Shind, but there is no sound, no
			// idle redraw, IsDamage is not set and no final skill is armed.
			if (waitRound > 0)
			{
				return;
			}

			AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit, 1.0f);
            this.DamageIdleReturn();

			IsDamage = true;

            // HP 20, 15, 10, 5 or 0 arms the regeneration. HP 25 or 19 does not.
            if (hp <= 20 && hp % 5 == 0)
            {
                finalSkill = true;
            }
        }

        /// <summary>
        /// Scans y as the outer loop and x as the inner loop over a 9 by 9 area and handles only
        /// the first powered piece it finds. A rainbow becomes a normal aoyama piece and is
        /// rule-checked. Any other power keeps its piece type.
        /// </summary>
        private void ShindoPower()
        {
            int width = Grid.Width;
            for(int i = 0; i < 9; i++)
            {
                for(int j = 0; j < 9; j++)
                {
                    Piece piece = PieceManager.PieceMap[j * width + i];
                    if(piece && piece.powerType != PieceManager.PowerType.none)
                    {
                        
                        if (piece.powerType != PieceManager.PowerType.rainbow)
                        {
                            piece.ChangeState(PieceManager.PieceState.normal, piece.Type, 0);
                        }
                        else
                        {
                            piece.ChangeState(PieceManager.PieceState.normal, PieceManager.PieceType.aoyama, 1);
                            piece.RuleCheck();
                        }

                        // The particle is placed at (x, y), matching the index j * width + i.
                        PieceManager.action.InstantiateParticleTest(new Vector2((float)j, (float)i), 9, -5f, null);

                        piece.powerType = PieceManager.PowerType.none;
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// パワーチェック
        /// </summary>
        private bool ShindoPowerCheck()
        {
            // Uses the same scan order as ShindoPower and returns true at the first powered piece,
            // so the two agree on whether there is anything to strip.
            int width = Grid.Width;
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    Piece piece = PieceManager.PieceMap[j * width + i];
                    if (piece && piece.powerType != PieceManager.PowerType.none)
                    {
                        return true;          
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Covers the full Grid.Height by Grid.Width board and regenerates each normal piece with
        /// the code 50 plus its piece-type value.
        /// </summary>
        private void ShindoPower2()
        {
            for(int h = 0; h < Grid.Height; h++)
            {
                for(int w = 0; w < Grid.Width; w++)
                {
                    Piece piece = PieceManager.PieceMap[w * Grid.Width + h];

                    if (piece && piece.State == PieceManager.PieceState.normal)
                    {
                        int type = (int)piece.Type;

                        PieceManager.action.RegenerationPiece(w, h,
                            new Vector3((float)w, (float)h),
                            null, 50 + type, true);
                    }
                }
            }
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

            bossChild.ChildTrigger(position, "shindo");
            yield return new WaitForSeconds(0.90f);

            if(skill == 0)
            {
                this.ShindoPower();
            }

            yield return new WaitForSeconds(0.05f);
            if(finalSkill)
            {
                this.ShindoPower2();
            }

            yield return new WaitForSeconds(0.15f);

            // The armed final skill is cleared only here, so it waits for the next animation that
            // runs to the end.
            finalSkill = false;
            IsAnimationFinish2 = false;
        }
    }
}
