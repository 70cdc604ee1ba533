/*
 * Builds the one-player part of the scene in code, creating each screen and popup as child
 * objects, setting the controllers' fields to point at one another and wiring button clicks to
 * controller methods. BuildOnePlayer creates the screens and the popups first, then the service
 * objects, and then fills each part; BuildStops, BuildShop and BuildBattle handle the monster map
 * stops, the shop and the battle screen. The per-country tables are indexed in the order of
 * countries. Screens that must start invisible get a CanvasGroup from Hidden, which the Play host
 * reads when deciding what is shown and what a tap reaches.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one-player screens: world map, monster maps, top bar, shop, battle and their popups.
/// </summary>
public static partial class SceneBuilder
{
    /// <summary>
    /// The index into this array is the country index used by lastPositions, regionStarts, bosses,
    /// the world map buttons, the monster map nodes and the switch at the end of BuildStops, where
    /// 0 is Japan and the default branch is USA.
    /// </summary>
    static readonly string[] countries = { "Japan", "France", "UK", "Russia", "USA" };

    /// <summary>Stops of each country: the last position, the first position of each region, and the bosses.</summary>
    static readonly int[] lastPositions = { 17, 20, 28, 30, 32 };
    /// <summary>
    /// Each row lists, in ascending order and starting at 1, the first position of each region. For
    /// France, {1, 6, 11, 16} with last position 20 gives region 1 at positions 1 to 5, region 2 at
    /// 6 to 10, region 3 at 11 to 15 and region 4 at 16 to 20.
    /// </summary>
    static readonly int[][] regionStarts = { new[] { 1, 5, 9, 13 }, new[] { 1, 6, 11, 16 }, new[] { 1, 6, 11, 15, 21, 25 }, new[] { 1, 6, 11, 16, 21, 26 }, new[] { 1, 6, 11, 16, 22, 27 } };
    /// <summary>
    /// Maps a stop position to a boss number. The numbers run 1 to 8 across the countries in order,
    /// the last position of every country holds a boss, and the UK, Russia and USA also have a boss
    /// partway through, at 14 or 15.
    /// </summary>
    static readonly Dictionary<int, int>[] bosses =
    {
        new Dictionary<int, int> { { 17, 1 } }, new Dictionary<int, int> { { 20, 2 } }, new Dictionary<int, int> { { 14, 3 }, { 28, 4 } },
        new Dictionary<int, int> { { 15, 5 }, { 30, 6 } }, new Dictionary<int, int> { { 15, 7 }, { 32, 8 } },
    };

    /// <summary>
    /// The popups are all created before any wiring, because the top bar, the shop, the battle
    /// screen and the popups themselves hold references to one another. The menu becomes the top
    /// bar's main game object, and exitGame is only handed on to the top bar.
    /// </summary>
    static void BuildOnePlayer(Transform root, CanvasMainMenu menu, GameObject exitGame)
    {
        WorldMapsController worldMap = Node<WorldMapsController>("WorldMap", root);
        GameObject monsterMap = Node("MonsterMap", root);
        // This one CanvasGroup is shared by the monster map controller and the top bar. It starts
        // at alpha 0 and blocks no raycasts, so the monster map shows no text and takes no tap
        // until one of them changes it.
        CanvasGroup monsterGroup = Hidden(monsterMap);
        MonsterMapController maps = Node<MonsterMapController>("Maps", monsterMap.transform);
        ShopController shop = Node<ShopController>("Shop", root);
        GameManager battle = Node<GameManager>("Battle", root, false);
        TopBgMenuController top = Node<TopBgMenuController>("TopBar", root);
        Transform popups = Node("Popups", root).transform;

        // Popups in the order the code counts them: RestorePanel is child 2.
        Warning warning = Popup<Warning>("Warning", popups);
        PopUpBuyInRestore buyInRestore = Popup<PopUpBuyInRestore>("BuyInRestore", popups);
        RestorePanel restore = Popup<RestorePanel>("Restore", popups);
        PopUpNotifications notifications = Popup<PopUpNotifications>("Notification", popups);
        PopUpHearts hearts = Popup<PopUpHearts>("Hearts", popups);
        PopupGemsPack gemsPack = Popup<PopupGemsPack>("GemsPack", popups);
        GameObject settings = BuildSettings(popups);
        TutorialController tutorial = Popup<TutorialController>("Conversation", popups);
        // Only the conversation popup is switched on explicitly here, so it is active when the
        // scene starts, whatever state Popup leaves it in.
        tutorial.gameObject.SetActive(true);
        PopUpShowConversation story = Popup<PopUpShowConversation>("Story", popups);
        WinGame win = Popup<WinGame>("Win", popups);
        GameObject defeat = Popup("Defeat", popups);
        GameObject congratulation = Popup("Congratulation", popups);
        PopUpGiveUp giveUp = Popup<PopUpGiveUp>("GiveUp", popups);
        PopUpDailyReward daily = Popup<PopUpDailyReward>("DailyReward", popups);
        PopUpSpecialOffer offer = Popup<PopUpSpecialOffer>("SpecialOffer", popups);
        PopUpContinuesGame continues = Popup<PopUpContinuesGame>("Continue", popups);
        GameObject loginGoogle = Popup("LoginGoogle", popups);

        // A null parent keeps these service objects outside the UI tree under root, so no popup or
        // CanvasGroup above them affects them.
        ManagerDatabaseXML xml = Node<ManagerDatabaseXML>("ManagerDatabaseXML", null);
        xml.notificationTest = notification;
        xml.objGetDailyReward = daily.gameObject;
        xml.objSpecialOffer = offer.gameObject;
        GoogleAnalyticsManager analytics = Node<GoogleAnalyticsManager>("Analytics", null);
        analytics.googleAnalytics = analytics.gameObject.AddComponent<GoogleAnalyticsV4>();
        GooglePlayServiceController playService = Node<GooglePlayServiceController>("PlayServices", null);
        playService.popUpLoginGoogle = loginGoogle;
        IAPManager iap = Node<IAPManager>("IAP", null);
        iap.popUpSpecialOffer = offer;
        iap.animInternet = internet;

        // World map
        worldMap.btnCountries = new Button[5];
        // btnCountries and objLockCountries each hold five entries, indexed like countries.
        worldMap.objLockCountries = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // This copy is needed because a C# for loop shares one variable across its iterations.
            // Capturing i directly would make every country button call ClickCountry(5) once the
            // loop has ended.
            int country = i;
            worldMap.btnCountries[i] = Tap(countries[i], worldMap.transform, () => worldMap.ClickCountry(country));
            worldMap.btnCountries[i].gameObject.AddComponent<Animation>();
            // The lock label is a child of its country button, so its path ends in, for example,
            // WorldMap/Japan/Locked.
            worldMap.objLockCountries[i] = Label("Locked", worldMap.btnCountries[i].transform, "locked").gameObject;
        }

        // Monster maps
        maps.popUpShowConverSation = story;
        maps.canvasWorldMap = worldMap.gameObject;
        maps.canvasTopBg = top.gameObject;
        maps.canvasShowConversation = tutorial.gameObject;
        maps.canvasGroupMonsterMap = monsterGroup;
        maps.allPopUpInGames = popups.gameObject;
        maps.scenePlaying = battle.gameObject;
        // The starting save state has no completed maps, no restore categories, no used restores
        // and one heart.
        maps.dataGame = new DataGameContinues { numberMapComplete = new List<int>(), listCategoryRestore = new List<int>(), listRestoreUsed = new List<int>(), numberHeart = 1 };
        maps.numberMapComplete = new List<int>();
        maps.listRestoreUsed = new List<int>();
        Transform scroll = Node<ScrollRect>("ScrollView", maps.transform).transform;
        maps.canvasMonsterMaps = new GameObject[5];
        maps.rectBackgrounds = new RectTransform[5];
        maps.rectScrollViewPorts = new RectTransform[5];
        // Each country map gets a Background and a Viewport, stored at the same country index, and
        // then its stops through BuildStops.
        for (int i = 0; i < 5; i++)
        {
            GameObject map = Node(countries[i], scroll, false);
            maps.canvasMonsterMaps[i] = map;
            maps.rectBackgrounds[i] = (RectTransform)Node("Background", map.transform).transform;
            maps.rectScrollViewPorts[i] = (RectTransform)Node("Viewport", map.transform).transform;
            BuildStops(maps, i, map.transform);
        }

        // Top bar
        top.canvasShopGroup = Hidden(shop.gameObject);
        // The monster map's shared hidden group is handed to the top bar here as well.
        top.canvasMonsterGroup = monsterGroup;
        top.canvasAllPopUp = popups;
        top.canvasWorldMap = worldMap.gameObject;
        top.objMainGamePlay = menu.gameObject;
        top.objAllCanvas = root.gameObject;
        top.canvasMonsterMap = monsterMap;
        // The top bar also receives the shop's own Hidden group through canvasShopGroup, so the
        // shop starts invisible and cannot be tapped.
        top.canvasShop = shop.gameObject;
        top.canvasSetting = settings;
        top.canvanShowConversation = tutorial.gameObject;
        top.shopController = shop;
        top.popUpWarning = warning.gameObject;
        top.popUpGiveup = giveUp.gameObject;
        top.popUpExitGame = exitGame;
        top.googleAds = ads;
        top.listNumberQuest = new List<int>();
        top.btnShop = Tap("Shop", top.transform, top.ClickedShop).gameObject;
        top.btnQuest = Tap("Quest", top.transform, top.ShowQuestPanel).gameObject;
        top.btnAchievement = Tap("Achievements", top.transform, playService.ShowAchievement).gameObject;
        // Back, BuyHearts and Settings are not stored on the controller. The battle screen also
        // has Back and Settings buttons, and Play only tells a bare name apart when exactly one of
        // the matches is clickable; otherwise a longer path such as TopBar/Back is needed.
        Tap("Back", top.transform, top.ClickBack);
        Tap("BuyHearts", top.transform, top.ClickedBuyMoreHeart);
        Tap("Settings", top.transform, top.ClickedSetting);
        top.txtHealth = Label("Health", top.transform, "");
        top.txtNumberHeart = Label("Hearts", top.transform, "");
        top.txtNumberGems = Label("Gems", top.transform, "");
        top.txtNumberCoins = Label("Coins", top.transform, "");
        top.questPanel = Node("QuestPanel", top.transform, false);
        top.questPanel.AddComponent<Animation>();
        // All seven quest arrays are sized by this one count, and each slot index is the same
        // across them.
        int slots = 3;
        top.txtInformationMissions = new Text[slots];
        top.btnGiveUps = new Button[slots];
        top.btnRecieves = new Button[slots];
        top.objImageCoins = new GameObject[slots];
        top.objImageGems = new GameObject[slots];
        top.imgProgress = new Image[slots];
        top.txtNumberRewards = new Text[slots];
        for (int i = 0; i < slots; i++)
        {
            // This copy gives each GiveUp and Receive closure its own slot. Capturing the loop
            // variable would make every closure see 3.
            int slot = i;
            Transform quest = Node("Quest" + i, top.questPanel.transform).transform;
            top.txtInformationMissions[i] = Label("Mission", quest, "");
            top.txtNumberRewards[i] = Label("Reward", quest, "");
            top.objImageCoins[i] = Label("Coins", quest, "coins").gameObject;
            top.objImageGems[i] = Label("Gems", quest, "gems").gameObject;
            top.imgProgress[i] = Node<Image>("Progress", quest);
            top.btnGiveUps[i] = Tap("GiveUp", quest, () => top.ShowPopUpGiveUp(slot));
            top.btnRecieves[i] = Tap("Receive", quest, () => top.RecieveQuest(slot));
            // Each slot's Receive button starts hidden while its GiveUp button stays visible.
            top.btnRecieves[i].gameObject.SetActive(false);
        }
        Fill(top);
        // These three quest objects are switched off after Fill(top) has run, so they start
        // hidden.
        foreach (GameObject hidden in new[] { top.panelLockQuest, top.pushHaveRecieveMission, top.pushQuest }) hidden.SetActive(false);

        // The shop and the battle screen are built after the top bar and the monster maps, because
        // BuildBattle takes both of them and the shop's handlers serve the shared notification and
        // heart popups.
        BuildShop(shop, iap, notifications, hearts, popups);
        BuildBattle(battle, maps, top, popups, win.gameObject, defeat, warning.gameObject, settings, story, tutorial.gameObject, congratulation);

        // Popups
        Label("Question", warning.transform, "Your progress on this map will be lost. Continue?");
        // Yes clears progress on the monster map through the top bar. The battle screen holds the
        // same warning popup as its own warning.
        Tap("Yes", warning.transform, top.ClearProgessMonsterMap);
        Tap("No", warning.transform, warning.ClosePanel);

        // BuyInRestore and Restore point at each other, so one can open the other.
        buyInRestore.restorePanel = restore;
        buyInRestore.txtInformation = Label("Information", buyInRestore.transform, "");
        Tap("Yes", buyInRestore.transform, buyInRestore.ClickYes);
        Tap("No", buyInRestore.transform, buyInRestore.ClosePanel);

        restore.popUpBuyInRestore = buyInRestore;
        restore.popUpNotification = notifications;
        restore.googleAds = ads;
        restore.txtCoinGems = new Text[4];
        // The position of each name is the kind passed to BuyHpMp, so FullHp is 0 and MpForCoins
        // is 3.
        string[] offers = { "FullHp", "FullMp", "HpForCoins", "MpForCoins" };
        for (int i = 0; i < 4; i++)
        {
            int kind = i;
            // The price label is a child of its offer button, so its path ends in, for example,
            // Restore/FullHp/Price.
            restore.txtCoinGems[i] = Label("Price", Tap(offers[i], restore.transform, () => restore.BuyHpMp(kind)).transform, "");
        }
        restore.rewardBtn = Tap("WatchAd", restore.transform, restore.GetRewardHealth);
        Tap("Close", restore.transform, restore.ClosePanel);
        Fill(restore);

        // Ok here runs the shop's handler rather than the popup's own, and Yes on the hearts popup
        // below likewise goes to the shop.
        Tap("Ok", notifications.transform, shop.ClickAgreeInNotification);
        Tap("Close", notifications.transform, notifications.ClosePanel);
        hearts.txtInfomation = Label("Information", hearts.transform, "");
        Tap("Yes", hearts.transform, shop.AcceptBuyHeart);
        Tap("No", hearts.transform, hearts.ClosePanel);

        Tap("Close", gemsPack.transform, gemsPack.ClosePanel);
        ScrollRectTest packs = Node<ScrollRectTest>("Packs", gemsPack.transform);
        // The objects are named Pack0 to Pack5, while the text they show counts from 1 to 6.
        for (int i = 0; i < 6; i++) Label("Pack" + i, packs.transform, "Gems pack " + (i + 1));
        packs.btnNext = Tap("Next", gemsPack.transform, packs.NextPageTest).gameObject;
        packs.btnPreview = Tap("Previous", gemsPack.transform, packs.PreviewPageTest).gameObject;
        // Previous starts hidden and Next starts shown.
        packs.btnPreview.SetActive(false);

        tutorial.txtConversation = Label("Line", tutorial.transform, "");
        tutorial.conversations = TutorialLines;
        // The chained assignment gives the tutorial, the monster maps and the battle screen one
        // shared Hint object. It sits directly under Popups, not inside the conversation popup,
        // and starts switched off.
        tutorial.canvasTutorial = maps.canvasTutorial = battle.canvasTutorial = Label("Hint", popups, "Roll again!").gameObject;
        tutorial.canvasTutorial.SetActive(false);
        Tap("Ok", tutorial.transform, tutorial.CloseConversation);

        story.txtConversation = Label("Line", story.transform, "");
        story.conversations = StoryLines;
        Tap("Next", story.transform, story.NextConversation);

        // The Hearts and Map buttons close the defeat popup themselves before calling the top bar,
        // so the popup does not stay open behind the next screen.
        Label("Text", defeat.transform, "You were defeated!");
        Tap("Hearts", defeat.transform, () => { defeat.SetActive(false); top.ClickedBuyMoreHeart(); });
        Tap("Map", defeat.transform, () => { defeat.SetActive(false); top.ClickBackMainGame(); });
        Label("Text", congratulation.transform, "Congratulations! Every country is cleared.");
        Tap("Close", congratulation.transform, () => congratulation.SetActive(false));
        Label("Text", loginGoogle.transform, "Sign in to Play Games to see your achievements.");
        // The popup is hidden before AutoSave.THIS.Login is called.
        Tap("Login", loginGoogle.transform, () => { loginGoogle.SetActive(false); AutoSave.THIS.Login(); });
        Tap("Close", loginGoogle.transform, () => loginGoogle.SetActive(false));

        giveUp.txtInformation = Label("Information", giveUp.transform, "");
        Tap("Agree", giveUp.transform, giveUp.AgreeGiveUp);
        Tap("Close", giveUp.transform, giveUp.ClosePanel);

        win.tipStrings = new[] { "Rolling a 1 loses your attack; reroll it for mana.", "Restore stops refill HP and MP.", "Upgrade heroes in the shop for more HP and MP." };
        win.txtTip = Label("Tip", win.transform, "");
        win.skeletonGraphics = Node<SkeletonGraphic>("Effect", win.transform);
        // Ok is placed inside Rewards, so a tap can reach it only while Rewards is active in the
        // hierarchy.
        win.containObj = Node("Rewards", win.transform, false);
        win.txtCoin = Label("Coins", win.containObj.transform, "");
        win.txtHp = Label("Hp", win.containObj.transform, "");
        win.txtMp = Label("Mp", win.containObj.transform, "");
        win.txtIncreaseHp = Label("MaxHp", win.containObj.transform, "");
        win.txtIncreaseMp = Label("MaxMp", win.containObj.transform, "");
        Tap("Ok", win.containObj.transform, win.ClickOk);

        // The daily reward and the special offer both point at the same Continue popup.
        daily.panelContinuesGames = continues.gameObject;
        daily.objSpecialOffer = offer.gameObject;
        daily.spriteGifts = Many<Sprite>(null, "gift", 3);
        daily.objDice = Node("Dice", daily.transform);
        daily.skeletonAnimations = new SkeletonGraphic[3];
        for (int i = 0; i < 3; i++)
        {
            // This copy gives each die its own index for Roll. Each Dice button also gets a
            // SkeletonGraphic, and that component is what skeletonAnimations stores.
            int dice = i;
            daily.skeletonAnimations[i] = Tap("Dice" + i, daily.objDice.transform, () => daily.Roll(dice)).gameObject.AddComponent<SkeletonGraphic>();
        }
        // Get sits under Gift/Reward inside DailyReward, so a tap reaches it only when all three
        // are active.
        daily.panelShowGift = Node("Gift", daily.transform, false);
        daily.skeletonShowGift = Node<SkeletonGraphic>("Effect", daily.panelShowGift.transform);
        daily.objGift = Node("Reward", daily.panelShowGift.transform, false);
        daily.txtNumberGift = Label("Number", daily.objGift.transform, "");
        Tap("Get", daily.objGift.transform, daily.GetRewardClose);
        Fill(daily);

        offer.panelContinuesGames = continues.gameObject;
        offer.objOfferPanel = Node("Offer", offer.transform);
        offer.skeletons = Many<SkeletonGraphic>(offer.transform, "hero", 9);
        // All nine hero skeletons of the offer start hidden.
        foreach (SkeletonGraphic hero in offer.skeletons) hero.gameObject.SetActive(false);
        offer.txtGems = Label("Gems", offer.objOfferPanel.transform, "");
        offer.txtHearts = Label("Hearts", offer.objOfferPanel.transform, "");
        offer.txtCoins = Label("Coins", offer.objOfferPanel.transform, "");
        offer.txtOldPays = Label("OldPrice", offer.objOfferPanel.transform, "");
        offer.txtCurrentPays = Label("Price", offer.objOfferPanel.transform, "");
        offer.objRemoveAds = Label("RemoveAds", offer.objOfferPanel.transform, "and no more ads").gameObject;
        // Buy and BuyFirst call two different purchase methods on the IAP manager.
        offer.objBtnBuy = Tap("Buy", offer.objOfferPanel.transform, iap.BuySaleOffCharacter).gameObject;
        offer.objBtnBuy1 = Tap("BuyFirst", offer.objOfferPanel.transform, iap.BuySaleOffCharacter1).gameObject;
        Tap("Close", offer.objOfferPanel.transform, offer.Close);
        // Bought holds the Ok button that closes the offer after a hero purchase.
        offer.objBuyCharacter = Node("Bought", offer.transform, false);
        Tap("Ok", offer.objBuyCharacter.transform, offer.CloseAfterBuyCharacter);
        Fill(offer);

        Label("Question", continues.transform, "Continue your last game?");
        Tap("Yes", continues.transform, continues.ClickedYes);
        Tap("No", continues.transform, continues.ClickButtonNo);

        // The unlock screen and the move effect are switched off after Fill(maps), so they start
        // hidden.
        Fill(maps);
        maps.unlocKScreen.SetActive(false);
        maps.effectMove.SetActive(false);
    }

    /// <summary>
    /// A country's stops, as lists indexed by position. Position 0 is the hero's start. Each stop is
    /// an object named "map" + its region whose first child, named by the position, is its monster
    /// (or boss) button; a hidden restore button sits beside it. Each region has a lock image.
    /// </summary>
    static void BuildStops(MonsterMapController maps, int country, Transform map)
    {
        // The four stop lists get exactly one entry for each position from 0 to last, so a list
        // index is a stop position. Entry 0 of stops, locks, monsters and restores is null, but
        // icons has a real object at 0.
        int last = lastPositions[country];
        List<GameObject> stops = new List<GameObject>(), locks = new List<GameObject>();
        List<SkeletonAnimation> icons = new List<SkeletonAnimation>();
        List<Button> monsters = new List<Button>(), restores = new List<Button>();
        Transform iconRoot = Node("Icons", map).transform;
        // Before each stop is built, region moves up by one when p reaches the next region start,
        // so it holds p's 1-based region. For Japan {1, 5, 9, 13}: p 1 to 4 give region 1, p 5
        // gives region 2, and p 13 to 17 give region 4. The length check stops the lookup from
        // reading past the last start.
        int region = 0;
        for (int p = 0; p <= last; p++)
        {
            // Each position, including 0, gets an icon named by its number and placed at x = p, so
            // icon 7 sits at (7, 0, 0).
            SkeletonAnimation icon = Node<SkeletonAnimation>(p.ToString(), iconRoot, false);
            icon.transform.position = new Vector3(p, 0, 0);
            icons.Add(icon);
            if (region < regionStarts[country].Length && regionStarts[country][region] == p) region++;
            if (p == 0)
            {
                stops.Add(null);
                locks.Add(null);
                monsters.Add(null);
                restores.Add(null);
                continue;
            }
            // These copies are captured by the listeners because region keeps changing as the loop
            // goes on.
            int r = region, position = p;
            // All stops in a region share the same name. For example, Japan's positions 1 to 4 are
            // all map1, so their buttons are told apart by the position name, as in Japan/map1/3.
            GameObject stop = Node("map" + r, map, false);
            stops.Add(stop);
            // A lock label is made only at a region's first position; regionStarts[country][r - 1]
            // is that start. France p = 6 gives r = 2 and ImgLock2, while p = 7 stores null. Lock
            // labels are children of the country map, not of the stop.
            locks.Add(regionStarts[country][r - 1] == p ? Label("ImgLock" + r, map, "region " + r + " locked").gameObject : null);
            Button monster = Node<Button>(p.ToString(), stop.transform);
            monsters.Add(monster);
            // A boss stop's button only calls MeetABoss with the boss number and gets no restore
            // button, so its restores entry is null. For example, UK position 14 calls
            // MeetABoss(3).
            if (bosses[country].TryGetValue(p, out int boss))
            {
                monster.onClick.AddListener(() => maps.MeetABoss(boss));
                restores.Add(null);
                continue;
            }
            // The index listener is added before the name listener, and UnityEvent listeners run
            // in the order they were added.
            monster.onClick.AddListener(() => maps.ChooseMonsterMapGetIndex(r));
            monster.onClick.AddListener(() => maps.ChooseMonsterMapGetName(monster));
            // A restore button calls ChooseRestore with the region and then SetTickRestore with
            // the position. It starts hidden.
            Button restore = Tap("Restore", stop.transform, () => maps.ChooseRestore(r));
            restore.onClick.AddListener(() => maps.SetTickRestore(position));
            restore.gameObject.SetActive(false);
            restores.Add(restore);
        }
        // The case numbers follow the order of countries. The default branch takes 4, USA, and any
        // other value.
        switch (country)
        {
            case 0: maps.objSelectMapsJapan = stops; maps.objLockMapsJapan = locks; maps.skeletonJapans = icons; maps.btnSelectMonstersJapan = monsters; maps.btnSelectRestoresJapan = restores; break;
            case 1: maps.objSelectMapsFrance = stops; maps.objLockMapsFrance = locks; maps.skeletonFrances = icons; maps.btnSelectMonstersFrance = monsters; maps.btnSelectRestoresFrance = restores; break;
            case 2: maps.objSelectMapsUK = stops; maps.objLockMapsUK = locks; maps.skeletonUKs = icons; maps.btnSelectMonstersUK = monsters; maps.btnSelectRestoresUK = restores; break;
            case 3: maps.objSelectMapsRussia = stops; maps.objLockMapsRussia = locks; maps.skeletonRussias = icons; maps.btnSelectMonstersRussia = monsters; maps.btnSelectRestoresRussia = restores; break;
            default: maps.objSelectMapsUSA = stops; maps.objLockMapsUSA = locks; maps.skeletonUSAs = icons; maps.btnSelectMonstersUSA = monsters; maps.btnSelectRestoresUSA = restores; break;
        }
    }

    /// <summary>
    /// Fills the battle controller's references to the shared screens and popups and creates its
    /// arena, backgrounds, skill slots and controls. sceneMonsterMap is the parent of Maps, which
    /// is the MonsterMap node.
    /// </summary>
    static void BuildBattle(GameManager battle, MonsterMapController maps, TopBgMenuController top, Transform popups, GameObject win, GameObject defeat,
        GameObject warning, GameObject settings, PopUpShowConversation story, GameObject tutorial, GameObject congratulation)
    {
        battle.canvasAllPopUp = popups;
        battle.popupShowConversation = story;
        battle.canvasShowConversation = tutorial;
        battle.sceneMonsterMap = maps.transform.parent.gameObject;
        battle.canvasTopBg = top.gameObject;
        battle.popUpWin = win;
        battle.popUpDefeat = defeat;
        battle.popUpWarning = warning;
        battle.popUpSetting = settings;
        battle.popUpcongratulation = congratulation;
        battle.googleAds = ads;
        battle.objMainGamePlay = Node("Arena", battle.transform, false);
        battle.spriteWorldMapNames = Many<Sprite>(null, "worldMapName", 5);
        // All eight in-game backgrounds start hidden.
        battle.imgBgIngames = Many<GameObject>(battle.transform, "background", 8);
        foreach (GameObject bg in battle.imgBgIngames) bg.SetActive(false);
        battle.spriteSkills = Many<Sprite>(null, "skill", 5);
        SkillSlots(battle.transform, "skillPlayer", 5, out battle.objDeactiveSkillPlayer, out battle.objActiveSkillPlayer, out battle.txtPlayerSkill);
        SkillSlots(battle.transform, "skillEnemy", 5, out battle.objDeactiveSkillEnemy, out battle.objActiveSkillEnemy, out battle.txtEnemySkill);
        battle.animSkillPlayer = Many<Animation>(battle.transform, "skillPlayerAnim", 5);
        battle.animSkillEnemy = Many<Animation>(battle.transform, "skillEnemyAnim", 5);
        FlyTexts(battle.transform, out battle.parent, out battle.effectSkill, out battle.flyTextOrange, out battle.flyTextHealthLost, out battle.flyTextHealthBuff);
        battle.btnControllers = Node("Controls", battle.transform);
        // Roll under Controls and Dice directly under Battle both call the same Roll method.
        battle.btnRoll = Tap("Roll", battle.btnControllers.transform, battle.Roll);
        battle.btnReroll = Tap("Reroll", battle.btnControllers.transform, battle.ClickedReroll);
        battle.btnFight = Tap("Fight", battle.btnControllers.transform, battle.ClickFight);
        battle.btnDiceRoll = Tap("Dice", battle.transform, battle.Roll);
        // Back on the battle screen opens the warning popup instead of leaving the battle
        // directly.
        Tap("Back", battle.transform, battle.ShowPopUpWarning);
        Tap("Settings", battle.transform, battle.ClickSetting);
        Fill(battle);
    }

    /// <summary>
    /// Builds the shop's own popups, three tabbed panels with page buttons, nine hero pages, five
    /// heart offers and five gem packs, and binds each to a shop or IAP method by index.
    /// </summary>
    static void BuildShop(ShopController shop, IAPManager iap, PopUpNotifications notifications, PopUpHearts hearts, Transform popups)
    {
        shop.popUpNotification = notifications.gameObject;
        // The chained assignment makes the shop and the notification popup share one Information
        // label.
        shop.txtOfNotification = notifications.txtInformation = Label("Information", notifications.transform, "");
        shop.popUpHeart = hearts.gameObject;
        // These shop popups are added under Popups after the ones made in BuildOnePlayer, so they
        // come after LoginGoogle in child order and RestorePanel stays at index 2.
        shop.popUpWarning = Popup("ShopWarning", popups);
        Label("Question", shop.popUpWarning.transform, "This clears your progress on the map. Continue?");
        Tap("Ok", shop.popUpWarning.transform, shop.ClickOkClearProgress);
        Tap("Cancel", shop.popUpWarning.transform, shop.ClickCancerClearProgress);
        shop.popUpBuyCharacter = Popup("BuyHero", popups);
        Tap("Yes", shop.popUpBuyCharacter.transform, shop.BuyNewCharacter);
        Tap("No", shop.popUpBuyCharacter.transform, () => shop.popUpBuyCharacter.SetActive(false));
        shop.popUpCharacterUpGrade = Popup("Upgrade", popups);
        Tap("Yes", shop.popUpCharacterUpGrade.transform, shop.UpgradeCharacter);
        Tap("No", shop.popUpCharacterUpGrade.transform, () => shop.popUpCharacterUpGrade.SetActive(false));
        shop.popUpCharacterProfile = Popup("Profile", popups);
        shop.btnUsePopUpInformation = Tap("Use", shop.popUpCharacterProfile.transform, shop.ClickUseInPopUpInformation).gameObject;
        Tap("Buy", shop.popUpCharacterProfile.transform, shop.BuyHeroInPopupInformation);
        Tap("Close", shop.popUpCharacterProfile.transform, () => shop.popUpCharacterProfile.SetActive(false));
        shop.objPanelBuyCharacter = Popup("BuyEffect", popups);
        Tap("Ok", shop.objPanelBuyCharacter.transform, shop.CompleteBuyCharacter);

        // A tab's index is passed to ButtonCharacterGemHeartClicked and also selects its entry in
        // characterGemHeartPanels, animBtnShops and scrollRectShops. Every panel starts hidden
        // through Hidden, and its Previous and Next buttons sit under the panel, as in
        // Heroes/Next.
        string[] tabs = { "Heroes", "Hearts", "Gems" };
        shop.characterGemHeartPanels = new CanvasGroup[3];
        shop.animBtnShops = new Animation[3];
        shop.scrollRectShops = new ScrollSnapRect[3];
        for (int i = 0; i < 3; i++)
        {
            int tab = i;
            shop.animBtnShops[i] = Tap("Tab" + tabs[i], shop.transform, () => shop.ButtonCharacterGemHeartClicked(tab)).gameObject.AddComponent<Animation>();
            GameObject panel = Node(tabs[i], shop.transform);
            shop.characterGemHeartPanels[i] = Hidden(panel);
            ScrollSnapRect pages = Node<ScrollSnapRect>("Pages", panel.transform);
            pages.btnPreview = Tap("Previous", panel.transform, pages.PreviousScreen).gameObject;
            pages.btnNext = Tap("Next", panel.transform, pages.NextScreen).gameObject;
            shop.scrollRectShops[i] = pages;
        }

        Transform heroes = shop.scrollRectShops[0].transform;
        shop.allEffectCharacters = new GameObject[9];
        shop.characterSkeletons = new SkeletonAnimation[9];
        shop.upgradeSkeletons = new SkeletonAnimation[9];
        shop.effectCharacters = new GameObject[9];
        shop.btnBuys = new GameObject[9];
        shop.btnUpgrades = new GameObject[9];
        shop.txtCoinUpgrades = new Text[9];
        shop.objBtnMaxUpgrades = new GameObject[9];
        shop.objBtnUses = new GameObject[9];
        shop.characterBuys = new SkeletonAnimation[9];
        // Each hero page gets five star labels, all hidden, which are then handed to star0 to
        // star8 by hero index.
        List<GameObject>[] stars = new List<GameObject>[9];
        for (int i = 0; i < 9; i++)
        {
            int hero = i;
            Transform page = Node("Hero" + i, heroes).transform;
            shop.characterSkeletons[i] = Node<SkeletonAnimation>("Skeleton", page);
            shop.upgradeSkeletons[i] = Node<SkeletonAnimation>("UpgradeEffect", page, false);
            shop.characterBuys[i] = Node<SkeletonAnimation>("BuyEffect", page, false);
            shop.allEffectCharacters[i] = Node("Effect", page);
            shop.effectCharacters[i] = Label("Using", page, "in use").gameObject;
            shop.effectCharacters[i].SetActive(false);
            // At the start only Buy and Info are shown on a hero page, while Upgrade, MaxLevel and
            // Use are hidden. Every page uses the same child names, so buttons are told apart by
            // paths such as Hero3/Buy.
            shop.btnBuys[i] = Tap("Buy", page, () => shop.ShowPopUpBuyCharacter(hero)).gameObject;
            shop.btnUpgrades[i] = Tap("Upgrade", page, () => shop.ShowPopUpUpgrade(hero)).gameObject;
            shop.txtCoinUpgrades[i] = Label("Coins", shop.btnUpgrades[i].transform, "");
            shop.btnUpgrades[i].SetActive(false);
            shop.objBtnMaxUpgrades[i] = Label("MaxLevel", page, "max level").gameObject;
            shop.objBtnMaxUpgrades[i].SetActive(false);
            shop.objBtnUses[i] = Tap("Use", page, () => shop.UseCharacter(hero)).gameObject;
            shop.objBtnUses[i].SetActive(false);
            Tap("Info", page, () => shop.ClickInformationPlayer(hero));
            stars[i] = new List<GameObject>();
            for (int s = 0; s < 5; s++)
            {
                stars[i].Add(Label("Star" + s, page, "*").gameObject);
                stars[i][s].SetActive(false);
            }
        }
        shop.star0 = stars[0]; shop.star1 = stars[1]; shop.star2 = stars[2]; shop.star3 = stars[3]; shop.star4 = stars[4];
        shop.star5 = stars[5]; shop.star6 = stars[6]; shop.star7 = stars[7]; shop.star8 = stars[8];

        // Each heart offer button is itself a page of the Hearts pager, with a hidden Effect
        // child, and its index is passed to BuyMoreHeart.
        shop.skeletonHearts = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            int offer = i;
            Transform page = Tap("Heart" + i, shop.scrollRectShops[1].transform, () => shop.BuyMoreHeart(offer)).transform;
            shop.skeletonHearts[i] = Node("Effect", page, false);
        }
        // gemOffers and gemNames are parallel arrays, so index i pairs each button name with its
        // purchase method.
        Action[] gemOffers = { iap.Buy100Gems, iap.Buy220Gems, iap.Buy550Gems, iap.Buy1250Gems, iap.Buy2750Gems };
        string[] gemNames = { "Gems100", "Gems220", "Gems550", "Gems1250", "Gems2750" };
        shop.skeletonGems = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            Transform page = Tap(gemNames[i], shop.scrollRectShops[2].transform, gemOffers[i]).transform;
            shop.skeletonGems[i] = Node("Effect", page, false);
        }
        // The chained assignment gives the shop and the IAP manager the same RemoveAds button.
        shop.objBtnRemoveAds = iap.objBtnRemoveAds = Tap("RemoveAds", shop.scrollRectShops[2].transform, iap.BuyRemoveAds).gameObject;
        shop.objsScale = new GameObject[0];
        shop.btnCharacter = Tap("CurrentHero", shop.transform, shop.ShowInformationCharacterUsing);
        Fill(shop);
        // After Fill(shop), both reward buttons are made non-interactable, so Play.Clickable
        // rejects them and Play.Buttons leaves them out.
        shop.btnRewardHeart.interactable = shop.btnRewardGems.interactable = false;
        shop.lockAllScreen.SetActive(false);
        shop.objEffectStar.SetActive(false);
        shop.effectSkeletons.gameObject.SetActive(false);
    }

    /// <summary>A CanvasGroup that starts hidden and lets no tap through.</summary>
    static CanvasGroup Hidden(GameObject go)
    {
        // Alpha 0 makes Play.Shown skip the Text components beneath, and blocksRaycasts false
        // makes Play.Clickable reject the buttons beneath. The group's interactable flag is left
        // unchanged.
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        group.alpha = 0;
        group.blocksRaycasts = false;
        return group;
    }

    /// <summary>The tutorial's lines: steps 1 to 9, the win, the end of the tutorial and the first shop visit.</summary>
    static readonly string[] TutorialLines =
    {
        "",
        "Welcome, hero! Tap Japan on the world map to begin.",
        "Monsters wait on every stop. Tap the stop next to you to fight.",
        "Tap Roll to throw your die. The monster throws its own.",
        "A 3 charges your skill. Tap Fight to attack!",
        "Roll again.",
        "A 1 loses your attack! Tap Reroll to throw again for 2 mana.",
        "Each reroll costs twice the mana of the one before.",
        "Now tap Fight again.",
        "Skills strike after your attack. Keep rolling and fighting!",
        "You won! Take your rewards and tap OK.",
        "Well done! Clear the stops and beat the boss to open the next country.",
        "Welcome to the shop! Upgrade heroes with coins and buy new ones with gems.",
    };

    /// <summary>The story's lines: bosses 1 to 8, a map cleared and the last map cleared.</summary>
    static readonly string[] StoryLines =
    {
        "The forest lord blocks the road. Defeat him to leave Japan!",
        "The tower guard laughs at your dice. Show him what they can do!",
        "A giant waits at the bridge. Beat him to cross the river.",
        "The castle keeper has seen you coming.",
        "She throws the first die. Stand your ground!",
        "Snow falls on the old fortress. Its master steps out.",
        "His cold eyes follow every roll.",
        "The ice queen rises from her throne.",
        "Her stun freezes careless heroes. Roll well!",
        "The city boss waits on the rooftop.",
        "He never lost a throw on his own street.",
        "The last champion stands before you.",
        "Every hero before you fell here.",
        "Roll for the whole world!",
        "The boss is beaten!",
        "The road to the next country is open.",
        "Your hero grows stronger with every country.",
        "You have cleared every country. You are the dice champion!",
    };
}
