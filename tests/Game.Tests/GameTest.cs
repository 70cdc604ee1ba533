using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game from the host's scene in its own data folder with a fixed seed.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    /// <summary>Starts the game; prefs run first, as a save left by an earlier session.</summary>
    protected void Launch(Action prefs = null, int seed = 1)
    {
        if (prefs != null)
        {
            EngineLoop.Reset(data, seed);
            prefs();
            PlayerPrefs.Save();
        }
        Play.Start(data, seed);
    }

    protected static T Find<T>() where T : class
    {
        return EngineLoop.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);
    }

    protected static GameObject Obj(string path)
    {
        return EngineLoop.Objects.Single(o => Play.Path(o) == path);
    }

    protected static void Tap(string name)
    {
        string result = Play.Tap(name);
        Assert.False(result.StartsWith("no button") || result.StartsWith("ambiguous"), result);
    }

    protected static void Wait(float seconds) { EngineLoop.Run(seconds); }

    public void Dispose()
    {
        Exception error = EngineLoop.Errors.FirstOrDefault();
        try { Directory.Delete(data, true); } catch (IOException) { }
        Assert.True(error == null, error?.ToString());
    }
}
