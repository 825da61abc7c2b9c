/*
 * Plays puzzle sound effects through one AudioSource on a shared static instance. Clips are cached
 * in a static dictionary keyed by GameSe, whose names are file names under Audio/se/. Init finds
 * or creates the manager and reloads every clip. PlaySoundEffect loads a missing clip on demand
 * and calls Init if no manager exists. SeUnload empties the cache and calls
 * Resources.UnloadUnusedAssets.
 */
using System.Collections.Generic;
using UnityEngine;
using multi;

namespace GameScene.Manager
{
	/// <summary>パズルシーンのSEを鳴らす</summary>
	public class AudioManager : MonoBehaviour
	{
		/// <summary>パズルのSE。名前は Resources "Audio/se/" のファイル名</summary>
		public enum GameSe
		{
			balloon_break,
			bombGet,
			bombUse1,
			boss_delete_sound,
			boss_hit,
			chain1,
			chain2,
			chain3,
			chain4,
			chain5,
			chain6,
			chain7,
			chainMax1,
			chainMax2,
			chainMax3,
			clear,
			clearBonus1,
			clearBonus2,
			clear_bonus3,
			donutGet,
			gageUp,
			gameContinue,
			gameOver,
			highscore,
			hit4,
			hit5,
			itemDrop,
			jump,
			landing,
			landing2,
			landing3,
			levelUp,
			lose,
			pieceMatch,
			piece_select,
			rainbowGet,
			rainbowUse,
			recovery,
			scoreGet12,
			scoreGet3,
			shuffle,
			skillRecast,
			slide,
			slideLow,
			star1,
			star2,
			star3,
			targetClear,
			targetCount,
			water_lock,
			yajirushiBomb,
			yajirushiGet,
			yajirushiUse,
		}

		const string SE_PATH = "Audio/se/";

		public static AudioManager audioManager;

		/// <summary>読み込んだSE</summary>
		private static Dictionary<GameSe, AudioClip> seClips = new Dictionary<GameSe, AudioClip>();

		[SerializeField]
		private AudioSource seSource;

		void Awake()
		{
			// A second manager removes only this component and leaves its GameObject in place.
			if (audioManager != null && audioManager != this)
			{
				Destroy(this);
				return;
			}
			audioManager = this;
			SetSource();
		}

		void OnDestroy()
		{
			if (audioManager == this)
			{
				audioManager = null;
			}
		}

		private void SetSource()
		{
			if (seSource == null)
			{
				seSource = GetComponent<AudioSource>();
				if (seSource == null)
				{
					seSource = gameObject.AddComponent<AudioSource>();
				}
			}
			// The source is handed to GameAudioManager.SetAudioSource as an SE source only when a
			// SceneDataManager is present in the scene.
			if (FindObjectOfType<SceneDataManager>() != null)
			{
				GameAudioManager.SetAudioSource(ref seSource, GameAudioType.SE);
			}
		}

		/// <summary>パズル開始時に呼ぶ。鳴らす元を用意してSEを読み込む</summary>
		public static void Init()
		{
			if (audioManager == null)
			{
				audioManager = FindObjectOfType<AudioManager>();
				if (audioManager == null)
				{
					audioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
				}
			}
			seClips.Clear();
			foreach (GameSe se in System.Enum.GetValues(typeof(GameSe)))
			{
				// A file that fails to load is stored as null, and PlaySoundEffect tries to load
				// it again later.
				seClips[se] = Resources.Load<AudioClip>(SE_PATH + se.ToString());
			}
		}

		/// <summary>SEを一回鳴らす</summary>
		public static void PlaySoundEffect(GameSe se, float volume = 1f)
		{
			AudioClip clip;
			if (!seClips.TryGetValue(se, out clip) || clip == null)
			{
				clip = Resources.Load<AudioClip>(SE_PATH + se.ToString());
				seClips[se] = clip;
			}
			PlaySoundEffect(clip, volume);
		}

		/// <summary>読み込み済みのクリップ (サブボイスなど) を一回鳴らす</summary>
		public static void PlaySoundEffect(AudioClip clip, float volume)
		{
			// A null clip returns before Init, so it never creates a manager.
			if (clip == null)
			{
				return;
			}
			if (audioManager == null)
			{
				Init();
			}
			audioManager.seSource.PlayOneShot(clip, volume);
		}

		/// <summary>シーンを出る前に読み込んだSEを解放する</summary>
		public void SeUnload()
		{
			seSource.Stop();
			// After clearing, clips load again one by one on their next play.
			seClips.Clear();
			Resources.UnloadUnusedAssets();
		}
	}
}
