/*
 * Checks the one-player shop: the first-visit conversation, coin upgrades and gem purchases of
 * heroes, switching heroes on and off a running map, tab paging, heart buys, and store purchases.
 * Store purchases need Online() and a purchase paid ahead with
 * UnityPurchasing.PayNextPurchaseInTest. Most tests enter through OpenShop, which stores the
 * tutorial and first-shop-click flags so the conversation stays shut. Expected numbers come from
 * ManagerDatabase where the data decides them and are compared with PlayerPrefs and the shown
 * texts.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// prefs runs last in the same callback, so a test's own values are added after the two flags,
    /// e.g. coins set to 0 for the refused upgrade.
    /// </summary>
    void OpenShop(Action prefs)
    {
        Returning(() => { PlayerPrefs.SetInt("Tutorial", 1); PlayerPrefs.SetInt("FirstClickShop", 1); prefs(); });
        Tap("OnePlayer");
        Tap("TopBar/Shop");
    }

    [Fact]
    public void FirstVisitShowsItsConversationAndHoldsEscape()
    {
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("OnePlayer");
        Tap("TopBar/Shop");
        // FirstClickShop is not stored here, so the first shop tap shows conversation entry 12.
        Assert.Equal(TutorialLine(12), Text("OnePlayer/Popups/Conversation/Line"));
        // Escape while the conversation shows must leave the shop group at alpha 1; only after Ok
        // stores FirstClickShop does the same key drop it to 0.
        Play.Command("key escape");
        Assert.Equal(1, Find<TopBgMenuController>().canvasShopGroup.alpha);
        Tap("Conversation/Ok");
        Assert.Equal(1, PlayerPrefs.GetInt("FirstClickShop"));
        Play.Command("key escape");
        Assert.Equal(0, Find<TopBgMenuController>().canvasShopGroup.alpha);
    }

    /// <summary>
    /// Reads the expected text from the controller's conversations array, so the check follows the
    /// data instead of a copied string.
    /// </summary>
    static string TutorialLine(int line) { return TutorialController.THIS.conversations[line]; }

    [Fact]
    public void UpgradeTakesCoinsAndRaisesTheHero()
    {
        OpenShop(() => { });
        // From level 1 the upgrade costs coinsUpgrade[2]. With the default 500 coins and 70 base
        // hp, the hero should end at level 2 with 500 minus that cost and 70 plus
        // baseHpUpgrade[2], and the button should then show coinsUpgrade[3].
        int cost = ManagerDatabase.THIS.upgradePlayers[0].coinsUpgrade[2];
        Tap("Hero0/Upgrade");
        Tap("Upgrade/Yes");
        Wait(1);
        Assert.Equal(2, PlayerPrefs.GetInt("CharacterLevel0"));
        Assert.Equal(500 - cost, PlayerPrefs.GetInt("YourCoins"));
        Assert.Equal(70 + ManagerDatabase.THIS.upgradePlayers[0].baseHpUpgrade[2], PlayerPrefs.GetInt("BaseHp0"));
        Assert.Equal(ManagerDatabase.THIS.upgradePlayers[0].coinsUpgrade[3].ToString(), Text("OnePlayer/Shop/Heroes/Pages/Hero0/Upgrade/Coins"));
    }

    [Fact]
    public void UpgradeToLevelFiveAnnouncesTheNextHero()
    {
        // Level 4 with ample coins makes this the upgrade to level 5. It should set MaxLevel0,
        // show the max-level badge and name the hero at index 1 in the notification.
        OpenShop(() => { PlayerPrefs.SetInt("CharacterLevel0", 4); PlayerPrefs.SetInt("YourCoins", 100000); });
        Tap("Hero0/Upgrade");
        Tap("Upgrade/Yes");
        Wait(1);
        Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel0"));
        Assert.True(Obj("OnePlayer/Shop/Heroes/Pages/Hero0/MaxLevel").activeSelf);
        Assert.Contains(ManagerDatabase.THIS.characterPlayers[1].name, Text("OnePlayer/Popups/Notification/Information"));
    }

    [Fact]
    public void UpgradeWithTooFewCoinsIsRefused()
    {
        // With 0 coins the tap opens only the notification popup, with no confirm step, plays the
        // NotEnought coins animation and leaves the level at 1.
        OpenShop(() => PlayerPrefs.SetInt("YourCoins", 0));
        Tap("Hero0/Upgrade");
        Assert.Equal(new[] { "OnePlayer/Popups/Notification" }, Play.Popups());
        Assert.Equal("NotEnought", Find<TopBgMenuController>().animCoins.lastPlayed);
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterLevel0"));
    }

    [Fact]
    public void BuyingAHeroTakesGemsAndRaisesTheHeroesBelow()
    {
        int price = 0;
        // price is assigned inside the callback, so the stored gems equal exactly hero 2's cost
        // and must end at 0.
        OpenShop(() => PlayerPrefs.SetInt("YourGems", price = ManagerDatabase.THIS.upgradePlayers[2].gemBuys));
        Tap("Hero2/Buy");
        Tap("BuyHero/Yes");
        Wait(1);
        Assert.Equal(0, PlayerPrefs.GetInt("YourGems"));
        Tap("BuyEffect/Ok");
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterUnlock2"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentHeroUsing"));
        // Buying hero 2 also unlocks hero 1 at level 5 and sets hero 0's base hp to its five-star
        // value; the top bar shows 500/500 for the hero now in use.
        Assert.Equal(5, PlayerPrefs.GetInt("CharacterLevel1"));
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterUnlock1"));
        Assert.Equal(ManagerDatabase.THIS.characterPlayers[0].hpFiveStar, PlayerPrefs.GetInt("BaseHp0"));
        Assert.Equal("500/500", Text("OnePlayer/TopBar/Health"));

        // Gems are now 0, so buying hero 3 is refused with the not-enough-gems notice; after Ok,
        // numberMapShopOpened is expected to be 2.
        Tap("Hero3/Buy");
        Assert.Contains("do not have enough gems", Text("OnePlayer/Popups/Notification/Information"));
        Tap("Notification/Ok");
        Assert.Equal(2, Find<ShopController>().numberMapShopOpened);
    }

    [Fact]
    public void UsingAHeroSwitchesAtOnceOffTheMap()
    {
        // Away from a map, Use switches the hero at once with no warning, and hero 1's top bar
        // reads 200/200.
        OpenShop(() => PlayerPrefs.SetInt("CharacterUnlock1", 1));
        Tap("Hero1/Info");
        Tap("Profile/Use");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentHeroUsing"));
        Assert.Equal("200/200", Text("OnePlayer/TopBar/Health"));
        Tap("Hero0/Use");
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentHeroUsing"));
    }

    [Fact]
    public void UsingAHeroMidRunAsksAndStartsTheMapAgain()
    {
        // With hero 1 in use and map 1 level 1 won, the run is under way, so Use on hero 0 first
        // raises ShopWarning; Cancel keeps hero 1.
        Returning(() => { PlayerPrefs.SetInt("Tutorial", 1); PlayerPrefs.SetInt("FirstClickShop", 1); PlayerPrefs.SetInt("CharacterUnlock1", 1); PlayerPrefs.SetInt("CurrentHeroUsing", 1); });
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
        Tap("map1/1");
        Win();
        Tap("TopBar/Shop");
        Tap("TabHeroes");
        Tap("Hero0/Use");
        Assert.Contains("OnePlayer/Popups/ShopWarning", Play.Popups());
        Tap("ShopWarning/Cancel");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentHeroUsing"));

        Tap("Hero0/Use");
        // Ok switches to hero 0 and clears SaveDataGame. Back on the map, no level is complete,
        // the first Japan skeleton's icon attachment is "21" and the top bar shows hero 0's base
        // 70 hp.
        Tap("ShopWarning/Ok");
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentHeroUsing"));
        Assert.Equal(0, PlayerPrefs.GetInt("SaveDataGame"));
        Tap("TopBar/Back");
        Assert.Equal(1, MonsterMapController.THIS.canvasGroupMonsterMap.alpha);
        Assert.Empty(MonsterMapController.THIS.numberMapComplete);
        Assert.Equal("21", MonsterMapController.THIS.skeletonJapans[0].skeleton.Attachment("icon"));
        Assert.Equal("70/70", Text("OnePlayer/TopBar/Health"));
    }

    [Fact]
    public void TabsSwitchAndTheirPagesTurn()
    {
        OpenShop(() => { });
        ShopController shop = Find<ShopController>();
        Tap("TabHearts");
        Assert.Equal(1, shop.characterGemHeartPanels[1].alpha);
        Assert.Equal(0, shop.characterGemHeartPanels[0].alpha);
        // Next moves the hearts page by -1280 on x. Leaving for gems and coming back puts it at 0
        // again, where Previous can't be tapped.
        Tap("Hearts/Next");
        Assert.Equal(-1280, shop.scrollRectShops[1].GetComponent<RectTransform>().anchoredPosition.x);
        Assert.True(Play.CanTap("Hearts/Previous"));
        Tap("TabGems");
        Tap("TabHearts");
        Assert.Equal(0, shop.scrollRectShops[1].GetComponent<RectTransform>().anchoredPosition.x);
        Assert.False(Play.CanTap("Hearts/Previous"));
    }

    [Fact]
    public void HeartsAreBoughtWithGems()
    {
        OpenShop(() => PlayerPrefs.SetInt("YourGems", 100));
        Tap("TabHearts");
        Tap("Heart0");
        // Heart0 costs 60 gems for 5 hearts: 100 gems become 40, and hearts go from a starting 1
        // to 6, both stored and shown.
        Assert.Equal("Do you want to use 60 Gems to give 5 hearts?", Text("OnePlayer/Popups/Hearts/Information"));
        Tap("Hearts/Yes");
        Assert.Equal(40, PlayerPrefs.GetInt("YourGems"));
        Assert.Equal(6, PlayerPrefs.GetInt("YourHearts"));
        Assert.Equal("6", Text("OnePlayer/TopBar/Hearts"));
    }

    [Fact]
    public void GemsAreNotSoldOfflineNorUnpaid()
    {
        OpenShop(() => { });
        Tap("TabGems");
        // Without Online(), Gems100 plays NoInternet. Once online, the animation is reset to "" by
        // hand, so the second tap, with no purchase paid, can be seen to play nothing and leave
        // the default 5 gems.
        Tap("Gems100");
        Assert.Equal("NoInternet", Find<IAPManager>().animInternet.lastPlayed);
        Online();
        Find<IAPManager>().animInternet.Play("");
        Tap("Gems100");
        Assert.Equal("", Find<IAPManager>().animInternet.lastPlayed);
        Assert.Equal(5, PlayerPrefs.GetInt("YourGems"));
    }

    [Fact]
    public void PaidGemsAreAddedWithTheirQuests()
    {
        // Mission0 is 11, and listQuest[11] is the quest checked, so the 550 bought gems count
        // towards it; gems go from 5 to 555.
        OpenShop(() => { PlayerPrefs.SetInt("Mission0", 11); PlayerPrefs.SetInt("Mission1", 0); PlayerPrefs.SetInt("Mission2", 1); });
        Online();
        Tap("TabGems");
        UnityPurchasing.PayNextPurchaseInTest();
        Tap("Gems550");
        Assert.Equal(555, PlayerPrefs.GetInt("YourGems"));
        Assert.Equal("555", Text("OnePlayer/TopBar/Gems"));
        Assert.Equal(550, Find<TopBgMenuController>().questList.listQuest[11].currentProgess);
    }

    [Fact]
    public void PaidRemoveAdsHidesItsButton()
    {
        OpenShop(() => { });
        Online();
        Tap("TabGems");
        UnityPurchasing.PayNextPurchaseInTest();
        // A paid RemoveAds stores its flag and hides its own button on the gems page.
        Tap("RemoveAds");
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
        Assert.False(Obj("OnePlayer/Shop/Gems/Pages/RemoveAds").activeSelf);
    }

    [Fact]
    public void PaidSpecialOfferUnlocksTheHeroAndGivesItsBonus()
    {
        // OpenLastDay set a day back and SaveDataGame 1 lead, once OnePlayer is tapped, to the
        // dice reward. Collecting that reward brings up the special offer at 0.99$.
        Returning(() =>
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("SaveDataGame", 1);
            PlayerPrefs.SetString("OpenLastDay", DateTime.Now.AddDays(-1).ToString());
        });
        Online();
        Tap("OnePlayer");
        Wait(1);
        Tap("Dice0");
        Wait(5);
        Tap("Reward/Get");
        Assert.Contains("OnePlayer/Popups/SpecialOffer", Play.Popups());
        Assert.Equal("0.99$", Text("OnePlayer/Popups/SpecialOffer/Offer/Price"));
        // Balances are read just before buying, so the bonus is checked as differences: 100 gems,
        // 50000 coins and 5 hearts. Hero 1 must also be unlocked and in use, SaveDataGame cleared
        // and no popup left.
        int gems = PlayerPrefs.GetInt("YourGems"), coins = PlayerPrefs.GetInt("YourCoins"), hearts = PlayerPrefs.GetInt("YourHearts");
        UnityPurchasing.PayNextPurchaseInTest();
        Tap("Offer/BuyFirst");
        Wait(5);
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterUnlock1"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentHeroUsing"));
        Tap("Bought/Ok");
        Assert.Equal(gems + 100, PlayerPrefs.GetInt("YourGems"));
        Assert.Equal(coins + 50000, PlayerPrefs.GetInt("YourCoins"));
        Assert.Equal(hearts + 5, PlayerPrefs.GetInt("YourHearts"));
        Assert.Equal(0, PlayerPrefs.GetInt("SaveDataGame"));
        Assert.Empty(Play.Popups());
    }
}
