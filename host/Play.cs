using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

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
            if (b == null) continue;
            string path = Path(go);
            if (path == name || path.EndsWith("/" + name)) found.Add(b);
        }
        if (found.Count > 1) found = found.Where(Clickable).ToList();
        return found;
    }

    /// <summary>Active, and not faded out by a CanvasGroup on the way up.</summary>
    static bool Shown(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha == 0) return false;
        }
        return true;
    }

    /// <summary>A tap reaches the button: it is active and interactable, and no CanvasGroup blocks it.</summary>
    static bool Clickable(Button b)
    {
        if (!b.gameObject.activeInHierarchy || !b.interactable) return false;
        for (Transform t = b.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && (!group.blocksRaycasts || !group.interactable)) return false;
        }
        return true;
    }

    /// <summary>Whether a tap on the button named name would reach it now.</summary>
    public static bool CanTap(string name)
    {
        List<Button> found = Find(name);
        return found.Count == 1 && Clickable(found[0]);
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
            if (Clickable(button)) button.onClick.Invoke();
            else Console.WriteLine("(" + name + " cannot be tapped now)");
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
            case "prefs": return string.Concat(PlayerPrefs.All.OrderBy(p => p.Key).Select(p => "  " + p.Key + " = " + Short(p.Value.ToString()) + "\n"));
            case "quit": EngineLoop.Quit(); return "bye\n";
            default: return "unknown command " + words[0] + "\n";
        }
    }

    /// <summary>A long value (the quests' XML) on one line, cut short.</summary>
    static string Short(string value)
    {
        value = string.Join(" ", value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        return value.Length <= 80 ? value : value.Substring(0, 80) + "... (" + value.Length + " chars)";
    }

    /// <summary>Every active Text with its path, keyed by path.</summary>
    public static Dictionary<string, string> Texts()
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        foreach (GameObject go in EngineLoop.Objects)
        {
            Text t = go.GetComponent<Text>();
            if (t != null && Shown(go)) texts[Path(go)] = t.text;
        }
        return texts;
    }

    /// <summary>The open popups: active objects the scene builder marked as popups.</summary>
    public static List<string> Popups()
    {
        return SceneBuilder.Popups.Where(p => p && Shown(p)).Select(p => Path(p)).ToList();
    }

    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> t in Texts()) sb.Append("  " + t.Key + ": " + t.Value + "\n");
        sb.Append("  popups: " + string.Join(", ", Popups()) + "\n");
        sb.Append("  buttons: " + string.Join(", ", Buttons()) + "\n");
        List<string> icons = EngineLoop.Objects.Where(go => Shown(go) && go.GetComponent<SkeletonAnimation>()?.skeleton.Attachment("icon") != null)
            .Select(go => go.name + "=" + go.GetComponent<SkeletonAnimation>().skeleton.Attachment("icon")).ToList();
        if (icons.Count > 0) sb.Append("  map icons (stop=icon): " + string.Join(" ", icons) + "\n");
        return sb.ToString();
    }

    /// <summary>The buttons a tap reaches now, each by the shortest end of its path that names it alone.</summary>
    public static List<string> Buttons()
    {
        List<string> paths = EngineLoop.Objects.Where(go => go.GetComponent<Button>() != null && Clickable(go.GetComponent<Button>())).Select(Path).ToList();
        return paths.Select(p =>
        {
            string[] parts = p.Split('/');
            for (int n = 1; n < parts.Length; n++)
            {
                string end = string.Join("/", parts.Skip(parts.Length - n));
                if (paths.Count(q => q == end || q.EndsWith("/" + end)) == 1) return end;
            }
            return p;
        }).ToList();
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
