/*
 * Festival variant of the spider boss, with two triggers in place of the sleep skill. EndOfTurn
 * counts the turns in which the boss is free to act. On every fifth such turn it plays the
 * animation with skill 0, which puts a wataame_2 gimmick on each in-range neighbour of the boss. A
 * hit that leaves hp at exactly 20, 15 or 10 plays it with skill 1, damaging every kingyo gimmick
 * on the board. At 15 it also sets skill2 to 2, which calls SkillDelete on every shatekiGun
 * gimmick. The wait countdown, the once-per-turn guard and deletion through Delete(IDs) work as in
 * Arakida.
 */
using UnityEngine;
using System.Collections;
using GameScene.Manager;
using SimpleJSON;
using System.Collections.Generic;

namespace GameScene.Object
{
    /// <summary>
    /// 黄金妖蜘蛛（フェス仕様）
    /// </summary>
    public class ArakidaFes : MoveGimmick
    {
        //int一時変数
        int random;

        /// <summary>
        /// Cleared in BeginOfTurn.
        /// </summary>
        bool Ara;
        bool IsDamage;
        /// <summary>
        /// Once-per-turn guard for EndOfTurn, reset by BeginOfTurn.
        /// </summary>
        bool ikkai;
        private int waitRound;
        int IDs;
        bool dead = false;
        /// <summary>
        /// Counts only turns in which the boss could act. It is not reset by waits or by
        /// BeginOfTurn, so waiting turns neither count nor restart it.
        /// </summary>
        int turncount;
        int NumberSleep = 0;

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
            // The child sprite object keeps its own hp display, and spriteRenderer is taken from
            // the child.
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

            // The +1 absorbs the decrement of the next BeginOfTurn.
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
            // The net loss is num, and the checks in Damage see only the final value. For example,
            // hp 17 with num 3 becomes 15 here and 14 after Damage, so the hp 15 trigger does not
            // fire.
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
            ikkai = true;

            //行動待機中は行動しない
            if (waitRound > 0)
            {
                return;
            }

            // Incremented only after both guards pass, so skipped and waiting turns are not
            // counted.
            turncount++;

            // Five eligible turns fire on the fifth, and the count then starts again from 0.
            if (turncount >= 5)
            {
                turncount = 0;
                // The default arguments select skill 0 (Skill0) and leave skill2 at 0.
                StartCoroutine(BossAnimation());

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
            Debug.Log("Arakida Hp" + hp);
            bossChild.Damage(hp, true);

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
                // Hits during a wait cost hp but never start either skill.
                return;
            }
            DamageIdleReturn();
            int num = 0;
            if (hp == 15)
            {
                num = 2;
            }
            // hp 20 and hp 10 run Skill1 only. hp 15 runs Skill1 and then Skill2 in the same
            // coroutine, because num was set to 2 just above.
            if (hp == 20 || hp == 15 || hp == 10)
            {
                StartCoroutine(BossAnimation(skill:1, skill2:num));
            }
        }
        /// <summary>
        /// 術式　綿雨パネル
        /// </summary>
        void Skill0()
        {
            Debug.Log("ArakidaSleep Wataame");
            // position is truncated to whole grid coordinates.
            int x = (int)position.x;
            int y = (int)position.y;

            // Visits the eight neighbours of the boss's cell, skips the centre, and regenerates
            // every neighbour inside the grid as wataame_2.
            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    if (i * j >= 2 || i * j <= -2) continue;
                    if (i == 0 && j == 0) continue;
                    if (x + i >= 0 && x + i < Grid.Width && y + j >= 0 && y + j < Grid.Height)
                    {
                        Piece target = PieceManager.PieceMap[(x + i) * Grid.Width + y + j];

                        GimmickManager.RegenerationGimmick(new Vector2(x + i, y + j), GimmickManager.CreateGimmickType.wataame_2, false);
                    }
                }
            }
        }

        /// <summary>
        /// 術式　大技４
        /// </summary>
        void Skill1()
        {
            Debug.Log("Arakida Wataame");
            // Scans the grid row by row. moveGimmicks uses the same x * width + y layout as
            // PieceMap, with j as x and i as y.
            for (int i = 0; i < Grid.Height; i++)
            {
                for (int j = 0; j < Grid.Width; j++)
                {
                    MoveGimmick moveGimmick = GimmickManager.moveGimmicks[(j * Grid.Width) + i];
                    if (moveGimmick.state == GimmickManager.MoveGimmickState.kingyo)
                    {
                        // Passes the boss's own state as the partner and null as the gimmick, so
                        // each kingyo receives a hit with no partner object.
                        moveGimmick.GimmickDamage(state, null);
                        PieceManager.action.InstantiateParticleTest(new Vector2(j, i), 9, -5);
                    }
                }
            }
        }

        /// <summary>
        /// 術式　大技１
        /// </summary>
        void Skill2()
        {
            Debug.Log("Arakida Destroy Shateki");
            for (int i = 0; i < Grid.Height; i++)
            {
                for (int j = 0; j < Grid.Width; j++)
                {
                    MoveGimmick moveGimmick = GimmickManager.moveGimmicks[(j * Grid.Width) + i];
                    if (moveGimmick.state == GimmickManager.MoveGimmickState.shatekiGun)
                    {
                        // Each matching gimmick's own SkillDelete override decides what removal
                        // means.
                        moveGimmick.SkillDelete();

                        PieceManager.action.InstantiateParticleTest(new Vector2(j, i), 9, -5);


                    }
                }
            }
        }

        void DamageIdleReturn()
        {
            bossChild.Damage(hp, false);
        }

        /// <summary>
        /// 大針のアニメーション演出
        /// </summary>
        IEnumerator BossAnimation(int skill = 0, int skill2 = 0, int num = 0)
        {
            //ドアチェンクチェック
            IsAnimationFinish2 = true;
            //trigger：Boss.animatorで設定している　アニメーション演出
            bossChild.ChildTrigger(position, "arakida");
            // skill and skill2 are checked independently after the 0.9 s delay, so one run can
            // fire Skill1 and Skill2 back to back.
            yield return new WaitForSeconds(0.9f);

            if (skill == 0)
            {
                //術式発動
                Skill0();
            }
            if (skill == 1)
            {
                Skill1();
            }
            if (skill2 == 2)
            {
                Skill2();
            }
            // The flag clears 0.15 s after the skills, about 1.05 s after it was set.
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
