// Stand-in for Unity's Animator and legacy Animation (no Unity runs here): states are names with a length and animation events,
// given by the host as data (Animator.AddState/AddTransition, Animation.AddClip), run on simulated time; of curves, only those
// a clip was given by AnimationClip.SetCurve on a Transform's localPosition / localScale are played.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	// Host data: an animation event at `time` seconds into a state, sent as SendMessage(functionName[, arg]) to the GameObject.
	[Serializable]
	public class AnimationEventData
	{
		public float time;
		public string functionName;
		public object arg;
		public AnimationEventData() { }
		public AnimationEventData(float time, string functionName, object arg = null) { this.time = time; this.functionName = functionName; this.arg = arg; }
	}

	[Serializable]
	internal class AnimStateData
	{
		public string name;
		public float length;
		public bool loop;
		public List<AnimationEventData> events = new List<AnimationEventData>();
		public List<CurveData> curves = new List<CurveData>();
		// sets the curves' properties to their values at time t
		public void Sample(GameObject go, float t) {
			foreach (CurveData c in curves) {
				Transform tr = c.path == "" ? go.transform : go.transform.Find(c.path);
				string p = c.property.Replace("m_L", "l");
				int axis = "xyz".IndexOf(p[p.Length - 1]);
				if ((object)tr == null || axis < 0 || p.Length < 2 || p[p.Length - 2] != '.') continue;
				bool pos = p.StartsWith("localPosition");
				Vector3 v = pos ? tr.localPosition : tr.localScale;
				v[axis] = c.curve.Evaluate(t);
				if (pos) tr.localPosition = v; else if (p.StartsWith("localScale")) tr.localScale = v;
			}
		}
	}
	[Serializable]
	internal class CurveData { public string path; public string property; public AnimationCurve curve; }

	[Serializable]
	internal class AnimTransitionData { public string parameter; public string toState; }

	// Plays one state: elapsed time, events fired in order, looping.
	internal class StatePlayback
	{
		public AnimStateData State;
		public float Elapsed;
		public int NextEvent;
		public bool Playing;
		int m_Starts;
		public void Start(AnimStateData s, float startTime) { m_Starts++; State = s; Elapsed = startTime; NextEvent = 0; Playing = true; SkipEventsBefore(startTime); }
		void SkipEventsBefore(float t) { if (t <= 0f) return; List<AnimationEventData> ev = Sorted(); while (NextEvent < ev.Count && ev[NextEvent].time < t) NextEvent++; }
		List<AnimationEventData> Sorted() { List<AnimationEventData> l = new List<AnimationEventData>(State.events); l.Sort((a, b) => a.time.CompareTo(b.time)); return l; }
		public void Tick(float dt, GameObject go) {
			if (!Playing || State == null) return;
			bool ended = !State.loop && Elapsed >= State.length;
			Elapsed += dt;
			if (!ended) State.Sample(go, State.loop && State.length > 0 ? Elapsed % State.length : Math.Min(Elapsed, State.length));
			for (int guard = 0; guard < 1000; guard++) {
				List<AnimationEventData> ev = Sorted();
				float limit = State.loop && State.length > 0 ? Math.Min(Elapsed, State.length) : Elapsed;
				while (NextEvent < ev.Count && ev[NextEvent].time <= limit + 1e-5f) {
					AnimationEventData e = ev[NextEvent++];
					if (go.m_Destroyed) return;
					int starts = m_Starts;
					if (e.arg != null) go.SendMessage(e.functionName, e.arg); else go.SendMessage(e.functionName);
					if (State == null || !Playing || starts != m_Starts) return;    // the event played another state
				}
				if (State.loop && State.length > 0 && Elapsed >= State.length) { Elapsed -= State.length; NextEvent = 0; continue; }
				break;
			}
		}
		public float NormalizedTime {
			get {
				if (State == null || State.length <= 0f) return 1f;
				float n = Elapsed / State.length;
				return State.loop ? n : Math.Min(n, 1f);
			}
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController() { }
		/// <summary>
		/// Always an empty array here, whereas Unity lists the clips the controller uses.
		/// </summary>
		public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
	}
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		/// <summary>
		/// Reading gives null and writing is ignored here; in Unity this indexer gets or replaces
		/// the override for the named clip.
		/// </summary>
		public AnimationClip this[string name] { get { return null; } set { } }
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public int intParameter;
		public float floatParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions;
	}

	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length;
		[SerializeField] bool m_Loop;
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public AnimationClip() { }
		public float length { get { return m_Length; } }
		public float frameRate { get; set; } = 60f;
		/// <summary>
		/// PingPong is stored as a plain loop, so the clip replays forwards only; Unity plays it
		/// forwards, then backwards.
		/// </summary>
		public WrapMode wrapMode { get { return m_Loop ? WrapMode.Loop : WrapMode.Once; } set { m_Loop = value == WrapMode.Loop || value == WrapMode.PingPong; } }
		public bool legacy { get; set; }
		public bool isLooping { get { return m_Loop; } }
		public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); } }
		public void AddEvent(AnimationEvent e) { m_Events.Add(e); }
		readonly List<CurveData> m_Curves = new List<CurveData>();
		// a Transform's curve is kept (the clip lasts to its last key); the others are not played here
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) {
			// Only curves on a Transform's localPosition or localScale axes are kept and played;
			// Unity animates any bound property, but here curves on other types are dropped.
			m_Curves.RemoveAll(c => c.path == relativePath && c.property == propertyName);
			if (curve == null || !typeof(Transform).IsAssignableFrom(type)) return;
			CurveData d = new CurveData(); d.path = relativePath ?? ""; d.property = propertyName; d.curve = curve; m_Curves.Add(d);
			if (curve.length > 0) m_Length = Math.Max(m_Length, curve[curve.length - 1].time);
		}
		public void ClearCurves() { m_Curves.Clear(); }
		internal AnimStateData ToState() {
			AnimStateData s = new AnimStateData(); s.name = name; s.length = m_Length; s.loop = m_Loop; s.curves.AddRange(m_Curves);
			foreach (AnimationEvent e in m_Events) {
				// Int and float parameters are dropped, and only an object reference, else a
				// string, reaches the receiver; Unity can pass either number as the argument.
				object arg = e.objectReferenceParameter != null ? (object)e.objectReferenceParameter : e.stringParameter != null ? (object)e.stringParameter : null;
				s.events.Add(new AnimationEventData(e.time, e.functionName, arg));
			}
			return s;
		}
		/// <summary>
		/// Each call builds a new clip with only the name, length and looping, without events or
		/// curves; Unity hands back the same clip asset.
		/// </summary>
		internal static AnimationClip From(AnimStateData s) { AnimationClip c = new AnimationClip(); c.name = s.name; c.m_Length = s.length; c.m_Loop = s.loop; return c; }
	}

	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_NormalizedTime;
		internal float m_Length;
		internal bool m_Loop;
		internal float m_Speed;
		public bool IsName(string name) {
			if (m_Name == null || name == null) return false;
			return name == m_Name || name.EndsWith("." + m_Name);
		}
		/// <summary>
		/// Always false here; Unity compares the tag set on the state.
		/// </summary>
		public bool IsTag(string tag) { return false; }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public bool loop { get { return m_Loop; } }
		public float speed { get { return m_Speed; } }
		public float speedMultiplier { get { return 1f; } }
		public int shortNameHash { get { return Animator.StringToHash(m_Name ?? ""); } }
		public int fullPathHash { get { return Animator.StringToHash("Base Layer." + (m_Name ?? "")); } }
		public int nameHash { get { return fullPathHash; } }
		public int tagHash { get { return 0; } }
	}
	public struct AnimatorTransitionInfo
	{
		public bool IsName(string name) { return false; }
		public bool IsUserName(string name) { return false; }
		public float normalizedTime { get { return 0f; } }
		public int nameHash { get { return 0; } }
		public int fullPathHash { get { return 0; } }
		public int userNameHash { get { return 0; } }
		public bool anyState { get { return false; } }
	}
	public struct AnimatorClipInfo { public AnimationClip clip { get; set; } public float weight { get; set; } }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
		public int nameHash { get { return Animator.StringToHash(name); } }
	}

	public class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] List<AnimStateData> m_States = new List<AnimStateData>();
		[SerializeField] List<AnimTransitionData> m_Transitions = new List<AnimTransitionData>();
		[SerializeField] float m_Speed = 1f;
		[SerializeField] bool m_ApplyRootMotion;
		[SerializeField] AnimatorCullingMode m_CullingMode;
		[SerializeField] AnimatorUpdateMode m_UpdateMode;
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();
		readonly StatePlayback m_Play = new StatePlayback();
		string m_Current;

		// --- host data ---
		public void AddState(string name, float length, params AnimationEventData[] events) { AddState(name, length, false, events); }
		public void AddState(string name, float length, bool loop, params AnimationEventData[] events) {
			m_States.RemoveAll(s => s.name == name);
			AnimStateData d = new AnimStateData(); d.name = name; d.length = length; d.loop = loop;
			if (events != null) d.events.AddRange(events);
			m_States.Add(d);
		}
		public void AddTransition(string parameterName, string toState) {
			AnimTransitionData t = new AnimTransitionData(); t.parameter = parameterName; t.toState = toState; m_Transitions.Add(t);
		}

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
		public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
		public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
		public bool isInitialized { get { return true; } }
		public bool hasBoundPlayables { get { return true; } }
		public int layerCount { get { return 1; } }
		public bool keepAnimatorControllerStateOnDisable { get; set; }
		public AnimatorControllerParameter[] parameters {
			get {
				List<AnimatorControllerParameter> r = new List<AnimatorControllerParameter>();
				foreach (AnimTransitionData t in m_Transitions) { AnimatorControllerParameter p = new AnimatorControllerParameter(); p.name = t.parameter; p.type = AnimatorControllerParameterType.Trigger; r.Add(p); }
				return r.ToArray();
			}
		}
		/// <summary>
		/// This is not Unity's hash function, so hash values taken from a real Unity run will not
		/// match names here.
		/// </summary>
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name ?? "") h = h * 31 + c; return h; } }
		string NameOfHash(int hash) {
			foreach (AnimStateData s in m_States) if (StringToHash(s.name) == hash || StringToHash("Base Layer." + s.name) == hash) return s.name;
			foreach (AnimTransitionData t in m_Transitions) if (StringToHash(t.parameter) == hash) return t.parameter;
			return hash.ToString();
		}

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) {
			string n = stateName ?? "";
			int dot = n.LastIndexOf('.');
			if (dot >= 0 && FindState(n) == null) n = n.Substring(dot + 1);
			AnimStateData s = FindState(n);
			// A name with no added state still becomes the current state, with zero length; Unity
			// instead warns that the state could not be found and stays in its current state.
			if (s == null) { s = new AnimStateData(); s.name = n; s.length = 0f; }
			m_Current = n;
			float start = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length;
			m_Play.Start(s, start);
		}
		public void Play(int stateNameHash) { Play(NameOfHash(stateNameHash)); }
		public void Play(int stateNameHash, int layer) { Play(NameOfHash(stateNameHash)); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { Play(NameOfHash(stateNameHash), layer, normalizedTime); }
		public void PlayInFixedTime(string stateName) { Play(stateName); }
		public void PlayInFixedTime(string stateName, int layer, float fixedTime) { Play(stateName); }
		/// <summary>
		/// Cross-fades switch at once with no blend, and IsInTransition is always false; Unity
		/// blends over transitionDuration.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
		AnimStateData FindState(string n) { foreach (AnimStateData s in m_States) if (s.name == n) return s; return null; }
		/// <summary>
		/// A transition fires as soon as its parameter is set, not on the next update as in Unity,
		/// and it matches by name only, with no conditions or exit time.
		/// </summary>
		bool Fire(string parameter) {
			foreach (AnimTransitionData t in m_Transitions) if (t.parameter == parameter) { Play(t.toState); return true; }
			return false;
		}
		public void SetTrigger(string name) { if (!Fire(name)) m_Triggers.Add(name); }
		public void SetTrigger(int id) { SetTrigger(NameOfHash(id)); }
		public void ResetTrigger(string name) { m_Triggers.Remove(name); }
		public void ResetTrigger(int id) { ResetTrigger(NameOfHash(id)); }
		/// <summary>
		/// Only a change from false to true starts a transition, and integer and float parameters
		/// never start one; Unity checks its conditions on every update.
		/// </summary>
		public void SetBool(string name, bool value) { bool old; m_Bools.TryGetValue(name, out old); m_Bools[name] = value; if (value && !old) Fire(name); }
		public void SetBool(int id, bool value) { SetBool(NameOfHash(id), value); }
		public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
		public bool GetBool(int id) { return GetBool(NameOfHash(id)); }
		public void SetInteger(string name, int value) { m_Ints[name] = value; }
		public void SetInteger(int id, int value) { SetInteger(NameOfHash(id), value); }
		public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }
		public int GetInteger(int id) { return GetInteger(NameOfHash(id)); }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		/// <summary>
		/// dampTime is ignored and the value is set at once; Unity moves toward it over the damp
		/// time.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_Floats[name] = value; }
		public void SetFloat(int id, float value) { SetFloat(NameOfHash(id), value); }
		public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
		public float GetFloat(int id) { return GetFloat(NameOfHash(id)); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			AnimatorStateInfo i = new AnimatorStateInfo();
			i.m_Name = m_Current; i.m_Speed = m_Speed;
			if (m_Play.State != null) { i.m_Length = m_Play.State.length; i.m_Loop = m_Play.State.loop; i.m_NormalizedTime = m_Play.NormalizedTime; }
			return i;
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) {
			if (m_Play.State == null) return new AnimatorClipInfo[0];
			AnimatorClipInfo c = new AnimatorClipInfo(); c.clip = AnimationClip.From(m_Play.State); c.weight = 1f; return new AnimatorClipInfo[] { c };
		}
		public bool IsInTransition(int layerIndex) { return false; }
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
		public bool HasState(int layerIndex, int stateID) { foreach (AnimStateData s in m_States) if (StringToHash(s.name) == stateID) return true; return false; }
		public string GetLayerName(int layerIndex) { return "Base Layer"; }
		public int GetLayerIndex(string layerName) { return 0; }
		public float GetLayerWeight(int layerIndex) { return 1f; }
		public void SetLayerWeight(int layerIndex, float weight) { }
		public void Rebind() { m_Floats.Clear(); m_Ints.Clear(); m_Bools.Clear(); m_Triggers.Clear(); m_Current = null; m_Play.Playing = false; PlayDefault(); }
		public void Update(float deltaTime) { m_Play.Tick(deltaTime * m_Speed, gameObject); }
		public void StopPlayback() { }
		public void StartPlayback() { }
		void PlayDefault() { if (m_Current == null && m_States.Count > 0) Play(m_States[0].name); }
		void OnEnable() { PlayDefault(); }
		void Update() { m_Play.Tick((m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * m_Speed, gameObject); }
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public sealed class AnimationState
	{
		internal readonly Animation m_Owner;
		internal readonly AnimStateData m_Data;
		internal AnimationState(Animation owner, AnimStateData data) { m_Owner = owner; m_Data = data; }
		public string name { get { return m_Data.name; } set { } }
		public float length { get { return m_Data.length; } }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public bool enabled { get { return m_Owner.IsPlaying(m_Data.name); } set { if (!value && m_Owner.IsPlaying(m_Data.name)) m_Owner.Stop(m_Data.name); } }
		public WrapMode wrapMode { get { return m_Data.loop ? WrapMode.Loop : WrapMode.Once; } set { m_Data.loop = value == WrapMode.Loop || value == WrapMode.PingPong; } }
		public float time { get { return m_Owner.TimeOf(m_Data.name); } set { m_Owner.SetTime(m_Data.name, value); } }
		public float normalizedTime { get { return m_Data.length > 0 ? time / m_Data.length : 1f; } set { time = value * m_Data.length; } }
		public AnimationClip clip { get { return AnimationClip.From(m_Data); } }
		public int layer { get; set; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimStateData> m_Clips = new List<AnimStateData>();
		[SerializeField] string m_DefaultClip;
		[SerializeField] bool m_PlayAutomatically = true;
		[SerializeField] WrapMode m_WrapMode;
		readonly StatePlayback m_Play = new StatePlayback();
		readonly Dictionary<string, AnimationState> m_StateObjects = new Dictionary<string, AnimationState>();

		// --- host data ---
		public void AddClip(string name, float length, params AnimationEventData[] events) { AddClip(name, length, false, events); }
		public void AddClip(string name, float length, bool loop, params AnimationEventData[] events) {
			m_Clips.RemoveAll(c => c.name == name);
			AnimStateData d = new AnimStateData(); d.name = name; d.length = length; d.loop = loop;
			if (events != null) d.events.AddRange(events);
			m_Clips.Add(d);
			m_StateObjects.Remove(name);
			if (m_DefaultClip == null) m_DefaultClip = name;
		}
		public void AddClip(AnimationClip clip, string newName) {
			if ((object)clip == null) return;
			AnimStateData d = clip.ToState(); d.name = newName;
			m_Clips.RemoveAll(c => c.name == newName); m_Clips.Add(d); m_StateObjects.Remove(newName);
			if (m_DefaultClip == null) m_DefaultClip = newName;
		}
		/// <summary>
		/// The frame range is ignored and the whole clip is added; Unity makes a clip from only
		/// those frames.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void RemoveClip(string clipName) { m_Clips.RemoveAll(c => c.name == clipName); m_StateObjects.Remove(clipName); }
		public void RemoveClip(AnimationClip clip) { if ((object)clip != null) RemoveClip(clip.name); }
		public int GetClipCount() { return m_Clips.Count; }

		public AnimationClip clip {
			get { AnimStateData d = Find(m_DefaultClip); return d == null ? null : AnimationClip.From(d); }
			set { if ((object)value == null) { m_DefaultClip = null; return; } if (Find(value.name) == null) AddClip(value, value.name); m_DefaultClip = value.name; }
		}
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public bool animatePhysics { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public bool isPlaying { get { return m_Play.Playing && m_Play.State != null && (m_Play.State.loop || m_Play.Elapsed < m_Play.State.length); } }
		public bool IsPlaying(string name) { return isPlaying && m_Play.State.name == name; }
		public AnimationState this[string name] {
			get {
				AnimStateData d = Find(name);
				if (d == null) return null;
				AnimationState s;
				if (!m_StateObjects.TryGetValue(name, out s)) { s = new AnimationState(this, d); m_StateObjects[name] = s; }
				return s;
			}
		}
		AnimStateData Find(string n) { if (n == null) return null; foreach (AnimStateData d in m_Clips) if (d.name == n) return d; return null; }
		public bool Play() { return Play(m_DefaultClip); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) {
			AnimStateData d = Find(animation);
			if (d == null) { if (animation != null) Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			m_Play.Start(d, 0f);
			return true;
		}
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		/// <summary>
		/// There is no fade: the clip replaces the current one at once, and PlayMode is ignored.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		/// <summary>
		/// Nothing is queued: the clip starts only if nothing is playing, and otherwise its state
		/// is just returned; Unity plays it after the current one ends.
		/// </summary>
		public AnimationState PlayQueued(string animation) { if (!isPlaying) Play(animation); return this[animation]; }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
		public void Stop() { m_Play.Playing = false; }
		public void Stop(string name) { if (IsPlaying(name)) m_Play.Playing = false; }
		public void Rewind() { if (m_Play.State != null) { m_Play.Elapsed = 0f; m_Play.NextEvent = 0; } }
		public void Rewind(string name) { if (IsPlaying(name)) Rewind(); }
		/// <summary>
		/// Sample and Blend do nothing here; Unity applies the current pose and blends toward the
		/// named clip.
		/// </summary>
		public void Sample() { }
		public void Blend(string animation) { }
		internal float TimeOf(string name) { return m_Play.State != null && m_Play.State.name == name ? m_Play.Elapsed : 0f; }
		internal void SetTime(string name, float t) { if (m_Play.State != null && m_Play.State.name == name) { m_Play.Elapsed = t; m_Play.NextEvent = 0; } }
		public IEnumerator GetEnumerator() { List<AnimationState> r = new List<AnimationState>(); foreach (AnimStateData d in m_Clips) r.Add(this[d.name]); return r.GetEnumerator(); }
		void OnEnable() { if (m_PlayAutomatically && !m_Play.Playing && m_DefaultClip != null) Play(); }
		void Update() {
			if (!m_Play.Playing || m_Play.State == null) return;
			AnimationState st = this[m_Play.State.name];
			m_Play.Tick(Time.deltaTime * (st == null ? 1f : st.speed), gameObject);
		}
	}
}
