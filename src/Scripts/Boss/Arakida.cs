/*
 * Boss that loses hp on every kind of hit. When a hit leaves its hp divisible by three, or at five
 * or less, it puts random board pieces to sleep at the end of that turn. BeginOfTurn clears the
 * per-turn flags and counts down any wait set by SkillWait. Damage sets Ara and the sleep count.
 * EndOfTurn runs once per turn and, if Ara is set and no wait remains, starts the animation
 * coroutine that calls Skill0. When hp reaches zero, the base Delete(IDs) turns its cell back into
 * an empty cell.
 */
using UnityEngine;
using System.Collections;
using GameScene.Manager;
using SimpleJSON;
using System.Collections.Generic;

namespace GameScene.Object
{
    /// <summary>
    /// 黄金妖蜘蛛
    /// </summary>
    public class Arakida : MoveGimmick
    {
        //int一時変数
        int random;

        /// <summary>
        /// Set by Damage when the sleep skill should fire. BeginOfTurn clears it, so only hits that
        /// land between BeginOfTurn and EndOfTurn of the same turn trigger the skill.
        /// </summary>
        bool Ara;
        bool IsDamage;
        /// <summary>
        /// Makes EndOfTurn act only once per turn even if it is called more than once. BeginOfTurn
        /// resets it.
        /// </summary>
        bool ikkai;
        /// <summary>
        /// Turns left before the boss may act again. SkillWait(2) stores 3, and three BeginOfTurn
        /// calls bring it to 0, which restores the idle pose.
        /// </summary>
        private int waitRound;
        /// <summary>
        /// Target id from the level data, matched against the GameManager target scores when the
        /// boss is deleted.
        /// </summary>
        int IDs;
        /// <summary>
        /// Stops the hp &lt;= 0 branch of Damage from deleting the boss a second time.
        /// </summary>
        bool dead = false;
        /// <summary>
        /// Number of pieces Skill0 will put to sleep: 2 or 3, chosen by Damage.
        /// </summary>
        int NumberSleep;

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
            IDs = data["id"].AsInt;
            bossChild.SetHp(hp);

            // Rendering goes through the child object, so base-class code that uses spriteRenderer
            // changes the child's sprite.
            spriteRenderer = bossChild.GetComponent<SpriteRenderer>();

            //パーティクル
            PieceManager.action.LoadParticle(9);
            // Particle 9 is spawned by Skill0 and particle 56 by the base Delete(IDs), so both are
            // loaded up front.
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

            // The +1 absorbs the decrement of the next BeginOfTurn. SkillWait(0) lets the boss act
            // on the very next turn, and SkillWait(2) keeps it idle for two more turns after that.
            waitRound = round + 1;
            //次に行動するまでの待機
            Debug.Log("スキルWait");
            bossChild.SkillWait();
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
            // The net loss is num, because Damage takes off the last point. For example, hp 10
            // with num 3 becomes 8 here and 7 after Damage.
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
        /// 威力大でのダメージ
        /// </summary>
        public override void PowerDamage()
        {
            Damage();
        }



        ///////////////////////////////
        /// 共通メソッド
        //////////////////////////////

        /// <summary>
        /// ターン開始
        /// </summary>
        public override void BeginOfTurn()
        {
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
                // Idle is restored on exactly the turn the wait runs out.
                if (waitRound == 0)
                {
                    //行動を始められるようになったらidle
                    DamageIdleReturn();
                }
            }
            Ara = false;

            ikkai = false;
        }
        //***************************
        //　行動
        //***************************

        /// <summary>
        /// ボスの行動
        /// </summary>
        public override void EndOfTurn()
        {
            if (ikkai)
            {
                return;
            }
            // Set before the wait check, so a waiting boss still uses up its one call for the
            // turn.
            ikkai = true;

            //行動待機中は行動しない
            if (waitRound > 0)
            {
                return;
            }

            if (Ara)
            {
                // NumberSleep is read only now, so the last qualifying hit of the turn decides
                // between 2 and 3.
                StartCoroutine(BossAnimation(skill: 0, num: NumberSleep));
            }
        }



        //***************************
        //　HP減少
        //***************************

        /// <summary>
        /// ダメージ
        /// </summary>
        void Damage()
        {
            hp--;
            bossChild.Damage(hp, true);
            Debug.Log("Arakida Hp" + hp);
            AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit);
            if (hp <= 0)
            {
                // Once dead, later hits return here, before the skill checks.
                if (dead) return;
                dead = true;
                bossChild.SetHp(hp);
                Delete(IDs);
            }
            //待機中は反応しない
            if (waitRound > 0)
            {
                // Hits during a wait still cost hp, but they do not arm the skill.
                return;
            }
            DamageIdleReturn();
            // Examples: hp 9 sleeps 2 pieces and hp 4 sleeps 3. hp 3 matches both checks, and the
            // second check wins with 3.
            if (hp % 3 == 0)
            {
                Ara = true;
                NumberSleep = 2;
            }
            if (hp <= 5)
            {
                Ara = true;
                NumberSleep = 3;
            }
        }
        /// <summary>
        /// 術式　睡眠パネル　駒
        /// </summary>
        void Skill0(int num)
        {
            Debug.Log("ArakidaSleep Sleep");
            int x = 0;
            int y = 0;
            int cols = Grid.Width;
            int commonInt = 0;
            // Draws random cells until num pieces are asleep, skipping empty cells, pieces already
            // asleep and pieces whose powerType is not 0. commonInt caps the loop at 161 tries, so
            // on a crowded board fewer than num pieces may change.
            while (num > 0)
            {
                x = Random.Range(0, cols);
                // The integer Random.Range excludes its upper bound, so rows 0 to 6 are drawn,
                // while columns span the full grid width.
                y = Random.Range(0, 7);
                if (GimmickManager.isPiece(x, y))
                {
                    // PieceMap is laid out as x * width + y.
                    Piece target = PieceManager.PieceMap[(x * cols) + y];
                    if (target.State != PieceManager.PieceState.sle && (int)target.powerType == 0)
                    {
                        target.ChangeState(PieceManager.PieceState.sle);
                        PieceManager.action.InstantiateParticleTest(new Vector2(x, y), 9, -5);
                        num--;
                    }
                }
                commonInt++;
                if (commonInt > 160)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Refreshes the child with the current hp, passing false instead of true to return it to
        /// idle without a hit.
        /// </summary>
        void DamageIdleReturn()
        {
            bossChild.Damage(hp, false);
        }

        /// <summary>
        /// 大針のアニメーション演出
        /// </summary>
        IEnumerator BossAnimation(int skill, int num)
        {
            //ドアチェンクチェック
            IsAnimationFinish2 = true;
            //trigger：Boss.animatorで設定している　アニメーション演出
            bossChild.ChildTrigger(position, "arakida");
            // Skill0 runs 0.9 s after the trigger and the flag clears 0.15 s later, so
            // IsAnimationFinish2 stays true for about 1.05 s.
            yield return new WaitForSeconds(0.9f);
            //術式発動
            Skill0(num);
            yield return new WaitForSeconds(0.15f);
            IsAnimationFinish2 = false;
        }

        void Delete()
        {
            foreach (GameManager.TargetScore target in GameManager.action.TargetScores)
            {
                if (IDs == target.targetID)
                {
                    target.SubstructVal();
                }
            }
            IsAnimationFinish2 = false;
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, true);
        }
    }
}
