/*
 * Holds three sound-effect sources and one BGM source, and registers each with GameAudioManager
 * under its audio type in Start. Each effectsound method plays SoundEffect[i] on its own source.
 * Because Play restarts a source, using separate sources lets up to three effects overlap.
 */
using UnityEngine;

using multi;

namespace PartySelectScene {
	public class SoundManager : MonoBehaviour {
		
		public AudioClip[] SoundEffect;
		public AudioClip[] BGM;
		
		public AudioSource SoundEffectPlayer;
		public AudioSource SoundEffectPlayer2;
		public AudioSource SoundEffectPlayer3;
		public AudioSource BGMplayer;
		
		void Start () {
			GameAudioManager.SetAudioSource(ref BGMplayer, GameAudioType.BGM);
			GameAudioManager.SetAudioSource(ref SoundEffectPlayer, GameAudioType.SE);
			GameAudioManager.SetAudioSource(ref SoundEffectPlayer2, GameAudioType.SE);
			GameAudioManager.SetAudioSource(ref SoundEffectPlayer3, GameAudioType.SE);
		}
		
		public void effectsound (int i) {
			SoundEffectPlayer.clip = SoundEffect[i];
			SoundEffectPlayer.Play();
		}
		
		public void effectsound2 (int i) {
			SoundEffectPlayer2.clip = SoundEffect[i];
			SoundEffectPlayer2.Play();
		}
		public void effectsound3 (int i) {
			SoundEffectPlayer3.clip = SoundEffect[i];
			SoundEffectPlayer3.Play();
		}
		
		public void BGMPlay () {
			// Plays, in a loop, whatever clip is already assigned to BGMplayer.
			BGMplayer.loop = true;
			BGMplayer.Play();
		}
		
	}
}
