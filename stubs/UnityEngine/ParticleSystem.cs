// Stands in for the engine's ParticleSystem: it keeps its settings and emits nothing; a played
// system counts as playing until its duration has passed on the game clock (or while looping).
namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public sealed class ParticleSystem : Component
	{
		float m_startedAt = -1f;
		bool m_paused;

		public struct MinMaxCurve
		{
			public float constant { get; set; }
			public float constantMin { get; set; }
			public float constantMax { get; set; }
			public MinMaxCurve(float constant) : this() { this.constant = constantMin = constantMax = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public Color color { get; set; }
			public Color colorMin { get; set; }
			public Color colorMax { get; set; }
			public MinMaxGradient(Color color) : this() { this.color = colorMin = colorMax = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct MainModule
		{
			readonly ParticleSystem m_system;
			internal MainModule(ParticleSystem system) { m_system = system; }
			public float duration { get { return m_system.duration; } set { m_system.duration = value; } }
			public bool loop { get { return m_system.loop; } set { m_system.loop = value; } }
			public bool playOnAwake { get { return m_system.playOnAwake; } set { m_system.playOnAwake = value; } }
			/// <summary>
			/// Each setter keeps only the constant of the curve or gradient it is given, so a range
			/// or curve mode set here is lost; the engine keeps the whole curve.
			/// </summary>
			public MinMaxCurve startDelay { get { return m_system.startDelay; } set { m_system.startDelay = value.constant; } }
			public MinMaxCurve startLifetime { get { return m_system.startLifetime; } set { m_system.startLifetime = value.constant; } }
			public MinMaxCurve startSpeed { get { return m_system.startSpeed; } set { m_system.startSpeed = value.constant; } }
			public MinMaxCurve startSize { get { return m_system.startSize; } set { m_system.startSize = value.constant; } }
			public MinMaxCurve startRotation { get { return m_system.startRotation; } set { m_system.startRotation = value.constant; } }
			public MinMaxGradient startColor { get { return m_system.startColor; } set { m_system.startColor = value.color; } }
			public float simulationSpeed { get { return m_system.playbackSpeed; } set { m_system.playbackSpeed = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return m_system.simulationSpace; } set { m_system.simulationSpace = value; } }
			public int maxParticles { get { return m_system.maxParticles; } set { m_system.maxParticles = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_system;
			internal EmissionModule(ParticleSystem system) { m_system = system; }
			public bool enabled { get { return m_system.enableEmission; } set { m_system.enableEmission = value; } }
			public MinMaxCurve rateOverTime { get { return m_system.emissionRate; } set { m_system.emissionRate = value.constant; } }
			public MinMaxCurve rate { get { return m_system.emissionRate; } set { m_system.emissionRate = value.constant; } }
		}

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1f;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public ParticleSystemSimulationSpace simulationSpace { get; set; }
		public int particleCount { get { return 0; } }
		/// <summary>
		/// Setting time does nothing here, while the engine moves the playback position.
		/// </summary>
		public float time { get { return m_startedAt < 0f ? 0f : Mathf.Min(Time.time - m_startedAt, duration); } set { } }
		public bool isPlaying { get { return !m_paused && m_startedAt >= 0f && (loop || Time.time - m_startedAt < duration); } }
		public bool isStopped { get { return m_startedAt < 0f; } }
		public bool isPaused { get { return m_paused; } }
		public bool isEmitting { get { return isPlaying; } }

		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		/// <summary>
		/// Play always restarts the clock, so a paused system starts over here instead of resuming
		/// as in the engine, and time keeps counting while it is paused.
		/// </summary>
		public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.m_startedAt = Time.time; p.m_paused = false; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.m_startedAt = -1f; p.m_paused = false; } }
		/// <summary>
		/// stopBehavior is ignored and the system stops at once; in the engine, StopEmitting lets
		/// particles already emitted live on.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_paused = true; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		/// <summary>
		/// Simulate does nothing here, whereas in the engine it advances the system by t seconds.
		/// </summary>
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public void Emit(int count) { }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p.isPlaying) return true; return false; }
	}

	public sealed class ParticleSystemRenderer : Renderer { }
}
