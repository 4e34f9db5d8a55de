// Stand-in for the Unity engine (UnityEngine): Time (a frame is 1/30 s of game time times timeScale) and Input
// (set by Host for one frame: Tap, Click, Key).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now, realNow;
		static int frames;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return Host.FrameTime * timeScale; } }
		public static float time { get { return (float)now; } }
		public static int frameCount { get { return frames; } }

		internal static void Reset() { now = realNow = 0; frames = 0; timeScale = 1f; }

		internal static void Advance()
		{
			now += deltaTime;
			realNow += Host.FrameTime;
			frames++;
		}
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool down, held, up, overUI;

		public static bool GetKey(KeyCode _key) { return keys.Contains(_key); }
		/// <summary>
		/// The same as GetKey here, where Unity's GetKeyDown is true only in the frame the key went
		/// down.
		/// </summary>
		public static bool GetKeyDown(KeyCode _key) { return keys.Contains(_key); }
		public static bool GetMouseButton(int _button) { return _button == 0 && held; }
		public static bool GetMouseButtonDown(int _button) { return _button == 0 && down; }
		public static bool GetMouseButtonUp(int _button) { return _button == 0 && up; }
		/// <summary>
		/// Always the screen centre here, not the pointer's position as in Unity.
		/// </summary>
		public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); } }

		internal static void Clear()
		{
			keys.Clear();
			down = held = up = overUI = false;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279, Menu = 319
	}
}
