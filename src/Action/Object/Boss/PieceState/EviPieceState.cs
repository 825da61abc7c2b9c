/*
 * Makes a matchable piece carry a count of 1, 3 or 5, look its sprite up from PieceManager by
 * color type and count, and on its first power, gimmick or match damage spawn a GenerateMarco
 * effect with that count and write the count into GameManager.action.EviCount. Unlike EviBlock,
 * its damage handling does not remove the piece from the board. While the piece is marked as
 * checked it wobbles with DOTween, and it returns upright when unmarked.
 */
using DG.Tweening;
using GameScene.Manager;
using UnityEngine;


namespace GameScene
{
    namespace Object
    {
        public class EviPieceState : UsualPieceState
        {
            public Material myMaterial;
        
            //effect生成用ゲームオブジェクト
            [SerializeField]
            private GameObject Evi;

            /// <summary>
            /// Reset to false in Init and set by the first DamageProcess, so each initialised piece
            /// fires its effect at most once.
            /// </summary>
            private bool dead;

            //デフォルト1
            private int eviCount = 1;
            /// <summary>
            /// A one-slot cache for the sprite chosen in Init.
            /// </summary>
            Sprite[] sprites = new Sprite[1];


            // --------------- 初期化

            void Awake()
            {
                render = GetComponent<SpriteRenderer>();
                // The Animation is looked up on this object or a parent, whereas the other
                // components must be on this object.
                anim = GetComponentInParent<Animation>();
                audioSource = GetComponent<AudioSource>();
                particle = GetComponent<ParticleSystem>();
            }

            //初期化処理
            public override UsualPieceState Init(Vector2 pos, int type, int num)
            {
                // Resetting dead and the scale lets a reused object be hit and shown again after
                // an earlier use.
                dead = false;
                transform.localScale = Vector3.one;
                this.pos = pos;
                // a is the offset within a color's group of three sprites: count 1 gives 0, 3
                // gives 1, 5 gives 2 and any other count gives 0.
                int a = 0;
                if (num==3)
                {
                    a = 1;
                }
                if (num == 5)
                {
                    a = 2;
                }
                // The sprite index is type*3 + a. For example, type 2 with count 5 gives 2*3+2 =
                // 8.
                sprites[0] = PieceManager.GetSprite(PieceManager.PieceState.eviPiece, (type * 3) + a);//使用しているスプライト
                CurType = (PieceManager.PieceType)type;
                render.sprite = sprites[0];
                render.sharedMaterial = myMaterial;
                eviCount = num;
                // A count of zero or less is stored as 1, so the effect never receives a
                // non-positive count. Other values, such as 2, are kept as given.
                if(num <= 0)
                {
                    eviCount = 1;
                }
                return this;
            }
            
            //------------------判定なしモードに

            public override void DeleteState()
            {
                // Clearing the sprite hides the piece without changing dead or eviCount.
                render.sprite = null;
            }

            //---------------------------------ダメージ処理
            public override void PowerDamage()
            {
                DamageProcess();
            }

            public override void GimmickDamage()
            {
                DamageProcess();
            }

            public override void MatchDamage(int x, int y)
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
                
                PieceManager.action.GenerateMarco(this.transform.position, this.transform.rotation, 2, eviCount);
                GameManager.action.EviCount = eviCount;
            }

          
            //------------チェック対象
            public override void CheckedAnimation()
            {
                float rotateAngle = 25f;
                float rotateTime = 0.25f;
                // The wobble first turns to -25 degrees over 0.25 s. DoLoopRotateAnimation then
                // swings it between -25 and +25.
                transform.DORotate(new Vector3(0, 0, -rotateAngle), rotateTime, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(DoLoopRotateAnimation);
            }

            public override void CheckedAnimationStop()
            {
                bool complete = false;
                // Kills the running tweens without jumping to their end values (complete is
                // false), so the piece eases back to upright over 0.5 s from whatever angle it had
                // reached.
                transform.DOKill(complete);
                transform.DORotate(new Vector3(0, 0, 0), 0.5f, RotateMode.Fast).SetEase(Ease.Linear);
            }

            void DoLoopRotateAnimation()
            {
                float rotateAngle = 25f;
                float rotateTime = 0.25f;
                // Goes from -25 to +25 over 0.5 s, twice the first step because it covers 50
                // degrees. The yoyo with -1 loops repeats until CheckedAnimationStop kills it.
                transform.DORotate(new Vector3(0, 0, rotateAngle), rotateTime * 2, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }
}
