using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the Unity player does for the game: starts the scene, runs frames and turns typed taps into
/// button clicks. Tests drive the game through the same calls.
/// </summary>
public static class Play
{
    public static void Start(string dataFolder, int seed)
    {
        EngineLoop.Reset(dataFolder, seed);
        EngineLoop.RegisterScene("BeginScene", SceneBuilder.Build);
        EngineLoop.RegisterScene("Menu", SceneBuilder.Build);
        EngineLoop.LoadScene("BeginScene");
        EngineLoop.Run(1);
    }

    public static string Path(GameObject go)
    {
        return go.transform.parent is null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    static List<Button> Find(string name)
    {
        List<Button> found = new List<Button>();
        foreach (GameObject go in EngineLoop.Objects)
        {
            Button b = go.GetComponent<Button>();
            string path = Path(go);
            if (b != null && (path == name || path.EndsWith("/" + name))) found.Add(b);
        }
        if (found.Count > 1) found = found.Where(b => b.gameObject.activeInHierarchy).ToList();
        return found;
    }

    /// <summary>Clicks the button named name (a unique name or a path a/b/c), then runs 1 s.</summary>
    public static string Tap(string name)
    {
        List<Button> found = Find(name);
        if (found.Count != 1)
            return found.Count == 0 ? "no button " + name + "\n" : "ambiguous: " + string.Join(", ", found.Select(b => Path(b.gameObject))) + "\n";
        Button button = found[0];
        return Changes(() =>
        {
            if (button.gameObject.activeInHierarchy && button.interactable) button.onClick.Invoke();
            else Console.WriteLine("(" + name + " is not active or not interactable)");
            EngineLoop.Run(1);
        });
    }

    public static string Command(string line)
    {
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "tap": return Tap(arg);
            case "key":
                if (arg != "escape") return "unknown key " + arg + "\n";
                return Changes(() => { EngineLoop.PressKey(KeyCode.Escape); EngineLoop.Run(1); });
            case "wait": return Changes(() => EngineLoop.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)));
            case "show": return Show();
            case "prefs": return string.Concat(PlayerPrefs.All.OrderBy(p => p.Key).Select(p => "  " + p.Key + " = " + p.Value + "\n"));
            case "quit": EngineLoop.Quit(); return "bye\n";
            default: return "unknown command " + words[0] + "\n";
        }
    }

    /// <summary>Every active Text with its path, keyed by path.</summary>
    public static Dictionary<string, string> Texts()
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        foreach (GameObject go in EngineLoop.Objects)
        {
            Text t = go.GetComponent<Text>();
            if (t != null && go.activeInHierarchy) texts[Path(go)] = t.text;
        }
        return texts;
    }

    /// <summary>The open popups: active objects the scene builder marked as popups.</summary>
    public static List<string> Popups()
    {
        return SceneBuilder.Popups.Where(p => p && p.activeInHierarchy).Select(p => Path(p)).ToList();
    }

    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> t in Texts()) sb.Append("  " + t.Key + ": " + t.Value + "\n");
        sb.Append("  popups: " + string.Join(", ", Popups()) + "\n");
        return sb.ToString();
    }

    static string Changes(Action action)
    {
        Dictionary<string, string> before = Texts();
        List<string> popupsBefore = Popups();
        action();
        Dictionary<string, string> after = Texts();
        List<string> popupsAfter = Popups();
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> t in after)
            if (!before.TryGetValue(t.Key, out string old) || old != t.Value) sb.Append("  " + t.Key + ": " + t.Value + "\n");
        foreach (string p in popupsAfter.Except(popupsBefore)) sb.Append("  opened " + p + "\n");
        foreach (string p in popupsBefore.Except(popupsAfter)) sb.Append("  closed " + p + "\n");
        return sb.ToString();
    }
}
