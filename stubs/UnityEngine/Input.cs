// Stand-in for Unity's Input, KeyCode and Touch (no Unity runs here); the host (Engine.Touch/Drag/Key) feeds the state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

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
		public float pressure { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Input
	{
		static readonly bool[] s_Held = new bool[3];
		static readonly bool[] s_Down = new bool[3];
		static readonly bool[] s_Up = new bool[3];
		static Vector3 s_MousePosition;
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
		static readonly List<Touch> s_Touches = new List<Touch>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return true; } }
		/// <summary>
		/// Fixed values: no mouse, and the next three members give zero scroll, zero acceleration
		/// and no typed text, unlike Unity, which reports the device state.
		/// </summary>
		public static bool mousePresent { get { return false; } }
		public static bool anyKey { get { return s_Keys.Count > 0 || s_Held[0] || s_Held[1] || s_Held[2]; } }
		public static bool anyKeyDown { get { return s_KeysDown.Count > 0 || s_Down[0] || s_Down[1] || s_Down[2]; } }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static string inputString { get { return ""; } }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Held[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_Down[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_Up[button]; }
		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch[] touches { get { return s_Touches.ToArray(); } }
		public static Touch GetTouch(int index) { if (index < 0 || index >= s_Touches.Count) throw new ArgumentException("Index out of bounds."); return s_Touches[index]; }
		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }
		/// <summary>
		/// An unknown key name gives false here, while Unity throws an ArgumentException. This
		/// parser also accepts aliases such as "esc" and "back".
		/// </summary>
		public static bool GetKey(string name) { KeyCode k; return TryParseKey(name, out k) && GetKey(k); }
		public static bool GetKeyDown(string name) { KeyCode k; return TryParseKey(name, out k) && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { KeyCode k; return TryParseKey(name, out k) && GetKeyUp(k); }
		/// <summary>
		/// Always false, since this stub has no Input Manager buttons. GetButtonDown below knows
		/// only "Cancel" (Escape) and "Submit" (Return), while Unity reads the configured buttons.
		/// </summary>
		public static bool GetButton(string name) { return false; }
		public static bool GetButtonDown(string name) { return name == "Cancel" && s_KeysDown.Contains(KeyCode.Escape) || name == "Submit" && s_KeysDown.Contains(KeyCode.Return); }
		public static bool GetButtonUp(string name) { return false; }
		/// <summary>
		/// Every axis reads 0 here. Unity returns the configured axis value and throws for an axis
		/// that is not set up.
		/// </summary>
		public static float GetAxis(string name) { return 0f; }
		public static float GetAxisRaw(string name) { return 0f; }
		/// <summary>
		/// Does nothing here, while Unity zeroes all axes for a frame.
		/// </summary>
		public static void ResetInputAxes() { }

		internal static bool TryParseKey(string name, out KeyCode k) {
			if (name == null) { k = KeyCode.None; return false; }
			string n = name.Trim();
			switch (n.ToLowerInvariant()) {
				case "up": k = KeyCode.UpArrow; return true;
				case "down": k = KeyCode.DownArrow; return true;
				case "left": k = KeyCode.LeftArrow; return true;
				case "right": k = KeyCode.RightArrow; return true;
				case "enter": k = KeyCode.Return; return true;
				case "esc": k = KeyCode.Escape; return true;
				case "back": k = KeyCode.Escape; return true;
			}
			if (n.Length == 1 && char.IsDigit(n[0])) n = "Alpha" + n;
			n = n.Replace(" ", "");
			return Enum.TryParse(n, true, out k) && Enum.IsDefined(typeof(KeyCode), k);
		}

		// --- host feeding ---
		internal static void BeginPress(int button, Vector2 pos) {
			s_MousePosition = pos; s_Held[button] = true; s_Down[button] = true; s_Up[button] = false;
			s_Touches.Clear();
			Touch t = new Touch(); t.fingerId = 0; t.position = pos; t.rawPosition = pos; t.phase = TouchPhase.Began; t.tapCount = 1; t.deltaTime = Time.deltaTime;
			s_Touches.Add(t);
		}
		internal static void MovePress(int button, Vector2 pos) {
			Vector2 old = s_MousePosition;
			s_MousePosition = pos; s_Down[button] = false; s_Up[button] = false;
			s_Touches.Clear();
			Touch t = new Touch(); t.fingerId = 0; t.position = pos; t.rawPosition = pos; t.deltaPosition = pos - old; t.phase = TouchPhase.Moved; t.tapCount = 1; t.deltaTime = Time.deltaTime;
			s_Touches.Add(t);
		}
		// the press stays where it is (a finger held still)
		internal static void HoldPress(int button) {
			s_Down[button] = false; s_Up[button] = false;
			for (int i = 0; i < s_Touches.Count; i++) { Touch t = s_Touches[i]; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; s_Touches[i] = t; }
		}
		internal static void EndPress(int button, Vector2 pos) {
			Vector2 old = s_MousePosition;
			s_MousePosition = pos; s_Held[button] = false; s_Down[button] = false; s_Up[button] = true;
			s_Touches.Clear();
			Touch t = new Touch(); t.fingerId = 0; t.position = pos; t.rawPosition = pos; t.deltaPosition = pos - old; t.phase = TouchPhase.Ended; t.tapCount = 1; t.deltaTime = Time.deltaTime;
			s_Touches.Add(t);
		}
		internal static void PressKey(KeyCode k) { s_Keys.Add(k); s_KeysDown.Add(k); }
		internal static void ReleaseKey(KeyCode k) { s_Keys.Remove(k); s_KeysDown.Remove(k); s_KeysUp.Add(k); }
		internal static void ClearEdges() {
			for (int i = 0; i < 3; i++) { s_Down[i] = false; s_Up[i] = false; }
			s_KeysDown.Clear(); s_KeysUp.Clear();
			s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
		}
		internal static void ResetState() {
			for (int i = 0; i < 3; i++) { s_Held[i] = false; s_Down[i] = false; s_Up[i] = false; }
			s_Keys.Clear(); s_KeysDown.Clear(); s_KeysUp.Clear(); s_Touches.Clear();
			s_MousePosition = Vector3.zero;
		}
	}
}
