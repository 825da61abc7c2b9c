/*
 * Boss that wanders the board. On every turn it is free to act, EndOfTurn starts a coroutine that
 * moves it up to four steps into random free neighbouring cells. If a hit that turn left hp at
 * exactly 15, 10 or 5, the walk ends with an animation that destroys every aoyama piece and then
 * drops new pieces in. BeginOfTurn clears the per-turn flags and counts down the wait set by
 * SkillWait. While waiting, the boss takes damage but neither moves nor arms the attack. At zero
 * hp the base Delete(IDs) removes it.
 */
using UnityEngine;
using System.Collections;
using GameScene.Manager;
using SimpleJSON;
using System.Collections.Generic;

namespace GameScene.Object
{
    /// <summary>
    /// 朝霧のしるぼん
    /// </summary>
    public class Asagiri : MoveGimmick
    {
        /// <summary>
        /// Once-per-turn guard for EndOfTurn, cleared in BeginOfTurn.
        /// </summary>
        bool Asa;
        private int waitRound;
        int IDs;
        /// <summary>
        /// Set by Damage at hp 15, 10 or 5 and cleared in BeginOfTurn, so only a hit in the same
        /// turn arms the attack at the end of the walk.
        /// </summary>
        bool asaDamage;
        bool dead = false;

        //移動用
        Vector3 nextPos = new Vector3(0f, 0f);


        //待機演出用
        [SerializeField]
        private BossJump bossChild;

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            boss = true;
            //アニメーション演出を入れたときなど問題が起こらないか確認
            IsAnimationFinish = false;
            position = pos;
            hp = data["hp"].AsInt;
            animator = GetComponent<Animator>();
            anim = GetComponent<Animation>();
            IDs = data["id"].AsInt;
            bossChild.SetHp(hp);

            spriteRenderer = bossChild.GetComponent<SpriteRenderer>();

            //パーティクル
            PieceManager.action.LoadParticle(9);
            PieceManager.action.LoadParticle(56);
        }
        //****************************
        //スキルの発動
        //****************************

        /// <summary>
        /// 術式の発動
        /// </summary>
        public override void SkillWait(int round)
        {
            // Unlike the spider bosses, SkillWait here also clears IsAnimationFinish.
            IsAnimationFinish = false;

            // The +1 absorbs the decrement of the next BeginOfTurn.
            waitRound = round + 1;
            Debug.Log(waitRound);
            Debug.Log("スキルWait");

            bossChild.SkillWait();
        }

        /// <summary>
        /// 威力大でのダメージ
        /// </summary>
        public override void PowerDamage()
        {
            Damage();
        }

