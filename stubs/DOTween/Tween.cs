// Stand-in for DOTween's core (DG.Tweening: Tween, Tweener, Sequence, DOTween, Ease...) (no Unity runs here):
// tweens really run on the stand-in engine's simulated time, ticked once a frame after Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	using DG.Tweening.Core;

	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);
	public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart,
		InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic,
		InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
	}
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
	public enum UpdateType { Normal, Late, Fixed, Manual }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }
	public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }
	public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

	public interface IDOTweenInit { IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity); }

	public static class EaseCurves
	{
		public static float Evaluate(Ease ease, float t, float overshoot) {
			if (t <= 0f) return 0f;
			if (t >= 1f) return 1f;
			const float PI = (float)Math.PI;
			switch (ease) {
				case Ease.Linear: case Ease.Unset: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * PI / 2f);
				case Ease.OutSine: return (float)Math.Sin(t * PI / 2f);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(PI * t) - 1f);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
				case Ease.InOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float u = t - 1f; return 1f - 8f * u * u * u * u; }
				case Ease.InQuint: return t * t * t * t * t;
				case Ease.OutQuint: { float u = t - 1f; return 1f + u * u * u * u * u; }
				case Ease.InOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float u = t - 1f; return 1f + 16f * u * u * u * u * u; }
				case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InOutExpo: return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
				case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(1 - u * u); }
				case Ease.InOutCirc: return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1 - 4 * t * t)) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1f);
				case Ease.InBack: { float s = overshoot; return t * t * ((s + 1f) * t - s); }
				case Ease.OutBack: { float s = overshoot, u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
				case Ease.InOutBack: { float s = overshoot * 1.525f; float u = t * 2f; if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s)); u -= 2f; return 0.5f * (u * u * ((s + 1f) * u + s) + 2f); }
				// Each of the three elastic cases uses a fixed period of 0.3 or 0.45 and never
				// reads the amplitude or Tween.easePeriod, while DOTween's elastic eases take both
				// values into account.
				case Ease.InElastic: return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * (2 * Math.PI) / 0.3));
				case Ease.OutElastic: return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
				case Ease.InOutElastic: {
					double u = t * 2 - 1;
					if (u < 0) return (float)(-0.5 * Math.Pow(2, 10 * u) * Math.Sin((u - 0.1125) * (2 * Math.PI) / 0.45));
					return (float)(Math.Pow(2, -10 * u) * Math.Sin((u - 0.1125) * (2 * Math.PI) / 0.45) * 0.5 + 1);
				}
				case Ease.InBounce: return 1f - Bounce(1f - t);
				case Ease.OutBounce: return Bounce(t);
				case Ease.InOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) * 0.5f : Bounce(2f * t - 1f) * 0.5f + 0.5f;
				// Flash, InFlash, OutFlash, InOutFlash and the INTERNAL values all fall through to
				// a linear result in this stub, while DOTween gives the Flash eases their own
				// flashing curves.
				default: return t;
			}
		}
		static float Bounce(float t) {
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
		}
	}

	public abstract class Tween
	{
		public float timeScale = 1f;
		public bool isBackwards;
		public object id;
		public string stringId;
		public int intId = -999;
		public object target;
		public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
		public TweenCallback<int> onWaypointChange;
		public bool isRelative;
		public float easeOvershootOrAmplitude = 1.70158f;
		public float easePeriod;
		public bool isIndependentUpdate;
		internal TweenCallback onStart;
		internal float m_Duration;
		internal float m_Delay;
		internal int m_Loops = 1;
		internal LoopType m_LoopType = LoopType.Restart;
		internal Ease m_Ease = DOTween.defaultEaseType;
		internal AnimationCurve m_Curve;
		internal bool m_AutoKill = DOTween.defaultAutoKill;
		internal bool m_Playing = true;
		internal bool m_Started;
		internal bool m_Complete;
		internal bool m_Killed;
		internal bool m_InSequence;
		internal float m_Elapsed;
		internal int m_CompletedLoops;
		internal bool m_SpeedBased;

		public bool active { get { return !m_Killed; } }
		internal float FullDuration { get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * Math.Max(1, m_Loops); } }

		internal static void Call(TweenCallback c) { if (c == null) return; try { c(); } catch (Exception e) { Debug.LogException(e); } }
		internal bool TargetDead {
			get {
				UnityEngine.Object o = target as UnityEngine.Object;
				return (object)o != null && o == null;
			}
		}
		internal abstract void Startup();
		internal abstract void ApplyLoop(int loop, float fraction);
		internal virtual void ResetForLoop() { }

		internal void Advance(float dt) {
			if (m_Killed || m_Complete || !m_Playing) return;
			m_Elapsed += dt * timeScale;
			Goto(m_Elapsed);
		}
		// e: time since the tween was started, delay included.
		internal void Goto(float e) {
			if (m_Killed || m_Complete) return;
			if (e < m_Delay) return;
			if (!m_Started) {
				m_Started = true;
				Startup();
				Call(onStart);
				Call(onPlay);
				if (m_Killed) return;
			}
			float t = e - m_Delay;
			float full = FullDuration;
			if (t >= full || m_Duration <= 0f) {
				int last = m_Loops < 0 ? 0 : Math.Max(1, m_Loops) - 1;
				while (m_CompletedLoops < last) { m_CompletedLoops++; ResetForLoop(); Call(onStepComplete); }
				ApplyLoop(last, 1f);
				m_CompletedLoops = last + 1;
				m_Complete = true;
				Call(onUpdate);
				Call(onStepComplete);
				Call(onComplete);
				if (!m_InSequence && m_AutoKill) Kill(false);
				return;
			}
			int loop = (int)(t / m_Duration);
			while (m_CompletedLoops < loop) { ApplyLoop(m_CompletedLoops, 1f); m_CompletedLoops++; ResetForLoop(); Call(onStepComplete); if (m_Killed) return; }
			ApplyLoop(loop, (t - loop * m_Duration) / m_Duration);
			Call(onUpdate);
		}
		internal float Eased(int loop, float fraction) {
			float f = m_LoopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - fraction : fraction;
			if (m_Curve != null) return m_Curve.Evaluate(f);
			return EaseCurves.Evaluate(m_Ease, f, easeOvershootOrAmplitude);
		}
		internal void DoComplete() {
			if (m_Killed || m_Complete) return;
			if (m_Loops < 0) { if (!m_Started) { m_Started = true; Startup(); } ApplyLoop(m_CompletedLoops, 1f); m_Complete = true; Call(onComplete); if (!m_InSequence && m_AutoKill) Kill(false); return; }
			m_Elapsed = m_Delay + FullDuration;
			Goto(m_Elapsed);
		}
		internal void Kill(bool complete) {
			if (m_Killed) return;
			if (complete) DoComplete();
			if (m_Killed) return;
			m_Killed = true;
			Call(onKill);
			TweenManager.Remove(this);
		}
		internal void DoRestart(bool includeDelay) {
			m_Elapsed = includeDelay ? 0f : m_Delay;
			m_CompletedLoops = 0;
			m_Complete = false;
			m_Playing = true;
			if (m_Started) { ResetForLoop(); ApplyLoop(0, 0f); }
			if (!m_Killed && !m_InSequence) TweenManager.Add(this);
		}
		internal bool Matches(object targetOrId) {
			if (targetOrId == null) return false;
			if (ReferenceEquals(target, targetOrId) || Equals(id, targetOrId)) return true;
			if (targetOrId is string && stringId == (string)targetOrId) return true;
			if (targetOrId is int && intId == (int)targetOrId) return true;
			return false;
		}
	}

	public abstract class Tweener : Tween
	{
		internal bool m_IsFrom;
		internal bool m_FromRelative;
		public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1f);
		public abstract Tweener ChangeEndValue(object newEndValue, float newDuration = -1f, bool snapStartValue = false);
		public abstract Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f);
	}

	// A value tween over any T given a lerp and an add.
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener
	{
		public DOGetter<T1> getter;
		public DOSetter<T1> setter;
		public T2 startValue;
		public T2 endValue;
		public T2 changeValue;
		internal T2 m_EndSetting;
		internal Func<T2, T2, float, T2> m_Lerp;
		internal Func<T2, T2, T2> m_Add;
		internal Func<T2, T2, T2> m_Sub;
		internal Func<T2, T1> m_ToValue;
		internal Func<T1, T2> m_FromValue;
		internal T2 m_IncrementBase;
		// (current value, end setting, relative) -> the end value; defaults to the setting or current + setting.
		internal Func<T2, T2, bool, T2> m_EndFrom;

		internal override void Startup() {
			T2 cur = m_FromValue(getter());
			Func<T2, T2, bool, T2> endFrom = m_EndFrom ?? ((c, st, rel) => rel ? m_Add(c, st) : st);
			if (m_IsFrom) {
				startValue = endFrom(cur, m_EndSetting, m_FromRelative); endValue = cur;
			}
			else {
				startValue = cur;
				endValue = endFrom(cur, m_EndSetting, isRelative);
			}
			changeValue = m_Sub(endValue, startValue);
			m_IncrementBase = startValue;
		}
		internal override void ApplyLoop(int loop, float fraction) {
			if (TargetDead) { if (!m_InSequence) Kill(false); return; }
			float e = Eased(loop, fraction);
			T2 a = startValue, b = endValue;
			if (m_LoopType == LoopType.Incremental && loop > 0) for (int i = 0; i < loop; i++) { a = m_Add(a, changeValue); b = m_Add(b, changeValue); }
			T2 v = m_Lerp(a, b, e);
			try { setter(m_ToValue(v)); }
			catch (Exception ex) { Debug.LogException(ex); if (!m_InSequence) Kill(false); }
		}
		public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f) { startValue = (T2)newStartValue; changeValue = m_Sub(endValue, startValue); if (newDuration > 0) m_Duration = newDuration; return this; }
		/// <summary>
		/// snapStartValue is ignored in this stub, while DOTween moves the start value to the
		/// target's current value when it is true.
		/// </summary>
		public override Tweener ChangeEndValue(object newEndValue, float newDuration = -1f, bool snapStartValue = false) { m_EndSetting = (T2)newEndValue; if (m_Started) { endValue = m_EndSetting; changeValue = m_Sub(endValue, startValue); } if (newDuration > 0) m_Duration = newDuration; return this; }
		public override Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f) { ChangeStartValue(newStartValue, newDuration); return ChangeEndValue(newEndValue, newDuration); }
	}

	public struct NoOptions { }

	public sealed class Sequence : Tween
	{
		internal class Item { public float At; public Tween Tween; public TweenCallback Callback; public bool Done; }
		internal readonly List<Item> m_Items = new List<Item>();
		internal float m_LastStart;
		int m_AppliedLoop = -1;
		internal Sequence() { m_Ease = Ease.Linear; }
		internal override void Startup() { }
		internal override void ResetForLoop() {
			foreach (Item it in m_Items) {
				it.Done = false;
				if (it.Tween != null) { it.Tween.m_Complete = false; it.Tween.m_CompletedLoops = 0; it.Tween.ResetForLoop(); }
			}
		}
		internal override void ApplyLoop(int loop, float fraction) {
			if (loop != m_AppliedLoop) { if (m_AppliedLoop >= 0) ResetForLoop(); m_AppliedLoop = loop; }
			float pos = fraction * m_Duration;
			foreach (Item it in m_Items.ToArray()) {
				if (m_Killed) return;
				if (it.Callback != null) {
					if (!it.Done && pos >= it.At - 1e-6f) { it.Done = true; Call(it.Callback); }
					continue;
				}
				float local = pos - it.At;
				if (local < 0f && !it.Tween.m_Started) continue;
				it.Tween.Goto(Math.Max(0f, local));
			}
		}
		internal void Add(float at, Tween t) {
			if (t == null) return;
			TweenManager.Remove(t);
			t.m_InSequence = true;
			t.m_AutoKill = false;
			m_Items.Add(new Item { At = at, Tween = t });
			m_Duration = Math.Max(m_Duration, at + t.m_Delay + t.FullDuration);
		}
		internal void AddCallback(float at, TweenCallback cb) { m_Items.Add(new Item { At = at, Callback = cb }); m_Duration = Math.Max(m_Duration, at); }
		internal void Shift(float by) { foreach (Item it in m_Items) it.At += by; m_Duration += by; m_LastStart += by; }
	}

	public static class TweenManager
	{
		static readonly List<Tween> s_Active = new List<Tween>();
		static TweenManager() {
			EngineCore.TweenTick += Update;
			Engine.ResetHooks += Reset;
		}
		internal static void Add(Tween t) { if (!s_Active.Contains(t)) s_Active.Add(t); }
		internal static void Remove(Tween t) { s_Active.Remove(t); }
		internal static List<Tween> Active { get { return s_Active; } }
		internal static void Update() {
			foreach (Tween t in s_Active.ToArray()) {
				if (t.m_Killed) continue;
				if (t.TargetDead) { t.Kill(false); continue; }
				if (!t.m_Playing || t.m_Complete) continue;
				float dt = (t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * DOTween.timeScale;
				t.Advance(dt);
			}
		}
		internal static void Reset() { foreach (Tween t in s_Active.ToArray()) t.m_Killed = true; s_Active.Clear(); }
	}

	public static class DOTween
	{
		public static readonly string Version = "1.1.000-standin";
		public static bool useSafeMode = true;
		public static bool showUnityEditorReport;
		public static float timeScale = 1f;
		public static bool useSmoothDeltaTime;
		public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
		public static bool drawGizmos;
		public static UpdateType defaultUpdateType = UpdateType.Normal;
		public static bool defaultTimeScaleIndependent;
		public static bool defaultAutoPlay = true;
		public static bool defaultAutoKill = true;
		public static LoopType defaultLoopType = LoopType.Restart;
		public static bool defaultRecyclable;
		public static Ease defaultEaseType = Ease.OutQuad;
		public static float defaultEaseOvershootOrAmplitude = 1.70158f;
		public static float defaultEasePeriod;

		class InitResult : IDOTweenInit { public IDOTweenInit SetCapacity(int a, int b) { return this; } }
		/// <summary>
		/// Init ignores all three arguments in this stub and only returns an object whose
		/// SetCapacity does nothing, while DOTween applies the recycling, safe-mode and logging
		/// settings it is given.
		/// </summary>
		public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { return new InitResult(); }
		/// <summary>
		/// This stub does nothing here, while DOTween sets the capacity of its tweener and sequence
		/// pools.
		/// </summary>
		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }
		/// <summary>
		/// The destroy argument is ignored: this stub kills and drops every managed tween either
		/// way, while DOTween also tears down its own setup when destroy is true.
		/// </summary>
		public static void Clear(bool destroy = false) { TweenManager.Reset(); }
		/// <summary>
		/// This stub does nothing here, while DOTween empties its pool of recycled tweens.
		/// </summary>
		public static void ClearCachedTweens() { }
		/// <summary>
		/// This stub always returns 0 and checks nothing, while DOTween checks its active tweens
		/// and returns how many it found invalid.
		/// </summary>
		public static int Validate() { return 0; }

		/// <summary>
		/// New tweens always start playing with Restart loops. Only defaultTimeScaleIndependent and
		/// defaultEaseOvershootOrAmplitude are read here, and the Tween field initializers read
		/// defaultEaseType and defaultAutoKill, so defaultAutoPlay, defaultLoopType,
		/// defaultEasePeriod, defaultUpdateType and useSmoothDeltaTime change nothing, unlike in
		/// DOTween.
		/// </summary>
		internal static TweenerCore<T, T, NoOptions> Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> sub) {
			TweenerCore<T, T, NoOptions> t = new TweenerCore<T, T, NoOptions>();
			t.getter = getter; t.setter = setter; t.m_EndSetting = endValue; t.endValue = endValue; t.m_Duration = duration;
			t.m_Lerp = lerp; t.m_Add = add; t.m_Sub = sub; t.m_ToValue = v => v; t.m_FromValue = v => v;
			t.isIndependentUpdate = defaultTimeScaleIndependent;
			t.easeOvershootOrAmplitude = defaultEaseOvershootOrAmplitude;
			TweenManager.Add(t);
			return t;
		}
		public static TweenerCore<float, float, NoOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b); }
		public static TweenerCore<double, double, NoOptions> To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration) { return Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b); }
		public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) { return Make(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => a + b, (a, b) => a - b); }
		public static TweenerCore<long, long, NoOptions> To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration) { return Make(getter, setter, endValue, duration, (a, b, t) => (long)Math.Round(a + (b - a) * (double)t), (a, b) => a + b, (a, b) => a - b); }
		public static TweenerCore<Vector2, Vector2, NoOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) { return Make(getter, setter, endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b, (a, b) => a - b); }
		public static TweenerCore<Vector3, Vector3, NoOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) { return Make(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b, (a, b) => a - b); }
		public static TweenerCore<Vector4, Vector4, NoOptions> To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration) { return Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b); }
		public static TweenerCore<Color, Color, NoOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) { return Make(getter, setter, endValue, duration, Color.LerpUnclamped, (a, b) => a + b, (a, b) => a - b); }
		public static TweenerCore<Quaternion, Quaternion, NoOptions> To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration) { return Make(getter, setter, endValue, duration, Quaternion.SlerpUnclamped, (a, b) => b * a, (a, b) => Quaternion.Inverse(b) * a); }
		public static TweenerCore<Rect, Rect, NoOptions> To(DOGetter<Rect> getter, DOSetter<Rect> setter, Rect endValue, float duration) { return Make(getter, setter, endValue, duration, (a, b, t) => new Rect(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.width + (b.width - a.width) * t, a.height + (b.height - a.height) * t), (a, b) => new Rect(a.x + b.x, a.y + b.y, a.width + b.width, a.height + b.height), (a, b) => new Rect(a.x - b.x, a.y - b.y, a.width - b.width, a.height - b.height)); }
		public static TweenerCore<Color, Color, NoOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) {
			return Make(getter, setter, new Color(0, 0, 0, endValue), duration, (a, b, t) => new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * t), (a, b) => new Color(a.r, a.g, a.b, a.a + b.a), (a, b) => new Color(0, 0, 0, a.a - b.a));
		}
		public static TweenerCore<float, float, NoOptions> To(DOSetter<float> setter, float startValue, float endValue, float duration) { float v = startValue; return To(() => v, x => { v = x; setter(x); }, endValue, duration); }
		/// <summary>
		/// elasticity is ignored in this stub, while DOTween uses it to shape the punch's swing
		/// back past the start point.
		/// </summary>
		public static Tweener Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 direction, float duration, int vibrato = 10, float elasticity = 1f) {
			Vector3 origin = Vector3.zero; bool got = false;
			TweenerCore<float, float, NoOptions> t = To(() => 0f, p => {
				if (!got) { origin = getter(); got = true; }
				float decay = 1f - p; float osc = (float)Math.Sin(p * Math.PI * Math.Max(1, vibrato));
				setter(p >= 1f ? origin : origin + direction * (osc * decay));
			}, 1f, duration);
			t.m_Ease = Ease.Linear;
			return t;
		}
		/// <summary>
		/// This stub ignores randomness, and its offsets change only x and y: each frame it picks a
		/// new random value in the range -1 to 1 per axis, scales it by strength, and leaves z at
		/// zero. DOTween uses randomness and vibrato to shape the shake.
		/// </summary>
		public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true) {
			Vector3 origin = Vector3.zero; bool got = false;
			TweenerCore<float, float, NoOptions> t = To(() => 0f, p => {
				if (!got) { origin = getter(); got = true; }
				float k = fadeOut ? 1f - p : 1f;
				setter(p >= 1f ? origin : origin + Vector3.Scale(strength, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f)) * k);
			}, 1f, duration);
			t.m_Ease = Ease.Linear;
			return t;
		}

		public static Sequence Sequence() { Sequence s = new Sequence(); s.isIndependentUpdate = defaultTimeScaleIndependent; TweenManager.Add(s); return s; }

		static List<Tween> Find(object targetOrId) { List<Tween> r = new List<Tween>(); foreach (Tween t in TweenManager.Active.ToArray()) if (targetOrId == null || t.Matches(targetOrId)) r.Add(t); return r; }
		public static int Kill(object targetOrId, bool complete = false) { List<Tween> l = Find(targetOrId); if (targetOrId == null) return 0; foreach (Tween t in l) t.Kill(complete); return l.Count; }
		public static int Kill(object target, object id, bool complete = false) { int n = 0; foreach (Tween t in TweenManager.Active.ToArray()) if (ReferenceEquals(t.target, target) && Equals(t.id, id)) { t.Kill(complete); n++; } return n; }
		public static int KillAll(bool complete = false) { List<Tween> l = Find(null); foreach (Tween t in l) t.Kill(complete); return l.Count; }
		public static int KillAll(bool complete, params object[] idsOrTargetsToExclude) { int n = 0; foreach (Tween t in TweenManager.Active.ToArray()) { bool skip = false; foreach (object o in idsOrTargetsToExclude) if (t.Matches(o)) skip = true; if (!skip) { t.Kill(complete); n++; } } return n; }
		/// <summary>
		/// withCallbacks is ignored in this stub. Completing a sequence always runs every callback
		/// inside it that has not fired yet, while DOTween runs those callbacks only when
		/// withCallbacks is true.
		/// </summary>
		public static int Complete(object targetOrId, bool withCallbacks = false) { List<Tween> l = Find(targetOrId); if (targetOrId == null) return 0; foreach (Tween t in l) t.DoComplete(); return l.Count; }
		public static int CompleteAll(bool withCallbacks = false) { List<Tween> l = Find(null); foreach (Tween t in l) t.DoComplete(); return l.Count; }
		public static int Pause(object targetOrId) { List<Tween> l = Find(targetOrId); foreach (Tween t in l) t.m_Playing = false; return l.Count; }
		public static int PauseAll() { return Pause(null); }
		public static int Play(object targetOrId) { List<Tween> l = Find(targetOrId); foreach (Tween t in l) t.m_Playing = true; return l.Count; }
		public static int PlayAll() { return Play(null); }
		public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1f) { List<Tween> l = Find(targetOrId); foreach (Tween t in l) { if (changeDelayTo >= 0) t.m_Delay = changeDelayTo; t.DoRestart(includeDelay); } return l.Count; }
		public static int RestartAll(bool includeDelay = true) { return Restart(null, includeDelay); }
		public static int Rewind(object targetOrId, bool includeDelay = true) { List<Tween> l = Find(targetOrId); foreach (Tween t in l) { t.DoRestart(includeDelay); t.m_Playing = false; } return l.Count; }
		public static int TogglePause(object targetOrId) { List<Tween> l = Find(targetOrId); foreach (Tween t in l) t.m_Playing = !t.m_Playing; return l.Count; }
		public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) { foreach (Tween t in Find(targetOrId)) if (!t.m_Killed && !t.m_Complete && (!alsoCheckIfIsPlaying || t.m_Playing)) return true; return false; }
		public static int TotalPlayingTweens() { int n = 0; foreach (Tween t in TweenManager.Active) if (t.m_Playing && !t.m_Complete && !t.m_Killed) n++; return n; }
		public static List<Tween> PlayingTweens() { List<Tween> r = new List<Tween>(); foreach (Tween t in TweenManager.Active) if (t.m_Playing && !t.m_Complete && !t.m_Killed) r.Add(t); return r; }
		public static List<Tween> TweensByTarget(object target, bool playingOnly = false) { List<Tween> r = new List<Tween>(); foreach (Tween t in TweenManager.Active) if (ReferenceEquals(t.target, target) && (!playingOnly || t.m_Playing)) r.Add(t); return r; }
		public static List<Tween> TweensById(object id, bool playingOnly = false) { List<Tween> r = new List<Tween>(); foreach (Tween t in TweenManager.Active) if (Equals(t.id, id) && (!playingOnly || t.m_Playing)) r.Add(t); return r; }
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) {
			Sequence s = DOTween.Sequence();
			s.AppendInterval(delay).OnComplete(callback);
			s.isIndependentUpdate = ignoreTimeScale;
			return s;
		}
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) {
			float v = from;
			TweenerCore<float, float, NoOptions> t = DOTween.To(() => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
			return t;
		}
		public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType) { return from + (to - from) * EaseCurves.Evaluate(easeType, lifetimePercentage, 1.70158f); }
	}
}
