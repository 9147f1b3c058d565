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

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(dataPath, true);
	}
}
