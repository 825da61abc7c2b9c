/*
 * Runs an oil cell gimmick on the board. Init starts a fade-in, loads its sound clips once per
 * class into the static se array, and spawns an appear particle. Piece, gimmick and power damage
 * all go through DamageProcess. It lowers hp and switches to the damaged sprite at hp 1. Unless a
 * skill lock is counting down, it also calls GimmickManager.OilGenerate from the spawn cell after
 * 1.5 seconds, and at hp 0 the Delete coroutine replaces the cell. SkillWait and BeginOfTurn share
 * waitRound and wait to show and then lift the locked sprite.
 */
using SimpleJSON;
using UnityEngine;
using System.Collections.Generic;
using GameScene.Manager;
using System.Collections;

namespace GameScene
{
	namespace Object
	{
		/**
		 * 油ムーブギミック
		 */
		public class Oil : MoveGimmick
		{
			const int MAX_HP = 5;

			static bool isDamaged = false;
			static bool isDivided = false;
			static bool[] chank_oil = new bool[40];
			static int num_chank = 0;

			public Material myMaterial;

			Animator water_anima;

			Vector3 posi_new;
			Vector3 Pox = new Vector3 (0, 0);
        	int waitRound;
        	bool wait;

			// パーティクル
			[SerializeField] ParticleSystem Particle;
			[SerializeField] ParticleSystem Particle_Del;

			bool dead;

			public string[] audioClipFiles = new string[] { "water", "water_delete", "water_damage", "water_all_delete" };

			/// <summary>
			/// Shared by every Oil instance: index 0 plays on appearing, 2 on damage and 3 on
			/// deletion.
			/// </summary>
			static AudioClip[] se = new AudioClip[4];
			/// <summary>
			/// Set before the load starts, so only the first Oil to reach Init starts LoadSECo and
			/// later instances reuse the static clips.
			/// </summary>
			static bool SELoad = false;

			/// <summary>
			/// Callback given to LoadSECo; copies the clip at idx from gimmickSE into the shared
			/// static array.
			/// </summary>
			private void SELoadFinish(int idx)
			{
				if (se == null)
				{
					se = new AudioClip[gimmickSE.Length];
				}
				se[idx] = gimmickSE[idx];
			}

			// 初期化処理.
			public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
			{
				// Kept raised until init_coroutine has finished its 0.45 seconds of delays.
				IsAnimationFinish = true;

				// Pox keeps the spawn cell that OilUp passes to OilGenerate.
				Pox = pos;

				StartCoroutine ("init_coroutine");

				audioSource = GetComponent<AudioSource>();

				water_anima = GetComponent<Animator>();
				water_anima.SetTrigger("FeedIn");

				this.position = pos;
				this.hp = data ["hp"].AsInt;
				this.spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
				if (this.spriteRenderer)
				{
					this.spriteRenderer.sharedMaterial = myMaterial;
				}

				PieceManager.action.LoadParticle(30);
				PieceManager.action.LoadParticle(60);

				if (!SELoad)
				{
					SELoad = true;
					StartCoroutine(LoadSECo("Oil", audioClipFiles, SELoadFinish));
				}

				SetAudioSourceMixer();

				//パーティクル生成呼び出し
				PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 30, -5);
			}

			// スキルでの破壊開始処理
			public override void SkillDelete()
			{
				Debug.Log("Skill Damage ,be Deleted");

				// 自身を破壊する
				GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, true);
			}

			/// <summary>
			/// スキルで破壊できなかった.
			/// </summary>
			public override void SkillWait(int round)
			{
				// With round 1, waitRound becomes 2; BeginOfTurn lowers it to 1, then 0, and only
				// the third call lifts the lock. DamageProcess skips spreading while it is above
				// zero.
				waitRound = round + 1;
				wait = true;

				//油を破壊不可画像に差し替え
				spriteRenderer.sprite = mySprites[2];

				// 2021/10/21 SE仕様ルール変更
				AudioManager.PlaySoundEffect ( AudioManager.GameSe.water_lock );

				Debug.Log("oil Wait" + waitRound);
			}

