/*
 * Runs a cannon gimmick that fires a beam along one row or column when triggered. A match beside
 * it calls Damage with the match cell, and CannonActive aims the opposite way, starts the Beam
 * coroutine and plays the matching directional particle. Damage from another gimmick aims along
 * the x axis toward it, and with no gimmick a random side is chosen. SkillAction instead strikes
 * all four lines through GimmickManager.strikeBlockLine and drops pieces, while SkillDelete
 * replaces the cannon with a plain cell.
 */
using SimpleJSON;
using UnityEngine;
using GameScene.Manager;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace GameScene
{
	namespace Object
	{
		public class ShatekiGun : MoveGimmick
		{
			const int MAX_HP = 3;

			public Material myMaterial;

			Vector3 beamPos;

			public string[] audioClipFiles = new string[] { "cannon_on" };

			static AudioClip[] se = new AudioClip[1];
			static bool SELoad = false;

			private void SELoadFinish(int idx)
			{
				if (se == null)
				{
					se = new AudioClip[gimmickSE.Length];
				}
				se[idx] = gimmickSE[idx];
			}

			public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false){
				this.audioSource = GetComponent<AudioSource>();
				IsAnimationFinish = false;
				this.position = pos;
				this.hp = data ["hp"].AsInt;
				anim = GetComponent<Animation>();
				animator = GetComponent<Animator>();
				target = data["target"].AsInt;
				spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
				if (this.spriteRenderer)
				{
					this.spriteRenderer.sharedMaterial = myMaterial;
				}
				// Loads particles 2 to 5, the four directional effects used by BeamParticle and
				// SkillAction.
				for (int i = 2; i < 6; i++)
				{
					PieceManager.action.LoadParticle(i);
				}

				if (!SELoad)
				{
					SELoad = true;
					StartCoroutine(LoadSECo("BeamDrop", audioClipFiles, SELoadFinish));
				}

				SetAudioSourceMixer();
			}

			public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null){
				IsAnimationFinish = true;

				if (gim) {
					/***
					 * ギミック発射処理.
					 * y軸が違うものはx軸の発射に強制的に変更
					 */
					if (beamPos.y != gim.Position.y) {
						// CannonActive fires away from the cell it gets, so the neighbour on the
						// far side is passed: cannon at (4,4) and gimmick at (6,4) give (3,4), and
						// the beam heads toward +x. Both branches choose by x only, so equal x
						// leaves beamPos at its earlier value.
						if (Position.x > gim.Position.x) {
							beamPos = Position + Vector2.right;
						} else if (Position.x < gim.Position.x) {
							beamPos = Position + Vector2.left;
						}
					} else {
						if (Position.x > gim.Position.x) {
							beamPos = Position + Vector2.right;
						} else if (Position.x < gim.Position.x) {
							beamPos = Position + Vector2.left;
						}
					}
				} else {
					/***
					 * ピース発射処理.(スキル発動時)
					 */  
					int rand = UnityEngine.Random.Range(0, 4);
					if (rand == 0) {
						beamPos = Position + Vector2.up;
					} else if (rand == 1) {
						beamPos = Position + Vector2.down;
					} else if (rand == 2) {
						beamPos = Position + Vector2.left;
					} else if (rand == 3) {
						beamPos = Position + Vector2.right;
					}
				}
				CannonActive((int)beamPos.x, (int)beamPos.y);
			}

			/// <summary>
			/// スキルギミック発動処理.
			/// </summary>
			public override void SkillAction(){
				IsAnimationFinish = true;

				audioSource.clip = se[0];
				audioSource.Play();

				// 大砲追加
				// 大砲の弾が当たるピースの有無を調べて、あれば消去
				animator.SetTrigger("BeamDropActivate");
				// Each call starts one cell out and steps away along its axis by the given delta.
				GimmickManager.strikeBlockLine((int)(position.x), (int)(position.y) + 1, 0, 1, state);
				GimmickManager.strikeBlockLine((int)(position.x), (int)(position.y) - 1, 0, -1, state);
				GimmickManager.strikeBlockLine((int)(position.x) + 1, (int)(position.y), 1, 0, state);
				GimmickManager.strikeBlockLine((int)(position.x) - 1, (int)(position.y), -1, 0, state);

				PieceManager.action.InstantiateParticleTest (new Vector2 (position.x, position.y), 2);
				PieceManager.action.InstantiateParticleTest (new Vector2 (position.x, position.y), 3);
				PieceManager.action.InstantiateParticleTest (new Vector2 (position.x, position.y), 4);
				PieceManager.action.InstantiateParticleTest (new Vector2 (position.x, position.y), 5);

				// 2021/04/30 仕様変更対応（素材ピースも消えるようにする）
				PieceManager.action.DropPiece (0.42f);

				IsAnimationFinish = false;
			}

			/// <summary>
			/// スキル発動時処理.
			/// </summary>
			public override void SkillDelete(){
				GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, true);
			}

			/// <summary>
			/// ピース消消時処理.
			/// </summary>
			/// <param name="matchX">Match x.</param>
			/// <param name="matchY">Match y.</param>
			/// <param name="type">Type.</param>
			public override void Damage(int matchX, int matchY, PieceManager.PieceType type ){
				CannonActive (matchX, matchY);
			}

			void CannonActive(int matchX, int matchY){
				IsAnimationFinish = true;

				audioSource.clip = se[0];
				audioSource.Play();

				int posX = (int)position.x;
				int posY = (int)position.y;

				// The direction is the cell difference negated: cannon at (4,4) and a match at
				// (4,5) give (0,-1), so the beam travels toward lower y.
				int nextX = matchX - (int)position.x;
				int nextY = matchY - (int)position.y;

				nextX *= -1;
				nextY *= -1;

				animator.SetTrigger("BeamDropActivate");
				Vector3 Next = new Vector3 (nextX, nextY);

				// StartCoroutine runs Beam up to its first yield at once, so the target is hit
				// before this method returns.
				StartCoroutine (Beam (Next));

				int x = posX+nextX;
				int y = posY+nextY;

				beamPos = new Vector3 (x, y);

				BeamParticle (beamPos);
			}

			private void BeamParticle(Vector3 beamPos)
			{
				// x is tested before y: +x uses particle 4, -x 3, +y 5 and -y 2. The flag raised
				// in CannonActive is lowered here, in the same call.
				if (beamPos.x > position.x)
				{
					PieceManager.action.InstantiateParticleTest (new Vector2(position.x, position.y), 4);
				}
				else if (beamPos.x < position.x)
				{
					PieceManager.action.InstantiateParticleTest (new Vector2(position.x, position.y), 3);
				}
				else if (beamPos.y > position.y)
				{
					PieceManager.action.InstantiateParticleTest (new Vector2(position.x, position.y), 5);
				}
				else if (beamPos.y < position.y)
				{
					PieceManager.action.InstantiateParticleTest (new Vector2(position.x, position.y), 2);
				}

				IsAnimationFinish = false;
			}

			IEnumerator Beam(Vector3 nextPos){

				int nextX = (int)position.x + (int)nextPos.x;
				int nextY = (int)position.y + (int)nextPos.y;

				int Witdh = Grid.Width;
				int Height = Grid.Height;

				// Walks cell by cell from the first neighbour while inside Grid bounds. It stops
				// at the first piece, the first non-cell gimmick or the edge, so each shot hits at
				// most one target.
				for (;;) {
					if (nextX >= 0 && nextX < Witdh &&
						nextY >= 0 && nextY < Height) {

						var piece = PieceManager.PieceMap [nextX * Witdh + nextY];
						var gim = GimmickManager.moveGimmicks [nextX * Witdh + nextY];
						if (piece) {
							piece.GimmickDamage();
				            break;
				        }
						else if(gim.state != GimmickManager.MoveGimmickState.cell)
						{
							gim.GimmickDamage(state);
							break;
						}

					} else {
						break;
					}

					nextX += (int)nextPos.x;
					nextY += (int)nextPos.y;
				}

				yield return null;
			}
		}
	}
}
