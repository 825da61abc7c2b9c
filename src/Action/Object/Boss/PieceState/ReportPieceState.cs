/*
 * Runs a dynamite piece that belongs to a color type and counts down like the Dynamite gimmick,
 * calling GameManager.action.Lost at zero. It ignores power, gimmick and match damage and leaves
 * the grid only through skill damage, skill delete or a change to a plain sprite. DynaChange turns
 * it into a powered piece: it hides the number and sets change, which stops both the countdown and
 * continue handling. It then sets a power sprite, type and state, and starts the matching arrow or
 * bomb effect. A result in the plain-sprite range is destroyed 0.05 s later. FinalArrowAction,
 * FinalBombAction and the checked wobble are DOTween animations called from outside.
 */
using System.Collections;
using DG.Tweening;
using GameScene.Manager;
using UnityEngine;


namespace GameScene
{
    namespace Object
    {
        public class DynamitePieceState : GimmickPieceState
        {
            //SE
            [SerializeField]
            private AudioClip Se1;
            [SerializeField]
            private AudioClip Se2;
        
            [SerializeField]
            private ParticleSystem hiramekiParticle;

            [SerializeField]
            private ParticleSystem bombParticle;

            /// <summary>
            /// up and down are shown for a vertical arrow, left and right for a horizontal one.
            /// Each is checked through Unity's bool conversion, so a missing object just skips its
            /// effect.
            /// </summary>
            public GameObject up;
            public GameObject down;

            public GameObject left;
            public GameObject right;
            /// <summary>
            /// Lets EndOfTurn act at most once between BeginOfTurn calls.
            /// </summary>
            private bool begin = false;


            /// <summary>
            /// True once ParticleStart has assigned and played particle, so destroy only stops a
            /// particle that was actually started.
            /// </summary>
            private bool particleOn;

            [SerializeField]
            private DynaNumRender dynaRender;

            /// <summary>
            /// Read-only view of the current countdown.
            /// </summary>
            public int DynaPieceCount
            {
                get
                {
                    return countNum;
                }
            }

            private int countNum;
            private int StartCount;
            private bool Continue = false;
            /// <summary>
            /// The stage DynaCount captured in Init. A value of 0 makes StartCount 0, so a continue
            /// does not restore a count.
            /// </summary>
            private int count;
            private bool start;
            /// <summary>
            /// Set by DynaChange. From then on Update and the countdown in EndOfTurn do nothing.
            /// </summary>
            private bool change;
            private int PosX;
            private int PosY;

            void Awake()
            {
                render = GetComponent<SpriteRenderer>();
                audioSource = GetComponent<AudioSource>();
                anim = GetComponent<Animation>();
            }
            
            //初期化処理
            public override GimmickPieceState Init(Transform parent, Vector2 pos, int type, int num)
            {
                transform.SetParent(parent, false);
                // Position and both type fields are set here. destroy and the particles read
                // Position.
                Position = pos;
                Debug.Log(" Type: " + type);
                CurType = (PieceManager.PieceType)type;
                Type = type;
                // sprites[type] is the plain sprite for each color type; the power sprites start
                // at slot 6.
                render.sprite = sprites[type];
                count = StageManager.DynaCount;
                // Integer Random.Range excludes its upper bound, so a stage count c gives c to
                // c+5; for example, 4 gives 4 to 9. A stage count of 0 is not replaced, so the
                // range is 0 to 5.
                countNum = UnityEngine.Random.Range(count, count + 6);
                StartCount = countNum;
                if(count == 0)
                {
                    StartCount = 0;
                }
                DynaCount(countNum);
                particleOn = false;
                PieceManager.action.LoadParticle(63);
                PieceManager.action.LoadParticle(64);
                return this;
            }

            void Update()
            {
                if (change)
                {
                    return;
                }
                if (Continue)
                {
                    return;
                }
                if (GameManager.PushContinue)
                {
                    Continue = true;
                    countNum = StartCount;
                    // With StartCount 0 the count becomes 0 but is not redrawn.
                    if (StartCount == 0)
                    {
                        return;
                    }
                    DynaCount(countNum);
                }
            }

            /// <summary>
            /// Power, gimmick and match damage are empty overrides, so these hits leave the piece
            /// as it is.
            /// </summary>
            public override void PowerDamage()
            {
            }

            /// <summary>
            /// Both skill entry points remove the piece at once; there is no hp.
            /// </summary>
            public override void SkillDamage()
            {
                destroy();
            }

