using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Story conversation before a boss and after a map clear. stringIndex picks the first line; the
/// conversation runs to the line before the next conversation's first line. Closing it starts the
/// boss fight (numberBoss) or, after a map clear, returns to the world map and opens the next
/// country (numberMapOpened).
/// </summary>
public class PopUpShowConversation : MonoBehaviour
{
    public int numberBoss;
    public int stringIndex;
    public int numberMapOpened;
    public Text txtConversation;
    public string[] conversations;
    /// <summary>
    /// First line of each conversation: bosses 1 to 8, then the map clear and the last map.
    /// </summary>
    private int[] firstLines = { 0, 1, 2, 3, 5, 7, 9, 11, 14, 17, 18 };
    private int currentLine;

    private void OnEnable()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.popUp);
        currentLine = stringIndex;
        txtConversation.text = conversations[currentLine];
    }

    public void NextConversation()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        currentLine++;
        if (System.Array.IndexOf(firstLines, currentLine) < 0)
        {
            txtConversation.text = conversations[currentLine];
            return;
        }
        gameObject.SetActive(false);
        // A map clear is checked first: numberBoss still holds the last boss met.
        if (numberMapOpened > 0)
        {
            int numberMap = numberMapOpened;
            numberMapOpened = 0;
            numberBoss = 0;
            TopBgMenuController.THIS.WinBoss(true, numberMap);
        }
        else if (numberBoss > 0)
        {
            int boss = numberBoss;
            numberBoss = 0;
            MonsterMapController.THIS.StartMeetABoss(boss);
        }
    }
}
