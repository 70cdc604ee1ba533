/*
 * Builds the game's objects in code: the persistent sound, data, ad and notification objects, then
 * the main menu with its one- and two-player screens and their popups. Build must run first,
 * because it clears Popups and stores the ad, notification and no-internet objects in static
 * fields that BuildSettings and BuildTwoPlayer later hand to components. Node makes every object,
 * Tap adds a button whose click calls a component method, and Popup makes an inactive object and
 * records it in Popups. Fill runs last on each component and uses reflection to give every widget
 * field still left null a blank object named after the field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// Builds the scene's objects in code, as the scene file would: components, links between them,
/// array sizes and button wiring. "BeginScene" and "Menu" share this layout.
/// </summary>
public static partial class SceneBuilder
{
    /// <summary>
    /// Each popup made through Popup is added here in creation order, wherever in the hierarchy it
    /// is parented.
    /// </summary>
    public static readonly List<GameObject> Popups = new List<GameObject>();

    public static void Build()
    {
        // Cleared first so that a repeated Build lists only the popups of this build.
        Popups.Clear();
        InitGame init = Node<InitGame>("InitGame", null);
        init.dataGame = new DataSaveCloud();

        Musics musics = Node<Musics>("Musics", null);
        // The source is set before Fill, which skips fields that are not null, so it stays on the
        // Musics object itself instead of on a blank child named after the field.
        musics.musicAudioSource = musics.gameObject.AddComponent<AudioSource>();
        Fill(musics);

        FxSounds fx = Node<FxSounds>("FxSounds", null);
        fx.fxSound = fx.gameObject.AddComponent<AudioSource>();
        // Fill leaves list and array fields alone, so these are sized here: 9 clips per hero and
        // 21 per monster, named atkPlayer0 to atkPlayer8 and atkMonster0 to atkMonster20, matching
        // the 9 bosses and 21 monsters in Fighters.
        fx.atkPlayers = new List<AudioClip>(Clips("atkPlayer", 9));
        fx.atkMonsters = new List<AudioClip>(Clips("atkMonster", 21));
        fx.skill1Players = Clips("skill1Player", 9);
        fx.skill2Players = Clips("skill2Player", 9);
        fx.skillMonsters = Clips("skillMonster", 21);
        // Gives each single clip field that is still null, such as popUp, a blank clip named after
        // the field; fxSound is already set and stays as it is.
        Fill(fx);

        ManagerDatabase database = Node<ManagerDatabase>("ManagerDatabase", null);
        // With Sprite, the parent argument is unused, because Blank makes bare assets (character0
        // to character8) rather than scene objects.
        database.spriteCharacters = Many<Sprite>(null, "character", 9);
        database.spriteSkills = Many<Sprite>(null, "skill", 5);

        // Kept in static fields until BuildMainMenu runs: ads goes to the two-player match, and
        // notification and internet go to each settings popup.
        ads = Node<GoogleMobileAdsDemoScript>("Ads", null);
        notification = Node<NotificationTest>("Notification", null);
        internet = Node<Animation>("NoInternet", null);
        // No reference is kept; the component only has to exist in the scene.
        Node<AutoSave>("AutoSave", null);
        BuildMainMenu();
    }

    static GoogleMobileAdsDemoScript ads;
    static NotificationTest notification;
    static Animation internet;

    static void BuildMainMenu()
    {
        // The menu starts inactive and is switched on at the end of this method, so its script's
        // Awake and OnEnable wait until every field below is linked.
        CanvasMainMenu menu = Node<CanvasMainMenu>("MainMenu", null, false);
        // Both screens are inactive scene roots, not children of the menu; the buttons named
        // OnePlayer and TwoPlayers under the menu are separate objects.
        menu.objOnePvp = Node("OnePlayer", null, false);
        menu.objTwoPvp = Node("TwoPlayer", null, false);
        Tap("OnePlayer", menu.transform, menu.OnePvp);
        menu.btnPvp = Tap("TwoPlayers", menu.transform, menu.TwoPvp);
        // Two-player starts locked, and the child button under the disabled one is wired to
        // CheckOpenPvp.
        menu.btnPvp.interactable = false;
        Tap("PvpLocked", menu.btnPvp.transform, menu.CheckOpenPvp);
        // The unlock hint starts hidden.
        menu.objTxt = Label("PvpHint", menu.transform, "Finish the tutorial to unlock two players").gameObject;
        menu.objTxt.SetActive(false);

        // Container for the one-player side's popups, also at the scene root.
        Transform popups = Node("Popups", null).transform;
        PopUpExitGame exit = Popup<PopUpExitGame>("ExitGame", popups);
        Label("Question", exit.transform, "Do you want to exit the game?");
        Tap("Close", exit.transform, exit.ClosePanel);
        Tap("Exit", exit.transform, exit.ExitGame);
        menu.popUpExitGame = exit.gameObject;
        GameObject settings = BuildSettings(popups);
        // The menu's Settings button shows this popup through a lambda that captures the local
        // settings object.
        Tap("Settings", menu.transform, () => settings.SetActive(true));

        BuildOnePlayer(menu.objOnePvp.transform, menu, exit.gameObject);
        BuildTwoPlayer(menu.objTwoPvp.transform, menu);
        menu.gameObject.SetActive(true);
    }

    static void BuildTwoPlayer(Transform root, CanvasMainMenu menu)
    {
        // Choose starts active and Match inactive; both are under root, which is itself inactive
        // until the two-player screen is shown.
        ChooseCharacter choose = Node<ChooseCharacter>("Choose", root);
        MainGame2pvp match = Node<MainGame2pvp>("Match", root, false);
        match.gameObject.AddComponent<Animator>();
        Transform popups = Node("Popups", root).transform;

        // Choose's links: its own object, the two-player root, the menu, the match and the shared
        // popup container.
        choose.objCanvasChoose = choose.gameObject;
        choose.canvas2PVP = root.gameObject;
        choose.sceneMainMenu = menu.gameObject;
        choose.scenePlayingGame = match.gameObject;
        choose.tranformPopUp = popups;
        choose.skeletonPlayer = Fighters("Player", choose.transform);
        choose.skeletonEnemy = Fighters("Enemy", choose.transform);
        Tap("ChangePlayer", choose.transform, choose.ChangeCharacterPlayer);
        Tap("ChangeEnemy", choose.transform, choose.ChangeCharacterEnemy);
        Tap("Start", choose.transform, choose.StartGame);
        Tap("Back", choose.transform, choose.ClickBack);
        Tap("Settings", choose.transform, choose.ClickSetting);

        match.objChooseCharacter = choose.gameObject;
        match.tranformPopUp = popups;
        match.googleAds = ads;
        match.imgBgIngames = Many<GameObject>(match.transform, "background", 7);
        // All seven backgrounds start hidden.
        foreach (GameObject bg in match.imgBgIngames) bg.SetActive(false);
        // The match gets its own five sprites (skill0 to skill4), which are separate objects from
        // database.spriteSkills and share only their names.
        match.spriteSkills = Many<Sprite>(null, "skill", 5);
        // Each side gets four slots; index i matches across the grey, lit and count arrays.
        SkillSlots(match.transform, "skillPlayer", 4, out match.objDeactiveSkillPlayer, out match.objActiveSkillPlayer, out match.txtPlayerSkill);
        SkillSlots(match.transform, "skillEnemy", 4, out match.objDeactiveSkillEnemy, out match.objActiveSkillEnemy, out match.txtEnemySkill);
        FlyTexts(match.transform, out match.parent, out match.effectSkill, out match.flyTextOrange, out match.flyTextHealthLost, out match.flyTextHealthBuff);

        match.objControlPlayer = Node("ControlPlayer", match.transform);
        // Roll and reroll sit under each side's control object, so hiding that object hides both
        // buttons.
        match.objRollPlayer = Tap("RollPlayer", match.objControlPlayer.transform, match.RollPlayer).gameObject;
        match.objRerollPlayer = Tap("RerollPlayer", match.objControlPlayer.transform, match.RerollPlayer).gameObject;
        match.objControlEnemy = Node("ControlEnemy", match.transform);
        match.objRollEnemy = Tap("RollEnemy", match.objControlEnemy.transform, match.RollEnemy).gameObject;
        match.objRerollEnemy = Tap("RerollEnemy", match.objControlEnemy.transform, match.RerollEnemy).gameObject;
        Tap("Back", match.transform, match.ClickBack);
        Tap("Settings", match.transform, match.ClickSetting);

        // Popup records the win popup in Popups even though it is parented under the match rather
        // than under the popups container.
        match.popUpWinGame = Popup("Win", match.transform);
        match.skeletonWin = Node<SkeletonGraphic>("skeletonWin", match.popUpWinGame.transform);
        match.btnWinGame = Tap("Continue", match.popUpWinGame.transform, match.ResetGame).gameObject;
        // Continue stays hidden when the win popup first shows.
        match.btnWinGame.SetActive(false);

        PopUpWarning warning = Popup<PopUpWarning>("Warning", popups);
        Label("Question", warning.transform, "Leave this match?");
        // Yes calls the match's ResetGame directly; No only closes the warning.
        Tap("Yes", warning.transform, match.ResetGame);
        Tap("No", warning.transform, warning.ClosePanel);
        match.popUpWarning = warning.gameObject;
        // One settings popup is shared by choose and match, separate from the one the main menu
        // opens.
        choose.popUpSetting = match.popUpSetting = BuildSettings(popups);
        // Fill runs after all links are made, so only the fields left untouched above get blanks.
        Fill(choose);
        Fill(match);
    }

    /// <summary>The two-player fighters: bosses 0..8 then monsters 0..20, each with its prefab's data.</summary>
    static SkeletonAnimation[] Fighters(string side, Transform parent)
    {
        // 30 fighters per side: indices 0 to 8 are bosses and 9 to 29 are monsters.
        SkeletonAnimation[] fighters = new SkeletonAnimation[30];
        for (int i = 0; i < 30; i++)
        {
            // For example, i = 12 gives "Prefabs/Monster/3".
            string prefab = i < 9 ? "Prefabs/Boss/" + i : "Prefabs/Monster/" + (i - 9);
            fighters[i] = Node<SkeletonAnimation>(side + i, parent, false);
            // Only the prefab's skeleton data is copied onto a new, inactive SkeletonAnimation. If
            // no prefab exists at the path, Resources.Load gives null and this line throws, which
            // stops the whole build.
            fighters[i].skeletonDataAsset = ((GameObject)Resources.Load(prefab)).GetComponent<SkeletonAnimation>().skeletonDataAsset;
        }
        return fighters;
    }

    /// <summary>A side's skill slots: the grey icon, and the lit one with its "xN" count.</summary>
    static void SkillSlots(Transform owner, string name, int count, out GameObject[] off, out GameObject[] on, out Text[] counts)
    {
        off = new GameObject[count];
        on = new GameObject[count];
        counts = new Text[count];
        for (int i = 0; i < count; i++)
        {
            // Every slot starts grey: the Off icon is active and the lit icon is inactive.
            off[i] = Node(name + i + "Off", owner);
            on[i] = Node(name + i, owner, false);
            // The count label starts empty and, as a child of the lit icon, is hidden along with
            // it.
            counts[i] = Label("Count", on[i].transform, "");
        }
    }

    /// <summary>The battle's pooled prefabs: the skill icon and three fly texts with their Text two levels down.</summary>
    static void FlyTexts(Transform owner, out Transform parent, out GameObject effectSkill, out GameObject orange, out GameObject lost, out GameObject buff)
    {
        // The active container for spawned fly texts, while Prefabs stays inactive so the
        // templates themselves never show.
        parent = Node("FlyTexts", owner).transform;
        Transform prefabs = Node("Prefabs", owner, false).transform;
        effectSkill = Node("effectSkill", prefabs);
        effectSkill.AddComponent<SpriteRenderer>();
        GameObject FlyText(string name)
        {
            GameObject fly = Node(name, prefabs);
            Node<Text>("Text", Node("Anim", fly.transform).transform);
            return fly;
        }
        orange = FlyText("flyTextOrange");
        lost = FlyText("flyTextHealthLost");
        buff = FlyText("flyTextHealthBuff");
    }

    // ---- helpers ----

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        // The object is created at the scene root and moved only when a parent is given.
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        // Deactivated after parenting; components added afterwards do not run Awake until the
        // object is activated.
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Through the non-generic Node, a false active argument makes the component wait for
    /// activation before its Awake runs, so it can be wired first.
    /// </summary>
    static T Node<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Node(name, parent, active).AddComponent<T>();
    }

    static Button Tap(string name, Transform parent, Action click)
    {
        Button b = Node<Button>(name, parent);
        // The listener is added at runtime, and the button is returned so a caller can store it or
        // change interactable.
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
        return Popup(name, container).AddComponent<T>();
    }

    static GameObject Popup(string name, Transform container)
    {
        // A popup always starts inactive.
        GameObject popup = Node(name, container, false);
        Popups.Add(popup);
        return popup;
    }

    static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        // Each clip carries only its name, for example atkPlayer0.
        for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = name + i };
        return clips;
    }

    /// <summary>count blank widgets named name0, name1, ... under parent.</summary>
    static T[] Many<T>(Transform parent, string name, int count) where T : class
    {
        T[] items = new T[count];
        // For example, Many<GameObject>(match.transform, "background", 7) gives the children
        // background0 to background6.
        for (int i = 0; i < count; i++) items[i] = (T)Blank(typeof(T), parent, name + i);
        return items;
    }

    static object Blank(Type type, Transform parent, string name)
    {
        // Type order: a GameObject becomes a new child, Sprite and AudioClip become bare named
        // assets with no parent, a Transform type gives the new child's transform, and any other
        // type is added as a component on a new child.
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
        // DeclaredOnly means fields inherited from a base class are never visited, only those
        // declared on the concrete type.
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            // Non-public fields are filled only if they carry SerializeField.
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
            // GetValue returns object, so this is a reference comparison, and a destroyed Unity
            // object still counts as set.
            if (f.GetValue(owner) != null) continue;
            Type t = f.FieldType;
            // Here && binds tighter than ||, so the abstract and assembly checks apply only to the
            // Component case. Engine, UI and Spine widgets get blanks, while a field typed as a
            // class from the owner's own assembly stays null.
            if (t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(AudioClip) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly != owner.GetType().Assembly)
                f.SetValue(owner, Blank(t, owner.transform, f.Name));
        }
    }
}

public static partial class SceneBuilder
{
    /// <summary>The settings popup, opened from every screen.</summary>
    static GameObject BuildSettings(Transform container)
    {
        // Each call makes a new, separate popup, and every copy shares the notification and
        // no-internet objects stored by Build.
        PopUpSetting settings = Popup<PopUpSetting>("Settings", container);
        settings.notification = notification;
        settings.animInternet = internet;
        Tap("Close", settings.transform, settings.ClosePanel);
        // Each toggle's Tick label is a child of its button and starts with the text "on".
        settings.objTickMusic = Label("Tick", Tap("Music", settings.transform, settings.OnOffMusic).transform, "on").gameObject;
        settings.objTickSounds = Label("Tick", Tap("Sound", settings.transform, settings.OnOffSound).transform, "on").gameObject;
        settings.objTickNotification = Label("Tick", Tap("Notifications", settings.transform, settings.OnOffNotification).transform, "on").gameObject;
        settings.btnSaveGame = Tap("Login", settings.transform, settings.LoginGoogle).gameObject;
        Tap("Rate", settings.transform, settings.ClickRateMe);
        Tap("MoreGames", settings.transform, settings.ClickMoreGame);
        return settings.gameObject;
    }
}
