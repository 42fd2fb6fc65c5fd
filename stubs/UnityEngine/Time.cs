// Stands in for the engine's Time: the game clock, advanced by the frame loop.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static double s_time, s_unscaledTime, s_levelLoad;

		public static float time { get { return (float)s_time; } }
		public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoad); } }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get { return (float)s_unscaledTime; } }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// smoothDeltaTime and fixedTime just echo deltaTime and time here, unlike Unity, which
		/// smooths the former over frames and gives the last fixed step's time for the latter.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedTime { get { return time; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static int renderedFrameCount { get { return frameCount; } }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
		public static int captureFramerate { get; set; }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			s_unscaledTime += step;
			s_time += deltaTime;
		}

		internal static void ResetTime()
		{
			s_time = s_unscaledTime = s_levelLoad = 0;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}

		internal static void LevelLoaded() { s_levelLoad = s_time; }
	}
}
