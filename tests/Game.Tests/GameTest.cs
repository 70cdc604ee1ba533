using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game from the host's scene in its own data folder with a fixed seed.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    /// <summary>The device's data folder; a test may point it at a fresh one, as a new install.</summary>
    protected string data;

    protected GameTest()
    {
        data = Path.Combine(root, "device");
        Environment.SetEnvironmentVariable("PLAYGAMES_CLOUD", Path.Combine(root, "cloud"));
        Environment.SetEnvironmentVariable("PLAYGAMES_PLAYER", null);
        Environment.SetEnvironmentVariable("HTTP_PROXY", null);
    }

    static int port;

    /// <summary>Points HTTP_PROXY at a local server that answers 200 to everything, so the network check passes.</summary>
    protected static void Online()
    {
        if (port == 0)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(answer, 0, answer.Length);
                    }
                }
            }) { IsBackground = true }.Start();
        }
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
    }

    protected static void SignIn(string player) { Environment.SetEnvironmentVariable("PLAYGAMES_PLAYER", player); }

    /// <summary>Starts the game; prefs run first, as a save left by an earlier session.</summary>
    protected void Launch(Action prefs = null, int seed = 1)
    {
        // A new start of the app: the store connection IAPManager keeps in statics is made again.
        foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(IAPManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        if (prefs != null)
        {
            EngineLoop.Reset(data, seed);
            prefs();
            PlayerPrefs.Save();
        }
        Play.Start(data, seed);
    }

    /// <summary>A player who has played before: a first launch writes the defaults and draws the quests,
    /// then prefs change them.</summary>
    protected void Returning(Action prefs, int seed = 1)
    {
        Launch(null, seed);
        Tap("OnePlayer");
        prefs();
        PlayerPrefs.Save();
        Launch(null, seed);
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

    /// <summary>What the game prints while action runs.</summary>
    protected static string Output(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    protected static void Wait(float seconds) { EngineLoop.Run(seconds); }

    protected static string Text(string path) { return Obj(path).GetComponent<Text>().text; }

    /// <summary>Rolls and fights on screen until the win or defeat popup opens.</summary>
    protected static void Fight()
    {
        for (int second = 0; second < 600; second++)
        {
            if (Play.Popups().Any(p => p.EndsWith("/Win") || p.EndsWith("/Defeat"))) return;
            if (Play.CanTap("Fight")) Tap("Controls/Fight");
            else if (Play.CanTap("Roll")) Tap("Controls/Roll");
            else Wait(1);
        }
        Assert.Fail("the battle did not end\n" + Play.Show());
    }

    /// <summary>Wins the battle on screen and takes the rewards back to the map.</summary>
    protected static void Win()
    {
        Fight();
        Assert.Contains("OnePlayer/Popups/Win", Play.Popups());
        Wait(2);
        Tap("Rewards/Ok");
    }

    /// <summary>The stops of the open map that can be fought now.</summary>
    protected static List<string> OpenStops()
    {
        return Play.Buttons().Where(b => int.TryParse(b.Split('/').Last(), out _)).ToList();
    }

    protected void StrongHeroOnJapan()
    {
        Returning(() =>
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("CurrentHeroUsing", 8);
            PlayerPrefs.SetInt("CharacterLevel8", 5);
            PlayerPrefs.SetInt("BaseHp8", 2000);
        });
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
    }

    public void Dispose()
    {
        Exception error = EngineLoop.Errors.FirstOrDefault();
        try { Directory.Delete(root, true); } catch (IOException) { }
        Assert.True(error == null, error?.ToString());
    }
}
