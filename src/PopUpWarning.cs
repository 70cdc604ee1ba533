/*
 * Warning panel that closes with a click sound.
 */
using UnityEngine;

public class PopUpWarning : MonoBehaviour
{
    public void ClosePanel()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        gameObject.SetActive(false);
    }
}
