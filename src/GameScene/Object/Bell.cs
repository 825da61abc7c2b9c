/*
 * A board gimmick that, once hit in a turn, puts the normal pieces around it to sleep at the end
 * of that turn. Every damage hook here funnels into DamageProcess, which only marks the hit, plays
 * a particle and starts the bell animation; EndOfTurn then plays the ring sound, applies MakeSleep
 * and resets the flag. Removal happens through SkillDelete, which plays the break sound and
 * replaces the bell with a cell. Sound effects sit in static fields, so they load once for all
 * bells.
 */
using UnityEngine;
using SimpleJSON;
using mpp;
using mpp.effect;
using System.Collections;
using System.Collections.Generic;
using GameScene.Manager;
using DG.Tweening;
using GameScene.Gimmick;

namespace GameScene.Object
{
    public class Bell : MoveGimmick
    {

        private const int MAX_HP = 1;

        public Material myMaterial;

        private bool isDamage = false;
        public string[] audioClipFiles = new string[] { "bell", "metal_break" };
        static private AudioClip[] se = new AudioClip[2];
        /// <summary>
        /// Static and shared by every Bell: the first Init sets it and starts the load, and later
        /// bells reuse se.
        /// </summary>
        static private bool SELoad = false;

        /// <summary>
        /// Callback for LoadSECo; copies each loaded clip from gimmickSE into the shared se array
        /// by index, where 0 is played on a hit turn and 1 on removal.
        /// </summary>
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
            animator.SetBool("BellBool", false);
            audioSource = GetComponent<AudioSource>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer)
            {
                spriteRenderer.sharedMaterial = myMaterial;
            }
            PieceManager.action.LoadParticle(6);
            PieceManager.action.LoadParticle(44);

            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Bell", audioClipFiles, SELoadFinish));
            }

            SetAudioSourceMixer();
        }

        public override void EndOfTurn()
        {
            if (isDamage)
            {
                isDamage = false;
                audioSource.clip = se[0];
                audioSource.Play();
                MakeSleep();
                animator.SetBool("BellBool", false);
            }
            isDamage = false;
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            DamageProcess();
        }

        public override void SkillDelete()
        {
            StartCoroutine(Delete());
        }

        public override void PowerDamage()
        {
            DamageProcess();
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            DamageProcess();
        }



        private void MakeSleep()
        {
            int _x = (int)position.x;
            int _y = (int)position.y;
            // Visits the 3x3 block centred on the bell; only cells holding a piece and no gimmick,
            // in the normal state, are switched to sle, so pieces already in another state are
            // left alone.
            for (int x = -1; x < 2; x++)
            {
                for (int y = -1; y < 2; y++)
                {
                    if (!GimmickManager.isGimmick(_x + x, _y + y) && GimmickManager.isPiece(_x + x, _y + y))
                    {
                        // PieceMap is indexed as x * Grid.Width + y; e.g. with a width of 9, cell
                        // (2,3) is entry 21.
                        if (PieceManager.PieceMap[(_x + x) * Grid.Width + _y + y].State ==
                            PieceManager.PieceState.normal)
                        {
                            PieceManager.PieceMap[(_x + x) * Grid.Width + _y + y].ChangeState(PieceManager.PieceState.sle, 0);
                        }
                    }
                }
            }

            IsAnimationFinish = false;
        }

        private IEnumerator Delete()
        {
            IsAnimationFinish = true;
            audioSource.clip = se[1];
            audioSource.Play();
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 44, -5.0f);
            yield return new WaitForSeconds(0.2f);
            IsAnimationFinish = false;
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);
        }

        private void DamageProcess()
        {
            IsAnimationFinish = true;
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 6, -5.0f);
            hp -= 1;
            // Several hits in one turn only set the flag again, so EndOfTurn still rings once.
            isDamage = true;
            animator.SetBool("BellBool",true);
        }
    }
}
