/*
 * Close handler plays the shared click sound, then hides this panel's GameObject.
 */
using UnityEngine;

public class Warning : MonoBehaviour
{
    public Warning()
    {

    }

    public void ClosePanel()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        this.gameObject.SetActive(false);
    }
}
