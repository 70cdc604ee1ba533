/*
 * Drives two-player mode. The choose screen must pick two different fighters and change them on
 * tap. A match is played out by tapping whichever reroll or roll buttons show until one side wins,
 * and a new match starts fresh. Back or escape in a match raises a warning, except when the
 * settings popup is already open. Choose wraps ChooseCharacter.THIS, and every test enters through
 * OpenChooseScreen, which stores the tutorial flag so TwoPlayers opens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TwoPlayerTests : GameTest
{
    static ChooseCharacter Choose { get { return ChooseCharacter.THIS; } }

    void OpenChooseScreen()
    {
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("TwoPlayers");
    }

    [Fact]
    public void ChooseScreenShowsTwoDifferentFightersAndChangesThem()
    {
        OpenChooseScreen();
        Assert.NotEqual(Choose.numberCharacter, Choose.numberEnemy);
        Assert.True(Choose.skeletonPlayer[Choose.numberCharacter].gameObject.activeSelf);
        // Indexes below 9 are heroes and use their pvpHp from ManagerDatabase; higher ones are
        // normal enemies loaded from local data at index minus 9, e.g. 11 reads EnemyNormal entry
        // 2.
        int hp = Choose.numberCharacter < 9
            ? ManagerDatabase.THIS.characterPlayers[Choose.numberCharacter].pvpHp
            : JsonUtility.FromJson<EnemyNormalData>(ManagerDatabase.THIS.LoadDataFromLocal("EnemyNormal", Choose.numberCharacter - 9)).pvpHp;
        Assert.Equal(hp.ToString(), Text("TwoPlayer/Choose/txtHpPlayer"));

        // In each of five rounds both sides must get a new fighter, stay different from each
        // other, and leave the old player skeleton hidden.
        for (int i = 0; i < 5; i++)
        {
            int player = Choose.numberCharacter, enemy = Choose.numberEnemy;
            Tap("ChangePlayer");
            Tap("ChangeEnemy");
            Assert.NotEqual(player, Choose.numberCharacter);
            Assert.NotEqual(enemy, Choose.numberEnemy);
            Assert.NotEqual(Choose.numberCharacter, Choose.numberEnemy);
            Assert.False(Choose.skeletonPlayer[player].gameObject.activeSelf && player != Choose.numberCharacter);
        }
    }

    [Fact]
    public void MatchRunsToAWinAndAnotherCanStart()
    {
        OpenChooseScreen();
        Tap("Start");
        Wait(2);
        string startPlayer = Text("TwoPlayer/Match/txtNumberHealthPlayer");
        bool rerolled = false;
        // Up to 600 one-second steps run until Win shows. Each step takes a reroll if one is
        // offered and checks that its text changes, then taps any roll button shown for either
        // side. For "RollPlayer", Substring(4) gives "Player", so the path is
        // TwoPlayer/Match/ControlPlayer/RollPlayer.
        for (int second = 0; second < 600 && !Obj("TwoPlayer/Match/Win").activeSelf; second++)
        {
            if (Obj("TwoPlayer/Match/ControlPlayer/RerollPlayer").activeInHierarchy)
            {
                string before = Text("TwoPlayer/Match/txtRerollPlayer");
                Tap("RerollPlayer");
                Wait(1);
                Assert.NotEqual(before, Text("TwoPlayer/Match/txtRerollPlayer"));
                rerolled = true;
            }
            foreach (string roll in new[] { "RollPlayer", "RollEnemy" })
                if (Obj("TwoPlayer/Match/Control" + roll.Substring(4) + "/" + roll).activeInHierarchy) Tap(roll);
            Wait(1);
        }
        // A reroll must have been offered at least once, and the win must leave one side's health
        // reading 0/.
        Assert.True(rerolled);
        Assert.True(Obj("TwoPlayer/Match/Win").activeSelf);
        Assert.True(Text("TwoPlayer/Match/txtNumberHealthPlayer").StartsWith("0/") || Text("TwoPlayer/Match/txtNumberHealthEnemy").StartsWith("0/"));
        Wait(2);
        // Continue returns to the choose screen. The next match must start with the first match's
        // player health, a timer of 10 and both death skeletons hidden.
        Tap("Continue");
        Assert.True(Obj("TwoPlayer/Choose").activeSelf);
        Assert.False(Obj("TwoPlayer/Match").activeSelf);
        Tap("Start");
        Wait(2);
        Assert.Equal(startPlayer, Text("TwoPlayer/Match/txtNumberHealthPlayer"));
        Assert.Equal("10", Text("TwoPlayer/Match/txtTimeAttack"));
        Assert.False(Obj("TwoPlayer/Match/dieSkeletonPlayer").activeSelf || Obj("TwoPlayer/Match/dieSkeletonEnemy").activeSelf);
    }

    [Fact]
    public void BackAndEscapeOpenTheWarningUnlessAPopupIsOpen()
    {
        OpenChooseScreen();
        Tap("Start");
        Wait(2);
        // Back and escape each open only the warning. With Settings open, escape leaves only the
        // settings popup.
        Tap("Match/Back");
        Assert.Equal(new[] { "TwoPlayer/Popups/Warning" }, Play.Popups());
        Tap("Warning/No");
        Play.Command("key escape");
        Assert.Equal(new[] { "TwoPlayer/Popups/Warning" }, Play.Popups());
        Tap("Warning/No");

        Tap("Match/Settings");
        Play.Command("key escape");
        Assert.Equal(new[] { "TwoPlayer/Popups/Settings" }, Play.Popups());
    }
}