            public override void SkillDelete()
            {
                destroy();
            }

            /// <summary>
            /// Sets the count to num and redraws, with no zero check or Lost call.
            /// </summary>
            public override void SkillWait(int num)
            {
                countNum = num;
                DynaCount(countNum);
            }

            public override void GimmickDamage()
            {
            }

            public override void Damage(int matchX, int matchY)
            {
            }

            public override void EndOfTurn()
            {
                if(begin)
                {
                    return;
                }
                // Continue is cleared at turn end, so a PushContinue in the following turn can
                // reset the count again.
                Continue = false;
                begin = true;
                // begin is already set, so a changed piece still marks its turn as handled but no
                // longer counts down.
                if(change)
                {
                    return;
                }
                countNum--;
                StartCoroutine(DynaCountLess());
            }

            public override void BeginOfTurn()
            {
                begin = false;
                GameManager.PushContinue = false;
                PieceManager.DynaCountMinus = 0;
            }



            //カウント減らす処理
            IEnumerator DynaCountLess()
            {
                yield return new WaitForSeconds(0.1f);
                if(PieceManager.DynaCountMinus != 0)
                {
                    PieceManager.action.InstantiateParticleTest(new Vector2(Position.x, Position.y), 63, -5);
                    // The count is not clamped here. Example: a count of 2 becomes 1 at turn end,
                    // and DynaCountMinus 3 then makes it -2, which is drawn and, being at most 0,
                    // calls Lost.
                    countNum-= PieceManager.DynaCountMinus;
                }
                DynaCount(countNum);
                audioSource.clip = Se2;
                audioSource.Play();
                if (countNum <= 0)
                {
                    PieceManager.action.InstantiateParticleTest(new Vector2(Position.x, Position.y), 64, -5);
                    GameManager.action.Lost();
                    audioSource.clip = Se1;
                    audioSource.Play();
                }
            }

            //カウント表示
            private void DynaCount(int count)
            {
                dynaRender.RenderSpriteNum(count);
            }


            //破壊
            private void destroy()
            {
                
                // Removes the number first. particle is stopped only when ParticleStart set it,
                // and the true flag is passed to PieceDestroyMarco unchanged.
                DeleteNum();
                if (particleOn)
                {
                    particle.Stop();
                }
                PieceManager.action.PieceDestroyMarco((int)Position.x, (int)Position.y, true);
            }

            private void DeleteNum()
            {
                dynaRender.Delete();
            }

            /// <summary>
            /// states is a PieceManager.PieceState value as an int and type is a color type; both
            /// are stored on the piece.
            /// </summary>
            public override void DynaChange(int states, int type)
            {
          

                DeleteNum();
                change = true;
                // GetSpritePower may start ReturnNormal, which destroys the piece 0.05 s later.
                // The state and particle are still set first.
                render.sprite = sprites[GetSpritePower(states, type)];
                CurType = (PieceManager.PieceType)type;
                Type = type;
                CurState = (PieceManager.PieceState)states;
                ParticleStart(states);

            }

            /// <summary>
            /// Slot is 6 + type for either arrow, 12 + type for a bomb, 18 for rainbow whatever the
            /// type, and type alone otherwise. For example, a bomb of type 2 gives 14, and an
            /// unlisted state of type 3 gives 3. Slots 0 to 5 are the plain sprites, so a result of
            /// 5 or less schedules removal.
            /// </summary>
            private int GetSpritePower(int states = (int)PieceManager.PieceState.arrowHorizontal, int type = 0)
            {
                int pow = 0;
                if (states == (int)PieceManager.PieceState.arrowHorizontal || states == (int)PieceManager.PieceState.arrowVertical)
                {
                    pow = 6;
                }
                else if (states == (int)PieceManager.PieceState.bomb)
                {
                    pow = 12;
                }
                pow += type;
                if (states == (int)PieceManager.PieceState.rainbow)
                {
                    pow = 18;
                }
                Debug.Log("num: " + pow);
                if (pow <= 5)
                {
                    StartCoroutine(ReturnNormal(pow));
                }
                return pow;
            }

            /// <summary>
            /// After a 0.05 s wait it destroys the piece, so the plain sprite shows only briefly.
            /// </summary>
            IEnumerator ReturnNormal(int type)
            {
                
                yield return new WaitForSeconds(0.05f);
                

                destroy();
            }

