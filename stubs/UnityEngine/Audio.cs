// Stands in for the engine's AudioSource and AudioListener: they keep their settings and make no
// sound; a source counts as playing until its clip's length has passed on the game clock.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed class AudioSource : Behaviour
	{
		float m_endsAt = -1f;
		bool m_paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool bypassEffects { get; set; }
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float dopplerLevel { get; set; } = 1f;
		public int priority { get; set; } = 128;
		public AudioRolloffMode rolloffMode { get; set; }
		/// <summary>
		/// time and timeSamples never advance in this stub, unlike Unity, where they follow
		/// playback.
		/// </summary>
		public float time { get; set; }
		public int timeSamples { get; set; }
		public bool isPlaying
		{
			get { return !m_paused && m_endsAt >= 0f && (loop || Time.time < m_endsAt); }
		}

		public void Play() { m_paused = false; m_endsAt = Time.time + (clip == null ? 0f : clip.length); }
		/// <summary>
		/// Plays at once and ignores the delay, unlike Unity, which waits that many samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); m_endsAt += delay; }
		public void PlayScheduled(double time) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_endsAt = -1f; m_paused = false; }
		public void Pause() { m_paused = true; }
		public void UnPause() { m_paused = false; }
		public void SetScheduledEndTime(double time) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
