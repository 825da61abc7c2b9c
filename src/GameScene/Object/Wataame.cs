/*
 * Cloud piece with several hit points, whose sprite shows the hp remaining. Match, power and
 * gimmick damage all go through getDamage. It lowers hp by one, plays particle 15, then either
 * fades the cloud out or triggers a reappear animation. Delete fades and hides the sprite, then
 * hands the cell to GimmickManager.RegenerationGimmick.
 */
using System.Collections;
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Object
{
    public class Wataame : MoveGimmick
    {
        public string[] audioClipFiles = { "cloud_delete" };
        private bool m_CreateBlast;
        public Material myMaterial;
        private float y;
        private float r;
        private float a;
        private float angle;
        private Vector2 CloudPosition;
        private SpriteRenderer sp;

        /// <summary>
        /// Shared by every cloud; only the first Init starts the clip load.
        /// </summary>
        private static AudioClip[] se = new AudioClip[1];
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
            m_CreateBlast = createdBlast;
            type = data["type"].AsInt;
            hp = data["hp"].AsInt;
            target = data["target"].AsInt;

            animator = GetComponent<Animator>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            audioSource = GetComponent<AudioSource>();

            spriteRenderer = GetComponent<SpriteRenderer>();

            if (spriteRenderer)
            {
                spriteRenderer.sharedMaterial = myMaterial;
            }

            r = .1f;
            // The sprite index is hp - 1, so hp 3 shows mySprites[2].
            spriteRenderer.sprite = mySprites[hp - 1];

            IsAnimationFinish = false;

            PieceManager.action.LoadParticle(15);

            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Cloud", audioClipFiles, SELoadFinish));
            }
            SetAudioSourceMixer();
        }

        public override void SkillDelete()
        {
            StartCoroutine(Delete());
        }

        public override void PowerDamage()
        {
            getDamage();
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            getDamage();
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            getDamage();
        }

        public void getDamage()
        {
            // Hits after hp reaches zero are ignored, so Delete and the ClearTarget decrement
            // happen once.
            if (hp <= 0) return;
            hp -= 1;
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 15, -5.0f);
            if (hp <= 0)
            {
                // Only clouds created by a blast count toward GameManager.ClearTarget when
                // destroyed.
                if(m_CreateBlast)
                {
                    GameScene.Manager.GameManager.ClearTarget--;
                }
                IsAnimationFinish = true;
                StartCoroutine(Delete());
            }
            else
            {
                animator.SetTrigger("CloudAppear");
            }
        }

        void ChangeSprite()
        {
            // !this is true once the Unity object has been destroyed. The hp check keeps the
            // sprite index from going below zero.
            if (!this || hp - 1 < 0) return;
            spriteRenderer.sprite = mySprites[hp - 1];
        }

        private IEnumerator Delete()
        {
            animator.SetTrigger("CloudFade");
            audioSource.clip = se[0];
            audioSource.Play();


            // Waits for the CloudFade animation, then makes the sprite transparent, hides it and
            // frees the cell.
            yield return new WaitForSeconds(0.5f);
            Color temp = GetComponent<Renderer>().material.color;
            temp.a = 0f;
            GetComponent<Renderer>().material.SetColor("_Color", temp);
            hp = 0;
            spriteRenderer.enabled = false;
            IsAnimationFinish = false;
            GimmickManager.RegenerationGimmick(position);
        }
    }
}
