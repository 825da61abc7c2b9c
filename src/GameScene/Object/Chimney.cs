/*
 * A chimney gimmick that covers surrounding pieces with clouds. Damage goes through damageProcess,
 * which costs one hp each time but shakes, shades and sounds only on the first hit of a turn;
 * EndOfTurn then turns the neighbours into clouds through MakeCloud and, once hp has run out,
 * shrinks the chimney away and replaces it with a cell. count is a shade level from 0 to 2 that
 * fade moves up on damage and down otherwise. Sounds load once into static fields shared by all
 * chimneys.
 */
using UnityEngine;
using DG.Tweening;
using SimpleJSON;
using mpp;
using GameScene.Manager;

namespace GameScene.Object
{
    public class Chimney : MoveGimmick
    {
        private const int MAX_HP = 5;

        public Material myMaterial;

        private bool isDamage = false;
        private bool dead = false;
        private int count = 0;

        public string[] audioClipFiles = new string[] { "chimney_on" };
        static private AudioClip[] se = new AudioClip[1];
        static private bool SELoad = false;

        void SELoadFinish(int idx)
        {
            if (se == null)
            {
                se = new AudioClip[gimmickSE.Length];
            }
            se[idx] = gimmickSE[idx];
        }

        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            IsAnimationFinish = false;
            position = pos;
            hp = data["hp"].AsInt;
            animator = GetComponent<Animator>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            audioSource = GetComponent<AudioSource>();
            if (spriteRenderer)
            {
                spriteRenderer.sharedMaterial = myMaterial;
            }
            PieceManager.action.LoadParticle(14);
            PieceManager.action.LoadParticle(39);

            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Chimmeny", audioClipFiles, SELoadFinish));
            }

            SetAudioSourceMixer();
        }

        public override void PowerDamage()
        {
            damageProcess();
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            damageProcess();
        }

        public override void SkillDelete()
        {
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 39, -5.0f);
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
           damageProcess();
        }

        //煙出す
        private void MakeCloud()
        {
            int _x = (int)position.x;
            int _y = (int)position.y;
            // Covers the eight cells around the chimney, skipping the centre and anything outside
            // the grid.
            for (int x = -1; x < 2; x++)
            {
                for (int y = -1; y < 2; y++)
                {
                    if (x * y < 2 && x * y > -2)
                    {
                        if (x == 0 && y == 0) continue;
                        if (_x + x >= 0 && _x + x < Grid.Width && _y + y >= 0 && _y + y < Grid.Height)
                        {
                            Piece t = PieceManager.PieceMap[(_x + x) * Grid.Width + _y + y];
                            if (t != null)
                            {
                                // Only pieces in the normal, dynaPiece or eviPiece state become
                                // clouds; other states and empty cells are kept.
                                if (t.State == PieceManager.PieceState.normal || t.State == PieceManager.PieceState.dynaPiece || t.State == PieceManager.PieceState.eviPiece)
                                {
                                    GimmickManager.RegenerationGimmick(new Vector2(_x + x, _y + y), GimmickManager.CreateGimmickType.cloud_2);
                                }
                            }
                        }
                    }
                }
            }


            // A chimney whose hp ran out is removed here, after its last clouds, so removal waits
            // for the end of the turn in which hp ran out.
            if (dead)
            {
                transform.DOScale(Vector3.zero, 1.0f).SetEase(Ease.OutCubic).OnComplete(Die);
            }

            IsAnimationFinish = false;
        }

        // sprite の切り替え
        private void ChangeSprite()
        {
            // count stays within 0..2 after fade, so mySprites needs at least three entries.
            spriteRenderer.sprite = mySprites[count];
        }

        // 前ターンの状態で見た目の変更
        private void fade()
        {
            if (isDamage)
            {
                count += 1;
            }
            else
            {
                count -= 1;
            }
            // The shade trigger plays only when the step stayed in range; e.g. count 0 on an
            // undamaged turn becomes -1, skips the trigger and is clamped back to 0.
            if(count != -1 && count != 3)
            {
                animator.SetTrigger("ChimneyShadeTrigger");
            }
            if (count < 0)
            {
                count = 0;
            }
            if (count > 2)
            {
                count = 2;
            }
        }

        public override void EndOfTurn()
        {
            if (isDamage)
            {
                MakeCloud();
            }
            isDamage = false;
            // fade runs after isDamage is cleared, so here it always steps down; e.g. count 0 goes
            // to 1 on the turn's first hit and back to 0 at the end of that turn.
            fade();
        }

        private void damageProcess()
        {
            IsAnimationFinish = true;
            hp -= 1;
            // Later hits in the same turn only lower hp, so a chimney at 3 hp hit three times in
            // one turn dies with a single shake and sound.
            if (!isDamage)
            {
                isDamage = true;
                animator.SetBool("ChimneyShakeTrigger", true);
                PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 14, -5.0f);
                fade();
                audioSource.clip = se[0];
                audioSource.Play();
            }
            if(hp <= 0)
            {
                dead = true;
            }
        }

        private void Die()
        {
            IsAnimationFinish = false;
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 39, -5.0f);
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);
        }
    }
}
