/*
 * Keeps a single looping gacha BGM alive across scene loads. The first instance registers itself
 * and calls DontDestroyOnLoad, and later ones destroy themselves. Setting dontDestroyEnabled to
 * false destroys it and clears Instance.
 */
using UnityEngine;

namespace Gacha
{
	/// <summary>ガチャのBGM。演出 (Gacha3) から結果 (GachaResult) まで途切れずに鳴らす</summary>
	[RequireComponent(typeof(AudioSource))]
	public class Gacha2BGMManager : MonoBehaviour
	{
		private static Gacha2BGMManager instance;

		/// <summary>いまのBGM (なければnull)</summary>
		public static Gacha2BGMManager Instance { get { return instance; } }

		private bool dontDestroy;

		/// <summary>trueでシーンをまたいで残る。falseにすると消える</summary>
		public bool dontDestroyEnabled
		{
			get { return dontDestroy; }
			set
			{
				dontDestroy = value;
				if (value) DontDestroyOnLoad(gameObject);
				else Destroy(gameObject);
			}
		}

		void Awake()
		{
			// 結果画面から戻ってきたときは鳴っているほうを残す
			if (instance != null && instance != this) {
				Destroy(gameObject);
				return;
			}
			instance = this;
			dontDestroyEnabled = true;
		}

		void OnDestroy()
		{
			if (instance == this) instance = null;
		}

		public void BGMPlay()
		{
			AudioSource source = GetComponent<AudioSource>();
			source.loop = true;
			source.volume = 1f;
			// Play is skipped while the track is already sounding, so calling this again on return
			// keeps the track continuous.
			if (!source.isPlaying) source.Play();
		}
	}
}
