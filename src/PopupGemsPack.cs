/*
 * Gems pack panel that closes with a click sound.
 */
using UnityEngine;

public class PopupGemsPack : MonoBehaviour
{
    public void ClosePanel()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        gameObject.SetActive(false);
    }
}
