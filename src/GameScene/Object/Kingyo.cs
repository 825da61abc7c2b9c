/*
 * A board gimmick whose hits all go through one damage routine: it plays a particle, lowers hp,
 * raises a damage flag and switches the Animator into its bell state. The flag is consumed at turn
 * end, when the bell sound plays and the surrounding 3x3 cells are turned into water. Skill
 * deletion instead plays a break sound and particle, then replaces the gimmick with an empty cell.
 * Sound clips are loaded once and shared by all instances.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using SimpleJSON;
using GameScene.Manager;
using UnityEngine.Serialization;

namespace GameScene.Object
{
	public class Kingyo : MoveGimmick
    {
        private const int MAX_HP = 1;						// 体力の最大値

		public Material myMaterial;
		public string[] audioClipFiles = {"bell", "metal_break"};		// 読み込む効果音の配列

		private bool isDamage;	// ダメージを受けているかどうかを管理するフラグ

		/// <summary>
		/// Shared by all instances: index 0 is played when the bell rings at turn end, index 1 when
		/// the gimmick is deleted by a skill.
		/// </summary>
		private static AudioClip[] se = new AudioClip[2];			// 効果音
		private static bool SELoad = false;                         // フィールド上にアイテムがあったらロードしてなかったら
																	// するのをstaticで管理

		private void SELoadFinish(int idx)
		{
			if (se == null) {
				se = new AudioClip[gimmickSE.Length];
			}
			se[idx] = gimmickSE[idx];
		}

        /*
         * @overridden
         * @see MoveGimmick#Init
         */
		public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
		{
			IsAnimationFinish = false;
			position = pos;

			// ここでステータスをセットしている
			this.hp = data["hp"].AsInt;

			// Animatorコンポーネントを取得
			animator = GetComponent<Animator>();

			// ギミック「きんぎょ」 状態の初期化
			animator.SetBool("BellBool", false);					// Bellの状態

			// AudioSourceを取得
			audioSource = GetComponent<AudioSource>();

            spriteRenderer = GetComponent<SpriteRenderer>();
			if (spriteRenderer)
			{
				spriteRenderer.sharedMaterial = myMaterial;
			}

			// パーティクルの読み込み
            PieceManager.action.LoadParticle(6);
            PieceManager.action.LoadParticle(44);	// disapper particle

			// Only the first instance to initialise starts the load; the static flag stays set, so
			// later instances play clips from the shared array.
			if (!SELoad)
			{
				SELoad = true;
				StartCoroutine(LoadSECo("Bell", audioClipFiles, SELoadFinish));
			}

			SetAudioSourceMixer();
		}

		/// <summary>
		/// Damage taken during the turn is acted on once here, so several hits in one turn still
		/// ring the bell and spread water only once.
		/// </summary>
		public override void EndOfTurn()
		{
			// ダメージを受けていたらエフェクトとアニメーションを再生
			if(isDamage)
			{
				// ダメージのフラグをリセット
				isDamage = false;

				// サウンドの再生
				audioSource.clip = se[0];
				audioSource.Play ();

				// 水を生成
				MakeWater ();
				animator.SetBool ("BellBool", false);					// Bellの状態
			}

			// フラグのリセット処理
			isDamage = false;
		}

        /*
         * ギミック側からこのギミックに対するアプローチ
         */
        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            DamageProcess();
        }

        public override void SkillDelete()
        {
            StartCoroutine(Delete());
        }

        /*
         * パワーピースからの
         */
        public override void PowerDamage()
        {
            DamageProcess();
        }

        /*
         * @overridden
         * @see MoveGimmick#Damage
         */
        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            DamageProcess();
        }

        /*
		 * 水の生成
		 */
        private void MakeWater()
        {
            // 切り替え予定のマス
            int x = (int)position.x;
            int y = (int)position.y;

            // Visits the 3x3 block centred on the gimmick, its own cell included; e.g. at (2,3) it
            // checks x 1..3 and y 2..4, skipping cells outside the area.
            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    if (GimmickManager.checkArea(x + i, y + j))  // 変えるます目がエリア内にあるとき
                    {
                        // Board arrays are indexed as x * Grid.Width + y.
                        Piece piece = PieceManager.PieceMap[(x + i) * Grid.Width + y + j];
                        MoveGimmick gimmick = GimmickManager.moveGimmicks[(x + i) * Grid.Width + y + j];
                        // セルの上にピースがなくて、すでにある水でないとき
                        if ((!piece && gimmick.state == GimmickManager.MoveGimmickState.cell) ||
                            (piece && piece.State == PieceManager.PieceState.normal))
                        {
							// Water goes on a cell with no piece whose gimmick is an empty cell,
							// or under a piece in normal state.
							GimmickManager.RegenerationGimmick(new Vector2(x + i, y + j), GimmickManager.CreateGimmickType.water, true);
                        }
                    }
                }
            }

            // リセット
            IsAnimationFinish = false;
        }

        /// <summary>
        /// Holds IsAnimationFinish true for the 0.2 s break effect, then hands the position back as
        /// an empty cell gimmick.
        /// </summary>
        private IEnumerator Delete()
        {
            IsAnimationFinish = true;

            audioSource.clip = se[1];
            audioSource.Play();
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 44);

            yield return new WaitForSeconds(0.2f);

            IsAnimationFinish = false;


            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, true);
        }
        /*
         * ダメージを受けた時の処理をまとめる
         */
        private void DamageProcess()
        {
            // Sets IsAnimationFinish so the turn waits; MakeWater clears it again at turn end.
            IsAnimationFinish = true;

            // パーティクルの生成
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 6);

            isDamage = true;        // ダメージのフラグを立てる
            --this.hp;

            animator.SetBool("BellBool", true);					// Bellの状態
		}
	}
}
