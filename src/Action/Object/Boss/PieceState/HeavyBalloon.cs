/*
 * Runs a balloon gimmick whose hp starts at 3. Each hit lowers hp by one, and any turn that ends
 * without a hit raises it by one, with legacy Animation clips showing the change. BeginOfTurn
 * clears ikkai. The first EndOfTurn sets it, so further EndOfTurn calls in the same turn do
 * nothing, and it reads isDamage, which every hit sets, to decide whether the balloon grows. When
 * hp reaches 0 it calls GimmickManager.bombRhombus, and the Delete coroutine plays the burst,
 * fades the balloon and removes it from the grid.
 */
using System.Collections;
using GameScene.Manager;
using DG.Tweening;
using UnityEngine;

namespace GameScene
{

    namespace Object
    {

        public class HeavyBalloon : GimmickPieceState
        {

            private Vector2 Pos = new Vector2(0, 0);
            private SpriteRenderer sp;

            /// <summary>
            /// The three clips: se1 plays on destruction, se2 on a non-fatal hit and se3 when the
            /// balloon grows.
            /// </summary>
            [SerializeField]
            private AudioClip se1;
            [SerializeField]
            private AudioClip se2;
            [SerializeField]
            private AudioClip se3;

            private int PosX; //vector2の値をint型に直して代入するよう
            private int PosY;

            /// <summary>
            /// Keeps the bombRhombus call and the Delete coroutine from starting twice when hits
            /// keep arriving after hp reaches 0.
            /// </summary>
            private bool dead = false;

            /// <summary>
            /// Set by any hit and read once per turn in EndOfTurn, which clears it so the next turn
            /// starts unhit.
            /// </summary>
            private bool isDamage;
            /// <summary>
            /// Makes EndOfTurn act at most once between BeginOfTurn calls.
            /// </summary>
            private bool ikkai = false;

            void Awake()
            {
                render = GetComponent<SpriteRenderer>();
                anim = GetComponent<Animation>();
            }

            //---初期化
            public override GimmickPieceState Init(Transform parent, Vector2 pos, int type, int num)
            {
                transform.SetParent(parent, false);//Fieldの子供にする

                // Uses render from Awake, so Init must come after it. A fresh balloon always shows
                // sprites[0].
                render.sprite = sprites[0];


                sp = GetComponent<SpriteRenderer>(); //spriteを反映さるやつ
                audioSource = GetComponent<AudioSource>();

                hp = 3;
                Pos = pos;
                PosX = (int)pos.x;
                PosY = (int)pos.y;

                return this;
            }

            //---スキルやギミックなどによるダイレクトなダメージ処理
            public override void Damage(int x, int y)
            {
                isDamage = true;
                damageProcess();

            }

            public override void GimmickDamage()
            {
                damageProcess();

            }

            public override void PowerDamage()
            {
                damageProcess();
            }

            /// <summary>
            /// Forcing hp to 0 makes damageProcess go to -1 and take the destroy path in a single
            /// call. SkillDelete does the same.
            /// </summary>
            public override void SkillAction()
            {
                hp = 0;
                damageProcess();
            }

            public override void SkillDelete()
            {
                hp = 0;
                damageProcess();
            }

            //ターン終了命令
            public override void EndOfTurn()
            {
                if(ikkai)
                {
                    return;
                }
                ikkai = true;
                if (!isDamage)
                {
                    nonDamageProcess();
                }
                isDamage = false;
            }

            //ターン開始命令
            public override void BeginOfTurn()
            {
                ikkai = false;

            }

            /// <summary>
            /// Refreshes the sprite from hp through GetState, but only while the balloon is alive.
            /// </summary>
            public void finishAnim()
            {
                Debug.Log("animationの終了");
                if (hp > 0)
                {
                    render.sprite = sprites[GetState()];
                }

            }

            private void nonDamageProcess()
            {
                // Example: at hp 3 an unhit turn gives 4 and plays BalloonAlphaDown, and another
                // gives 5 and BalloonAlphaDown2. From 5 on, hp keeps rising but no clip plays. At
                // 1 to 3, BalloonAnim1 plays.
                hp += 1;
                audioSource.clip = se3;
                audioSource.Play();

                if (hp < 6)
                {
                    if (hp <= 3)
                    {
                        anim.Play("BalloonAnim1");
                    }
                    if (hp == 4)
                    {

                        anim.Play("BalloonAlphaDown");
                    }
                    if (hp == 5)
                    {
                        anim.Play("BalloonAlphaDown2");
                    }
                }
            }

            private void damageProcess()
            {
                isDamage = true;

                // Example: 5 to 4 plays BalloonAlphaUp2, 4 to 3 plays BalloonAlphaUp, and anything
                // below 3, including 0, plays BallonAnim2. Dropping to 5 or more plays no clip.
                hp -= 1;
                Debug.Log("Ballon Hp:" + hp);
                if (hp < 3)
                {

                    anim.Play("BallonAnim2");
                }
                if(hp == 3)
                {
                    anim.Play("BalloonAlphaUp");
                }
                if (hp == 4)
                {
                    anim.Play("BalloonAlphaUp2");
                }
                if (hp <= 0)
                {
                    if (dead) {
                        return;
                    }
                    dead = true;
                    GimmickManager.bombRhombus(Position, GimmickManager.MoveGimmickState.ballon);

                    StartCoroutine(Delete());

                }
                else
                {
                    audioSource.clip = se2;
                    audioSource.Play();
                }

            }

            /// <summary>
            /// Maps hp to a sprite slot: hp 1 gives 0, hp 2 gives 1, hp 3 or more gives 2, and hp 0
            /// or less gives 0.
            /// </summary>
            private int GetState()
            {
                if (hp <= 0)
                {
                    return 0;
                }
                if (hp < 3)
                {
                    return hp - 1;
                }

                return 2;
            }

            IEnumerator Delete()
            {

                audioSource.clip = se1;
                audioSource.Play();
                PieceManager.action.InstantiateParticleTest(new Vector2(Position.x, Position.y), 8, -5);

                yield return new WaitForSeconds(0.3f);

                // After the 0.3 s burst the alpha is set to 0. Reading Renderer.material gives
                // this renderer its own material instance, so other balloons are not faded.
                Color color = GetComponent<Renderer>().material.color;
                color.a = 0;
                GetComponent<Renderer>().material.SetColor("_Color", color);

                yield return new WaitForSeconds(0.1f);

                // The balloon leaves the grid 0.1 s later, 0.4 s after the killing hit.
                PieceManager.action.PieceDestroyMarco((int)Position.x, (int)Position.y, false);
            }


        }
    }
}
