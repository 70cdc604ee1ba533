/*
 * Drives the settings popup by taps and checks three things: each switch flips its stored value,
 * the matching audio volume or the scheduled reminders change with it, and a reopened popup shows
 * ticks that match the stored values. A second test taps login with Online never called, then
 * checks that the no-internet animation plays and the popup closes, and that the rate and
 * more-games links print their store addresses.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void SwitchesSetVolumesRemindersAndShowTheStoredState()
    {
        // Music on, sound off and notifications on are stored before the taps, so each tap below
        // flips a known value: music goes from 1 to 0 and sound from 0 to 1.
        Returning(() => { PlayerPrefs.SetInt("Music", 1); PlayerPrefs.SetInt("Sound", 0); PlayerPrefs.SetInt("Notification", 1); });
        Tap("MainMenu/Settings");
        Assert.True(Obj("Popups/Settings/Music/Tick").activeSelf);
        Assert.False(Obj("Popups/Settings/Sound/Tick").activeSelf);

        Tap("Settings/Music");
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal(0, Musics.THIS.musicAudioSource.volume);
        Tap("Settings/Sound");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(1, FxSounds.THIS.fxSound.volume);
        // Id 1 is put into the scheduled set by hand so the next tap can be seen removing it; the
        // second notification tap must add it back.
        NotificationTest.Scheduled.Add(1);
        Tap("Settings/Notifications");
        Assert.Equal(0, PlayerPrefs.GetInt("Notification"));
        Assert.DoesNotContain(1, NotificationTest.Scheduled);
        Tap("Settings/Notifications");
        Assert.Contains(1, NotificationTest.Scheduled);

        // Reopening after close checks that the ticks match what the taps stored: music off, sound
        // and notifications on.
        Tap("Settings/Close");
        Tap("MainMenu/Settings");
        Assert.False(Obj("Popups/Settings/Music/Tick").activeSelf);
        Assert.True(Obj("Popups/Settings/Sound/Tick").activeSelf);
        Assert.True(Obj("Popups/Settings/Notifications/Tick").activeSelf);
    }

    [Fact]
    public void LoginOfflinePlaysNoInternetAndStoreLinksPrintTheirAddress()
    {
        Launch();
        Tap("MainMenu/Settings");
        Tap("Settings/Login");
        Assert.Equal("NoInternet", Find<Animation>().lastPlayed);
        Assert.False(Obj("Popups/Settings").activeSelf);

        // Output collects what the taps print, and Settings is tapped open again before each link.
        string output = Output(() =>
        {
            Tap("MainMenu/Settings");
            Tap("Settings/Rate");
            Tap("MainMenu/Settings");
            Tap("Settings/MoreGames");
        });
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", output);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=", output);
    }
}