        /// <summary>
        /// ダメージ（ヒットアンドアウェイ）
        /// </summary>
        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            Damage();
        }
        /// <summary>
        /// スキル発動によるダメージ（ヒットアンドアウェイ）
        /// </summary>
        public override void SkillDamage()
        {
            Damage();
        }

        /// <summary>
        /// スキル発動によるダメージ（ヒットアンドアウェイ）
        /// </summary>
        public override void SkillDamage(int num)
        {
            hp = hp - num + 1;      //連鎖数が1以上でしか行われないため

            Damage();
        }

        /// <summary>
        /// ダメージ（駒をマッチしたとき）
        /// </summary>
        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {

            Damage();
        }

        /// <summary>
        /// ターン始め（アクションが始まるとき）
        /// </summary>
        public override void BeginOfTurn()
        {
            Asa = false;
            asaDamage = false;
            //待機
            if (waitRound == 0)
            {
            }
            else
            {
                waitRound--;
                if (waitRound < 0)
                {
                    waitRound = 0;
                }
                if (waitRound == 0)
                {
                    //行動を始められるようになったらidle
                    DamageIdleReturn();

                }
            }



        }
        //***************************
        //　行動
        //***************************

        /// <summary>
        /// ボスの行動
        /// </summary>
        public override void EndOfTurn()
        {
            if (Asa)
            {
                return;
            }
            // Set before the wait check, so a waiting boss still uses up its call for the turn.
            Asa = true;

            //行動待機中は行動しない
            if (waitRound > 0)
            {
                return;
            }

            StartCoroutine(AsagiriMove());


        }



        //***************************
        //　HP減少
        //***************************

        /// <summary>
        /// ダメージ
        /// </summary>
        void Damage()
        {
            AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit);
            hp--;
            bossChild.Damage(hp, true);
            Debug.Log("Asagiri Hp" + hp);
            if (hp <= 0)
            {
                // Once dead, later hits return here.
                if (dead) return;
                dead = true;
                bossChild.SetHp(hp);
                Delete(IDs);
            }

            //待機中は反応しない
            if (waitRound > 0)
            {
                return;
            }
            DamageIdleReturn();

            // Only exact values count. One hit at hp 16 gives 15 and arms the attack.
            // SkillDamage(2) at hp 16 gives 15 and then 14, so it does not.
            if (hp == 15 || hp == 10 || hp == 5)
            {
                asaDamage = true;
            }
        }

        void Skill0()
        {
            // Walks indexes 0 to 80 and converts each one to grid coordinates as (i / 9, i % 9).
            // For example, i = 20 is cell (2, 2).
            for (int i = 0; i < 81; i++)
            {
                Piece target = PieceManager.PieceMap[i];
                if (target != null)
                {
                    if (target.Type == PieceManager.PieceType.aoyama)
                    {
                        PieceManager.action.InstantiateParticleTest(new Vector2(i / 9, i % 9), 9, -5);
                        target.Destory(false, true);
                        
                    }
                }

            }
            // Pieces are dropped once, after the whole scan, with a 0.42 s delay.
            PieceManager.action.DropPiece(delayTime: 0.42f);
        }

        /// <summary>
        /// 移動する
        /// </summary>
        /// <returns></returns>
        IEnumerator AsagiriMove()
        {

            //ドアチェンクチェック
            IsAnimationFinish = true;
            // Each step asks GimmickManager for a random empty neighbour of the current position.
            // nilVector3 means there is none, which ends the walk early.
            for (int i = 0; i < 4; i++)
            {
                Vector3 nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(position);
                if (nextPos != GimmickManager.nilVector3)
                {
                    // Sets the shared swap time to 0.1 s and waits that long before the 0.3 s
                    // swap. The 0.32 s wait lets the swap finish before the next step.
                    GimmickManager.gimSwapTime = 0.1f;
                    yield return new WaitForSeconds(GimmickManager.gimSwapTime);
                    //移動
                    GimmickManager.SwapGimmickPiece(this, position, nextPos, 0.3f);
                    yield return new WaitForSeconds(0.32f);
                }
                else
                {
                    break;
                }
            }
            // The attack runs as its own coroutine, so IsAnimationFinish is cleared right after it
            // starts while IsAnimationFinish2 covers the attack.
            if (asaDamage)
            {
                StartCoroutine(BossAnimation());
            }
            IsAnimationFinish = false;
        }



        void DamageIdleReturn()
        {
            bossChild.Damage(hp, false);
        }

        /// <summary>
        /// アニメーション演出
        /// </summary>
        IEnumerator BossAnimation()
        {
            IsAnimationFinish2 = true;
            // Total run is about 1.25 s: 0.2 s, then the trigger, 0.9 s until Skill0, and 0.15 s
            // more.
            yield return new WaitForSeconds(0.2f);
            //trigger：Boss.animatorで設定している　アニメーション演出
            bossChild.ChildTrigger(position, "asagiri");
            yield return new WaitForSeconds(0.9f);
            //術式発動
            Skill0();
            yield return new WaitForSeconds(0.15f);
            IsAnimationFinish2 = false;
        }
    }
}
