/*
 * Plays UI sound effects through GameAudioManager. The call with no arguments uses the inspector
 * clip when one is set; otherwise it maps soundType to one of the manager's stock clips.
 */
using UnityEngine;
using multi;

/// <summary>UIのSEを鳴らす</summary>
public class AudioPlayer : MonoBehaviour
{
	public enum SoundType
	{
		tap,
		open,
		close,
		slide,
		descide,
		special,
	}

	/// <summary>AudioPlay() で鳴らすSE</summary>
	public SoundType soundType;

	/// <summary>AudioPlay() で鳴らすクリップ (あればsoundTypeより優先)</summary>
	public AudioClip clip;

	public void AudioPlay()
	{
		if (clip != null)
		{
			GameAudioManager.Instance.AudioPlay(SEType.Other, clip);
			return;
		}
		AudioPlay(soundType);
	}

	public void AudioPlay(SoundType type)
	{
		AudioClip clip;
		switch (type)
		{
			case SoundType.tap: clip = GameAudioManager.GetTapSE(); break;
			case SoundType.open: clip = GameAudioManager.GetOpenSE(); break;
			case SoundType.close: clip = GameAudioManager.GetCloseSE(); break;
			case SoundType.slide: clip = GameAudioManager.GetSlideSE(); break;
			case SoundType.descide: clip = GameAudioManager.GetDescideSE(); break;
			// special, and any value not listed above, play the special SE.
			default: clip = GameAudioManager.GetSpecialSE(); break;
		}
		// Only tap goes out as SEType.Button; every other type goes out as Other.
		GameAudioManager.Instance.AudioPlay(type == SoundType.tap ? SEType.Button : SEType.Other, clip);
	}
}
