// Stands in for the engine's device and platform services: TouchScreenKeyboard (not drawn; takes the player's typing),
// AndroidJavaObject/AndroidJavaClass/AndroidJavaRunnable/AndroidJNI (not available on this platform), Handheld,
// SystemInfo, QualitySettings, Caching and the Profiler.
using System;

namespace UnityEngine
{
	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	public class TouchScreenKeyboard
	{
		public static bool isSupported { get { return false; } }
		public static bool visible { get { return false; } }
		public static bool hideInput { get; set; }
		public static Rect area { get { return new Rect(0f, 0f, 0f, 0f); } }
		public string text { get; set; } = "";
		public bool active { get; set; }
		public bool done { get; private set; }
		public bool wasCanceled { get; private set; }

		// The keyboard opened last; the player's typing goes onto it.
		static TouchScreenKeyboard s_opened;

		// Nothing is drawn: the one opened is active, with the text it was given, until its opener sets active false.
		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text, keyboardType, autocorrection, multiline, false); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text, keyboardType, autocorrection, multiline, secure, false); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, ""); }
		/// <summary>
		/// All options after the text are ignored, and done and wasCanceled are never set, so they
		/// stay false; in the engine they turn true when the player finishes or cancels the
		/// keyboard.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return s_opened = new TouchScreenKeyboard { text = text ?? "", active = true };
		}

		/// <summary>The keys (not in the engine): the player types text on the keyboard opened last, while it is active.</summary>
		public static void Type(string text)
		{
			if (s_opened != null && s_opened.active) s_opened.text = text;
		}
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	// No Java runtime here: calls do nothing and answer the default (0, false, null; a blank Java
	// object where an object is asked for).
	public class AndroidJavaObject : IDisposable
	{
		static T Answer<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
		public AndroidJavaObject(string className, params object[] args) { }
		internal AndroidJavaObject() { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(); }
		public T Get<T>(string fieldName) { return Answer<T>(); }
		public void Set<T>(string fieldName, T val) { }
		public T GetStatic<T>(string fieldName) { return Answer<T>(); }
		public void SetStatic<T>(string fieldName, T val) { }
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}

	public delegate void AndroidJavaRunnable();

	public class AndroidJavaProxy
	{
		/// <summary>
		/// Never assigned, so it stays null in this stub; the engine's proxy fills it with the Java
		/// interface class named in the constructor.
		/// </summary>
		public readonly AndroidJavaClass javaInterface;
		public AndroidJavaProxy(string javaInterface) { }
		public virtual AndroidJavaObject Invoke(string methodName, object[] args) { return null; }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return -1; }
		public static int DetachCurrentThread() { return -1; }
	}

	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}

	public enum iOSActivityIndicatorStyle { DontShow = -1, WhiteLarge = 0, White = 1, Gray = 2 }
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }
	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	public static class Handheld
	{
		public static bool use32BitDisplayBuffer { get; set; }
		/// <summary>
		/// Does nothing here, where the engine vibrates the device on handhelds that support it.
		/// </summary>
		public static void Vibrate() { }
		public static void SetActivityIndicatorStyle(iOSActivityIndicatorStyle style) { }
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static int GetActivityIndicatorStyle() { return -1; }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
		public static bool PlayFullScreenMovie(string path) { return false; }
		public static bool PlayFullScreenMovie(string path, Color bgColor) { return false; }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return false; }
	}

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public static class SystemInfo
	{
		public const string unsupportedIdentifier = "n/a";
		public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// A fixed 4096 here, where the engine reports the device's memory in megabytes;
		/// processorType, graphicsMemorySize and the graphics device strings below are likewise
		/// fixed rather than read from the hardware.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "x86_64"; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static string graphicsDeviceName { get { return "none"; } }
		public static string graphicsDeviceVendor { get { return "none"; } }
		public static string graphicsDeviceVersion { get { return "none"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int maxTextureSize { get { return 4096; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static int supportedRenderTargetCount { get { return 1; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsVibration { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		/// <summary>
		/// Every format is reported as supported here, while the engine answers by what the
		/// graphics device can do.
		/// </summary>
		public static bool SupportsTextureFormat(TextureFormat format) { return true; }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}

	public static class QualitySettings
	{
		/// <summary>
		/// The level names and the starting level are fixed here; in the engine they come from the
		/// project's quality settings.
		/// </summary>
		static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int s_level = 3;
		public static string[] names { get { return (string[])s_names.Clone(); } }
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index) { s_level = Mathf.Clamp(index, 0, s_names.Length - 1); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
		public static void IncreaseLevel() { SetQualityLevel(s_level + 1); }
		public static void DecreaseLevel() { SetQualityLevel(s_level - 1); }
		public static int vSyncCount { get; set; } = 1;
		public static int pixelLightCount { get; set; } = 2;
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
		public static int maximumLODLevel { get; set; }
		public static float lodBias { get; set; } = 1f;
		public static float shadowDistance { get; set; } = 40f;
		public static AnisotropicFiltering anisotropicFiltering { get; set; }
	}

	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

	// Asset bundles are never downloaded, so nothing is cached.
	public static class Caching
	{
		public static bool enabled { get; set; } = true;
		public static bool ready { get { return true; } }
		public static long spaceOccupied { get { return 0; } }
		public static long spaceFree { get { return maximumAvailableDiskSpace; } }
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
		public static int expirationDelay { get; set; } = 150 * 24 * 3600;
		public static bool compressionEnabled { get; set; } = true;
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool IsVersionCached(string url, Hash128 hash) { return false; }
		public static bool MarkAsUsed(string url, int version) { return false; }
		public static bool MarkAsUsed(string url, Hash128 hash) { return false; }
		public static bool CleanCache() { return true; }
		public static bool ClearCache() { return true; }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static bool supported { get { return false; } }
		public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); } }
		public static long usedHeapSizeLong { get { return GC.GetTotalMemory(false); } }
		public static uint GetMonoUsedSize() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
		public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
		public static uint GetMonoHeapSize() { return (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().HeapSizeBytes); }
		public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
		public static uint GetTotalAllocatedMemory() { return GetMonoUsedSize(); }
		public static uint GetTotalReservedMemory() { return GetMonoHeapSize(); }
		public static void BeginSample(string name) { }
		public static void BeginSample(string name, Object targetObject) { }
		public static void EndSample() { }
	}
}
