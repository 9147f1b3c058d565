using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in has static state: every test runs alone.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine world with its own data folder.</summary>
public abstract class World : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));

	protected World()
	{
		EngineHost.Reset();
		EngineHost.DataPath = dataPath;
	}

	protected static void Frames(int count)
	{
		EngineHost.Frames(count, 1f / 60f);
	}

	/// <summary>Runs frames until done, failing past the limit; returns how many.</summary>
	protected static int Until(Func<bool> done, int limit = 600)
	{
		int n = 0;
		for (; !done(); n++)
		{
			Assert.True(n < limit);
			Frames(1);
		}
		return n;
	}

	/// <summary>Presses the key for a frame, then a frame with it up.</summary>
	protected static void Press(KeyCode key)
	{
		EngineHost.KeyDown(key);
		Frames(1);
		EngineHost.KeyUp(key);
		Frames(1);
	}

	/// <summary>The scene's data part, started (Start runs on the first frame).</summary>
	protected static StrawberryDataLoader Loader()
	{
		StrawberryDataLoader loader = Scene.Data();
		Frames(1);
		return loader;
	}

	/// <summary>The whole scene, the first-time tutorial done unless asked for.</summary>
	protected static StrawberryPlayer Build(bool tutorialDone = true)
	{
		if (tutorialDone)
			EncryptedPlayerPrefs.SetInt("firstTimeTutorial", 1);
		return Scene.Build();
	}

	/// <summary>A second to settle, then a run without the start scene, one second in.</summary>
	protected static void StartRun()
	{
		Frames(60);
		StrawberryGame.Instance.StartGame(false);
		Frames(60);
	}

	protected static UIButton Button(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<UIButton>(true).First(b => b.name == name);
	}

	protected static void Click(string name)
	{
		Button(name).Release();
	}

	protected static string Page { get { return UIManager.Instance.ActivePage.name; } }

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(dataPath, true);
	}
}
