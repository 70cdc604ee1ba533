/*
 * Drives the main menu: on enable it restarts the music with the world-map clip and unlocks the
 * PvP button once the Tutorial preference is 1, buttons hand off to a one- or two-player panel,
 * and Escape opens the exit popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasMainMenu : MonoBehaviour {
    public GameObject objOnePvp;
    public GameObject objTwoPvp;
    public GameObject popUpExitGame;
    public Button btnPvp;
    public GameObject objTxt;

    private void OnEnable()
    {
        Musics.THIS.musicAudioSource.Stop();
        Musics.THIS.musicAudioSource.clip = Musics.THIS.worldMap;
        Musics.THIS.musicAudioSource.Play();

        // The button is only ever switched on here, never off.
        if(PlayerPrefs.GetInt("Tutorial")==1)
        {
            btnPvp.interactable = true;
        }
    }

    public void CheckOpenPvp()
    {
        if (PlayerPrefs.GetInt("Tutorial") == 1)
        {
            objTxt.SetActive(false);
        }
        else
        {
            objTxt.SetActive(true);
        }
    }

    public void OnePvp()
    {
        Musics.THIS.musicAudioSource.Stop();
        gameObject.SetActive(false);
        objOnePvp.SetActive(true);
    }
    public void TwoPvp()
    {
        Musics.THIS.musicAudioSource.Stop();
        gameObject.SetActive(false);
        objTwoPvp.SetActive(true);
    }
	
	private void Update () 
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Opening only when hidden keeps repeated presses from re-enabling the popup.
            if(popUpExitGame.activeInHierarchy==false)
            {
                popUpExitGame.SetActive(true);
            }
        }
	}
}
