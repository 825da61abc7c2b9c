// Stand-in for DOTween's extension methods (TweenSettingsExtensions, TweenExtensions, ShortcutExtensions and the UI/Audio modules) (no Unity runs here).
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetAutoKill<T>(this T t) where T : Tween { t.m_AutoKill = true; return t; }
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.m_AutoKill = autoKillOnCompletion; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; if (id is string) t.stringId = (string)id; if (id is int) t.intId = (int)id; return t; }
		public static T SetId<T>(this T t, string stringId) where T : Tween { t.id = stringId; t.stringId = stringId; return t; }
		public static T SetId<T>(this T t, int intId) where T : Tween { t.id = intId; t.intId = intId; return t; }
		/// <summary>
		/// Only fills in the target when none is set, while DOTween's SetLink also ties the tween's
		/// life to the GameObject and by default kills it when that object is destroyed.
		/// </summary>
		public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween { if (t.target == null) t.target = gameObject; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { return SetLoops(t, loops, t.m_LoopType); }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
			if (t.m_Started) return t;
			t.m_Loops = loops < 0 ? -1 : Math.Max(1, loops);
			t.m_LoopType = loopType;
			return t;
		}
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; t.m_Curve = null; return t; }
		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.m_Ease = ease; t.easeOvershootOrAmplitude = overshoot; t.m_Curve = null; return t; }
		public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { t.m_Ease = ease; t.easeOvershootOrAmplitude = amplitude; t.easePeriod = period; t.m_Curve = null; return t; }
		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.m_Curve = animCurve; t.m_Ease = Ease.INTERNAL_Custom; return t; }
		/// <summary>
		/// Ignores the custom ease function and keeps the current ease, while DOTween runs every
		/// step through the function.
		/// </summary>
		public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween { return t; }
		/// <summary>
		/// Both overloads do nothing here, while DOTween marks the tween so its pool can reuse it
		/// after it is killed.
		/// </summary>
		public static T SetRecyclable<T>(this T t) where T : Tween { return t; }
		public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween { return t; }
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
		/// <summary>
		/// The update type is dropped in this overload and the next, so unlike DOTween the Late,
		/// Fixed and Manual updates are not honored.
		/// </summary>
		public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { return t; }
		public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.m_Started) t.m_Delay = delay; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { return SetRelative(t, true); }
		public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (!t.m_Started) t.isRelative = isRelative; return t; }
		public static T SetSpeedBased<T>(this T t) where T : Tween { return SetSpeedBased(t, true); }
		public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { t.m_SpeedBased = isSpeedBased; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
		public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { t.onPause = action; return t; }
		public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { t.onRewind = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
		public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { t.onWaypointChange = action; return t; }
		/// <summary>
		/// Copies only the time scale, delay, loops, loop type, ease and independent-update flag,
		/// while DOTween's SetAs also copies the id, the callbacks and the auto-kill, speed-based
		/// and relative settings.
		/// </summary>
		public static T SetAs<T>(this T t, Tween asTween) where T : Tween { t.timeScale = asTween.timeScale; t.m_Delay = asTween.m_Delay; t.m_Loops = asTween.m_Loops; t.m_LoopType = asTween.m_LoopType; t.m_Ease = asTween.m_Ease; t.isIndependentUpdate = asTween.isIndependentUpdate; return t; }

		public static T From<T>(this T t) where T : Tweener { return From(t, false); }
		public static T From<T>(this T t, bool isRelative) where T : Tweener { if (!t.m_Started) { t.m_IsFrom = true; t.m_FromRelative = isRelative; t.isRelative = false; } return t; }
		/// <summary>
		/// Snapping is ignored here and in every shortcut below that takes it, so values are never
		/// rounded to whole numbers as DOTween does when it is true.
		/// </summary>
		public static TweenerCore<T1, T2, TPlugOptions> SetOptions<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, bool snapping) { return t; }

		// --- Sequence ---
		public static Sequence Append(this Sequence s, Tween t) { if (t == null) return s; float at = s.m_Duration; s.m_LastStart = at; s.Add(at, t); return s; }
		public static Sequence Prepend(this Sequence s, Tween t) { if (t == null) return s; float d = t.m_Delay + t.FullDuration; s.Shift(d); s.m_LastStart = 0f; s.Add(0f, t); return s; }
		public static Sequence Join(this Sequence s, Tween t) { if (t == null) return s; s.Add(s.m_LastStart, t); return s; }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { if (t == null) return s; s.Add(atPosition, t); return s; }
		public static Sequence AppendInterval(this Sequence s, float interval) { s.m_Duration += interval; return s; }
		public static Sequence PrependInterval(this Sequence s, float interval) { s.Shift(interval); return s; }
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.AddCallback(s.m_Duration, callback); return s; }
		public static Sequence PrependCallback(this Sequence s, TweenCallback callback) { s.AddCallback(0f, callback); return s; }
		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.AddCallback(atPosition, callback); return s; }
	}

	public static class TweenExtensions
	{
		sealed class TweenWait : PolledYieldInstructionProxy
		{
			readonly Tween m_T; readonly bool m_Kill;
			public TweenWait(Tween t, bool kill) { m_T = t; m_Kill = kill; }
			internal override bool Done { get { return m_T.m_Killed || (!m_Kill && m_T.m_Complete); } }
		}
		public static void Complete(this Tween t) { t.DoComplete(); }
		/// <summary>
		/// withCallbacks is ignored, while in DOTween it decides whether a Sequence's internal
		/// callbacks fire as it completes.
		/// </summary>
		public static void Complete(this Tween t, bool withCallbacks) { t.DoComplete(); }
		/// <summary>
		/// Does nothing here, while DOTween reverses the tween's direction.
		/// </summary>
		public static void Flip(this Tween t) { }
		public static void ForceInit(this Tween t) { if (!t.m_Started) { t.m_Started = true; t.Startup(); } }
		public static void Goto(this Tween t, float to, bool andPlay = false) { t.m_Elapsed = t.m_Delay + to; t.Goto(t.m_Elapsed); t.m_Playing = andPlay; }
		public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }
		public static T Pause<T>(this T t) where T : Tween { if (t.m_Playing) { t.m_Playing = false; Tween.Call(t.onPause); } return t; }
		/// <summary>
		/// Only sets the playing flag, even on a completed tween; DOTween leaves a completed
		/// forward tween alone and fires onPlay when it resumes one that has already played.
		/// </summary>
		public static T Play<T>(this T t) where T : Tween { t.m_Playing = true; return t; }
		/// <summary>
		/// Never reverses: it only sets playing, and IsBackwards always returns false, while
		/// DOTween plays the tween back toward its start.
		/// </summary>
		public static void PlayBackwards(this Tween t) { t.m_Playing = true; }
		public static void PlayForward(this Tween t) { t.m_Playing = true; }
		public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f) { if (changeDelayTo >= 0) t.m_Delay = changeDelayTo; t.DoRestart(includeDelay); }
		public static void Rewind(this Tween t, bool includeDelay = true) { t.DoRestart(includeDelay); t.m_Playing = false; Tween.Call(t.onRewind); }
		/// <summary>
		/// Jumps back at once as Rewind does, while DOTween animates the tween back to its start.
		/// </summary>
		public static void SmoothRewind(this Tween t) { Rewind(t); }
		public static void TogglePause(this Tween t) { t.m_Playing = !t.m_Playing; }
		/// <summary>
		/// Empty here, while DOTween sends a path tween to the given waypoint.
		/// </summary>
		public static void GotoWaypoint(this Tween t, int waypointIndex, bool andPlay = false) { }
		public static YieldInstruction WaitForCompletion(this Tween t) { return new TweenWait(t, false).AsYield(); }
		public static YieldInstruction WaitForKill(this Tween t) { return new TweenWait(t, true).AsYield(); }
		/// <summary>
		/// Ignores elapsedLoops and waits for completion or kill, while DOTween resumes once that
		/// many loops have run.
		/// </summary>
		public static YieldInstruction WaitForElapsedLoops(this Tween t, int elapsedLoops) { return new TweenWait(t, false).AsYield(); }
		/// <summary>
		/// Waits for completion or kill, while DOTween resumes as soon as the tween starts.
		/// </summary>
		public static YieldInstruction WaitForStart(this Tween t) { return new TweenWait(t, false).AsYield(); }
		public static int CompletedLoops(this Tween t) { return t.m_CompletedLoops; }
		public static float Delay(this Tween t) { return t.m_Delay; }
		public static float Duration(this Tween t, bool includeLoops = true) { return includeLoops ? t.FullDuration : t.m_Duration; }
		public static float Elapsed(this Tween t, bool includeLoops = true) { float e = Math.Max(0f, t.m_Elapsed - t.m_Delay); return includeLoops || t.m_Duration <= 0 ? e : e % t.m_Duration; }
		public static float ElapsedPercentage(this Tween t, bool includeLoops = true) { float d = includeLoops ? t.FullDuration : t.m_Duration; return d <= 0 || float.IsInfinity(d) ? 0f : Math.Min(1f, Elapsed(t, includeLoops) / d); }
		public static float ElapsedDirectionalPercentage(this Tween t) { return ElapsedPercentage(t, false); }
		public static bool IsActive(this Tween t) { return t != null && !t.m_Killed; }
		public static bool IsBackwards(this Tween t) { return false; }
		public static bool IsComplete(this Tween t) { return t.m_Complete; }
		public static bool IsInitialized(this Tween t) { return t.m_Started; }
		public static bool IsPlaying(this Tween t) { return !t.m_Killed && !t.m_Complete && t.m_Playing; }
		public static int Loops(this Tween t) { return t.m_Loops; }
	}

	// Bridges DOTween's yield instructions to the stand-in engine's polled yield.
	public abstract class PolledYieldInstructionProxy
	{
		internal abstract bool Done { get; }
		internal YieldInstruction AsYield() { return UnityEngine.StandIn.YieldBridge.Make(() => Done); }
	}

	public static class ShortcutExtensions
	{
		static T Bind<T>(T t, object target) where T : Tween { t.target = target; return t; }
		static Vector3 Pos(Transform tr) { return tr.position; }

		// --- Transform ---
		public static TweenerCore<Vector3, Vector3, NoOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.position, x => target.position = x, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Bind(AxisTween(() => target.position, x => target.position = x, 0, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Bind(AxisTween(() => target.position, x => target.position = x, 1, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Bind(AxisTween(() => target.position, x => target.position = x, 2, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Bind(AxisTween(() => target.localPosition, x => target.localPosition = x, 0, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Bind(AxisTween(() => target.localPosition, x => target.localPosition = x, 1, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Bind(AxisTween(() => target.localPosition, x => target.localPosition = x, 2, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, Vector3 endValue, float duration) { return Bind(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, float endValue, float duration) { return DOScale(target, new Vector3(endValue, endValue, endValue), duration); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOScaleX(this Transform target, float endValue, float duration) { return Bind(AxisTween(() => target.localScale, x => target.localScale = x, 0, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOScaleY(this Transform target, float endValue, float duration) { return Bind(AxisTween(() => target.localScale, x => target.localScale = x, 1, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOScaleZ(this Transform target, float endValue, float duration) { return Bind(AxisTween(() => target.localScale, x => target.localScale = x, 2, endValue, duration), target); }
		public static TweenerCore<Quaternion, Vector3, NoOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Bind(RotateTween(() => target.rotation, x => target.rotation = x, endValue, duration, mode), target); }
		public static TweenerCore<Quaternion, Vector3, NoOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Bind(RotateTween(() => target.localRotation, x => target.localRotation = x, endValue, duration, mode), target); }
		public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration) { return Bind(DOTween.To(() => target.rotation, x => target.rotation = x, endValue, duration), target); }
		public static TweenerCore<Quaternion, Quaternion, NoOptions> DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) { return Bind(DOTween.To(() => target.localRotation, x => target.localRotation = x, endValue, duration), target); }
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) { return Bind(DOTween.Punch(() => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity), target); }
		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) { return Bind(DOTween.Punch(() => target.localPosition, x => target.localPosition = x, punch, duration, vibrato, elasticity), target); }
		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) { return Bind(DOTween.Punch(() => target.localEulerAngles, x => target.localEulerAngles = x, punch, duration, vibrato, elasticity), target); }
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) { return Bind(DOTween.Shake(() => target.localPosition, x => target.localPosition = x, duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut), target); }
		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) { return Bind(DOTween.Shake(() => target.localPosition, x => target.localPosition = x, duration, strength, vibrato, randomness, fadeOut), target); }
		public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) { return Bind(DOTween.Shake(() => target.localScale, x => target.localScale = x, duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut), target); }
		public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) { return Bind(DOTween.Shake(() => target.localEulerAngles, x => target.localEulerAngles = x, duration, new Vector3(0, 0, strength), vibrato, randomness, fadeOut), target); }
		/// <summary>
		/// Moves in a straight line and adds a sine arch for each jump. For example, 2 jumps at p =
		/// 0.25 give ph = 0.5 and the full jumpPower height, and at p = 1 the height is forced to
		/// 0. DOTween instead loops a relative Y tween as an OutQuad yoyo inside the Sequence.
		/// </summary>
		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) {
			Vector3 start = Vector3.zero; bool got = false;
			TweenerCore<float, float, NoOptions> t = DOTween.To(() => 0f, p => {
				if (!got) { start = target.position; got = true; }
				float jumps = Math.Max(1, numJumps); float ph = p * jumps; float h = (float)Math.Sin((ph - Math.Floor(ph)) * Math.PI) * jumpPower;
				target.position = Vector3.LerpUnclamped(start, endValue, p) + new Vector3(0, p >= 1f ? 0f : h, 0);
			}, 1f, duration);
			t.m_Ease = Ease.Linear; t.target = target;
			Sequence s = DOTween.Sequence(); s.target = target; s.Append(t);
			return s;
		}
		/// <summary>
		/// MoveBy and ScaleBy here are plain relative DOMove and DOScale tweens, and RotateBy is a
		/// plain WorldAxisAdd rotation. Two of them running at once overwrite each other's writes,
		/// while DOTween's blendable tweens add their changes together.
		/// </summary>
		public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false) { return DOMove(target, byValue, duration).SetRelative(); }
		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false) { return DOLocalMove(target, byValue, duration).SetRelative(); }
		public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration) { return DOScale(target, byValue, duration).SetRelative(); }
		public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) { return DORotate(target, byValue, duration, RotateMode.WorldAxisAdd); }
		public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration) { return Bind(DOTween.To(() => target.rotation, x => target.rotation = x, Quaternion.LookRotation(towards - target.position), duration), target); }

		static TweenerCore<Vector3, Vector3, NoOptions> AxisTween(DOGetter<Vector3> get, DOSetter<Vector3> set, int axis, float endValue, float duration) {
			TweenerCore<Vector3, Vector3, NoOptions> t = DOTween.To(get, set, Vector3.zero, duration);
			Vector3 e = Vector3.zero; e[axis] = endValue;
			t.m_EndSetting = e;
			t.m_EndFrom = (c, st, rel) => { Vector3 r = c; r[axis] = rel ? c[axis] + st[axis] : st[axis]; return r; };
			// only the one axis moves; the others follow the current value at every step
			t.m_Lerp = (a, b, k) => { Vector3 cur = get(); cur[axis] = a[axis] + (b[axis] - a[axis]) * k; return cur; };
			return t;
		}

		static TweenerCore<Quaternion, Vector3, NoOptions> RotateTween(DOGetter<Quaternion> get, DOSetter<Quaternion> set, Vector3 endValue, float duration, RotateMode mode) {
			TweenerCore<Quaternion, Vector3, NoOptions> t = new TweenerCore<Quaternion, Vector3, NoOptions>();
			t.getter = get; t.setter = set; t.m_Duration = duration; t.m_EndSetting = endValue; t.endValue = endValue;
			t.m_Add = (a, b) => a + b; t.m_Sub = (a, b) => a - b;
			t.easeOvershootOrAmplitude = DOTween.defaultEaseOvershootOrAmplitude;
			t.isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
			Quaternion baseRot = Quaternion.identity;
			switch (mode) {
				case RotateMode.LocalAxisAdd:
				case RotateMode.WorldAxisAdd:
					// startValue/endValue are 0 and the added angles; the rotation is applied on top of the start rotation
					t.m_FromValue = q => { baseRot = q; return Vector3.zero; };
					t.m_Lerp = (a, b, k) => Vector3.LerpUnclamped(a, b, k);
					t.m_ToValue = v => mode == RotateMode.LocalAxisAdd ? baseRot * Quaternion.Euler(v) : Quaternion.Euler(v) * baseRot;
					t.m_EndFrom = (c, st, rel) => st;
					break;
				case RotateMode.FastBeyond360:
					t.m_FromValue = q => q.eulerAngles;
					t.m_Lerp = (a, b, k) => Vector3.LerpUnclamped(a, b, k);
					t.m_ToValue = v => Quaternion.Euler(v);
					break;
				default:
					t.m_FromValue = q => q.eulerAngles;
					t.m_Lerp = (a, b, k) => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * k, a.y + Mathf.DeltaAngle(a.y, b.y) * k, a.z + Mathf.DeltaAngle(a.z, b.z) * k);
					t.m_ToValue = v => Quaternion.Euler(v);
					break;
			}
			TweenManager.Add(t);
			return t;
		}

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
		public static int DOKill(this Material target, bool complete = false) { return DOTween.Kill(target, complete); }
		public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Complete(target, withCallbacks); }
		public static int DOPause(this Component target) { return DOTween.Pause(target); }
		public static int DOPlay(this Component target) { return DOTween.Play(target); }
		public static int DORestart(this Component target, bool includeDelay = true) { return DOTween.Restart(target, includeDelay); }
		public static int DORewind(this Component target, bool includeDelay = true) { return DOTween.Rewind(target, includeDelay); }
		public static int DOTogglePause(this Component target) { return DOTween.TogglePause(target); }

		// --- Camera, Material, Light ---
		public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) { return Bind(DOTween.To(() => target.orthographicSize, x => target.orthographicSize = x, endValue, duration), target); }
		public static Tweener DOColor(this Camera target, Color endValue, float duration) { return Bind(DOTween.To(() => target.backgroundColor, x => target.backgroundColor = x, endValue, duration), target); }
		public static Tweener DOColor(this Material target, Color endValue, float duration) { return Bind(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target); }
		public static Tweener DOColor(this Material target, Color endValue, string property, float duration) { return Bind(DOTween.To(() => target.GetColor(property), x => target.SetColor(property, x), endValue, duration), target); }
		public static Tweener DOFade(this Material target, float endValue, float duration) { return Bind(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target); }
		public static Tweener DOFade(this Material target, float endValue, string property, float duration) { return Bind(DOTween.ToAlpha(() => target.GetColor(property), x => target.SetColor(property, x), endValue, duration), target); }
		public static Tweener DOFloat(this Material target, float endValue, string property, float duration) { return Bind(DOTween.To(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration), target); }
		public static Tweener DOOffset(this Material target, Vector2 endValue, float duration) { return Bind(DOTween.To(() => target.mainTextureOffset, x => target.mainTextureOffset = x, endValue, duration), target); }
		public static Tweener DOColor(this Light target, Color endValue, float duration) { return Bind(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target); }
		public static Tweener DOIntensity(this Light target, float endValue, float duration) { return Bind(DOTween.To(() => target.intensity, x => target.intensity = x, endValue, duration), target); }

		// --- SpriteRenderer (Sprite module) ---
		public static TweenerCore<Color, Color, NoOptions> DOColor(this SpriteRenderer target, Color endValue, float duration) { return Bind(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOFade(this SpriteRenderer target, float endValue, float duration) { return Bind(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target); }

		// --- Audio module ---
		public static TweenerCore<float, float, NoOptions> DOFade(this AudioSource target, float endValue, float duration) { return Bind(DOTween.To(() => target.volume, x => target.volume = x, Mathf.Clamp01(endValue), duration), target); }
		public static TweenerCore<float, float, NoOptions> DOPitch(this AudioSource target, float endValue, float duration) { return Bind(DOTween.To(() => target.pitch, x => target.pitch = x, endValue, duration), target); }
		public static TweenerCore<float, float, NoOptions> DOSetFloat(this UnityEngine.Audio.AudioMixer target, string floatName, float endValue, float duration) {
			return Bind(DOTween.To(() => { float v; target.GetFloat(floatName, out v); return v; }, x => target.SetFloat(floatName, x), endValue, duration), target);
		}

		// --- UI module ---
		public static TweenerCore<float, float, NoOptions> DOFade(this CanvasGroup target, float endValue, float duration) { return Bind(DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOColor(this Graphic target, Color endValue, float duration) { return Bind(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOFade(this Graphic target, float endValue, float duration) { return Bind(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOColor(this Image target, Color endValue, float duration) { return Bind(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOFade(this Image target, float endValue, float duration) { return Bind(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target); }
		public static TweenerCore<float, float, NoOptions> DOFillAmount(this Image target, float endValue, float duration) { return Bind(DOTween.To(() => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOColor(this Text target, Color endValue, float duration) { return Bind(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOFade(this Text target, float endValue, float duration) { return Bind(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOColor(this RawImage target, Color endValue, float duration) { return Bind(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOFade(this RawImage target, float endValue, float duration) { return Bind(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOColor(this Outline target, Color endValue, float duration) { return Bind(DOTween.To(() => target.effectColor, x => target.effectColor = x, endValue, duration), target); }
		public static TweenerCore<Color, Color, NoOptions> DOFade(this Outline target, float endValue, float duration) { return Bind(DOTween.ToAlpha(() => target.effectColor, x => target.effectColor = x, endValue, duration), target); }
		public static TweenerCore<Vector2, Vector2, NoOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration), target); }
		public static TweenerCore<Vector2, Vector2, NoOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) { return Bind(Axis2(() => target.anchoredPosition, x => target.anchoredPosition = x, 0, endValue, duration), target); }
		public static TweenerCore<Vector2, Vector2, NoOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) { return Bind(Axis2(() => target.anchoredPosition, x => target.anchoredPosition = x, 1, endValue, duration), target); }
		public static TweenerCore<Vector3, Vector3, NoOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration), target); }
		public static TweenerCore<Vector2, Vector2, NoOptions> DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.anchorMax, x => target.anchorMax = x, endValue, duration), target); }
		public static TweenerCore<Vector2, Vector2, NoOptions> DOAnchorMin(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.anchorMin, x => target.anchorMin = x, endValue, duration), target); }
		public static TweenerCore<Vector2, Vector2, NoOptions> DOPivot(this RectTransform target, Vector2 endValue, float duration) { return Bind(DOTween.To(() => target.pivot, x => target.pivot = x, endValue, duration), target); }
		public static TweenerCore<Vector2, Vector2, NoOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration), target); }
		public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) { return Bind(DOTween.Punch(() => target.anchoredPosition3D, x => target.anchoredPosition3D = x, punch, duration, vibrato, elasticity), target); }
		public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) { return Bind(DOTween.Shake(() => target.anchoredPosition3D, x => target.anchoredPosition3D = x, duration, new Vector3(strength, strength, 0), vibrato, randomness, fadeOut), target); }
		public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.normalizedPosition, x => target.normalizedPosition = x, endValue, duration), target); }
		public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.horizontalNormalizedPosition, x => target.horizontalNormalizedPosition = x, endValue, duration), target); }
		public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.verticalNormalizedPosition, x => target.verticalNormalizedPosition = x, endValue, duration), target); }
		public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false) { return Bind(DOTween.To(() => target.value, x => target.value = x, endValue, duration), target); }
		/// <summary>
		/// richTextEnabled, scrambleMode and scrambleChars are ignored, and the tween starts with a
		/// linear ease; DOTween honors them and starts with its default ease.
		/// </summary>
		public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null) {
			string start = null;
			TweenerCore<float, float, NoOptions> t = DOTween.To(() => 0f, p => {
				if (start == null) start = target.text ?? "";
				int n = (int)Math.Round(endValue.Length * p);
				target.text = p >= 1f ? endValue : endValue.Substring(0, Math.Min(n, endValue.Length)) + (n < start.Length ? start.Substring(Math.Min(n, start.Length)) : "");
			}, 1f, duration);
			t.m_Ease = Ease.Linear;
			return Bind(t, target);
		}

		static TweenerCore<Vector2, Vector2, NoOptions> Axis2(DOGetter<Vector2> get, DOSetter<Vector2> set, int axis, float endValue, float duration) {
			TweenerCore<Vector2, Vector2, NoOptions> t = DOTween.To(get, set, Vector2.zero, duration);
			Vector2 e = Vector2.zero; e[axis] = endValue;
			t.m_EndSetting = e;
			t.m_EndFrom = (c, st, rel) => { Vector2 r = c; r[axis] = rel ? c[axis] + st[axis] : st[axis]; return r; };
			t.m_Lerp = (a, b, k) => { Vector2 cur = get(); cur[axis] = a[axis] + (b[axis] - a[axis]) * k; return cur; };
			return t;
		}
	}
}
