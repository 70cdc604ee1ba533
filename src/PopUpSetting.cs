/*
 * Settings panel that mirrors the Music, Sound and Notification preferences as tick marks and
 * flips each one on tap. Each change is applied at once to the audio sources or to the scheduled
 * notifications. The panel also offers sign-in through AutoSave after checking for an internet
 * connection, and it opens store pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUpSetting : MonoBehaviour
{
    public GameObject objTickMusic, objTickSounds, objTickNotification, btnSaveGame;
    private bool click;
    public NotificationTest notification;
    public Animation animInternet;
    public void ClosePanel()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // The save button shows only while the local platform user is not signed in; the button is
        // optional, hence the null checks.
        if (!Social.localUser.authenticated)
        {
            if(btnSaveGame != null)
            {
                btnSaveGame.SetActive(true);
            }
        }
        else
        {
            if (btnSaveGame != null)
            {
                btnSaveGame.SetActive(false);
            }
        }
        

        // A stored value of 1 means on; any other value, including a missing key, shows the tick
        // as off.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            objTickMusic.SetActive(true);
        }
        else
        {
            objTickMusic.SetActive(false);
        }

        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            objTickSounds.SetActive(true);
        }
        else
        {
            objTickSounds.SetActive(false);
        }

        if (PlayerPrefs.GetInt("Notification") == 1)
        {
            objTickNotification.SetActive(true);
        }
        else
        {
            objTickNotification.SetActive(false);
        }
    }

    public void OnOffMusic()
    {
        if (!click)
        {
            click = true;
            // Muting sets the volume to 0 rather than stopping the source, so the track keeps
            // playing silently and comes back at volume 1.
            if (PlayerPrefs.GetInt("Music") == 1)
            {
                PlayerPrefs.SetInt("Music", 0);
                PlayerPrefs.Save();


                Musics.THIS.musicAudioSource.volume = 0;

                objTickMusic.SetActive(false);
                click = false;
            }
            else
            {
                PlayerPrefs.SetInt("Music", 1);
                PlayerPrefs.Save();

                Musics.THIS.musicAudioSource.volume = 1;

                objTickMusic.SetActive(true);
                click = false;
            }
        }
    }

    public void LoginGoogle()
    {
		StartCoroutine(IenumLoginGoogle());
    }

	IEnumerator IenumLoginGoogle()
	{
		// Tests connectivity by requesting a web page; any request error counts as offline, plays
		// the NoInternet animation on animInternet and closes the panel without signing in.
		WWW www = new WWW ("http://google.com");
		yield return www;
		if (www.error != null) 
		{
			animInternet.Play ("NoInternet");
			gameObject.SetActive (false);
		}
		else 
		{
			// Once online, sign-in is handed to AutoSave and the save button is hidden right away.
			AutoSave.THIS.Login ();

			if (btnSaveGame != null) {
				btnSaveGame.SetActive (false);
			}

			gameObject.SetActive (false);
		}
	}

    public void OnOffSound()
    {
        if (!click)
        {
            click = true;
            if (PlayerPrefs.GetInt("Sound") == 1)
            {
                PlayerPrefs.SetInt("Sound", 0);
                PlayerPrefs.Save();


                FxSounds.THIS.fxSound.volume = 0;

                objTickSounds.SetActive(false);
                click = false;
            }
            else
            {
                PlayerPrefs.SetInt("Sound", 1);
                PlayerPrefs.Save();


                FxSounds.THIS.fxSound.volume = 1;

                objTickSounds.SetActive(true);
                click = false;
            }
        }
    }

    public void OnOffNotification()
    {
        if (!click)
        {
            click = true;
            if (PlayerPrefs.GetInt("Notification") == 1)
            {
                // Turning off calls CancerNotification(1) on the notification object before
                // storing 0; turning on calls PushNotificationLoop before storing 1.
                notification.CancerNotification(1);

                PlayerPrefs.SetInt("Notification", 0);
                PlayerPrefs.Save();
                objTickNotification.SetActive(false);
                click = false;
            }
            else
            {
                notification.PushNotificationLoop();
                PlayerPrefs.SetInt("Notification", 1);
                PlayerPrefs.Save();


                // The stored Sound value is 0 or 1, so it maps straight onto the effects volume.
                FxSounds.THIS.fxSound.volume = PlayerPrefs.GetInt("Sound");

                objTickNotification.SetActive(true);
                click = false;
            }
        }
    }

    public void ClickRateMe()
    {
        // Both store links open outside the game and then close the panel.
        Application.OpenURL("https://play.google.com/store/apps/details?id=dorledex.dice.empire");
        gameObject.SetActive(false);
    }

    public void ClickMoreGame()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Dorledex");
        gameObject.SetActive(false);
    }
}
