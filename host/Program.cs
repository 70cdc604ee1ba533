/*
 * Starts the game on the data folder and seed given as arguments, prints the first screen, then
 * echoes each input line and runs it through Play.Command until input ends or a quit is requested.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// dotnet run --project host -- [data-folder] [seed]: builds "BeginScene" and reads one command a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-data");
        int seed = args.Length > 1 ? int.Parse(args[1]) : Environment.TickCount;
        Console.WriteLine("Data folder: " + Path.GetFullPath(data));
        Console.WriteLine("Commands: tap NAME | key escape | wait SECONDS | show | prefs | quit");
        Play.Start(data, seed);
        Console.Write(Play.Show());
        string line;
        // QuitRequested is checked before ReadLine, so after a quit command the loop ends without
        // waiting for another line.
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Play.Command(line.Trim()));
        }
        EngineLoop.Quit();
        return 0;
    }
}
