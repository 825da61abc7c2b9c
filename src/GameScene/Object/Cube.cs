/*
 * A breakable cube with one or two hp that, when destroyed, may leave a piece behind and counts
 * toward piece targets. Match damage only hurts it at 1 hp, skill damage only at 2 hp, and power
 * or gimmick damage at either; each hit goes through damageProcess, which plays the break sound
 * and particle and, at zero, starts the CubeFade animation. DeleteCube does the cleanup: for
 * certain ids it puts a piece in the cube's cell through Generate, reduces matching targets and
 * replaces the cube with a cell.
 */
using UnityEngine;
using DG.Tweening;
using SimpleJSON;
using mpp;
using mpp.effect;
using GameScene.Manager;

namespace GameScene.Object
{
    public class Cube : MoveGimmick
    {

        public Material myMaterial;

        [SerializeField]
        ParticleSystem particle;

        private float animState = 0.01f;
        public string[] audioClipFiles = new string[] { "glass_destroy" };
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
            hp = data["hp"].AsInt;
            target = data["target"].AsInt;
            id = data["id"].AsInt;
            audioSource = GetComponent<AudioSource>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            IsAnimationFinish = false;
            if (spriteRenderer)
            {
                spriteRenderer.sharedMaterial = myMaterial;
            }
            // Only hp 1 and 2 choose a sprite; any other value keeps the renderer's current
            // sprite.
            if (hp == 2)
            {
                spriteRenderer.sprite = mySprites[1];
            }
            if (hp == 1)
            {
                spriteRenderer.sprite = mySprites[0];
            }
            PieceManager.action.LoadParticle(19);
            PieceManager.action.LoadParticle(68);

            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Cube", audioClipFiles, SELoadFinish));
            }

            SetAudioSourceMixer();
        }

        public override void SkillDelete()
        {
            // hp 0 becomes -1 in damageProcess, which still reaches the fade branch, so a skill
            // delete breaks the cube from any hp.
            hp = 0;
            damageProcess();
        }

        public override void SkillDamage()
        {
            if (hp == 2)
            {
                damageProcess();
            }
            Debug.Log("Cubeスキルダメージ");
        }

        public override void PowerDamage()
        {
            damageProcess();
            Debug.Log("Cube特殊ダメージ");
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner,MoveGimmick gim = null)
        {
            damageProcess();
            Debug.Log("Cubeギミックダメージ");
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            // A cube at 2 hp ignores match damage; e.g. power damage from 2 drops it to 1, after
            // which a match breaks it.
            if (hp == 2)
            {
                return;
            }
            if (hp == 1)
            {
                damageProcess();
            }
        }

        private void DeleteCube()
        {
            GameManager.action.PuzzleScore = 80;
            // Each pair of ids maps to one piece id for Generate, e.g. id 140 or 141 calls
            // Generate(58); other ids leave no piece.
            if (id == 113 || id == 114)
            {
                Generate(61);
            }
            if (id == 115 || id == 116)
            {
                Generate(62);
            }
            if (id == 117 || id == 118)
            {
                Generate(63);
            }
            if (id == 134 || id == 135)
            {
                Generate(64);
            }
            if (id == 136 || id == 137)
            {
                Generate(65);
            }
            if (id == 138 || id == 139)
            {
                Generate(66);
            }
            if (id == 140 || id == 141)
            {
                Generate(58);
            }
            if (id == 142 || id == 143)
            {
                Generate(59);
            }
            if (id == 144 || id == 145)
            {
                Generate(60);
            }

            Debug.Log("Cube id 先" + id);
            int _value = 0;
            // Ids 94 and 95 also satisfy each other's targets: id 94 matches targetID 94 or 95,
            // and id 95 matches 95 or 94.
            if (id == 94)
            {
                _value = 1;
            }
            if (id == 95)
            {
                _value = -1;
            }
            Debug.Log("Cube id\u3000後" + id);
            hp = 0;
            if (GameManager.action._clearType == GameManager.ClearType.PIECE)
            {
                for (int i = 0; i < GameManager.action.TargetScores.Length; i++)
                {
                    int a = GameManager.action.TargetScores[i].targetID;
                    // Every matching target entry is reduced, and each match plays the target
                    // particle.
                    if (id == a || (_value == 1 && id + 1 == a) || (_value == -1 && id - 1 == a))
                    {
                        Debug.Log("Cube Target plus");
                        PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 68, -5.0f);
                        GameManager.action.TargetScores[i].SubstructVal();

                    }
                }
            }

            IsAnimationFinish = false;
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);
        }

        private void damageProcess()
        {
            audioSource.clip = se[0];
            audioSource.Play();
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 19, -5.0f);
            hp -= 1;
            // e.g. a cube at 2 hp hit once drops to 1 and switches to mySprites[0].
            if (hp == 1)
            {
                spriteRenderer.sprite = mySprites[0];
            }
            if (hp <= 0)
            {
                GetComponent<Animator>().SetTrigger("CubeFade");
                // Stays true until DeleteCube resets it after the cleanup.
                IsAnimationFinish = true;
            }
        }

        private void Generate(int ID)
        {
            int _x = (int)position.x;
            int _y = (int)position.y;
            // Asks PieceManager for a piece of the given id at the cube's own cell; moveGimmicks
            // uses the same x * Grid.Width + y index as PieceMap.
            PieceManager.action.RegenerationPiece(_x, _y, position, null, ID, true);
            IsAnimationFinish = false;

            //マッチだが落ちるときはここが実行されておかしくなる
            //なので、ギミックだけ除去しておく
            Destroy(GimmickManager.moveGimmicks[(_x * Grid.Width) + _y].gameObject);
        }


    }
}
