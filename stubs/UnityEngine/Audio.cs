// Stand-in for Unity's AudioClip, AudioSource, AudioListener and UnityEngine.Audio's AudioMixer (no Unity runs here): silent; playing lasts the clip's length in simulated time.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed class AudioClip : Object
	{
		[SerializeField] float m_Length = 1f;
		[SerializeField] int m_Frequency = 44100;
		[SerializeField] int m_Channels = 2;
		public AudioClip() { }
		public float length { get { return m_Length; } }
		public int samples { get { return (int)(m_Length * m_Frequency); } }
		public int frequency { get { return m_Frequency; } }
		public int channels { get { return m_Channels; } }
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public bool preloadAudioData { get { return true; } }
		public bool loadInBackground { get { return false; } }
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
		/// <summary>
		/// Unity fills the array with sample data, but here it is left untouched and the call still
		/// reports success.
		/// </summary>
		public bool GetData(float[] data, int offsetSamples) { return true; }
		public bool SetData(float[] data, int offsetSamples) { return true; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			AudioClip c = new AudioClip(); c.name = name; c.m_Frequency = frequency; c.m_Channels = channels; c.m_Length = lengthSamples / (float)Math.Max(1, frequency); return c;
		}
		// Host: a clip of the given length (seconds).
		internal static AudioClip Blank(string name, float length) { AudioClip c = new AudioClip(); c.name = name; c.m_Length = length; return c; }
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Loop;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Mute;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] AudioMixerGroup m_OutputAudioMixerGroup;
		[SerializeField] int m_Priority = 128;
		[SerializeField] float m_SpatialBlend;
		double m_StartedAt = -1;
		double m_PausedAt = -1;
		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }
		public int priority { get { return m_Priority; } set { m_Priority = value; } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }
		public float panStereo { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool bypassEffects { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		float Elapsed { get { return m_StartedAt < 0 ? 0f : (float)((m_PausedAt >= 0 ? m_PausedAt : EngineCore.GameTime) - m_StartedAt); } }
		public bool isPlaying {
			get {
				if (m_StartedAt < 0 || m_PausedAt >= 0 || (object)m_Clip == null) return false;
				if (EngineCore.GameTime < m_StartedAt) return false;
				if (m_Loop) return true;
				return Elapsed * Math.Abs(m_Pitch == 0 ? 1f : m_Pitch) < m_Clip.length;
			}
		}
		public float time {
			get { if (m_StartedAt < 0 || (object)m_Clip == null) return 0f; float e = Math.Max(0f, Elapsed); return m_Loop && m_Clip.length > 0 ? e % m_Clip.length : Math.Min(e, m_Clip.length); }
			set { if (m_StartedAt >= 0) m_StartedAt = (m_PausedAt >= 0 ? m_PausedAt : EngineCore.GameTime) - value; }
		}
		public int timeSamples { get { return (object)m_Clip == null ? 0 : (int)(time * m_Clip.frequency); } set { if ((object)m_Clip != null) time = value / (float)m_Clip.frequency; } }
		public void Play() { m_StartedAt = EngineCore.GameTime; m_PausedAt = -1; }
		public void Play(ulong delay) { m_StartedAt = EngineCore.GameTime + delay / 44100.0; m_PausedAt = -1; }
		public void PlayDelayed(float delay) { m_StartedAt = EngineCore.GameTime + delay; m_PausedAt = -1; }
		/// <summary>
		/// Unity starts playback at the given dspTime, but this stub ignores the time and starts
		/// immediately, like Play().
		/// </summary>
		public void PlayScheduled(double time) { Play(); }
		/// <summary>
		/// Unity plays the clip over this source, but both overloads do nothing here, so isPlaying
		/// and time stay unaffected.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_StartedAt = -1; m_PausedAt = -1; }
		public void Pause() { if (m_StartedAt >= 0 && m_PausedAt < 0) m_PausedAt = EngineCore.GameTime; }
		public void UnPause() { if (m_PausedAt >= 0) { m_StartedAt += EngineCore.GameTime - m_PausedAt; m_PausedAt = -1; } }
		/// <summary>
		/// Unity spawns a temporary source that plays the clip, while this stub plays nothing and
		/// creates no object.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		void OnEnable() { if (m_PlayOnAwake && (object)m_Clip != null && m_StartedAt < 0) Play(); }
		void OnDisable() { Stop(); }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public static class AudioSettings
	{
		public static int outputSampleRate { get { return 44100; } }
		public static double dspTime { get { return EngineCore.RealTime; } }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		internal AudioMixer m_Mixer;
		public AudioMixerGroup() { }
		public AudioMixer audioMixer { get { return m_Mixer; } }
	}
	public class AudioMixerSnapshot : Object
	{
		internal AudioMixer m_Mixer;
		public AudioMixer audioMixer { get { return m_Mixer; } }
		/// <summary>
		/// Unity blends the mixer toward the snapshot, while this stub changes no parameter.
		/// </summary>
		public void TransitionTo(float timeToReach) { }
	}
	public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }

	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
		readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
		public AudioMixer() { AddGroup("Master"); }
		// Host creation: exposes the given float parameters (value 0) and makes one group per name, plus "Master".
		public AudioMixer(string name, params string[] exposedParameters) : this() {
			this.name = name;
			if (exposedParameters != null) foreach (string p in exposedParameters) { m_Params[p] = 0f; AddGroup(p); }
		}
		void AddGroup(string n) { AudioMixerGroup g = new AudioMixerGroup(); g.name = n; g.m_Mixer = this; m_Groups.Add(g); }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public AudioMixerUpdateMode updateMode { get; set; }
		public bool SetFloat(string name, float value) { if (!m_Params.ContainsKey(name)) return false; m_Params[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }
		public bool ClearFloat(string name) { if (!m_Params.ContainsKey(name)) return false; m_Params[name] = 0f; return true; }
		public AudioMixerGroup[] FindMatchingGroups(string subPath) {
			List<AudioMixerGroup> r = new List<AudioMixerGroup>();
			string p = subPath ?? "";
			if (p.StartsWith("Master/")) p = p.Substring(7);
			foreach (AudioMixerGroup g in m_Groups) if (p.Length == 0 || g.name.IndexOf(p, StringComparison.OrdinalIgnoreCase) >= 0) r.Add(g);
			return r.ToArray();
		}
		/// <summary>
		/// Unity returns null for an unknown snapshot name, but this stub always makes a new
		/// snapshot with that name.
		/// </summary>
		public AudioMixerSnapshot FindSnapshot(string name) { AudioMixerSnapshot s = new AudioMixerSnapshot(); s.name = name; s.m_Mixer = this; return s; }
		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
	}
}
