// Stands in for the engine's Application: the running program (a desktop player, not the editor),
// its data folder, log hook and URLs.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Gives fixed answers for a Linux desktop player and creates its data and cache folders each
	/// time they are read. Quit runs the quitting event and then QuitHandler. Notify passes each
	/// log message to the one registered callback and to the event's subscribers.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, LinuxEditor = 16,
		WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27, tvOS = 31
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = Hugarian
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback s_registered;
		public static event LogCallback logMessageReceived;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isFocused { get { return true; } }
		public static bool runInBackground { get; set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "5.6.0"; } }
		public static string bundleIdentifier { get { return identifier; } }
		public static string identifier { get { return "com.example.gameclient"; } }
		public static string productName { get { return "game-client"; } }
		public static string companyName { get { return ""; } }
		public static string absoluteURL { get { return ""; } }
		public static string srcValue { get { return ""; } }
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return false; } }

		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		// The environment variable GAME_DATA_DIR, else ~/.local/share/game-client.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-client");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string temporaryCachePath
		{
			get
			{
				string dir = Path.Combine(Path.GetTempPath(), "game-client");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static event Action quitting;

		// Set by the player: what Quit does (the stand-in does not end the process by itself).
		public static Action QuitHandler;
		public static void Quit() { if (quitting != null) quitting(); if (QuitHandler != null) QuitHandler(); }
		public static void CancelQuit() { }

		/// <summary>
		/// Only logs the URL, while Unity opens it in a browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		// No page hosts the player: the call the page would get is logged.
		public static void ExternalCall(string functionName, params object[] args) { Debug.Log("ExternalCall: " + string.Join(" ", new object[] { functionName }.Concat(args))); }
		public static void ExternalEval(string script) { }
		public static void RegisterLogCallback(LogCallback handler) { s_registered = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_registered = handler; }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }
		public static float GetStreamProgressForLevel(int levelIndex) { return 1f; }
		public static float GetStreamProgressForLevel(string levelName) { return 1f; }
		/// <summary>
		/// Writes no file here, while Unity saves a screenshot.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }

		internal static void Notify(string condition, string stackTrace, LogType type)
		{
			LogCallback once = s_registered;
			if (once != null) once(condition, stackTrace, type);
			LogCallback all = logMessageReceived;
			if (all != null) all(condition, stackTrace, type);
		}
	}
}
