/*
 * A cracker gimmick that fires once when its hp runs out. Match, power and gimmick damage each
 * lower hp by one and shake it, and the hit that reaches zero switches it to FIRE, plays the pop
 * effect and strikes the three cells above it through GimmickManager.strikeBlock. Skill hits set
 * hp to 1 first, so they fire it at once.
 */
using UnityEngine;
using DG.Tweening;
using SimpleJSON;
using mpp;
using GameScene.Manager;

namespace GameScene.Object
{
    public class Cracker : MoveGimmick
    {

        public Material myMaterial;

        [SerializeField]
        private ParticleSystem cracker_par;

        enum Status
        {
            NO_FIRE,
            FIRE
        }

        /// <summary>
        /// Once FIRE, DamageProcess returns at the top, so the cracker fires at most once.
        /// </summary>
        private Status m_Status = Status.NO_FIRE;

        private Animator cracker_anima;

        public string[] audioClipFiles = new string[] { "cracker" };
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
            m_Status = Status.NO_FIRE;
            position = pos;
            hp = data["hp"].AsInt;
            // Starts on mySprites[1] whatever its hp.
            GetComponent<SpriteRenderer>().sprite = mySprites[1];
            cracker_anima = GetComponent<Animator>();
            audioSource = GetComponent<AudioSource>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer)
            {
                spriteRenderer.sharedMaterial = myMaterial;
            }
            PieceManager.action.LoadParticle(16);

            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Cracker", audioClipFiles, SELoadFinish));
            }

            SetAudioSourceMixer();
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            DamageProcess();
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            DamageProcess();
        }

        public override void PowerDamage()
        {
            DamageProcess();
        }

        // スキルでの爆発
        public override void SkillDamage()
        {
            hp = 1;
            DamageProcess();
        }

        public override void SkillAction()
        {
            hp = 1;
            DamageProcess();
        }

        private void DamageProcess()
        {
            if (m_Status == Status.FIRE)
            {
                return;
            }
            hp -= 1;
            // e.g. hp 3: the first two hits shake it and the third fires it.
            if (hp <= 0)
            {
                m_Status = Status.FIRE;
                IsAnimationFinish = true;
                rmUpThreePieces();
            }
            else
            {
                cracker_anima.SetTrigger("Shake");
            }
        }

        private void rmUpThreePieces()
        {
            cracker_anima.SetTrigger("Scale");
            PieceManager.action.InstantiateParticleTest(new Vector2(Position.x, Position.y), 16, -5.0f);
            audioSource.clip = se[0];
            audioSource.Play();
            cracker_par.Play();
            // _x takes Position.y and _y takes Position.x, so the loop below strikes columns x-1,
            // x and x+1 of row y+1; e.g. a cracker at (4,2) strikes (3,3), (4,3) and (5,3).
            int _x = (int)Position.y;
            int _y = (int)Position.x;
            //上の三つ指定
            for (int i = -1; i < 2; i++)
            {
                GimmickManager.strikeBlock(_y + i, _x + 1, state);
            }
            // IsAnimationFinish goes back to false right after the strikes are issued, within the
            // same call.
            IsAnimationFinish = false;
        }
    }
}
