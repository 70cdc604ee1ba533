/*
 * Shows a message whose text callers set; setting it does not open the panel, and closing plays a
 * click.
 */
using UnityEngine;
using UnityEngine.UI;
public class PopUpHearts : MonoBehaviour
{
    public Text txtInfomation;

    public void ClosePanel()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        gameObject.SetActive(false);
    }

    public void SetInformationText(string text)
    {
        txtInfomation.text = text;
    }
}
