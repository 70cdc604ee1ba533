/*
 * Drives one-player battles through the screen with the GameTest helpers. Each test first seeds
 * prefs with Returning or StrongHeroOnJapan and taps through the world map to a stop. Fight, Win
 * or Lose then run until a Win or Defeat popup settles the battle. The checks cover prefs, the
 * DataGameContinues file read back with Serializer.Load, on-screen texts and MonsterMapController
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>
    /// Path of the Japan map's scroll content, joined with child names such as ImgLock2 to reach
    /// its lock images.
    /// </summary>
    const string Japan = "OnePlayer/MonsterMap/Maps/ScrollView/Japan";

    [Fact]
    public void MonsterBattleWonGivesRewardsAndMapProgress()
    {
        // Setting Tutorial to 1 skips the tutorial conversations, so every tap below reaches a map
        // button.
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
        Tap("map1/1");
        Wait(2);
        // The battle opens with the health bar full, current and maximum both 70.
        Assert.Equal("70/70", Text("OnePlayer/Battle/txtNumberHealthPlayer"));
        Fight();
        Assert.Contains("OnePlayer/Popups/Win", Play.Popups());
        Wait(2);
        // The reward is read from the popup rather than fixed. The check below adds it to 500, the
        // coin count a fresh save starts with.
        int coins = int.Parse(Text("OnePlayer/Popups/Win/Rewards/Coins"));
        Tap("Rewards/Ok");

        // For example, a popup showing 40 coins must leave YourCoins at 540.
        Assert.Equal(500 + coins, PlayerPrefs.GetInt("YourCoins"));
        Assert.Equal(MonsterMapController.THIS.currentHp + "/" + Find<TopBgMenuController>().baseHp, Text("OnePlayer/TopBar/Health"));
        // The won stop can't be chosen again, and its icon attachment becomes "21", the same value
        // RunTests expects on a used restore stop.
        Assert.False(MonsterMapController.THIS.btnSelectMonstersJapan[1].interactable);
        Assert.Equal("21", MonsterMapController.THIS.skeletonJapans[1].skeleton.Attachment("icon"));
        // Winning stop 1 hides the second region's lock and makes stop map2/5 tappable.
        Assert.False(Obj(Japan + "/ImgLock2").activeSelf);
        Assert.True(Play.CanTap("map2/5"));
        // The run is saved: SaveDataGame is set, and FileData lists map 1 as complete.
        Assert.Equal(1, PlayerPrefs.GetInt("SaveDataGame"));
        Assert.Equal(new[] { 1 }, Serializer.Load<DataGameContinues>("FileData").numberMapComplete);

        // The next battle starts without the last enemy's death.
        Tap("map2/5");
        // Two seconds into the next battle, the dieSkeletonEnemy object must be inactive.
        Wait(2);
        Assert.False(Obj("OnePlayer/Battle/dieSkeletonEnemy").activeSelf);
    }

    /// <summary>Fights open stops until a battle is lost; a battle won on the way goes back to the map.</summary>
    static void Lose()
    {
        // The loop only ends on a defeat. A won battle takes its rewards and moves on to the next
        // open stop, and Fight fails the test if a battle never ends.
        while (true)
        {
            // First throws if no stop is open.
            Tap(OpenStops().First());
            Fight();
            // The defeat popup is left open for the caller to act on.
            if (Play.Popups().Contains("OnePlayer/Popups/Defeat")) return;
            Wait(2);
            Tap("Rewards/Ok");
        }
    }

    [Fact]
    public void BattleLostRetriesForHeartsUntilTheyRunOut()
    {
        // BaseHp0 at 1 gives a base HP of 1, as the "0/1" and "1/1" health texts below show, so a
        // battle is soon lost.
        Returning(() => { PlayerPrefs.SetInt("Tutorial", 1); PlayerPrefs.SetInt("BaseHp0", 1); });
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
        Lose();
        // After a loss the health is empty and the saved run is cleared.
        Assert.Equal("0/1", Text("OnePlayer/TopBar/Health"));
        Assert.Equal(0, PlayerPrefs.GetInt("SaveDataGame"));

        // Retrying for hearts spends the last heart, refills health to 1/1, sets numberUserHeart
        // to 2 and keeps the map visible.
        Tap("Defeat/Hearts");
        Tap("TopBar/Back");
        Assert.Equal(0, PlayerPrefs.GetInt("YourHearts"));
        Assert.Equal("1/1", Text("OnePlayer/TopBar/Health"));
        Assert.Equal(2, MonsterMapController.THIS.numberUserHeart);
        Assert.Equal(1, MonsterMapController.THIS.canvasGroupMonsterMap.alpha);

        // With no hearts left, the second retry fades the map to alpha 0 and returns to the world
        // map.
        Lose();
        Tap("Defeat/Hearts");
        Tap("TopBar/Back");
        Assert.Equal(0, PlayerPrefs.GetInt("YourHearts"));
        Assert.Equal(0, MonsterMapController.THIS.canvasGroupMonsterMap.alpha);
        Assert.True(Obj("OnePlayer/WorldMap").activeSelf);
    }

    [Fact]
    public void BossAfterItsConversationClearsTheMapAndOpensFrance()
    {
        // The strong hero wins every stop, so the loop below only stops once the boss stop map4/17
        // opens.
        StrongHeroOnJapan();
        while (!Play.CanTap("map4/17"))
        {
            // Picks any open stop other than the boss.
            Tap(OpenStops().First(s => s != "map4/17"));
            Win();
        }
        Tap("map4/17");
        // The boss opens a Story popup first, and the battle stays hidden until Story/Next is
        // tapped.
        Assert.Contains("OnePlayer/Popups/Story", Play.Popups());
        Assert.False(Obj("OnePlayer/Battle").activeSelf);
        Tap("Story/Next");
        Wait(2);
        Assert.True(Obj("OnePlayer/Battle").activeSelf);
        // The boss is shown under the name of characterPlayers[1].
        Assert.Equal(ManagerDatabase.THIS.characterPlayers[1].name, Text("OnePlayer/Battle/txtNameEnemy"));
        Win();

        // Beating the boss sets DefeatBoss1, WinBoss1, Japan and Japan8, and stores the current
        // base HP in BaseHp8.
        Assert.Equal(1, PlayerPrefs.GetInt("DefeatBoss1"));
        Assert.Equal(1, PlayerPrefs.GetInt("WinBoss1"));
        Assert.Equal(1, PlayerPrefs.GetInt("Japan"));
        Assert.Equal(1, PlayerPrefs.GetInt("Japan8"));
        Assert.Equal(Find<TopBgMenuController>().baseHp, PlayerPrefs.GetInt("BaseHp8"));
        while (Play.Popups().Contains("OnePlayer/Popups/Story")) Tap("Story/Next");
        // Once the closing story pages are tapped through, the world map shows France enabled,
        // with NewMapUnlocked as its last played animation.
        Assert.True(Obj("OnePlayer/WorldMap").activeSelf);
        Assert.True(Obj("OnePlayer/WorldMap/France").GetComponent<Button>().interactable);
        Assert.Equal("NewMapUnlocked", Obj("OnePlayer/WorldMap/France").GetComponent<Animation>().lastPlayed);
    }

    [Fact]
    public void TutorialOnAFreshInstallEndsAfterTheFirstWin()
    {
        // Launch without prefs starts a fresh install with the tutorial running.
        Launch();
        Tap("OnePlayer");
        Assert.Contains("OnePlayer/Popups/Conversation", Play.Popups());
        Tap("Conversation/Ok");
        Tap("WorldMap/Japan");
        // Choosing Japan moves the tutorial to step 2, and stop 1's icon attachment reads "0".
        Assert.Equal(2, TutorialController.THIS.stepTutorial);
        Assert.Contains("OnePlayer/Popups/Conversation", Play.Popups());
        Assert.Equal("0", MonsterMapController.THIS.skeletonJapans[1].skeleton.Attachment("icon"));
        Tap("Conversation/Ok");
        Tap("map1/1");
        Wait(2);
        Tap("Conversation/Ok");
        Tap("Controls/Roll");
        Wait(2);
        // The first roll leaves one use of skillPlayer2.
        Assert.Equal("x1", Text("OnePlayer/Battle/skillPlayer2/Count"));
        Tap("Conversation/Ok");
        Tap("Controls/Fight");
        // The eight-second wait lets the fight play out before the Hint popup is checked.
        Wait(8);
        Assert.True(Obj("OnePlayer/Popups/Hint").activeSelf);
        Tap("Controls/Roll");
        Wait(2);
        Assert.True(Play.CanTap("Controls/Reroll"));
        Tap("Conversation/Ok");
        Tap("Controls/Reroll");
        // A reroll spends mana, leaving 14 of 16.
        Assert.Equal("14/16", Text("OnePlayer/Battle/txtNumberMana"));
        Tap("Conversation/Ok");
        Assert.Equal(8, TutorialController.THIS.stepTutorial);
        Tap("Conversation/Ok");
        Fight();
        Tap("Conversation/Ok");
        Tap("Rewards/Ok");
        // Tutorial stays 0 after the rewards and becomes 1 only once the last conversation is
        // closed.
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
        Tap("Conversation/Ok");
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));

        // Leaving the map with a run in progress asks for confirmation. A second Back reaches the
        // main menu, where TwoPlayers can be tapped.
        Tap("TopBar/Back");
        Tap("Warning/Yes");
        Tap("TopBar/Back");
        Assert.True(Obj("MainMenu").activeSelf);
        Assert.True(Play.CanTap("TwoPlayers"));
    }

    [Fact]
    public void BattleWarningAndSettingsWaitForTheCountdown()
    {
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
        Tap("map1/1");
        // At 0.2 seconds into the battle, escape opens no popup.
        Wait(0.2f);
        Play.Command("key escape");
        Assert.Empty(Play.Popups());

        // After another second, Back opens only the Warning popup.
        Wait(1);
        Tap("Battle/Back");
        Assert.Equal(new[] { "OnePlayer/Popups/Warning" }, Play.Popups());
        // The Warning/No tap after escape only succeeds if the warning is still open.
        Play.Command("key escape");
        Tap("Warning/No");
        Tap("Battle/Settings");
        Assert.Equal(new[] { "OnePlayer/Popups/Settings" }, Play.Popups());
    }

    [Fact]
    public void ClearingUsaShowsTheCongratulation()
    {
        // The other four countries are marked cleared so USA can be chosen, and hero 8 gets a base
        // HP too large to lose.
        Returning(() =>
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            foreach (string country in new[] { "Japan", "France", "UK", "Russia" }) PlayerPrefs.SetInt(country, 1);
            PlayerPrefs.SetInt("CurrentHeroUsing", 8);
            PlayerPrefs.SetInt("CharacterLevel8", 5);
            PlayerPrefs.SetInt("BaseHp8", 9999999);
        });
        Tap("OnePlayer");
        Tap("WorldMap/USA");
        // The two boss stops are put off while any other stop is open.
        string[] bosses = { "map3/15", "map6/32" };
        while (!Play.Popups().Contains("OnePlayer/Popups/Congratulation"))
        {
            List<string> stops = OpenStops();
            // EndsWith matches a stop whose name is the end of a boss path, for example "map3/15".
            // When only boss stops remain, the first one is taken.
            Tap(stops.FirstOrDefault(s => !bosses.Any(b => b.EndsWith(s))) ?? stops.First());
            while (Play.Popups().Contains("OnePlayer/Popups/Story")) Tap("Story/Next");
            Win();
        }
        // Clearing USA sets USA and USA8, and WinBoss8 for its last boss.
        Assert.Equal(1, PlayerPrefs.GetInt("USA"));
        Assert.Equal(1, PlayerPrefs.GetInt("USA8"));
        Assert.Equal(1, PlayerPrefs.GetInt("WinBoss8"));
    }
}
