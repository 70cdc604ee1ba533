/*
 * Checks start-up: defaults written on first launch without overwriting later changes, the hero
 * database contents, the PvP lock tied to the tutorial flag, and escape opening the exit popup. It
 * also checks menu music and effect volumes that follow the stored switches, and Serializer saving
 * and loading a run. Each test calls Launch before reading singletons such as InitGame.THIS or
 * ManagerDatabase.THIS.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstLaunchOfflineWritesDefaultsOnceAndKeepsProgress()
    {
        Launch();
        Assert.True(InitGame.THIS.saved);
        // No UserId is stored with no connection. Defaults are 500 coins and 70 base hp.
        Assert.False(PlayerPrefs.HasKey("UserId"));
        Assert.Equal(500, PlayerPrefs.GetInt("YourCoins"));
        Assert.Equal(70, PlayerPrefs.GetInt("BaseHp0"));
        // Calling CreateDataInit again after coins change to 42 must keep 42, so the defaults are
        // written only once.
        PlayerPrefs.SetInt("YourCoins", 42);
        InitGame.THIS.CreateDataInit();
        Assert.Equal(42, PlayerPrefs.GetInt("YourCoins"));
    }

    [Fact]
    public void DatabaseLoadsHeroesAndUpgrades()
    {
        Launch();
        // Nine named heroes are expected, and every upgrade table lists six coin costs.
        Assert.Equal(9, ManagerDatabase.THIS.characterPlayers.Length);
        Assert.All(ManagerDatabase.THIS.characterPlayers, c => Assert.False(string.IsNullOrEmpty(c.name)));
        Assert.All(ManagerDatabase.THIS.upgradePlayers, u => Assert.Equal(6, u.coinsUpgrade.Length));
    }

    [Fact]
    public void PvpStaysLockedWithItsHintUntilTheTutorialIsDone()
    {
        Launch();
        // Before the tutorial flag is stored, the locked PvP button shows its hint and TwoPlayers
        // opens nothing. Once Returning stores the flag, the same tap shows TwoPlayer and hides
        // the main menu.
        Tap("PvpLocked");
        Assert.True(Obj("MainMenu/PvpHint").activeSelf);
        Tap("TwoPlayers");
        Assert.False(Obj("TwoPlayer").activeSelf);

        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("TwoPlayers");
        Assert.True(Obj("TwoPlayer").activeSelf);
        Assert.False(Obj("MainMenu").activeSelf);
    }

    [Fact]
    public void EscapeOpensTheExitPopupAndCloseClosesIt()
    {
        Launch();
        Play.Command("key escape");
        Assert.Contains("Popups/ExitGame", Play.Popups());
        Tap("ExitGame/Close");
        Assert.Empty(Play.Popups());
    }

    [Fact]
    public void MenuPlaysWorldMapMusicUnlessMusicIsOff()
    {
        Launch();
        Assert.Equal(Musics.THIS.worldMap, Musics.THIS.musicAudioSource.clip);
        Assert.True(Musics.THIS.musicAudioSource.isPlaying);
        Assert.Equal(1, Musics.THIS.musicAudioSource.volume);

        // A second Launch with music off and sound on gives volumes 0 and 1, read from the stored
        // switches.
        Launch(() => { PlayerPrefs.SetInt("Music", 0); PlayerPrefs.SetInt("Sound", 1); });
        Assert.Equal(0, Musics.THIS.musicAudioSource.volume);
        Assert.Equal(1, FxSounds.THIS.fxSound.volume);
    }

    [Fact]
    public void SerializerSavesAndLoadsARunAndMissingFileIsNull()
    {
        Launch();
        // Loading a name never saved gives null; after Save, the same name returns hp 33 and maps
        // 1 and 2.
        Assert.Null(Serializer.Load<DataGameContinues>("FileData"));
        Serializer.Save("FileData", new DataGameContinues { currentHp = 33, numberMapComplete = new System.Collections.Generic.List<int> { 1, 2 } });
        DataGameContinues loaded = Serializer.Load<DataGameContinues>("FileData");
        Assert.Equal(33, loaded.currentHp);
        Assert.Equal(new[] { 1, 2 }, loaded.numberMapComplete);
    }
}
