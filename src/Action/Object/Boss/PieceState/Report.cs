/*
 * Runs a countdown dynamite gimmick. Init picks a random count from StageManager.DynaCount. Each
 * turn end lowers the count by one plus any PieceManager.DynaCountMinus and redraws it through
 * DynaNumRender, and at zero the piece calls GameManager.action.Lost. Power, skill-delete and
 * gimmick hits remove the piece. When the clear type is PIECE and a target score with ID 56
 * exists, the piece first flies to that target and calls SubstructVal on it. Update watches
 * GameManager.PushContinue and restores the starting count once until the next BeginOfTurn.
 */
using System;
using System.Collections;
using DG.Tweening;
using GameScene.Manager;
using UnityEngine;

namespace GameScene
{
    namespace Object
    {
        public class Dynamite : GimmickPieceState
        {
            /// <summary>
            /// Lets EndOfTurn count down at most once between BeginOfTurn calls.
            /// </summary>
            private bool begin = false;

            [SerializeField]
            private DynaNumRender dynaRender;

            /// <summary>
            /// The starting value is always replaced in Init.
            /// </summary>
            private int countNum = 17;
            public string[] audioClipFiles = new string[] { "dyna_alert", "dyna_count" };
            private int StartCount;
            /// <summary>
            /// Makes the PushContinue reset in Update apply once. BeginOfTurn clears it.
            /// </summary>
            private bool Continue = false;
            /// <summary>
            /// Set by TargetClear when a matching target score is found; destroy reads it to decide
            /// whether to call SubstructVal.
            /// </summary>
            private bool aru = false;

            //ターゲット状態用
            private GameManager.TargetScore targetScore;

            void Awake()
            {
                render = GetComponent<SpriteRenderer>();
            }

            //---se用---
            static AudioClip[] se = new AudioClip[2];
            static bool SELoad = false;
            private void SELoadFinish(int idx)
            {
                if (se == null)
                {
                    se = new AudioClip[gimmickSE.Length];
                }
                se[idx] = gimmickSE[idx];
            }
            //------------




            //初期化処理
            public override GimmickPieceState Init(Transform parent, Vector2 pos, int type, int num)
            {
                transform.SetParent(parent, false);
                render.sprite = sprites[0];
                //---SE用---
                audioSource = GetComponent<AudioSource>();
                audioSource.loop = false;
                //----------
                int a = StageManager.DynaCount;
                // A stage DynaCount of 0 is treated as 5. Integer Random.Range excludes its upper
                // bound, so the count lies from a to a+4; for example, 5 gives 5 to 9.
                if(a == 0)
                {
                    a = 5;
                }
                countNum = UnityEngine.Random.Range(a, a + 5);
                StartCount = countNum;
                DynaCount(countNum);
                PieceManager.action.LoadParticle(39);
                PieceManager.action.LoadParticle(63);
                PieceManager.action.LoadParticle(64);
                // Only the first Dynamite to run Init starts loading the two clips into the shared
                // static se array.
                if (!SELoad)
                {
                    SELoad = true;
                    StartCoroutine(LoadSECo("Dynamite", audioClipFiles, SELoadFinish));
                }
                return this;
            }

            

            void Update()
            {
                if(Continue)
                {
                    return;
                }
                // On a continue, restores StartCount, clears DynaCountMinus and redraws. Continue
                // then stops this repeating every frame, because PushContinue itself is only
                // cleared in BeginOfTurn.
                if(GameManager.PushContinue)
                {
                    Continue = true;
                    countNum = StartCount;
                    Debug.Log("Push is here");
                    PieceManager.DynaCountMinus = 0;
                    DynaCount(countNum);
                }
            }

            public override void PowerDamage()
            {
                Debug.Log("DynaPpower");
                TargetClear();
            }
            

            public override void SkillDelete()
            {
                TargetClear();
            }

            public override void SkillWait(int num)
            {
                // Sets the count to num directly and redraws, with no zero check or Lost call.
                countNum = num;
                DynaCount(countNum);
            }

            public override void GimmickDamage()
            {
                TargetClear();
            }

            //ターン終了命令
            public override void EndOfTurn()
            {
                if (begin)
                {
                    return;
                }
                begin = true;
                
                // One is taken off now; DynaCountLess takes off DynaCountMinus after its delay.
                countNum--;
                StartCoroutine(DynaCountLess());
            }

            //ターン開始命令
            public override void BeginOfTurn()
            {
                Continue = false;
                begin = false;
                GameManager.PushContinue = false;
                PieceManager.DynaCountMinus = 0;
            }



            //カウント減らす処理
            private IEnumerator DynaCountLess()
            {
                // DynaCountMinus is read only after this 0.1 s wait. Example: count 3 becomes 2 at
                // turn end, then DynaCountMinus 2 brings it to 0, and the piece shows 0 and calls
                // Lost.
                yield return new WaitForSeconds(0.1f);
                if (PieceManager.DynaCountMinus != 0)
                {
                    PieceManager.action.InstantiateParticleTest(new Vector2(Position.x, Position.y), 63, -5);
                    countNum -= PieceManager.DynaCountMinus;
                }

                // Clamped at 0, so the number passed to the renderer is never negative.
                if (countNum <= 0)
                {
                    countNum = 0;
                }
                DynaCount(countNum);
                audioSource.clip = se[1];
                audioSource.Play();
                // At zero, se[0] replaces the count clip just started, the final particle is shown
                // and the game is lost.
                if (countNum <= 0)
                {
                    PieceManager.action.InstantiateParticleTest(new Vector2(Position.x, Position.y), 64, -5);
                    audioSource.clip = se[0];
                    audioSource.Play();
                    GameManager.action.Lost();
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
                // Only when TargetClear found a target does the score get its SubstructVal call
                // before the piece is removed.
                if (aru)
                { 
                    targetScore.SubstructVal();
            }



                PieceManager.action.InstantiateParticleTest(new Vector2(Position.x, Position.y), 39, -5);
                PieceManager.action.PieceDestroyMarco((int)Position.x, (int)Position.y, false);
                //paパーティクル出して座標破壊
            }

            //ターゲット判別
            private void TargetClear()
            {

                // Only when the clear type is PIECE does it search TargetScores for the first
                // targetID of 56. If one is found, the piece flies there and is destroyed on
                // arrival; otherwise it is destroyed at once.
                Debug.Log("Dyna die");

                aru = false;
                if (GameManager.action._clearType == GameManager.ClearType.PIECE)
                {
                    for (int a = 0; a < GameManager.action.TargetScores.Length; a++)
                    {
                        if (GameManager.action.TargetScores[a].targetID == 56)
                        {
                            targetScore = GameManager.action.TargetScores[a];
                            aru = true;
                            break;
                        }
                    }
                }


                if (aru)
                {
                    moveTargetPiece();
                }
                else
                {
                    destroy();
                }
            }

            //ターゲットが決まったら発動
            void moveTargetPiece()
            {
                //Word用に前に持ってくる処理
                gameObject.transform.position += new Vector3(0, 0, -2);

                // X and Y tween separately over 1 s with the same ease. destroy runs when the Y
                // tween completes, while the scale shrinks to 0.7 in parallel.
                gameObject.transform.DOMoveX(targetScore.TargetPos().x, 1.0f).SetEase(Ease.InOutCubic);
                gameObject.transform.DOMoveY(targetScore.TargetPos().y, 1.0f).SetEase(Ease.InOutCubic).
                    OnComplete(destroy);
                gameObject.transform.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 1.0f);
            }
        }
    }
}
