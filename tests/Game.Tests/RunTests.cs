/*
 * Tests restore stops, leaving a run and resuming a saved one. ChooseARestoreStop wins stops until
 * a restore stop can be used with HP down by at least 2. LeaveARunAndComeBackTomorrow builds a
 * saved run and moves OpenLastDay back a day, so the relaunch goes through the daily reward to the
 * Continue popup.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Restore stops, leaving a run, and resuming a saved run.</summary>
public class RunTests : GameTest
{
    /// <summary>Wins stops with the strong hero until a restore stop can be chosen, then chooses it.</summary>
    void ChooseARestoreStop()
    {
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
        do
        {
            Tap(OpenStops().First());
            Win();
        }
        while (!Play.CanTap("Restore") || MonsterMapController.THIS.currentHp > Find<TopBgMenuController>().baseHp - 2);
        Tap("Restore");
    }

    [Fact]
    public void RestoreStopIsUsedAndPricesTheLostHp()
    {
        ChooseARestoreStop();
        // Exactly one restore stop is marked used. Its button is disabled, its icon reads "21" and
        // it is saved to FileData.
        int position = MonsterMapController.THIS.listRestoreUsed.Single();
        Assert.Contains("OnePlayer/Popups/Restore", Play.Popups());
        Assert.False(MonsterMapController.THIS.btnSelectRestoresJapan[position].interactable);
        Assert.Equal("21", MonsterMapController.THIS.skeletonJapans[position].skeleton.Attachment("icon"));
        Assert.Equal(new[] { position }, Serializer.Load<DataGameContinues>("FileData").listRestoreUsed);
        int lost = Find<TopBgMenuController>().baseHp - MonsterMapController.THIS.currentHp;
        Assert.True(lost > 0);
        // Gems cost lost/150 + 1 and coins cost 70% of the lost HP, rounded down. For example, 200
        // lost HP costs 2 gems or 140 coins.
        Assert.Equal((lost / 150 + 1).ToString(), Text("OnePlayer/Popups/Restore/FullHp/Price"));
        Assert.Equal(((int)(lost * 0.7f)).ToString(), Text("OnePlayer/Popups/Restore/HpForCoins/Price"));
        Assert.False(Play.CanTap("Restore/WatchAd"));
        // The region number comes from the parent name after its first three characters, and the
        // next region's lock is hidden.
        int region = int.Parse(MonsterMapController.THIS.btnSelectRestoresJapan[position].transform.parent.name.Substring(3));
        Assert.False(Obj("OnePlayer/MonsterMap/Maps/ScrollView/Japan/ImgLock" + (region + 1)).activeSelf);
    }

    [Fact]
    public void FullHpBoughtWithGems()
    {
        ChooseARestoreStop();
        int price = int.Parse(Text("OnePlayer/Popups/Restore/FullHp/Price"));
        Tap("Restore/FullHp");
        Assert.Equal("Do you want to use " + price + " gems to restore full HP?", Text("OnePlayer/Popups/BuyInRestore/Information"));
        Tap("BuyInRestore/Yes");
        // The gems come from the 5 the player starts with. Full HP is restored, shown on the top
        // bar and saved with the run.
        Assert.Equal(5 - price, PlayerPrefs.GetInt("YourGems"));
        Assert.Equal(Find<TopBgMenuController>().baseHp, MonsterMapController.THIS.currentHp);
        Assert.Equal((5 - price).ToString(), Text("OnePlayer/TopBar/Gems"));
        Assert.Equal(MonsterMapController.THIS.currentHp, Serializer.Load<DataGameContinues>("FileData").currentHp);
        Assert.Equal(1, PlayerPrefs.GetInt("SaveDataGame"));
    }

    [Fact]
    public void LostHpBoughtWithCoins()
    {
        ChooseARestoreStop();
        int hp = MonsterMapController.THIS.currentHp, coins = PlayerPrefs.GetInt("YourCoins");
        int price = int.Parse(Text("OnePlayer/Popups/Restore/HpForCoins/Price"));
        int restored = int.Parse(Text("OnePlayer/Popups/Restore/txtRestoreHp"));
        Tap("Restore/HpForCoins");
        Tap("BuyInRestore/Yes");
        Assert.Equal(coins - price, PlayerPrefs.GetInt("YourCoins"));
        // Coins buy the HP amount the popup showed, and the coin price then reads "0".
        Assert.Equal(hp + restored, MonsterMapController.THIS.currentHp);
        Assert.Equal("0", Text("OnePlayer/Popups/Restore/HpForCoins/Price"));
    }

    [Fact]
    public void NotEnoughGemsAndFullMpAreRefused()
    {
        ChooseARestoreStop();
        // With no gems, FullHp shows a notice and opens no confirmation. FullMp is refused because
        // mana is already full.
        PlayerPrefs.SetInt("YourGems", 0);
        Tap("Restore/FullHp");
        Assert.Equal("Not enough gems", Text("OnePlayer/Popups/Notification/Information"));
        Assert.DoesNotContain("OnePlayer/Popups/BuyInRestore", Play.Popups());
        Tap("Notification/Close");
        Tap("Restore/FullMp");
        Assert.Equal("Full MP!", Text("OnePlayer/Popups/Notification/Information"));
    }

    [Fact]
    public void LeavingARunAsksFirstAndDropsIt()
    {
        StrongHeroOnJapan();
        // Leaving a map with nothing won needs no warning.
        Tap("TopBar/Back");
        Assert.True(Obj("OnePlayer/WorldMap").activeSelf);
        Assert.Empty(Play.Popups());

        Tap("WorldMap/Japan");
        Tap("map1/1");
        Win();
        // After a win, leaving asks first. Yes clears the saved run and the completed maps and
        // re-enables stop 1.
        Tap("TopBar/Back");
        Assert.Equal(new[] { "OnePlayer/Popups/Warning" }, Play.Popups());
        Tap("Warning/Yes");
        Assert.Equal(0, PlayerPrefs.GetInt("SaveDataGame"));
        Assert.True(Obj("OnePlayer/WorldMap").activeSelf);
        Assert.Empty(MonsterMapController.THIS.numberMapComplete);
        Assert.True(MonsterMapController.THIS.btnSelectMonstersJapan[1].interactable);
    }

    /// <summary>Leaves a run, starts another in a relaunch that day and wins two stops, then starts again on a
    /// later day, which opens the daily reward.</summary>
    void LeaveARunAndComeBackTomorrow()
    {
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
        Tap("map1/1");
        Win();
        // A relaunch on the same day leaves the first run, and a new run wins stops 1 and 2.
        Launch();
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
        Tap("map1/1");
        Win();
        Tap("map1/2");
        Win();
        // The pref is saved before the relaunch so the new session sees yesterday's date.
        PlayerPrefs.SetString("OpenLastDay", DateTime.Now.AddDays(-1).ToString());
        PlayerPrefs.Save();
        Launch();
        Tap("OnePlayer");
        Wait(1);
        // The daily reward has to be taken and the offer closed before the Continue popup shows.
        Tap("Dice0");
        Wait(5);
        Tap("Reward/Get");
        Tap("Offer/Close");
        Assert.Contains("OnePlayer/Popups/Continue", Play.Popups());
    }

    [Fact]
    public void SavedRunResumes()
    {
        LeaveARunAndComeBackTomorrow();
        // Resuming restores the Japan map with stops 1 and 2 done, map2/5 open and HP from the
        // saved data.
        Tap("Continue/Yes");
        Assert.True(MonsterMapController.THIS.canvasMonsterMaps[0].activeSelf);
        Assert.Equal(1, MonsterMapController.THIS.canvasGroupMonsterMap.alpha);
        Assert.False(MonsterMapController.THIS.btnSelectMonstersJapan[1].interactable);
        Assert.False(MonsterMapController.THIS.btnSelectMonstersJapan[2].interactable);
        Assert.Equal("21", MonsterMapController.THIS.skeletonJapans[2].skeleton.Attachment("icon"));
        Assert.True(Play.CanTap("map2/5"));
        Assert.Equal(MonsterMapController.THIS.dataGame.currentHp, MonsterMapController.THIS.currentHp);

        // A retry after a loss takes one heart.
        MonsterMapController.THIS.currentHp = 1;
        Tap("map2/5");
        Fight();
        Assert.Contains("OnePlayer/Popups/Defeat", Play.Popups());
        int hearts = PlayerPrefs.GetInt("YourHearts");
        Tap("Defeat/Hearts");
        Tap("TopBar/Back");
        // The retry takes exactly one heart.
        Assert.Equal(hearts - 1, PlayerPrefs.GetInt("YourHearts"));
    }

    [Fact]
    public void SavedRunDeclinedIsDropped()
    {
        LeaveARunAndComeBackTomorrow();
        // Declining clears SaveDataGame and leaves the world map with no popups.
        Tap("Continue/No");
        Assert.Equal(0, PlayerPrefs.GetInt("SaveDataGame"));
        Assert.Empty(Play.Popups());
        Assert.True(Obj("OnePlayer/WorldMap").activeSelf);
    }
}
