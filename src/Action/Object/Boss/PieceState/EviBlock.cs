/*
 * Gives a gimmick block a count that picks one of three sprites and, on its first hit of any kind,
 * turns the count into a GenerateMarco effect before the block leaves the grid. Every damage
 * override funnels into DamageProcess. The dead flag there makes only the first hit act.
 * GenerateEvi then spawns the effect, stores the count in GameManager.action.EviCount and removes
 * the block with PieceDestroyMarco. Awake must run before Init, because Init writes through
 * render.
 */
using GameScene.Manager;
using UnityEngine;


namespace GameScene
{
    namespace Object
    {
        public class EviBlock : GimmickPieceState
        {
            //effect生成用ゲームオブジェクト
            [SerializeField]
            private GameObject Evi;

            /// <summary>
            /// Set by the first DamageProcess call, so the effect, the count write and the board
            /// removal happen at most once, even when several damage kinds land on the block in the
            /// same turn.
            /// </summary>
            private bool dead;


            //デフォルト1
            private int eviCount = 1;


            // --------------- 初期化

            void Awake()
            {
                render = GetComponent<SpriteRenderer>();
                anim = GetComponent<Animation>();
                audioSource = GetComponent<AudioSource>();
                particle = GetComponent<ParticleSystem>();
            }

            //初期化処理
            public override GimmickPieceState Init(Transform parent, Vector2 pos, int type, int num)
            {
                transform.SetParent(parent, false);
                // GetSprite maps count 1 to slot 0, 3 to slot 1 and 5 to slot 2. Any other count
                // shows slot 0, while eviCount below still keeps the raw num, for example 4.
                render.sprite = sprites[GetSprite(num)];
                // The count that GenerateEvi passes to GenerateMarco and to
                // GameManager.action.EviCount when the block is destroyed.
                eviCount = num;

                return this;
            }

            //---------------------------------ダメージ処理

            public override void SkillDelete()
            {
                DamageProcess();
                Debug.Log("Evi Damage");
            }

            public override void GimmickDamage()
            {
                DamageProcess();
                Debug.Log("Evi Damage");
            }

            public override void PowerDamage()
            {
                DamageProcess();
                Debug.Log("Evi Damage");
            }

            public override void MatchDamage(int x, int y)
            {
                Debug.Log("Evi Damage");
                DamageProcess();
            }

            public override void Damage(int matchX, int matchY)
            {
                DamageProcess();
            }

            //------------------------------------

            private void DamageProcess()
            {
                if (dead)
                {
                        return;
                }
                dead = true;
                //---effectを作る
                GenerateEvi();
            }

            //---------------------
            //sprite変更
            private int GetSprite(int evi)
            {
                if (evi == 1)
                {
                    return 0;
                }
                else if (evi == 3)
                {
                    return 1;
                }
                else if (evi == 5)
                {
                    return 2;
                }
                return 0;
            }

            //Evi生成
            private void GenerateEvi()
            {
                // The effect is spawned from the block's current transform before
                // PieceDestroyMarco removes it at Position, which is cast to int grid coordinates.
                // With num 3, for example, GenerateMarco receives 3 and EviCount becomes 3.
                PieceManager.action.GenerateMarco(this.transform.position, this.transform.rotation, 2, eviCount);

                GameManager.action.EviCount = eviCount;
                PieceManager.action.PieceDestroyMarco((int)Position.x, (int)Position.y, false);

            }
        }
    }
}
