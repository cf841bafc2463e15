using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and a fresh persistentDataPath for each test.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string DataPath;

	protected EngineTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "soccer-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Application.SetPersistentDataPath(DataPath);
		EngineLoop.Reset();
		// The game draws from Random (AI, simulated matches): the same draws every run.
		UnityEngine.Random.InitState(1);
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
