/*
 * Gimmick that yawns on every other eligible end of turn. It fires an animator trigger and a
 * sound, and it sets IsAnimationFinish, which MakeSleep clears after putting a random normal piece
 * to sleep. Sound clips are loaded once into a static array that all instances share. A skill wait
 * is counted down inside EndOfTurn, one per turn.
 */
using System;
using System.Collections;
using GameScene.Manager;
using GameScene.Manager.Rule;
using UnityEngine;

namespace GameScene.Object
{
	public class Sloth : MoveGimmick
	{
        private const int MAX_HP = 99;
        public Material myMaterial;

        private System.Random rnd = new System.Random();

		private int random;
		/// <summary>
		/// Limits EndOfTurn to one yawn per turn. It is reset in BeginOfTurn.
		/// </summary>
		private bool ikkai;
		private int waitRound;
        private bool Sleep;

		public string[] audioClipFiles = new string[]{
	        "sloth_akubi",
			"sleep"
        };
		private static AudioClip[] se = new AudioClip[2];
		/// <summary>
		/// Static, so only the first instance to be initialised starts loading the clips.
		/// </summary>
		private static bool SELoad = false;
        private bool action;

		/// <summary>
		/// Called back with each clip's index to copy the loaded gimmickSE entry into the shared
		/// array.
		/// </summary>
		private void SELoadFinish(int idx)
		{
			if (se == null)
			{
				se = new AudioClip[gimmickSE.Length];
			}
			se[idx] = gimmickSE[idx];
		}

		public override void Init(Vector3 pos, SimpleJSON.JSONNode data, bool createdBlast = false)
		{
            IsAnimationFinish = false;
			position = pos;
            hp = data["hp"].AsInt;
			animator = GetComponent<Animator>();
			spriteRenderer = GetComponent<SpriteRenderer>();
			audioSource = GetComponent<AudioSource>();

			if (spriteRenderer)
			{
				spriteRenderer.sharedMaterial = myMaterial;
			}

            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Sloth", this.audioClipFiles, SELoadFinish));
            }

            this.SetAudioSourceMixer();
		}

		public override void BeginOfTurn()
		{
			ikkai = false;
		}

		public override void EndOfTurn()
		{
			if (ikkai)
			{
				return;
			}
			// Each skipped turn uses up one wait round. For example, SkillWait(1) stores 2 and
			// skips two ends of turn.
			if (waitRound > 0)
			{
                waitRound--;
                return;
            }
            // This toggle makes the sloth alternate: one eligible turn yawns, the next only resets
            // the toggle, the one after yawns again.
            if (action)
            {
                action = false;
                return;
            }
            action = true;

            this.ikkai = true;

            IsAnimationFinish = true;

            animator.SetTrigger("SlothAkubi");

            audioSource.clip = se[0];
            audioSource.Play();
            // The yawn sound is cut off after 1.3 s.
            StartCoroutine(StopSound());
        }

        public override void SkillWait(int round)
		{
            waitRound = round + 1;
            Debug.Log("スキルWait");
        }

		public void MakeSleep()
		{
			Sleep = false;
			int randomX = 0;
			int randomY = 0;
            int width = Grid.Width;
			int count = 0;
			// Picks x across the full width but y only from 0 to 6. The counter is raised before
			// the check, so the loop gives up after 161 failed tries, leaving no piece asleep.
			while (!Sleep)
			{
				this.random = UnityEngine.Random.Range(0, 80);

				randomX = UnityEngine.Random.Range(0, width);
				randomY = UnityEngine.Random.Range(0, 7);

				++count;

				if (GimmickManager.isPiece(randomX, randomY) && PieceManager.PieceMap[randomX * width + randomY].State == PieceManager.PieceState.normal)
				{
					audioSource.clip = se[1];
					audioSource.Play();
                    PieceManager.PieceMap[randomX * width + randomY].ChangeState(PieceManager.PieceState.sle, 0);
                    Debug.Log("Sloth Sleep");
					Sleep = true;
				}

				if(count > 20 * 8)
				{
					break;
				}
			    
		    }
            // Cleared even if no piece was put to sleep.
            this.IsAnimationFinish = false;
        }

        public void SlothAkubi()
        {
            spriteRenderer.sprite = mySprites[0];
        }

        public void SlothShake()
        {
            animator.SetTrigger("SlothShake");
        }

        public void SlothSleep()
        {
            spriteRenderer.sprite = mySprites[1];
        }

        private IEnumerator StopSound()
        {
            yield return new WaitForSeconds(1.3f);
            audioSource.Stop();
            StopCoroutine("StopSound");
        }
    }
}
