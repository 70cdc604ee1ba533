/*
 * Tests quests, the daily reward, the reminder and achievements. Quests always reads the live
 * QuestList held by TopBgMenuController. OneDefeatShort writes mission slots into PlayerPrefs and
 * quest progress into that list, then saves it through ManagerDatabaseXML under "Quest" inside
 * Returning, so the relaunch reads it back.
 */
using System;
using System.IO;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>Quests, the daily reward, the reminder, achievements and analytics.</summary>
public class QuestTests : GameTest
{
    /// <summary>
    /// Read on each access, so after a relaunch it gives the new instance's list.
    /// </summary>
    static QuestList Quests { get { return TopBgMenuController.THIS.questList; } }

    [Fact]
    public void ThreeDifferentQuestsAreDrawnOnceAndKept()
    {
        Launch();
        Tap("OnePlayer");
        // Slots Mission0 to Mission2 hold three different quest indexes from 0 to 11, matching
        // listNumberQuest.
        int[] missions = Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("Mission" + i)).ToArray();
        Assert.Equal(3, missions.Distinct().Count());
        Assert.All(missions, m => Assert.InRange(m, 0, 11));
        Assert.Equal(missions, TopBgMenuController.THIS.listNumberQuest);

        // A relaunch keeps the same three quests, and panel Quest1 shows the description and
        // reward of the quest in slot 1.
        Launch();
        Tap("OnePlayer");
        Assert.Equal(missions, TopBgMenuController.THIS.listNumberQuest);
        Tap("TopBar/Quest");
        Assert.Equal(Quests.listQuest[missions[1]].description, Text("OnePlayer/TopBar/QuestPanel/Quest1/Mission"));
        Assert.Equal(Quests.listQuest[missions[1]].numberReward.ToString(), Text("OnePlayer/TopBar/QuestPanel/Quest1/Reward"));
    }

    /// <summary>Missions 0, 1 and 2 (defeat monsters 0, 1 and 2) one defeat short of done.</summary>
    void OneDefeatShort()
    {
        Returning(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetInt("Mission" + i, i);
                // Progress is set one below the target, for example 4 when numberMustComplete is
                // 5, so one more defeat completes the quest.
                Quests.listQuest[i].currentProgess = Quests.listQuest[i].numberMustComplete - 1;
            }
            PlayerPrefs.SetInt("Tutorial", 1);
            // Saving here, before Returning's second launch, lets that launch read the changed
            // progress.
            ManagerDatabaseXML.THIS.SaveData(Quests, "Quest");
        });
    }

    [Fact]
    public void DefeatProgressCompletesAQuestAndItsRewardIsReceived()
    {
        OneDefeatShort();
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
        // Finds the first of stops 1 to 4 whose icon attachment is "0", "1" or "2". That value is
        // then parsed as the quest index.
        int stop = Enumerable.Range(1, 4).First(p => new[] { "0", "1", "2" }.Contains(MonsterMapController.THIS.skeletonJapans[p].skeleton.Attachment("icon")));
        int quest = int.Parse(MonsterMapController.THIS.skeletonJapans[stop].skeleton.Attachment("icon"));
        Tap("map1/" + stop);
        Win();
        // The win brings the quest to its target and shows the marker for a reward to receive.
        Assert.Equal(Quests.listQuest[quest].numberMustComplete, Quests.listQuest[quest].currentProgess);
        Assert.True(TopBgMenuController.THIS.pushHaveRecieveMission.activeSelf);

        Tap("TopBar/Quest");
        int coins = PlayerPrefs.GetInt("YourCoins");
        // Receiving pays numberReward coins, draws a different quest into that slot and resets its
        // progress.
        Tap("Quest" + quest + "/Receive");
        Assert.Equal(coins + Quests.listQuest[quest].numberReward, PlayerPrefs.GetInt("YourCoins"));
        Assert.NotEqual(quest, PlayerPrefs.GetInt("Mission" + quest));
        Assert.Equal(PlayerPrefs.GetInt("Mission" + quest), TopBgMenuController.THIS.listNumberQuest[quest]);
        Assert.Equal(0, Quests.listQuest[quest].currentProgess);
    }

    [Fact]
    public void GivingUpCostsGemsAndDrawsAnotherQuest()
    {
        OneDefeatShort();
        Tap("OnePlayer");
        Tap("TopBar/Quest");
        Tap("Quest1/GiveUp");
        // Giving up asks for 2 gems, and agreeing takes YourGems from 5 to 3. Slot 1 then holds a
        // newly drawn quest with no progress.
        Assert.Equal("Do you want to use 2 gems to give up this quest?", Text("OnePlayer/Popups/GiveUp/Information"));
        Tap("GiveUp/Agree");
        Assert.Equal(3, PlayerPrefs.GetInt("YourGems"));
        Assert.Equal(0, Quests.listQuest[1].currentProgess);
        Assert.Equal(PlayerPrefs.GetInt("Mission1"), TopBgMenuController.THIS.listNumberQuest[1]);
    }

    [Fact]
    public void QuestsAreSavedOnQuitAndReadBack()
    {
        OneDefeatShort();
        Tap("OnePlayer");
        Tap("TopBar/Quest");
        Tap("Quest0/GiveUp");
        Tap("GiveUp/Agree");
        // Quitting saves the quests. After the relaunch, slot 0's new quest has no progress and
        // slot 1 is still one defeat short.
        Play.Command("quit");
        Launch();
        Tap("OnePlayer");
        Assert.Equal(0, Quests.listQuest[0].currentProgess);
        Assert.Equal(Quests.listQuest[1].numberMustComplete - 1, Quests.listQuest[1].currentProgess);
    }

    [Fact]
    public void DailyRewardComesOnANewDayOnly()
    {
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("OnePlayer");
        // A reward already taken today keeps the DailyReward popup from opening.
        Wait(3);
        Assert.DoesNotContain("OnePlayer/Popups/DailyReward", Play.Popups());

        // Moving OpenLastDay to yesterday opens the popup within three seconds.
        PlayerPrefs.SetString("OpenLastDay", DateTime.Now.AddDays(-1).ToString());
        Wait(3);
        Assert.Contains("OnePlayer/Popups/DailyReward", Play.Popups());
        Tap("Dice1");
        // The five seconds let the dice roll finish before the reward is taken.
        Wait(5);
        int gems = PlayerPrefs.GetInt("YourGems"), hearts = PlayerPrefs.GetInt("YourHearts");
        Tap("Reward/Get");
        // Coins stay at 500, while gems or hearts rise. OpenLastDay becomes today and NewGame is
        // set.
        Assert.Equal(500, PlayerPrefs.GetInt("YourCoins"));
        Assert.True(PlayerPrefs.GetInt("YourGems") > gems || PlayerPrefs.GetInt("YourHearts") > hearts);
        Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(PlayerPrefs.GetString("OpenLastDay")).Date);
        Assert.Equal(1, PlayerPrefs.GetInt("NewGame"));
    }

    [Fact]
    public void ReminderIsScheduledAndCancelledOnAlternateLaunches()
    {
        // Reminder 1 is scheduled on the first and second launches and cancelled on the third.
        // Push reads 0, 1 and 0 in turn.
        NotificationTest.Scheduled.Clear();
        Launch();
        Assert.Contains(1, NotificationTest.Scheduled);
        // The first launch's defaults, written a frame later, set "Push" back to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Push"));
        Launch();
        Assert.Contains(1, NotificationTest.Scheduled);
        Assert.Equal(1, PlayerPrefs.GetInt("Push"));
        Launch();
        Assert.DoesNotContain(1, NotificationTest.Scheduled);
        Assert.Equal(0, PlayerPrefs.GetInt("Push"));
    }

    [Fact]
    public void CompletedAchievementsPayTheirBonusWhileSignedIn()
    {
        Online();
        SignIn("alice");
        Launch();
        PlayerPrefs.SetInt("Tutorial", 1);
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
        Tap("map1/1");
        Wait(2);
        // The achievement id is chosen by the monster being fought, and set to 95 so that this win
        // completes it.
        int monster = MonsterMapController.THIS.numberEnemyChoosed;
        string id = new[] { "CgkI_5HukqYQEAIQAQ", "CgkI_5HukqYQEAIQAw", "CgkI_5HukqYQEAIQBQ", "CgkI_5HukqYQEAIQBw", "CgkI_5HukqYQEAIQCQ" }[monster];
        Social.ReportProgress(id, 95, done => Assert.True(done));
        int gems = PlayerPrefs.GetInt("YourGems");
        Win();
        // The completed achievement pays 3 gems, shown on the top bar as well.
        Assert.Equal(gems + 3, PlayerPrefs.GetInt("YourGems"));
        Assert.Equal((gems + 3).ToString(), Text("OnePlayer/TopBar/Gems"));
        Social.LoadAchievements(all => Assert.Equal(100, all.Single(a => a.id == id).percentCompleted));
        // Monster 4's defeats count toward its own two achievements.
        GooglePlayServiceController.THIS.CheckAchivementDefeat(4);
        Social.LoadAchievements(all => Assert.Equal(1, all.Single(a => a.id == "CgkI_5HukqYQEAIQCg").percentCompleted));

        // Buying hero 1 owns it and raises hero 0 to five stars: 5000 coins and 20 gems.
        PlayerPrefs.SetInt("FirstClickShop", 1);
        // Gems are set to exactly hero 1's price, so the 20 left afterwards can only come from the
        // achievement bonuses.
        PlayerPrefs.SetInt("YourGems", ManagerDatabase.THIS.upgradePlayers[1].gemBuys);
        int coins = PlayerPrefs.GetInt("YourCoins");
        Tap("TopBar/Shop");
        Tap("TabHeroes");
        Tap("Hero1/Buy");
        Tap("BuyHero/Yes");
        Tap("ShopWarning/Ok");
        Wait(1);
        Tap("BuyEffect/Ok");
        Assert.Equal(coins + 5000, PlayerPrefs.GetInt("YourCoins"));
        Assert.Equal(20, PlayerPrefs.GetInt("YourGems"));
        // Both achievements completed by the purchase read 100.
        Social.LoadAchievements(all => Assert.Equal(new double[] { 100, 100 }, all.Where(a => a.id == "CgkI_5HukqYQEAIQNQ" || a.id == "CgkI_5HukqYQEAIQPQ").Select(a => a.percentCompleted)));
    }

    [Fact]
    public void AchievementsButtonAsksToSignInWhenSignedOut()
    {
        // Signed out, the Achievements button opens only the LoginGoogle popup.
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("OnePlayer");
        Tap("TopBar/Achievements");
        Assert.Equal(new[] { "OnePlayer/Popups/LoginGoogle" }, Play.Popups());
    }
}
