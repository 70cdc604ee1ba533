/*
 * Answers the prompt to resume a saved run: yes swaps in the main game music and reopens the
 * monster map, while no sets SaveDataGame to 0 so the daily reward and special offer popups stop
 * offering to continue.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpContinuesGame : MonoBehaviour
{
    public void ClickedYes()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);

        Musics.THIS.musicAudioSource.Stop();
        Musics.THIS.musicAudioSource.clip = Musics.THIS.mainGameMusics;
        Musics.THIS.musicAudioSource.Play();

        MonsterMapController.THIS.OpenMonstermapContinues();
        gameObject.SetActive(false);
    }

    public void ClickButtonNo()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);

        PlayerPrefs.SetInt("SaveDataGame", 0);
        PlayerPrefs.Save();
        gameObject.SetActive(false);
    }
}
