/*
 * Abstract base for grid gimmicks. It exposes the abstract Init plus BeginOfTurn, EndOfTurn, Move
 * and the Damage, SkillDamage, SkillDelete, SkillAction, SkillWait and GimmickDamage entry points
 * for hits and skills, which do nothing unless overridden. Two public flags report running
 * animations. IsAnimationFinish covers general animations and swaps, and the boss attack
 * coroutines use IsAnimationFinish2. The shared helpers turn the gimmick's cell back into an empty
 * cell. Delete(IDs) also sets the score, spawns the defeat particle and updates target scores.
 */
using UnityEngine;
using System;
using System.Collections;
using GameScene.Manager;
using SimpleJSON;
using System.Collections.Generic;
using multi;

namespace GameScene.Object
{
    /// <summary>
    /// 移動ギミック		
    /// </summary>
    public abstract class MoveGimmick : Gimmick
    {
        //    演出完了→false
        //bossのﾓｰｼｮﾝに必要　アニメーションが実行されたときtrue　完了したらfalse
        public bool IsAnimationFinish = false;
        /// <summary>
        /// Second animation flag, set by the boss attack coroutines. Delete clears it together with
        /// IsAnimationFinish.
        /// </summary>
        public bool IsAnimationFinish2 = false;
        protected GimmickManager.MoveGimmickState cellState = GimmickManager.MoveGimmickState.cell;        // 壊したときのマスの種類

        /// <summary>
        /// Kind of this gimmick. Other code compares it, for example ArakidaFes looks for kingyo
        /// and shatekiGun.
        /// </summary>
        public GimmickManager.MoveGimmickState state;    // 移動ギミックの種類

        public abstract void Init(Vector3 pos, JSONNode data, bool createdBlast = false);    // 初期化

        /// <summary>
        /// 移動する場合に呼ばれる
        /// </summary>
        public virtual void Move() { }

        /// <summary>
        /// ダメージ（駒をマッチしたとき）
        /// </summary>
        public virtual void Damage(int matchX, int matchY, PieceManager.PieceType type) { }

        /// <summary>
        /// スキル発動によるダメージ（ヒットアンドアウェイ）
        /// </summary>
        public virtual void SkillDamage() { }

        public virtual void SkillDamage(int num) { }

        /// <summary>
        /// スキル発動による破壊
        /// </summary>
        public virtual void SkillDelete() { }

        /// <summary>
        /// スキル発動による行動
        /// </summary>
        public virtual void SkillAction() { }


        /// <summary>
        /// ボスの行動待機
        /// </summary>
        public virtual void SkillWait(int num) { }

        /// <summary>
        /// ターン始め（アクションが始まるとき）
        /// </summary>
        public virtual void BeginOfTurn() { }

        /// <summary>
        /// ターン終了時（アクションが始まるとき）
        /// </summary>
        public virtual void EndOfTurn() { }

        public virtual void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null) { }

        /// <summary>
        /// マスになる
        /// </summary>   
        protected void beCell()
        {
        }

        public virtual void StopEffect() { }
        public virtual void StartEffect() { }

        public void SetAudioSourceMixer()
        {
            // Routes audioSource to the SE mixer group, so audioSource must be fetched first. The
            // subclasses shown call this at the end of Init.
            GameAudioManager.SetAudioSource(ref audioSource, GameAudioType.SE);
        }

        /// <summary>
        /// ダメージ等はなくblankになる
        /// </summary>    
        public void BeCell()
        {
            // Unlike Delete(IDs), this regenerates with true, hides the sprite, and changes no
            // score or particle.
            hp = 0;
            IsAnimationFinish = false;
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, true);
            if (spriteRenderer != null)
            {
                spriteRenderer.enabled = false;     // 非表示にする
            }
        }
        public void Delete(int IDs)
        {
            IsAnimationFinish = false;
            IsAnimationFinish2 = false;
            // Assigns 3000 to PuzzleScore instead of adding to it.
            GameManager.action.PuzzleScore = 3000;
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 56, -5);
            AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_delete_sound, 1f);
            // Target scores are decremented only under the PIECE clear type, and only those whose
            // targetID equals IDs.
            if (GameManager.action._clearType == GameManager.ClearType.PIECE)
            {
                {
                    for (int i = 0; i < GameManager.action.TargetScores.Length; i++)
                    {
                        if (IDs == GameManager.action.TargetScores[i].targetID)
                        {
                            GameManager.action.TargetScores[i].SubstructVal();
                        }
                    }
                }
            }
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, false);
        }
        //----------------------------------
        // レイヤー変更
        public void ChangeOrderInLayer()
        {
            // 30 draws this sprite above sprites at lower orders, such as the 0 that
            // ResetOrderInLayer restores.
            spriteRenderer.sortingOrder = 30;
        }

        // レイヤーを戻す
        public void ResetOrderInLayer()
        {
            spriteRenderer.sortingOrder = 0;
        }

        /// <summary>
        /// Animationが始まる時に呼ぶ
        /// </summary>
        public void EndSwapAnimation(float speed=0.5f)
        {
            // The flag goes true now and back to false after speed seconds (0.5 by default)
            // through AnimationEnd.
            IsAnimationFinish = true;
            StartCoroutine (AnimationEnd(speed));
        }
        /// <summary>
        /// 終了
        /// </summary>
        IEnumerator AnimationEnd(float speed=0.5f)
        {
            yield return new WaitForSeconds(speed);
            IsAnimationFinish = false;
        }
    }
}
