using System;
using System.IO;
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

	/// <summary>Runs frames until done, failing past the limit.</summary>
	protected static void Until(Func<bool> done, int limit = 600)
	{
		for (int n = 0; !done(); n++)
		{
			Assert.True(n < limit);
			Frames(1);
		}
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(dataPath, true);
	}
}
