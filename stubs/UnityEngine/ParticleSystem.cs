// Stand-in for Unity's ParticleSystem (no Unity runs here): no particles; it "plays" for its duration (+ lifetime) of simulated time.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
	public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
	public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
	public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }

	public sealed class ParticleSystemRenderer : Renderer
	{
		public ParticleSystemRenderMode renderMode { get; set; }
		public float lengthScale { get; set; } = 2f;
		public Mesh mesh { get; set; }
		public float minParticleSize { get; set; }
		public float maxParticleSize { get; set; } = 0.5f;
	}

	public sealed class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Loop = true;
		[SerializeField] MinMaxCurve m_StartDelay = 0f;
		[SerializeField] MinMaxCurve m_StartLifetime = 5f;
		[SerializeField] MinMaxCurve m_StartSpeed = 5f;
		[SerializeField] MinMaxCurve m_StartSize = 1f;
		[SerializeField] MinMaxCurve m_StartRotation = 0f;
		[SerializeField] MinMaxGradient m_StartColor = Color.white;
		[SerializeField] float m_SimulationSpeed = 1f;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] int m_MaxParticles = 1000;
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] MinMaxCurve m_RateOverTime = 10f;
		[SerializeField] ParticleSystemSimulationSpace m_SimulationSpace;
		[SerializeField] float m_GravityModifier;
		double m_StartedAt = -1;
		double m_PausedAt = -1;

		public ParticleSystem() { m_StartedAt = EngineCore.GameTime; }

		float Elapsed { get { return m_StartedAt < 0 ? 0f : (float)(((m_PausedAt >= 0) ? m_PausedAt : EngineCore.GameTime) - m_StartedAt) * m_SimulationSpeed; } }
		bool SelfAlive { get { if (m_StartedAt < 0 || (object)gameObject == null || !gameObject.activeInHierarchy) return false; if (!m_PlayOnAwake && !m_Played) return false; return m_Loop || Elapsed < m_StartDelay.constantMax + m_Duration + m_StartLifetime.constantMax; } }
		bool SelfEmitting { get { if (m_StartedAt < 0 || (object)gameObject == null || !gameObject.activeInHierarchy) return false; if (!m_PlayOnAwake && !m_Played) return false; return m_Loop || Elapsed < m_StartDelay.constantMax + m_Duration; } }
		bool m_Played;
		List<ParticleSystem> Systems(bool withChildren) { List<ParticleSystem> r = new List<ParticleSystem>(); if (withChildren) r.AddRange(GetComponentsInChildren<ParticleSystem>(true)); else r.Add(this); return r; }

		public bool isPlaying { get { return m_PausedAt < 0 && SelfEmitting || (m_PausedAt < 0 && SelfAlive); } }
		public bool isEmitting { get { return m_PausedAt < 0 && SelfEmitting; } }
		public bool isStopped { get { return !SelfAlive; } }
		public bool isPaused { get { return m_PausedAt >= 0; } }
		/// <summary>
		/// Reports 1 while the system counts as alive and 0 otherwise, unlike Unity, which gives
		/// the real number of live particles.
		/// </summary>
		public int particleCount { get { return SelfAlive ? 1 : 0; } }
		public float time { get { return m_Loop && m_Duration > 0 ? Elapsed % m_Duration : Math.Min(Elapsed, m_Duration); } set { m_StartedAt = EngineCore.GameTime - value; } }
		public uint randomSeed { get; set; }
		public bool useAutoRandomSeed { get; set; } = true;

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { if (p.m_PausedAt >= 0) { p.m_StartedAt += EngineCore.GameTime - p.m_PausedAt; p.m_PausedAt = -1; } else if (!p.SelfAlive || !p.m_Played) { p.m_StartedAt = EngineCore.GameTime; } p.m_Played = true; } }
		public void Stop() { Stop(true); }
		/// <summary>
		/// Stops the system at once, so isStopped turns true and IsAlive false immediately. In
		/// Unity, Stop() defaults to StopEmitting, which leaves existing particles alive until
		/// their lifetime ends.
		/// </summary>
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.m_StartedAt = -1; p.m_PausedAt = -1; } }
		/// <summary>
		/// The stopBehavior argument is ignored here, so StopEmittingAndClear and StopEmitting both
		/// stop at once.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p.m_StartedAt >= 0 && p.m_PausedAt < 0) p.m_PausedAt = EngineCore.GameTime; }
		/// <summary>
		/// Clear does nothing in this stub; Unity removes all live particles.
		/// </summary>
		public void Clear() { }
		public void Clear(bool withChildren) { }
		/// <summary>
		/// Simulate does nothing here, so it neither advances time nor restarts, unlike Unity,
		/// which fast-forwards the system by t seconds.
		/// </summary>
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p.SelfAlive) return true; return false; }
		/// <summary>
		/// Emit does nothing here; Unity emits count particles at once.
		/// </summary>
		public void Emit(int count) { }
		public void Emit(EmitParams emitParams, int count) { }
		public void SetParticles(Particle[] particles, int size) { }
		/// <summary>
		/// Always returns 0 and leaves the array untouched, unlike Unity, which copies the live
		/// particles into it and returns how many it copied.
		/// </summary>
		public int GetParticles(Particle[] particles) { return 0; }

		// legacy properties
		[Obsolete] public bool enableEmission { get { return m_EmissionEnabled; } set { m_EmissionEnabled = value; } }
		[Obsolete] public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		[Obsolete] public float emissionRate { get { return m_RateOverTime.constantMax; } set { m_RateOverTime = value; } }
		[Obsolete] public float startDelay { get { return m_StartDelay.constantMax; } set { m_StartDelay = value; } }
		[Obsolete] public float startLifetime { get { return m_StartLifetime.constantMax; } set { m_StartLifetime = value; } }
		[Obsolete] public float startSpeed { get { return m_StartSpeed.constantMax; } set { m_StartSpeed = value; } }
		[Obsolete] public float startSize { get { return m_StartSize.constantMax; } set { m_StartSize = value; } }
		[Obsolete] public float startRotation { get { return m_StartRotation.constantMax; } set { m_StartRotation = value; } }
		[Obsolete] public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }
		[Obsolete] public float playbackSpeed { get { return m_SimulationSpeed; } set { m_SimulationSpeed = value; } }
		[Obsolete] public float gravityModifier { get { return m_GravityModifier; } set { m_GravityModifier = value; } }
		[Obsolete] public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }
		[Obsolete] public ParticleSystemSimulationSpace simulationSpace { get { return m_SimulationSpace; } set { m_SimulationSpace = value; } }
		public float duration { get { return m_Duration; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		/// <summary>
		/// Each of these module getters returns a new struct with no link to the system, so values
		/// written through it are lost. In Unity, a module is a view onto the system, and writes
		/// through it persist.
		/// </summary>
		public ShapeModule shape { get { return new ShapeModule(); } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(); } }
		public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(); } }
		public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(); } }
		public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(); } }

		[Serializable]
		public struct MinMaxCurve
		{
			[SerializeField] ParticleSystemCurveMode m_Mode;
			[SerializeField] float m_ConstantMin;
			[SerializeField] float m_ConstantMax;
			[SerializeField] float m_CurveMultiplier;
			public MinMaxCurve(float constant) { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMin = constant; m_ConstantMax = constant; m_CurveMultiplier = 1f; }
			public MinMaxCurve(float min, float max) { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; m_CurveMultiplier = 1f; }
			/// <summary>
			/// The curve is dropped here, and the curve property below reads null and ignores
			/// writes, unlike Unity, which keeps the curve and evaluates it.
			/// </summary>
			public MinMaxCurve(float multiplier, AnimationCurve curve) { m_Mode = ParticleSystemCurveMode.Curve; m_ConstantMin = multiplier; m_ConstantMax = multiplier; m_CurveMultiplier = multiplier; }
			public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
			public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; m_ConstantMin = value; } }
			public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
			public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
			public float curveMultiplier { get { return m_CurveMultiplier; } set { m_CurveMultiplier = value; } }
			public AnimationCurve curve { get { return null; } set { } }
			public float Evaluate(float time) { return m_ConstantMax; }
			public float Evaluate(float time, float lerpFactor) { return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor); }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		[Serializable]
		public struct MinMaxGradient
		{
			[SerializeField] Color m_ColorMin;
			[SerializeField] Color m_ColorMax;
			[SerializeField] ParticleSystemGradientMode m_Mode;
			public MinMaxGradient(Color color) { m_ColorMin = color; m_ColorMax = color; m_Mode = ParticleSystemGradientMode.Color; }
			public MinMaxGradient(Color min, Color max) { m_ColorMin = min; m_ColorMax = max; m_Mode = ParticleSystemGradientMode.TwoColors; }
			public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
			public Color color { get { return m_ColorMax; } set { m_ColorMax = value; m_ColorMin = value; } }
			public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
			public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }
			public Color Evaluate(float time) { return m_ColorMax; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct MainModule
		{
			readonly ParticleSystem m_PS;
			internal MainModule(ParticleSystem ps) { m_PS = ps; }
			public float duration { get { return m_PS.m_Duration; } set { m_PS.m_Duration = value; } }
			public bool loop { get { return m_PS.m_Loop; } set { m_PS.m_Loop = value; } }
			public MinMaxCurve startDelay { get { return m_PS.m_StartDelay; } set { m_PS.m_StartDelay = value; } }
			public float startDelayMultiplier { get { return m_PS.m_StartDelay.constantMax; } set { m_PS.m_StartDelay = value; } }
			public MinMaxCurve startLifetime { get { return m_PS.m_StartLifetime; } set { m_PS.m_StartLifetime = value; } }
			public float startLifetimeMultiplier { get { return m_PS.m_StartLifetime.constantMax; } set { m_PS.m_StartLifetime = value; } }
			public MinMaxCurve startSpeed { get { return m_PS.m_StartSpeed; } set { m_PS.m_StartSpeed = value; } }
			public MinMaxCurve startSize { get { return m_PS.m_StartSize; } set { m_PS.m_StartSize = value; } }
			public MinMaxCurve startRotation { get { return m_PS.m_StartRotation; } set { m_PS.m_StartRotation = value; } }
			public MinMaxGradient startColor { get { return m_PS.m_StartColor; } set { m_PS.m_StartColor = value; } }
			public float simulationSpeed { get { return m_PS.m_SimulationSpeed; } set { m_PS.m_SimulationSpeed = value; } }
			public bool playOnAwake { get { return m_PS.m_PlayOnAwake; } set { m_PS.m_PlayOnAwake = value; } }
			public int maxParticles { get { return m_PS.m_MaxParticles; } set { m_PS.m_MaxParticles = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return m_PS.m_SimulationSpace; } set { m_PS.m_SimulationSpace = value; } }
			public MinMaxCurve gravityModifier { get { return m_PS.m_GravityModifier; } set { m_PS.m_GravityModifier = value.constantMax; } }
			/// <summary>
			/// These are plain properties on a copied struct, so they are not kept on the system,
			/// unlike the same settings in Unity.
			/// </summary>
			public ParticleSystemScalingMode scalingMode { get; set; }
			public bool prewarm { get; set; }
		}
		public struct EmissionModule
		{
			readonly ParticleSystem m_PS;
			internal EmissionModule(ParticleSystem ps) { m_PS = ps; }
			public bool enabled { get { return m_PS.m_EmissionEnabled; } set { m_PS.m_EmissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return m_PS.m_RateOverTime; } set { m_PS.m_RateOverTime = value; } }
			public float rateOverTimeMultiplier { get { return m_PS.m_RateOverTime.constantMax; } set { m_PS.m_RateOverTime = value; } }
			[Obsolete] public MinMaxCurve rate { get { return m_PS.m_RateOverTime; } set { m_PS.m_RateOverTime = value; } }
			public MinMaxCurve rateOverDistance { get; set; }
			/// <summary>
			/// burstCount is always 0 and SetBursts ignores its bursts, whereas Unity stores and
			/// emits them.
			/// </summary>
			public int burstCount { get { return 0; } set { } }
			public void SetBursts(Burst[] bursts) { }
		}
		public struct Burst { public Burst(float time, short count) { } public Burst(float time, short minCount, short maxCount) { } }
		public struct ShapeModule { public bool enabled { get; set; } public float radius { get; set; } public float angle { get; set; } }
		public struct ColorOverLifetimeModule { public bool enabled { get; set; } public MinMaxGradient color { get; set; } }
		public struct SizeOverLifetimeModule { public bool enabled { get; set; } public MinMaxCurve size { get; set; } }
		public struct VelocityOverLifetimeModule { public bool enabled { get; set; } public MinMaxCurve x { get; set; } public MinMaxCurve y { get; set; } public MinMaxCurve z { get; set; } }
		public struct TextureSheetAnimationModule { public bool enabled { get; set; } public int numTilesX { get; set; } public int numTilesY { get; set; } }
		public struct EmitParams { public Vector3 position { get; set; } public Vector3 velocity { get; set; } public float startSize { get; set; } public float startLifetime { get; set; } public Color32 startColor { get; set; } }
		public struct Particle { public Vector3 position { get; set; } public Vector3 velocity { get; set; } public float remainingLifetime { get; set; } public float startLifetime { get; set; } public Color32 startColor { get; set; } public float startSize { get; set; } public float rotation { get; set; } }
	}
}
