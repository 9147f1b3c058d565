// Stand-in for the Unity engine (not rebuilt): Application (levels the host registers), TextAsset, WWW (real HTTP GET) and AsyncOperation.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Set by the host (EngineHost.DataPath); null means PlayerPrefs stay in memory.</summary>
		public static string persistentDataPath { get; internal set; }
		public static bool isEditor { get { return false; } }

		public static void ExternalEval(string script) { Debug.Log("Application.ExternalEval: " + script); }

		/// <summary>Levels by name: what creates each one's objects (EngineHost.RegisterLevel).</summary>
		internal static readonly Dictionary<string, Func<GameObject>> levels = new Dictionary<string, Func<GameObject>>();

		/// <summary>Creates at once what the host registered under that name; returns a finished operation.</summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			Func<GameObject> create;
			if (levels.TryGetValue(levelName, out create))
				create();
			else
				Debug.LogError("Level '" + levelName + "' couldn't be loaded because it has not been added to the build settings.");
			return new AsyncOperation(true);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal AsyncOperation(bool done) { isDone = done; }

		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public class TextAsset : Object
	{
		readonly string m_Text;

		public TextAsset(string text) { m_Text = text ?? ""; }

		public string text { get { return m_Text; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_Text); } }
	}

	/// <summary>An HTTP GET run on a background task.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task<byte[]> task;

		public WWW(string url) { task = Task.Run(() => client.GetByteArrayAsync(url, cancel.Token)); }

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return task.IsFaulted ? task.Exception.GetBaseException().Message : task.IsCanceled ? "Aborted" : null; } }
		public byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public void Dispose() { cancel.Cancel(); }
	}
}
