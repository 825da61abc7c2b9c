/*
 * Singleton that owns three sound-effect AudioSources, routes them into the mixer and sets mixer
 * volumes from player settings. Awake loads the shared static clips and sends Button, Jingle and
 * Other to the SE mixer group. InitAudioMixer then pushes the saved BGM, SE and voice levels
 * through the Set*Vol methods. Each of those converts a linear level to decibels, writes the
 * exposed mixer parameter and stores the level back in PlayerData. Callers fetch a clip with a
 * Get*SE accessor and play it with AudioPlay.
 */
using UnityEngine;
using UnityEngine.Audio;
using torretroLib;

namespace multi
{
    public class GameAudioManager : SingletonMonoBehaviour<GameAudioManager>
    {
        [Header("音源")]
        public AudioSource Button;

        public AudioSource Jingle;

        public AudioSource Other;

        /// <summary>
        /// The static clips are filled only by SEClipLoad in the surviving singleton's Awake; until
        /// then the getters return null.
        /// </summary>
        [System.NonSerialized]
        public static AudioClip tap;

        [System.NonSerialized]
        public static AudioClip open;

        [System.NonSerialized]
        public static AudioClip close;

        [System.NonSerialized]
        public static AudioClip slide;

        [System.NonSerialized]
        public static AudioClip descide;

        [System.NonSerialized]
        public static AudioClip special;

        void Awake()
        {
            // A duplicate destroys only this component and skips the clip load and mixer routing.
            if (this != SingletonMonoBehaviour<GameAudioManager>.Instance)
            {
                Destroy(this);
                return;
            }
            SEClipLoad();
            SetAudioSource(ref Button, GameAudioType.SE);
            SetAudioSource(ref Jingle, GameAudioType.SE);
            SetAudioSource(ref Other, GameAudioType.SE);
        }

        /// <summary>初期値音量設定</summary>
        public void InitAudioMixer()
        {
            // Reads SceneDataManager.Instance, so it must run after that singleton and its
            // PlayerData exist.
            float _B = SceneDataManager.Instance.PlayerData.BGMVolume;
            float _S = SceneDataManager.Instance.PlayerData.SEVolume;
            float _V = SceneDataManager.Instance.PlayerData.VoiceVolume;

            SetBGMVol(_B);
            SetSEVol(_S);
            SetVoiceVol(_V);
        }

        /// <summary>音源種別で出力先設定</summary>
        public static void SetAudioSource(ref AudioSource source, GameAudioType type)
        {
            AudioMixerGroup _g;
            switch (type)
            {
                case GameAudioType.BGM:
                    _g = SceneDataManager.Instance.BGMMix;
                    break;
                case GameAudioType.SE:
                    _g = SceneDataManager.Instance.SEMix;
                    break;
                // Any type other than BGM and SE falls to the voice group.
                default: _g = SceneDataManager.Instance.VoiceMix; break;
            }
            source.outputAudioMixerGroup = _g;
        }

        /// <summary>BGM音量設定</summary>
        public void SetBGMVol(float _vol)
        {
            // Linear level to dB: 0.5 gives 20*log10(1) = 0 dB, 1 gives about +6 dB, and 0.05
            // gives -20 dB; zero maps to -80 dB because log10(0) is negative infinity.
            float _value = _vol != 0 ? 20 * Mathf.Log10(2 * _vol) : -80;
            // The string must match an exposed parameter name on the AudioMaster mixer, or
            // SetFloat changes nothing.
            SceneDataManager.Instance.AudioMaster.SetFloat("BGM", _value);
            SceneDataManager.Instance.PlayerData.BGMVolume = _vol;
        }
        /// <summary>SE音量設定</summary>
        public void SetSEVol(float _vol)
        {
            float _value = _vol != 0 ? 20 * Mathf.Log10(2 * _vol) : -80;
            SceneDataManager.Instance.AudioMaster.SetFloat("SE", _value);
            SceneDataManager.Instance.PlayerData.SEVolume = _vol;
        }
        /// <summary>ボイス音量設定</summary>
        public void SetVoiceVol(float _vol)
        {
            float _value = _vol != 0 ? 20 * Mathf.Log10(2 * _vol) : -80;
            SceneDataManager.Instance.AudioMaster.SetFloat("Voice", _value);
            SceneDataManager.Instance.PlayerData.VoiceVolume = _vol;
        }

        public void AudioPlay(SEType type, AudioClip clip)
        {
            switch (type)
            {
                // Setting clip and calling Play restarts the source, so a new button sound cuts
                // off the previous one; every other SEType plays on Other.
                case SEType.Button: Button.clip = clip; Button.Play(); break;
                default: Other.clip = clip;Other.Play(); break;
            }
        }

        private void SEClipLoad()
        {
            tap = Resources.Load<AudioClip>("Audio/se/button_tap");
            open = Resources.Load<AudioClip>("Audio/se/window_open");
            close = Resources.Load<AudioClip>("Audio/se/window_close");
            slide = Resources.Load<AudioClip>("Audio/se/slide");
            descide = Resources.Load<AudioClip>("Audio/se/descision");
            special = Resources.Load<AudioClip>("Audio/se/surprise");
        }

        public static AudioClip GetTapSE()
        {
            return tap;
        }

        public static AudioClip GetOpenSE()
        {
            return open;
        }

        public static AudioClip GetCloseSE()
        {
            return close;
        }

        public static AudioClip GetSlideSE()
        {
            return slide;
        }

        public static AudioClip GetDescideSE()
        {
            return descide;
        }

        public static AudioClip GetSpecialSE()
        {
            return special;
        }

    }
}
