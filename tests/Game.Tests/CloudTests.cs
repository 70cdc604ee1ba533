/*
 * Tests cloud saves. Online points HTTP_PROXY at a local server that answers 200, SignIn sets the
 * PLAYGAMES_PLAYER variable, and Launch starts the game. Appending to data gives a new device
 * folder while the cloud folder under root stays, so a later launch acts as a fresh install.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CloudTests : GameTest
{
    /// <summary>Plays online as player until a cloud save with these coins is written.</summary>
    void SaveProgressToCloud(string player, int coins)
    {
        // The prefs are set after the launch, then 31 seconds of game time let an autosave write
        // them to the cloud.
        Online();
        SignIn(player);
        Launch();
        PlayerPrefs.SetInt("Tutorial", 1);
        PlayerPrefs.SetInt("YourCoins", coins);
        Wait(31);
    }

    [Fact]
    public void FirstLaunchOnlineStoresThePlayerAndStartsFromTheEmptySave()
    {
        Online();
        SignIn("alice");
        Launch();
        // A first online launch stores the player as UserId, marks the game saved, starts with the
        // default 500 coins and sets Login.
        Assert.Equal("alice", PlayerPrefs.GetString("UserId"));
        Assert.True(InitGame.THIS.saved);
        Assert.Equal(500, PlayerPrefs.GetInt("YourCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Login"));
    }

    [Fact]
    public void ProgressReachesTheCloudAndAFreshInstallGetsItBack()
    {
        SaveProgressToCloud("alice", 1234);
        // The save file is read straight from the player's folder with BinaryFormatter, before any
        // launch loads it.
        string save = Path.Combine(GooglePlayGames.PlayGamesPlatform.PlayerFolder("alice"), "saves", "AutoSavData.bin");
        using (Stream stream = File.OpenRead(save))
            Assert.Equal(1234, ((DataSaveCloud)new BinaryFormatter().Deserialize(stream)).YourCoins);

        // A new data folder acts as a reinstall, so the coins and tutorial flag below can only
        // come from the cloud save.
        data += "-reinstalled";
        Launch();
        Assert.Equal(1234, PlayerPrefs.GetInt("YourCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
    }

    [Fact]
    public void SigningInAsAnotherPlayerLoadsMenuWithTheirSave()
    {
        // PLAYGAMES_PLAYER stays "bob" from here on, while the prefs below describe a device that
        // has played as alice with 5 coins.
        SaveProgressToCloud("bob", 777);
        data += "-alice";
        Launch(() =>
        {
            PlayerPrefs.SetString("UserId", "alice");
            PlayerPrefs.SetInt("Dkm", 1);
            PlayerPrefs.SetInt("Lauched", 1);
            PlayerPrefs.SetInt("YourCoins", 5);
        });
        Tap("MainMenu/Settings");
        Tap("Settings/Login");
        // Login reloads the Menu scene and takes bob's id and 777 coins.
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("bob", PlayerPrefs.GetString("UserId"));
        Assert.Equal(777, PlayerPrefs.GetInt("YourCoins"));
    }

    [Fact]
    public void LoginAfterASignedOutLaunchLoadsTheSaveAndKeepsAutosaving()
    {
        SaveProgressToCloud("carol", 508);
        data += "-signed-out";
        // The first launch is signed out. The second runs signed in but doesn't load the save
        // until Login is tapped.
        SignIn(null);
        Launch();
        SignIn("carol");
        Launch();
        Tap("MainMenu/Settings");
        Tap("Settings/Login");
        Assert.Equal(508, PlayerPrefs.GetInt("YourCoins"));
        // Autosaving still runs after the login: 35 seconds must print "Autosaved game".
        Assert.Contains("Autosaved game", Output(() => Wait(35)));
    }
}
