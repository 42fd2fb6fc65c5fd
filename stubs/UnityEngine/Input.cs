// Stands in for the engine's Input: one finger on the touch screen (also seen as the mouse's left
// button, as the engine simulates the mouse with touches), fed from outside through SetTouch (the
// player's press and drag); no keys are ever down.
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public TouchType type { get; set; }
	}

	public static class Input
	{
		// The finger: down or not, where, and the frames in which it went down, last moved and went up.
		static bool s_down;
		static Vector2 s_position, s_delta;
		static int s_downFrame = -1, s_moveFrame = -1, s_upFrame = -1;

		/// <summary>
		/// The touch screen's hook (not in the engine): the finger is down (or lifted) at a screen
		/// position (pixels, y up) from now on; the next frame sees the touch begin, move or end.
		/// </summary>
		public static void SetTouch(Vector2 position, bool down)
		{
			int frame = Time.frameCount + 1;
			if (down && !s_down) s_downFrame = frame;
			else if (!down && s_down) s_upFrame = frame;
			else if (position != s_position) s_moveFrame = frame;
			s_delta = s_down ? position - s_position : Vector2.zero;
			s_down = down;
			s_position = position;
		}

		internal static void Reset()
		{
			s_down = false;
			s_downFrame = s_moveFrame = s_upFrame = -1;
		}

		static bool Touching { get { return s_down || s_upFrame == Time.frameCount; } }

		static Touch Current
		{
			get
			{
				int frame = Time.frameCount;
				TouchPhase phase = !s_down ? TouchPhase.Ended : s_downFrame == frame ? TouchPhase.Began
					: s_moveFrame == frame ? TouchPhase.Moved : TouchPhase.Stationary;
				return new Touch { fingerId = 0, position = s_position, rawPosition = s_position, tapCount = 1, phase = phase,
					deltaPosition = phase == TouchPhase.Moved ? s_delta : Vector2.zero, deltaTime = Time.deltaTime };
			}
		}

		public static int touchCount { get { return Touching ? 1 : 0; } }
		public static Touch[] touches { get { return Touching ? new[] { Current } : new Touch[0]; } }
		public static Touch GetTouch(int index) { if (index != 0 || !Touching) throw new System.ArgumentException("Index out of bounds."); return Current; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return false; } }
		public static bool mousePresent { get { return true; } }
		public static Vector3 mousePosition { get { return s_position; } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }
		public static string inputString { get { return ""; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down && s_downFrame == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_down && s_upFrame == Time.frameCount; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static void ResetInputAxes() { }
	}
}
