/*
 * Balloon gimmick whose hp rises by one at the end of each turn in which it was not hit, up to
 * MAX_HP, and falls by one per hit. At zero or below it pops: it plays the break sound, calls
 * bombRhombus on its position, fades out and becomes an empty cell. Damage and PowerDamage mark
 * the turn as hit. EndOfTurn, guarded to run once per turn, regenerates only when no such mark was
 * set. The three sound effects are loaded once into a static array shared by all balloons.
 */
using GameScene.Manager;
using multi;
using SimpleJSON;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace GameScene.Object
{
    public class Balloon : MoveGimmick
    {
        /// <summary>
        /// The index order is relied on: se[0] plays on a pop, se[1] on a hit the balloon survives,
        /// and se[2] on regeneration.
        /// </summary>
        string[] audioClipFiles = new string[]
        {
        "balloon_break", "balloon_up", "balloon_down"
        };

        /// <summary>
        /// Static, so the first balloon to run Init starts the load and every later balloon reuses
        /// the same clips.
        /// </summary>
        static AudioClip[] se = new AudioClip[3];
        static bool SELoad = false;
        /// <summary>
        /// Callback that LoadSECo calls for each loaded index. It copies that clip from gimmickSE
        /// into the shared array.
        /// </summary>
        public void SELoadFinish(int idx)
        {
            if (se == null)
            {
                se = new AudioClip[gimmickSE.Length];
            }
            se[idx] = gimmickSE[idx];
        }

        const int MAX_HP = 6;   //風船のHP
        public Material myMaterial; //風船のマテリアル

        //	 ダメージとは、基本的に上下左右のいずれかがマッチした状態を表す
        bool isDamage;  //隣接駒が通常ワザにより破壊された場合
        /// <summary>
        /// Once-per-turn guard for EndOfTurn, reset in BeginOfTurn.
        /// </summary>
        bool ikkai;
        bool dead;

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            IsAnimationFinish = false;
            position = pos;
            hp = data["hp"].AsInt;
            anim = GetComponent<Animation>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            audioSource = GetComponent<AudioSource>();
            if (spriteRenderer)
                spriteRenderer.sharedMaterial = myMaterial;

            // SEのロード
            if (SELoad == false)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Balloon", audioClipFiles, SELoadFinish));
            }

            // SEに適応
            SetAudioSourceMixer();
        }

        /// <summary>
        /// 威力大でのダメージ
        /// </summary>
        public override void PowerDamage()
        {
            isDamage = true;
            damageProcess();
        }

        /// <summary>
        /// ダメージ（駒をマッチしたとき）
        /// </summary>
        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            isDamage = true;
            damageProcess();
        }

        //	 ダメージとは、基本的に上下左右のいずれかがマッチした状態を表す
        /// <summary>
        /// ターン始め（アクションが始まるとき）
        /// </summary>
        public override void BeginOfTurn()
        {
            ikkai = false;
        }

        /// <summary>
        /// ターン終了時（アクションが始まるとき）
        /// </summary>
        public override void EndOfTurn()
        {
            // 一回だけ通す
            if (ikkai)
            {
                return;
            }
            ikkai = true;

            // ダメージを受けているかどうか
            if (!isDamage)
            {
                nonDamageProcess();
            }

            isDamage = false;
        }

        /// <summary>
        /// アニメーションの終了
        /// </summary>
        public void finishAnim()
        {
            Debug.Log("animationの終了");
            if (hp > 0)
                spriteRenderer.sprite = mySprites[GetState()];
        }

        /// <summary>
        /// ダメージ（ヒットアンドアウェイ）
        /// </summary>
        public override void SkillDelete()
        {
            // Forces a pop: damageProcess turns hp 0 into -1, which takes the hp <= 0 branch.
            hp = 0;
            damageProcess();
        }

        /// <summary>
        /// 　ダメージ（ヒットアンドアウェイ）
        /// </summary>
        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            // Unlike Damage and PowerDamage, this leaves isDamage unchanged, so it does not affect
            // the end-of-turn regeneration check.
            damageProcess();
        }

        /// <summary>
        /// マッチしていない時の状態：回復または通常
        /// </summary>
        void nonDamageProcess()
        {
            IsAnimationFinish = true;
            // Examples: hp 3 to 4 plays BalloonAlphaDown. hp 5 to 6 reaches the cap with no
            // animation. hp 6 to 7 is clamped back to 6. The sound plays in every case.
            hp++;
            audioSource.clip = se[2];
            audioSource.Play();
            if (hp >= MAX_HP)
            {
                hp = MAX_HP;
                IsAnimationFinish = false;
            }
            else if (hp <= 3)
            {
                anim.Play("BalloonAnim1");
            }
            else if (hp == 4)
            {
                anim.Play("BalloonAlphaDown");
            }
            else if (hp == 5)
            {
                anim.Play("BalloonAlphaDown2");
            }
            // The flag is true only while this method runs, because the animations are started and
            // not waited for.
            IsAnimationFinish = false;
        }
        /// <summary>
        /// マッチしているときの状態：ダメージ
        /// </summary>
        void damageProcess()
        {
            IsAnimationFinish = true;
            // '通常'の時にダメージを受けたなら、HPをマイナスする
            hp--;
            Debug.Log("Ballon Hp:" + hp);

            // After a hit, hp 5 plays no animation, hp 4 and 3 play the alpha-up clips, and hp
            // below 3 plays the other clip.
            if (hp < 3)
            {
                anim.Play("BallonAnim2");
            }
            else if (hp == 3)
            {
                anim.Play("BalloonAlphaUp");
            }
            else if (hp == 4)
            {
                anim.Play("BalloonAlphaUp2");
            }

            if (hp <= 0)
            {
                // Stops a second pop if the balloon is hit again after reaching zero.
                if (dead) return;
                dead = true;
                audioSource.clip = se[0];
                audioSource.Play();
                GimmickManager.bombRhombus(position, state);
                // On this path IsAnimationFinish stays true until the Delete coroutine clears it.
                StartCoroutine(Delete());
            }
            else
            {
                audioSource.clip = se[1];
                audioSource.Play();

                //　通常の状態へ戻す
                IsAnimationFinish = false;
            }
        }

        /// <summary>
        /// 風船の状態を返す
        /// </summary>
        /// <returns>風船の状態</returns>
        int GetState()
        {
            // Maps hp to a sprite index: hp 0 and 1 give 0, hp 2 gives 1, and hp 3 and above give
            // 2.
            if (hp == 0)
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
            // Runs the particle, waits 0.3 s, sets alpha to zero, waits 0.1 s, then regenerates
            // the cell.
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 8, -5f);
            yield return new WaitForSeconds(0.3f);
            Color c = GetComponent<Renderer>().material.color;
            c.a = 0f;
            GetComponent<Renderer>().material.SetColor("_Color", c);//透明にする
            yield return new WaitForSeconds(0.1f);
            IsAnimationFinish = false;
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, true);
        }
    }
}
