/*
 * Shows short notices. Each Show method plays the popup sound, sets the text and activates the
 * panel, using fixed texts for missing gems or coins and the caller's text for anything else.
 * Closing plays the click sound and hides the panel.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PopUpNotifications : MonoBehaviour
{
    public Text txtInformation;

    public void ClosePanel()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        gameObject.SetActive(false);
    }

    public void ShowNotEnoughtGems()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.popUp);
        txtInformation.text = "Not enough gems";
        gameObject.SetActive(true);
    }

    public void ShowNotEnoughtCoins()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.popUp);
        txtInformation.text = "Not enough coins";
        gameObject.SetActive(true);
    }

    public void ShowFull(string information)
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.popUp);
        txtInformation.text = information;
        gameObject.SetActive(true);
    }
}
