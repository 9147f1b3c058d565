// Stand-in for the Unity engine (not rebuilt): Application (levels the host registers), TextAsset, WWW (real HTTP GET) and AsyncOperation.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Set by the host (EngineHost.DataPath); null means PlayerPrefs stay in memory.</summary>
		public static string persistentDataPath { get; internal set; }

		public static void ExternalEval(string script) { Debug.Log("Application.ExternalEval: " + script); }

		/// <summary>Levels by name: what creates each one's objects (EngineHost.RegisterLevel).</summary>
		internal static readonly Dictionary<string, Func<GameObject>> levels = new Dictionary<string, Func<GameObject>>();

		/// <summary>Creates at once what the host registered under that name.</summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			Func<GameObject> create;
			if (levels.TryGetValue(levelName, out create))
				create();
			else
				Debug.LogError("Level '" + levelName + "' couldn't be loaded because it has not been added to the build settings.");
			return new AsyncOperation();
		}
	}

	/// <summary>Always finished: levels load at once.</summary>
	public class AsyncOperation : YieldInstruction
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text ?? ""; }

		public string text { get; }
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

		public void Dispose() { cancel.Cancel(); }
	}
}
