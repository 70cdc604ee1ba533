using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene's objects in code, as the scene file would: components, links between them,
/// array sizes and button wiring. "BeginScene" and "Menu" share this layout.
/// </summary>
public static partial class SceneBuilder
{
    public static readonly List<GameObject> Popups = new List<GameObject>();

    public static void Build()
    {
        Popups.Clear();
        InitGame init = Node<InitGame>("InitGame", null);
        init.dataGame = new DataSaveCloud();

        Musics musics = Node<Musics>("Musics", null);
        musics.musicAudioSource = musics.gameObject.AddComponent<AudioSource>();
        Fill(musics);

        FxSounds fx = Node<FxSounds>("FxSounds", null);
        fx.fxSound = fx.gameObject.AddComponent<AudioSource>();
        fx.atkPlayers = new List<AudioClip>(Clips("atkPlayer", 9));
        fx.atkMonsters = new List<AudioClip>(Clips("atkMonster", 21));
        fx.skill1Players = Clips("skill1Player", 9);
        fx.skill2Players = Clips("skill2Player", 9);
        fx.skillMonsters = Clips("skillMonster", 21);
        Fill(fx);

        ManagerDatabase database = Node<ManagerDatabase>("ManagerDatabase", null);
        database.spriteCharacters = Many<Sprite>(null, "character", 9);
        database.spriteSkills = Many<Sprite>(null, "skill", 5);

        BuildMainMenu();
    }

    static void BuildMainMenu()
    {
        CanvasMainMenu menu = Node<CanvasMainMenu>("MainMenu", null, false);
        menu.objOnePvp = Node("OnePlayer", null, false);
        menu.objTwoPvp = Node("TwoPlayer", null, false);
        Tap("OnePlayer", menu.transform, menu.OnePvp);
        menu.btnPvp = Tap("TwoPlayers", menu.transform, menu.TwoPvp);
        menu.btnPvp.interactable = false;
        Tap("PvpLocked", menu.btnPvp.transform, menu.CheckOpenPvp);
        menu.objTxt = Label("PvpHint", menu.transform, "Finish the tutorial to unlock two players").gameObject;
        menu.objTxt.SetActive(false);

        Transform popups = Node("Popups", null).transform;
        PopUpExitGame exit = Popup<PopUpExitGame>("ExitGame", popups);
        Label("Question", exit.transform, "Do you want to exit the game?");
        Tap("Close", exit.transform, exit.ClosePanel);
        Tap("Exit", exit.transform, exit.ExitGame);
        menu.popUpExitGame = exit.gameObject;

        BuildOnePlayer(menu.objOnePvp.transform);
        BuildTwoPlayer(menu.objTwoPvp.transform);
        menu.gameObject.SetActive(true);
    }

    static void BuildOnePlayer(Transform root)
    {
        Transform popups = Node("Popups", root).transform;
        Warning warning = Popup<Warning>("Warning", popups);
        Label("Question", warning.transform, "Your progress on this map will be lost. Continue?");
        Tap("No", warning.transform, warning.ClosePanel);

        PopupGemsPack gemsPack = Popup<PopupGemsPack>("GemsPack", popups);
        Tap("Close", gemsPack.transform, gemsPack.ClosePanel);
        ScrollRectTest packs = Node<ScrollRectTest>("Packs", gemsPack.transform);
        for (int i = 0; i < 6; i++) Label("Pack" + i, packs.transform, "Gems pack " + (i + 1));
        packs.btnNext = Tap("Next", gemsPack.transform, packs.NextPageTest).gameObject;
        packs.btnPreview = Tap("Previous", gemsPack.transform, packs.PreviewPageTest).gameObject;
        packs.btnPreview.SetActive(false);

        PopUpHearts hearts = Popup<PopUpHearts>("Hearts", popups);
        hearts.txtInfomation = Label("Information", hearts.transform, "");
        Tap("No", hearts.transform, hearts.ClosePanel);

        PopUpNotifications notifications = Popup<PopUpNotifications>("Notification", popups);
        notifications.txtInformation = Label("Information", notifications.transform, "");
        Tap("Close", notifications.transform, notifications.ClosePanel);
    }

    static void BuildTwoPlayer(Transform root)
    {
        Transform popups = Node("Popups", root).transform;
        PopUpWarning warning = Popup<PopUpWarning>("Warning", popups);
        Label("Question", warning.transform, "Leave this match?");
        Tap("No", warning.transform, warning.ClosePanel);
    }

    // ---- helpers ----

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        if (!active) go.SetActive(false);
        return go;
    }

    static T Node<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Node(name, parent, active).AddComponent<T>();
    }

    static Button Tap(string name, Transform parent, Action click)
    {
        Button b = Node<Button>(name, parent);
        b.onClick.AddListener(click);
        return b;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text t = Node<Text>(name, parent);
        t.text = text;
        return t;
    }

    static T Popup<T>(string name, Transform container) where T : Component, new()
    {
        T popup = Node<T>(name, container, false);
        Popups.Add(popup.gameObject);
        return popup;
    }

    static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = name + i };
        return clips;
    }

    /// <summary>count blank widgets named name0, name1, ... under parent.</summary>
    static T[] Many<T>(Transform parent, string name, int count) where T : class
    {
        T[] items = new T[count];
        for (int i = 0; i < count; i++) items[i] = (T)Blank(typeof(T), parent, name + i);
        return items;
    }

    static object Blank(Type type, Transform parent, string name)
    {
        if (type == typeof(GameObject)) return Node(name, parent);
        if (type == typeof(Sprite) || type == typeof(AudioClip))
        {
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        if (type == typeof(Transform) || type == typeof(RectTransform)) return Node(name, parent).transform;
        return Node(name, parent).AddComponent(type);
    }

    /// <summary>
    /// Gives every serialized widget field that is still empty (a GameObject, a Text, an Image, ...)
    /// a blank object named after the field, under the component's own object.
    /// </summary>
    static void Fill(Component owner)
    {
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
            if (f.GetValue(owner) != null) continue;
            Type t = f.FieldType;
            if (t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(AudioClip) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly != owner.GetType().Assembly)
                f.SetValue(owner, Blank(t, owner.transform, f.Name));
        }
    }
}
