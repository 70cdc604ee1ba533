/*
 * Confirms giving up a quest; the message and the quest position both come from
 * TopBgMenuController, which must set them before this panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpGiveUp : MonoBehaviour
{
    public Text txtInformation;
    private void OnEnable()
    {
        txtInformation.text = TopBgMenuController.THIS.txtGiveUp;
    }
    public void AgreeGiveUp()
    {
        TopBgMenuController.THIS.GiveUpQuest(TopBgMenuController.THIS.positionGiveUp);
        gameObject.SetActive(false);
    }

    public void ClosePanel()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        gameObject.SetActive(false);
    }
}
