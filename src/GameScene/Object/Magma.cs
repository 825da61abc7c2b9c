/*
 * A spreading magma gimmick: each instance registers itself with GimmickManager.SetMagma at turn
 * start, and at turn end one instance drives GimmickManager.MagmaUp until the manager reports
 * success, after recording whether the 7x7 area is already full of magma. SkillWait freezes an
 * instance and shows an alternate sprite until the wait runs out. SkillDelete plays a removal
 * effect before turning the cell back into an empty cell. Sound clips are loaded once and shared
 * across instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using GameScene.Manager;
using DG.Tweening;

namespace GameScene.Object
{
	public class Magma : MoveGimmick
	{
		public Material myMaterial;

		/* SE */
		public string[] audioClipFiles = {"water", "magma"};		// 読み込む効果音の配列
		Animator water_anima;
		Vector3 posi_new;
		int waitRound = 0;
		/// <summary>
		/// Marks a frozen state whose sprite must be restored once waitRound reaches zero.
		/// </summary>
		bool wait = false;
		bool End = false;

		bool magmaSetUp = false;  // マグマの設置を行うか決める変数

        System.Random rnd = new System.Random();
		private static bool isDamaged = false;			// ダメージを受けているか
		private static AudioClip[] se = new AudioClip[2];			// 効果音
		private static bool SELoad = false;                         // フィールド上にアイテムがあったらロードしてなかったら
																	// するのをstaticで管理

		private static bool decisionMagma = false;		   // マグマの座標をランダムに決めたかを管理するフラグ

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
			// Kept true until init_coroutine finishes about 0.45 s later, after the sprite swap
			// and the first sound.
			IsAnimationFinish = true;
			StartCoroutine ("init_coroutine");
			audioSource = GetComponent<AudioSource> ();
			water_anima = GetComponent<Animator> ();
			water_anima.SetTrigger ("FeedIn");
			position = pos;
            spriteRenderer = GetComponent<SpriteRenderer>();

            if (spriteRenderer)
			{
				spriteRenderer.sharedMaterial = myMaterial;
			}

            // パーティクルの読み込み
            PieceManager.action.LoadParticle(28);
            PieceManager.action.LoadParticle(46);	// disapper particle

			// Only the first instance starts the load; later ones use the shared static clips.
			if (!SELoad)
			{
				SELoad = true;
				StartCoroutine(LoadSECo("Magma", audioClipFiles, SELoadFinish));
			}
			SetAudioSourceMixer();
			GimmickManager.magmaLimit = false;
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 28);

        }


        /*
		 * @overridden
		 * @see MoveGimmick#SkillDelete
		 */
		public override void SkillDelete()
		{
			IsAnimationFinish = true;
			// 演出ごと消してやれ↓
			StartCoroutine("Delete");
		}

		public override void SkillWait(int num)
		{
			// Stored one higher because BeginOfTurn decrements first: num 1 gives 2, counted to 1
			// and 0, and the next BeginOfTurn restores mySprites[0].
			waitRound = num + 1;
			wait = true;
            AudioManager.PlaySoundEffect(AudioManager.GameSe.water_lock, 1f);
			spriteRenderer.sprite = mySprites[1];
			Debug.Log("magma wait"+ waitRound);
		}

		/*
		 * ターンの始め
		 */

		public override void BeginOfTurn()
		{
			if(waitRound > 0)
			{
				waitRound --;
			}
			else if(wait)
			{
				wait = false;
				spriteRenderer.sprite = mySprites[0];
			}

			End = false;

			IsAnimationFinish = false;

			// Static, so clearing it here lets the first instance to reach EndOfTurn this turn
			// start the magma rise while the rest return.
			decisionMagma = false;

			// SetMagma runs once per instance until EndOfTurn re-arms it; while frozen, EndOfTurn
			// returns first, so it stays unarmed.
			if(magmaSetUp) return;
            magmaSetUp = true;

			// Reset before SetMagma so the loop in MagmaUpProcess runs until a fresh success is
			// reported.
			GimmickManager.magmaSeikou = false;

			// 水の生成とその他のギミックの処理を記述
			GimmickManager.SetMagma((int)position.x, (int)position.y);
		}


        /*
		 * ターンの終わり
		 * 状態の変化
		 */
        public override void EndOfTurn()
        {
            // Repeat EndOfTurn calls in the same turn do nothing; BeginOfTurn clears the flag.
            if (End) return;
            End = true;

            if (waitRound > 0) return;
            
            magmaSetUp = false;
			if (decisionMagma) {
				return;
			}
			decisionMagma = true;

			StartCoroutine(MagmaUpProcess());
        }

		// マグマが次のマスに行く処理
		IEnumerator MagmaUpProcess()
		{
			IsAnimationFinish = true;

			int count = 0;

			// マグマがエリア一杯に張っていないかの確認
			CheckMagmaLimit();

			// マグマアップに成功するまでループさせる
			while(!GimmickManager.magmaSeikou){
				count++;
				// マグマを上にあげる処理
				GimmickManager.MagmaUp();
				yield return new WaitForSeconds(0.01f);
			}
			Debug.Log("MagmaFinsih up");
			IsAnimationFinish = false;
		}

		private void CheckMagmaLimit()
		{
			int Wit = Grid.Width;
			// Scans the 7x7 block with x and y from 0 to 6, indexed as x * Grid.Width + y; any
			// non-magma cell clears magmaLimit, otherwise it is set.
			for (int i = 0; i < 7; i++) {
				for (int j = 0; j < 7; j++) {
					MoveGimmick gimmick = GimmickManager.moveGimmicks [i * Wit + j];
					if (gimmick.state != GimmickManager.MoveGimmickState.magma) {
						GimmickManager.magmaLimit = false;
						return;
					}
				}
			}
			GimmickManager.magmaLimit = true;
		}

		/*
		 * ギミックのスプライトをfirstsplit状態から通常のスプライトに戻す
		 */
		IEnumerator init_coroutine(){
			yield return new WaitForSeconds(0.15f);
			spriteRenderer.sprite = mySprites[0];
			yield return new WaitForSeconds(0.3f);

			audioSource.clip = se[0];
			audioSource.Play ();

			IsAnimationFinish = false;
		}

        /*
		 * ギミックを削除する
		 */
        IEnumerator Delete()
        {

            // ギミック削除の演出
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 46);
			// se[1] plays over the 0.4 s removal effect before the cell is replaced.
			audioSource.clip = se[1];
			audioSource.Play ();
			yield return new WaitForSeconds(0.4f);
            IsAnimationFinish = false;

			// どのマスに生産用ギミックが削除するかを書き換えている(put中央がPieceのため)
			GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, true);
        }
    }
}
