/*
 * Gimmick that tries once per turn to step one cell left or right and reacts to every hit with a
 * thunder sound, a particle and a strikeBlockLine from its position. BeginOfTurn sets a flag that
 * EndOfTurn consumes to start the move coroutine. A move goes ahead only if the target cell is
 * inside the board and free of gimmicks, the wall types on the current and target cells allow it,
 * and the move slot is still an empty cell after a 0.1 s delay. ThunderActivate and
 * ThunderDectivate swap between the two sprites, and clips are loaded once into a static array.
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
	public class Thunder : MoveGimmick
	{
        private const int RIGHT_SIDE = 0;
        private const int LEFT_SIDE = 1;

		public Material myMaterial;
        private int MAX_HP = 99;

        [SerializeField]
        private ParticleSystem particle;

        private System.Random rnd = new System.Random();
        /// <summary>
        /// Ensures one move attempt for each BeginOfTurn. EndOfTurn clears it before starting the
        /// coroutine.
        /// </summary>
        private bool begin;
        
        private Vector3 nextPos = new Vector3(0, 0);

        private string[] audioClipFiles = new string[]{
            "thunder",
            "biribiri"
        };
        private static AudioClip[] se = new AudioClip[2];
        private static bool SELoad = false;

        private void SELoadFinish(int idx)
        {
            if (se == null)
            {
                se = new AudioClip[gimmickSE.Length];
            }
            se[idx] = gimmickSE[idx];
        }
        
        public override void Init(Vector3 pos, SimpleJSON.JSONNode data, bool createdBlast = false)
		{
			position = pos;
            hp = data["hp"].AsInt;

            audioSource = GetComponent<AudioSource>();

            animator = GetComponent<Animator>();
            anim = GetComponent<Animation>();

            spriteRenderer = GetComponent<SpriteRenderer>();

			this.spriteRenderer.sprite = this.mySprites[0];
			if (this.spriteRenderer)
			{
				this.spriteRenderer.sharedMaterial = this.myMaterial;
			}
            IsAnimationFinish = false;

            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Thunder", this.audioClipFiles, SELoadFinish));
            }
        }

        public override void PowerDamage()
		{
			this.damageProcess();
		}

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
		{
			this.damageProcess();
		}

        public void ThunderActivate()
		{
			if (!this.spriteRenderer)
			{
				return;
			}
			// Values 0 to 3 of 0 to 9 give a 40% chance of the "biribiri" clip and the active
			// sprite.
			int num = UnityEngine.Random.Range(0, 10);
			if (num < 4)
			{
                audioSource.clip = se[1];
                audioSource.Play();

				this.spriteRenderer.sprite = this.mySprites[1];
			}
		}

		public void ThunderDectivate()
		{
			if (!this.spriteRenderer)
			{
				return;
			}
			this.spriteRenderer.sprite = this.mySprites[0];
		}

        public override void BeginOfTurn()
		{
            begin = true;
		}

        public override void EndOfTurn()
        {
            if (!begin)
            {
                return;
            }
            begin = false;
            StartCoroutine(this.MoveThunder());
        }

        private IEnumerator MoveThunder()
        {
            // Values 0 to 4 go left and 5 to 9 go right, an even split.
            int random = UnityEngine.Random.Range(0, 10);
            // The fixed gimmick on the current cell, used below to check walls on the side being
            // moved toward.
            FixGimmick fixGim = GimmickManager.fixGimmicks[(int)position.x * Grid.Width + (int)position.y];

            if (random <= 4)
            {
                nextPos = position + Vector2.left;
                int index = (int)nextPos.x * Grid.Width + (int)nextPos.y;
                Piece piece = null;
                // The range 0 to 80 is a 9 by 9 board. An index outside it ends the move.
                if (index >= 0 && index < 81)
                {
                    piece = PieceManager.PieceMap[index];
                }
                else
                {
                    yield break;
                }

                MoveGimmick gim = GimmickManager.moveGimmicks[(int)nextPos.x * Grid.Width + (int)nextPos.y];
                // Continues only when the left cell holds a piece or, with no piece, its move slot
                // is an empty cell.
                if (piece || !piece && gim.state == GimmickManager.MoveGimmickState.cell)
                {
                    FixGimmick fixGim2 = GimmickManager.fixGimmicks[((int)position.x - 1) * Grid.Width + (int)position.y];
                    if (!GimmickManager.isGimmick(nextPos, false))
                    {
                        // Leftward moves are blocked by a Type 3 wall on the current cell or a
                        // Type 1 wall on the target cell. The right branch checks the mirror
                        // image.
                        if (fixGim.state != GimmickManager.FixGimmickState.wall || fixGim.Type != 3) // 右側が壁
                        {
                            if (fixGim2.state != GimmickManager.FixGimmickState.wall || fixGim2.Type != 1) // 左側が右壁
                            {
                                GimmickManager.gimSwapTime = 0.1f;
                                yield return new WaitForSeconds(GimmickManager.gimSwapTime);
                                // The slot is read again after the delay, since another gimmick
                                // may have taken the cell.
                                gim = GimmickManager.moveGimmicks[(int)nextPos.x * Grid.Width + (int)nextPos.y];
                                if (gim.state == GimmickManager.MoveGimmickState.cell)
                                {
                                    GimmickManager.SwapGimmickPiece(this, position, nextPos, 0.5f);
                                    // The left move also calls EndSwapAnimation with the same 0.5
                                    // s duration.
                                    EndSwapAnimation(0.5f);
                                }
                            }
                        }
                    }
                }

            } else {

                nextPos = position + Vector2.right;
                // For the right move, checkArea stands in for the index check used on the left.
                if (GimmickManager.checkArea(nextPos))
                {
                    FixGimmick fixGim2 = GimmickManager.fixGimmicks[((int)position.x + 1) * Grid.Width + (int)position.y];
                    if (!GimmickManager.isGimmick(nextPos, false))
                    {
                        if (fixGim.state != GimmickManager.FixGimmickState.wall || fixGim.Type != 1) // 左側が壁
                        {
                            if (fixGim2.state != GimmickManager.FixGimmickState.wall || fixGim2.Type != 3) // 右側が左壁
                            {
                                GimmickManager.gimSwapTime = 0.1f;
                                yield return new WaitForSeconds(GimmickManager.gimSwapTime);
                                MoveGimmick gim = GimmickManager.moveGimmicks[(int)nextPos.x * Grid.Width + (int)nextPos.y];
                                if (gim.state == GimmickManager.MoveGimmickState.cell)
                                {
                                    GimmickManager.SwapGimmickPiece(this, position, nextPos, 0.5f);
                                }
                            }
                        }
                    }
                }
            }          
        }

        public override void StopEffect()
        {
            Debug.Log("StopEffect");
            // Turning looping off before pausing stops a looping clip from resuming on its own.
            // StartEffect restarts it with Play.
            audioSource.loop = false;
            audioSource.Pause();
        }

        public override void StartEffect()
        {
            audioSource.Play();
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
		{
			this.damageProcess();
		}

		private void damageProcess()
		{
            audioSource.clip = se[0];
            audioSource.Play();
            particle.Play();
            // The strike starts at the cell with y one less than this gimmick's and steps by (0,
            // -1), passing this gimmick's state.
            GimmickManager.strikeBlockLine((int)position.x, (int)position.y - 1, 0, -1, state);
		}
    }
}
