// Stands in for the engine's Screen: a 1024x768 display, until SetResolution (logged) sets another.
namespace UnityEngine
{
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int s_width = 1024, s_height = 768;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		/// <summary>
		/// Fixed at 96 in this stub, unlike Unity, which reports the display's DPI (0 when it is
		/// unknown).
		/// </summary>
		public static float dpi { get { return 96f; } }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool showCursor { get; set; } = true;
		public static Resolution currentResolution { get { return new Resolution { width = s_width, height = s_height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static Rect safeArea { get { return new Rect(0f, 0f, s_width, s_height); } }

		public static void SetResolution(int width, int height, bool fullscreen) { s_width = width; s_height = height; fullScreen = fullscreen; Debug.Log("Screen: " + width + "x" + height + (fullscreen ? ", full screen" : ", windowed")); }
		/// <summary>
		/// The preferred refresh rate is ignored here, unlike Unity, which asks the display for it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
	}
}
