// Stand-in for the Unity engine (not rebuilt): Time, Input, KeyCode and Debug logging.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now, fixedNow;

		internal static void Reset()
		{
			now = fixedNow = 0;
			unscaledDeltaTime = deltaTime = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}

		/// <summary>Scales the game clock: fixed steps (fixedDeltaTime of scaled time), animators and animation states follow; 0 stops them.</summary>
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)now; } }
		public static float fixedTime { get { return (float)fixedNow; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		Escape = 27, A = 97, C = 99, D = 100, S = 115, W = 119, Z = 122,
		Keypad0 = 256, Keypad1 = 257, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }

		/// <summary>Raw -1/0/1 from the arrow keys (or A/D, W/S); no smoothing.</summary>
		public static float GetAxis(string axisName)
		{
			if (axisName == "Horizontal")
				return Axis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
			if (axisName == "Vertical")
				return Axis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
			// An unknown axis name gives 0 in this stub, where Unity throws an ArgumentException
			// for an axis that is not set up.
			return 0f;
		}

		static float Axis(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
		{
			return (GetKey(plus) || GetKey(plus2) ? 1f : 0f) - (GetKey(minus) || GetKey(minus2) ? 1f : 0f);
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			mouseDown.Clear();
			mouseUp.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			held.Clear();
			mousePosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Unity's Assert (1) and Exception (4) log types are absent here, so exceptions passed to
	/// LogError are counted as Error.
	/// </summary>
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3
	}

	public static class Debug
	{
		internal static readonly List<KeyValuePair<LogType, string>> logs = new List<KeyValuePair<LogType, string>>();
		internal static readonly int[] counts = new int[4];

		public static void Log(object message) { Write(LogType.Log, "", message); }
		public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", message); }
		public static void LogError(object message) { Write(LogType.Error, "Error: ", message); }

		static void Write(LogType type, string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(prefix + text);
			counts[(int)type]++;
			logs.Add(new KeyValuePair<LogType, string>(type, text));
			if (logs.Count > 1000)
				logs.RemoveRange(0, 500);
		}

		internal static void Reset()
		{
			logs.Clear();
			Array.Clear(counts, 0, counts.Length);
		}
	}
}
