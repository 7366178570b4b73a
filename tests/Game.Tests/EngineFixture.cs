using System;
using System.IO;
using UnityStandIn;

// Each test starts from an empty engine, the host's scenes and a save folder of its own.
public abstract class EngineTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Directory.CreateDirectory(SaveFolder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
        Engine.Reset();
        Scenes.RegisterAll();
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(SaveFolder, true);
    }
}