			/// <summary>
			/// ピース破壊時処理.
			/// </summary>
			/// <param name="matchX">Match x.</param>
			/// <param name="matchY">Match y.</param>
			/// <param name="type">Type.</param>
			public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
			{
				DamageProcess ();
			}

			/// <summary>
			/// ギミック破壊時処理.
			/// </summary>
			/// <param name="gim"></param>
			public
			override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
			{
				DamageProcess ();
			}

			public
			override void PowerDamage()
			{
				DamageProcess ();
			}

			/// <summary>
			/// ターン開始時
			/// </summary>
			public override void BeginOfTurn()
			{
				if (waitRound > 0)
				{
					waitRound--;
				}
				else if (wait)
				{
					wait = false;

					// Restores the normal sprite, or mySprites[1] when hp is 1, the same choice
					// ChangeSprite makes.
					spriteRenderer.sprite = this.mySprites[this.hp == 1 ? 1 : 0];
				}
				Debug.Log("oil Wait" + waitRound);
			}

			public override void EndOfTurn()
			{
				// 油回収用変数初期化
				GimmickManager.oilPosition.x = -4;

				// 油拡散確認変数初期化
				GimmickManager.oilCheck = false;
			}
				

			/// <summary>
			/// 油ダメージ処理の共通部分
			/// </summary>
			void DamageProcess()
			{
				Debug.Log("OilDamage");
				this.hp--;
				// The dead flag makes hits after hp reaches zero start the fade-out and Delete
				// only once.
				if (hp <= 0)
				{
					if (dead)
					{
						return;
					}
					dead = true;

					water_anima.SetTrigger("FeedOut");
					StartCoroutine("Delete");
					return;
				}

				PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 60, -5);

				// 1で油差し替え
				if(hp == 1){
				StartCoroutine (ChangeSprite ());
				}

				// During a skill lock the oil still loses hp but neither spreads nor plays the
				// damage sound.
				if (waitRound > 0)
				{
					return;
				}
				Debug.Log("oil dame" + waitRound);

				// 2021/10/21 SE仕様ルール変更
				StartCoroutine(OilUp());
				audioSource.clip = se[2];
				audioSource.Play();
			}
				
			IEnumerator ChangeSprite(){
				yield return new WaitForSeconds (0.3f);
				this.spriteRenderer.sprite = this.mySprites[1];
			}

			IEnumerator OilUp(){
			    // Raised for the 1.5 second wait and the spread, then lowered; resetOil finishes
			    // on its own afterwards.
			    IsAnimationFinish = true;

				yield return new WaitForSeconds (1.5f);

				GimmickManager.OilGenerate (Pox);

				StartCoroutine (resetOil ());

				IsAnimationFinish = false;
			}

			IEnumerator resetOil(){
				yield return new WaitForSeconds (0.1f);

				GimmickManager.oilCheck = false;
			}

			private IEnumerator init_coroutine()
			{
				yield return new WaitForSeconds (0.15f);
				spriteRenderer.sprite = this.mySprites[0];
				yield return new WaitForSeconds (0.3f);
				IsAnimationFinish = false;
				// ジェム所得後は水の消去SEを所得後に移動
				if ( GameScene.Manager.GameManager.action.PuzzleScore == 0 )
				{
					yield break;
				}
				audioSource.clip = se[0];
				audioSource.Play();
			}

			IEnumerator Delete(){
				// Waits 0.7 seconds in total for the particle and sound, then replaces this cell
				// with a plain cell gimmick.
				IsAnimationFinish = true;

				Particle_Del.Play();

				audioSource.clip = se[3];
				audioSource.Play();

				yield return new WaitForSeconds (0.3f);

				yield return new WaitForSeconds (0.4f);

				IsAnimationFinish = false;

				GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, true);
			}		
		}
	}
}
