// Stand-in for UnityEngine.Input, KeyCode and Cursor (Unity is not on these machines): the keys, mouse buttons and mouse position that the player program feeds in; "Down" is true only during the frame after the press was fed.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		A = 97,
		C = 99,
		D = 100,
		E = 101,
		L = 108,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		W = 119,
		Z = 122,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		LeftShift = 304,
		LeftControl = 306
	}

	public static class Input
	{
		// Held keys (KeyCode value) and mouse buttons (-1 - button), each with the frame its press counts for.
		static readonly Dictionary<int, int> s_Held = new Dictionary<int, int>();

		public static Vector3 mousePosition { get; private set; }

		public static bool anyKey { get { return s_Held.Count > 0; } }
		public static bool GetKey(KeyCode key) { return s_Held.ContainsKey((int)key); }
		public static bool GetKeyDown(KeyCode key) { return IsDown((int)key); }
		public static bool GetMouseButton(int button) { return s_Held.ContainsKey(-1 - button); }
		public static bool GetMouseButtonDown(int button) { return IsDown(-1 - button); }

		static bool IsDown(int code)
		{
			return s_Held.TryGetValue(code, out int frame) && frame == Time.frameCount;
		}

		// For the Rewired stand-in's devices: a key (KeyCode value) or mouse button (-1 - button) held as seen in a frame.
		internal static bool HeldAt(int code, int frame)
		{
			return s_Held.TryGetValue(code, out int pressed) && pressed <= frame;
		}

		internal static bool AnyHeldAt(int frame, bool keys)
		{
			foreach (KeyValuePair<int, int> held in s_Held)
				if ((held.Key >= 0) == keys && held.Value <= frame)
					return true;
			return false;
		}

		// Stand-in only: the player program (or a test) presses and releases keys and mouse buttons and
		// moves the mouse; a press counts from the next frame, as Unity reads input when a frame begins.
		public static void SetKey(KeyCode key, bool down) { Set((int)key, down); }
		public static void SetMouseButton(int button, bool down) { Set(-1 - button, down); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }

		static void Set(int code, bool down)
		{
			if (!down)
				s_Held.Remove(code);
			else if (!s_Held.ContainsKey(code))
				s_Held[code] = Time.frameCount + 1;
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
