// Stand-in for the Unity engine (not rebuilt): the host API that drives frames, input and state from example/ and tests.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly string[] builtinLayers = (string[])LayerMask.names.Clone();

		/// <summary>Drops every object without callbacks and puts time, input, logs, layers and the PlayerPrefs cache back to their start.</summary>
		public static void Reset()
		{
			Runtime.Clear();
			Time.Reset();
			Input.Reset();
			Debug.Reset();
			PlayerPrefs.ClearCache();
			Array.Copy(builtinLayers, LayerMask.names, builtinLayers.Length);
		}

		/// <summary>Application.persistentDataPath; the folder is created.</summary>
		public static string DataPath
		{
			get { return Application.persistentDataPath; }
			set
			{
				Directory.CreateDirectory(value);
				Application.persistentDataPath = value;
				PlayerPrefs.ClearCache();
			}
		}

		/// <summary>FixedUpdate steps (each followed by the physics step), Update, coroutines, animators, LateUpdate, OnPreRender, end of frame, then deferred Destroys.</summary>
		public static void Frame(float deltaTime) { Runtime.Frame(deltaTime); }

		public static void Frames(int count, float deltaTime)
		{
			for (int i = 0; i < count; i++)
				Runtime.Frame(deltaTime);
		}

		/// <summary>GetKeyDown is true during the next frame; the key stays held until KeyUp.</summary>
		public static void KeyDown(KeyCode key)
		{
			Input.held.Add(key);
			Input.down.Add(key);
		}

		public static void KeyUp(KeyCode key)
		{
			Input.held.Remove(key);
			Input.up.Add(key);
		}

		public static void MouseDown(int button) { Input.mouseDown.Add(button); }
		public static void MouseUp(int button) { Input.mouseUp.Add(button); }

		/// <summary>Screen pixels, origin bottom-left.</summary>
		public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }

		public static void ApplicationPause(bool paused) { Runtime.Broadcast("OnApplicationPause", paused); }

		public static void SetLayerName(int layer, string name) { LayerMask.names[layer] = name; }

		/// <summary>What Application.LoadLevelAdditiveAsync(levelName) creates (replaces an earlier registration).</summary>
		public static void RegisterLevel(string levelName, Func<GameObject> create) { Application.levels[levelName] = create; }

		/// <summary>The latest logged lines (up to 1000) with their level.</summary>
		public static IReadOnlyList<KeyValuePair<LogType, string>> Logs { get { return Debug.logs; } }

		/// <summary>How many lines of that level were logged since the last Reset.</summary>
		public static int LogCount(LogType type) { return Debug.counts[(int)type]; }
	}
}
