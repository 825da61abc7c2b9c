/*
 * A fixed glass obstacle that loses hp only through PowerDamage, since MatchDamage returns without
 * changing hp. Each hit spawns particle 20, plays the shared break clip, lowers hp and shows
 * mySprites[hp - 1]. At zero hp, or on SkillDelete, Delete shrinks the plate over one second and
 * counts it off any matching piece targets, and Die regenerates the fixed-gimmick cell once the
 * tween ends. The clip array and the load flag are static, so the first Init starts one load for
 * all plates, and SELoadFinish stores each clip as it arrives.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameScene.Manager;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

namespace GameScene.Object
{
	public class Glassplate : FixGimmick
	{
		/// <summary>
		/// Shared by every plate; getDamage plays element 0, which holds null until SELoadFinish
		/// stores the loaded clip.
		/// </summary>
		private static AudioClip[] se = new AudioClip[1];
		private static bool SELoad = false;

		public string[] audioClipFiles = new string[] { "glass_break" };
		private int MAX_HP = 1;
		private int IDs = 109;

		public Material myMaterial;

		/// <summary>
		/// Callback for LoadSECo; it copies the clip at idx from gimmickSE into the shared array.
		/// </summary>
		private void SELoadFinish(int idx)
		{
			if (se == null)
			{
				se = new AudioClip[this.gimmickSE.Length];
			}
			se[idx] = this.gimmickSE[idx];
		}
		public override void Init(Vector3 pos, JSONNode data)
		{
			this.position = pos;
			this.hp = data["hp"].AsInt;
			this.type = data["type"].AsInt;
			this.target = data["target"].AsInt;
			this.audioSource = this.GetComponent<AudioSource>();
			this.spriteRenderer = this.GetComponent<SpriteRenderer>();
			this.spriteRenderer.sharedMaterial = this.myMaterial;
			// Sprites are indexed by hp - 1, so the hp in the data must be from 1 to
			// mySprites.Length; for example hp 2 shows mySprites[1].
			this.spriteRenderer.sprite = this.mySprites[this.hp - 1];
			PieceManager.action.LoadParticle(20);

			if (!SELoad)
			{
				// Set before the coroutine starts, so plates initialised while the load is running
				// don't start a second load.
				SELoad = true;
				StartCoroutine(LoadSECo("GlassPlate", this.audioClipFiles, new UnityAction<int>(this.SELoadFinish)));
			}

			this.SetAudioSourceMixer();
		}
		public override void MatchDamage()
		{
			if (this.hp <= 0)
				return;
		}

		public override void PowerDamage()
		{
			if (this.hp <= 0)
				return;
			this.getDamage();
		}
		public override void SkillDelete()
		{
			this.StartCoroutine(this.Delete());
		}

		private void getDamage()
		{
			PieceManager.action.InstantiateParticleTest(new Vector2(this.position.x, this.position.y), 20, -5, null);

			this.audioSource.clip = se[0];
			this.audioSource.Play();

			this.hp--;
			if (this.hp <= 0)
			{
				StartCoroutine(Delete());
				return;
			}
			this.spriteRenderer.sprite = this.mySprites[hp - 1];
		}

		private IEnumerator Delete()
		{
			// Die runs from OnComplete, so the cell is regenerated only after the one-second
			// shrink has finished.
			base.transform.DOScale(Vector3.zero, 1.0f).SetEase(Ease.OutCubic).OnComplete(new TweenCallback(this.Die));
			if (GameManager.action._clearType == GameManager.ClearType.PIECE)
			{
				for (int i = 0; i < GameManager.action.TargetScores.Length; i++)
				{
					if (this.IDs == GameManager.action.TargetScores[i].targetID)
					{
						GameManager.action.TargetScores[i].SubstructVal();
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
			GameManager.action.PuzzleScore = 300;
		}

		private void Die()
		{
			GimmickManager.RegenerationFixGimmick(this.position, false);
		}
	}
}
