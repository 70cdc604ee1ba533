/*
 * Closes the exit prompt with a click sound, or ends the game by killing the current process.
 */
using System.Diagnostics;
using UnityEngine;

public class PopUpExitGame : MonoBehaviour
{
    public void ClosePanel()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        gameObject.SetActive(false);
    }

    public void ExitGame()
    {
        Process.GetCurrentProcess().Kill();
        Application.Quit();
    }
}
