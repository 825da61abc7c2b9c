/*
 * A cloud gimmick with one layer per hp that peels off under match, power or gimmick damage.
 * getDamage lowers hp and plays the hit particle, replaying the appear animation while layers
 * remain; at zero it starts Delete, which fades the cloud, plays the removal sound and after half
 * a second hides it and replaces it with a cell. Clouds made by a blast also count down
 * GameManager.ClearTarget when damage clears them.
 */
using UnityEngine;
using DG.Tweening;
using SimpleJSON;
using System.Collections;
using mpp;
using GameScene.Manager;

namespace GameScene.Object
{
    public class Cloud : MoveGimmick {
        public Material myMaterial;

        private bool m_CreateBlast;

        //アニメーション用のパラメータ
        private float y;
        private float r;
        private float a;
        private float angle;
        private Vector2 CloudPosition;
        private SpriteRenderer sp;

        public string[] audioClipFiles = new string[] { "cloud_delete" };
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
            position = pos;
            m_CreateBlast = createdBlast;
            type = data["type"].AsInt;
            hp = data["hp"].AsInt;
            target = data["target"].AsInt;
            animator = GetComponent<Animator>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            audioSource = GetComponent<AudioSource>();
            PieceManager.action.LoadParticle(15);

            spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer)
            {
                spriteRenderer.sharedMaterial = myMaterial;
            }
            r = 0.1f;
            // The layer count picks the sprite: hp 3 shows mySprites[2], so hp from the data must
            // be at least 1 and no more than the sprite count.
            spriteRenderer.sprite = mySprites[hp - 1];
            IsAnimationFinish = false;

            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Cloud", audioClipFiles, SELoadFinish));
            }

            SetAudioSourceMixer();
        }

        public override void SkillDelete()
        {
            // Setting hp to 0 first makes any damage during the fade return early; this path skips
            // the hit particle and the ClearTarget update.
            hp = 0;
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
            // Ignores hits that arrive after the cloud is already cleared or fading.
            if (hp <= 0)
            {
                return;
            }
            hp -= 1;
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 15, -5.0f);
            if (hp <= 0)
            {
                if (m_CreateBlast)
                {
                    GameManager.ClearTarget--;
                }
                IsAnimationFinish = true;
                StartCoroutine(Delete());
                return;
            }
            animator.SetTrigger("CloudAppear");
        }

        private void ChangeSprite()
        {
            // Unity reports a destroyed object as equal to null, so this returns once the cloud
            // has been removed.
            if (this == null)
            {
                return;
            }
            if (hp - 1 < 0)
            {
                return;
            }
            spriteRenderer.sprite = mySprites[hp - 1];
        }

        // 消えるとき
        private IEnumerator Delete()
        {
            hp = 0;
            animator.SetTrigger("CloudFade");

            audioSource.clip = se[0];
            audioSource.Play();

            yield return new WaitForSeconds(0.5f);
            // The 0.5 s wait lets the CloudFade animation play before alpha is forced to 0 and the
            // renderer is switched off.
            Color color = GetComponent<Renderer>().material.color;
            color.a = 0;
            GetComponent<Renderer>().material.SetColor("_Color", color);
            spriteRenderer.enabled = false;

            IsAnimationFinish = false;
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);
        }
    }
}