            /// <summary>
            /// Only arrowHorizontal, arrowVertical and bomb start an effect. Any other state,
            /// including rainbow, starts nothing and leaves particleOn false.
            /// </summary>
            private void ParticleStart(int states = (int)PieceManager.PieceState.arrowHorizontal)
            {
                //-------------------------------横揺れさせるアニメーション
                if (states == (int)PieceManager.PieceState.arrowHorizontal)
                {
                    if (left && right)
                    {
                        left.SetActive(true);
                        right.SetActive(true);
                        // left and right slide 0.3 units apart in local Y over 0.8 s, restarting
                        // from the start each loop with no end.
                        left.transform.DOLocalMoveY(0.3f, 0.8f).SetEase(Ease.InOutCubic)
                            .SetLoops(-1, LoopType.Restart);
                        right.transform.DOLocalMoveY(-0.3f, 0.8f).SetEase(Ease.InOutCubic)
                            .SetLoops(-1, LoopType.Restart);
                        particle = hiramekiParticle;
                        particle.Play();

                        particleOn = true;
                    }
                }
                //------------------------------縦揺れさせるアニメーション
                else if (states == (int)PieceManager.PieceState.arrowVertical)
                {
                    if (up && down)
                    {
                        up.SetActive(true);
                        down.SetActive(true);
                        // For a vertical arrow, up and down slide 0.3 units apart in local X in
                        // the same endless restart loop.
                        up.transform.DOLocalMoveX(-0.3f, 0.8f).SetEase(Ease.InOutCubic)
                            .SetLoops(-1, LoopType.Restart);
                        down.transform.DOLocalMoveX(0.3f, 0.8f).SetEase(Ease.InOutCubic)
                            .SetLoops(-1, LoopType.Restart);
                        particle = hiramekiParticle;
                        particle.Play();

                        particleOn = true;
                    }
                }
                else if (states == (int)PieceManager.PieceState.bomb)
                {
                    particle = bombParticle;
                    particle.Play();
                    particleOn = true;
                }
            }

            /// <summary>
            /// Any state other than arrowVertical takes the horizontal branch, moving left to +20
            /// and right to -20 in local Y over 0.7 s. The vertical branch moves up to -50 and down
            /// to +50 in local Y over 0.5 s.
            /// </summary>
            public override void FinalArrowAction()
            {
                if (CurState == PieceManager.PieceState.arrowVertical)
                {
                    if (up && down)
                    {
                        up.transform.DOLocalMoveY(-50f, 0.5f).SetEase(Ease.InOutCubic);
                        down.transform.DOLocalMoveY(50f, 0.5f).SetEase(Ease.InOutCubic);
                    }
                }
                else
                {
                    if (left && right)
                    {
                        left.transform.DOLocalMoveY(20f, 0.7f).SetEase(Ease.InOutCubic);
                        right.transform.DOLocalMoveY(-20f, 0.7f).SetEase(Ease.InOutCubic);
                    }
                }
                
            }

            public override void FinalBombAction()
            {
                // Starts at scale 0.2 and pulses between 0.2 and 1.2 every 0.2 s, looping until
                // the tween is killed.
                gameObject.transform.localScale = new Vector3(0.2f, 0.2f, 1f);

                //大きく伸ばし縮みさせて、周りの座標から壊すアニメーション
                gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.2f)
                               .SetEase(Ease.InOutBounce)
                               .SetLoops(-1, LoopType.Yoyo);
            }

            //------------チェック対象
            public override void CheckedAnimation()
            {
                float rotateAngle = 25f;
                float rotateTime = 0.25f;
                // The checked wobble turns to -25 degrees in 0.25 s, then DoLoopRotateAnimation
                // swings between -25 and +25 every 0.5 s until stopped.
                transform.DORotate(new Vector3(0, 0, -rotateAngle), rotateTime, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(DoLoopRotateAnimation);
            }

            void DoLoopRotateAnimation()
            {
                float rotateAngle = 25f;
                float rotateTime = 0.25f;
                transform.DORotate(new Vector3(0, 0, rotateAngle), rotateTime *2, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }

            public override void CheckedAnimationStop()
            {
                bool complete = false;
                // Kills the tweens without completing them, so the piece eases back upright over
                // 0.5 s from its current angle.
                transform.DOKill(complete);
                transform.DORotate(new Vector3(0,0,0), 0.5f, RotateMode.Fast).SetEase(Ease.Linear);
            }
        }
    }
}
