using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guides the first play: the Japan map, the first stop, roll, fight, reroll and fight again. It
/// sits on the conversation canvas that GameManager, MonsterMapController and TopBgMenuController
/// open at each step, and shows the line for the current step. The canvas is open in the scene, so
/// THIS is set when the one-player screens first show. Closing the line after the first win ends
/// the tutorial ("Tutorial" 1); after that the canvas only greets the first shop visit.
/// </summary>
public class TutorialController : MonoBehaviour
{
    public static TutorialController THIS;
    public int stepTutorial = 1;
    public GameObject canvasTutorial;
    public Text txtConversation;
    /// <summary>
    /// Lines for steps 1 to 9, then the win, the end of the tutorial and the first shop visit.
    /// </summary>
    public string[] conversations;
    private int currentLine;

    void Awake()
    {
        THIS = this;
    }

    void Start()
    {
        if (PlayerPrefs.GetInt("Tutorial") == 1)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        if (PlayerPrefs.GetInt("Tutorial") == 1)
        {
            currentLine = 12;
        }
        else if (GameManager.THIS != null && GameManager.THIS._gameState == GameState.Win)
        {
            // The win popup, or the map after the win.
            currentLine = GameManager.THIS.objMainGamePlay.activeInHierarchy ? 10 : 11;
        }
        else
        {
            currentLine = stepTutorial;
        }
        txtConversation.text = conversations[currentLine];
    }

    public void CloseConversation()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        gameObject.SetActive(false);
        if (currentLine == 7)
        {
            // After the reroll's cost comes the call to fight again.
            stepTutorial = 8;
            gameObject.SetActive(true);
        }
        else if (currentLine == 11)
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.Save();
        }
        else if (currentLine == 12)
        {
            PlayerPrefs.SetInt("FirstClickShop", 1);
            PlayerPrefs.Save();
        }
    }

    //Japan is open: the map's line shows once its stops are set
    public void CompleteTutorialStep1()
    {
        gameObject.SetActive(false);
    }

    //the first stop is chosen: the battle's line shows after the countdown
    public void CompleteTutorialStep2()
    {
        gameObject.SetActive(false);
    }

    //first roll: the die gives a skill, then fight
    public void CompleteTutorialStep3()
    {
        stepTutorial = 4;
        gameObject.SetActive(false);
    }

    public void CompleteTutorialFight()
    {
        stepTutorial = 5;
        gameObject.SetActive(false);
    }

    //second roll: the die shows 1, then reroll
    public void CompleteTutorial5()
    {
        stepTutorial = 6;
        canvasTutorial.SetActive(false);
    }

    public void CompleteTutorial6()
    {
        stepTutorial = 7;
        gameObject.SetActive(false);
    }

    public void CompleteTutorialFightAgain()
    {
        stepTutorial = 9;
        gameObject.SetActive(false);
    }
}
