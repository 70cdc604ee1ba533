using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks before a restore is bought. kind 0 is full HP and 1 full MP for gems; 2 is HP and 3 MP for
/// coins, as RestorePanel.BuyHpMp numbers them.
/// </summary>
public class PopUpBuyInRestore : MonoBehaviour
{
    public RestorePanel restorePanel;
    public Text txtInformation;
    private int kindBuy;

    public void BuyMoreHp(int kind, string text)
    {
        ShowPanel(kind, text);
    }

    public void BuyMoreMp(int kind, string text)
    {
        ShowPanel(kind, text);
    }

    void ShowPanel(int kind, string text)
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.popUp);
        kindBuy = kind;
        txtInformation.text = text;
        gameObject.SetActive(true);
    }

    public void ClickYes()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.effectBuy);
        if (kindBuy == 0)
        {
            restorePanel.SetUpUiWhenBuyFullHp();
        }
        else if (kindBuy == 1)
        {
            restorePanel.SetUpUiWhenBuyFullMp();
        }
        else if (kindBuy == 2)
        {
            restorePanel.SetUpUiWhenBuy30PercentHp();
        }
        else if (kindBuy == 3)
        {
            restorePanel.SetUpUiWhenBuy30PercentMp();
        }
        gameObject.SetActive(false);
    }

    public void ClosePanel()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        gameObject.SetActive(false);
    }
}
