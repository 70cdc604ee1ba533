using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// World map with a button per country. Japan is always open; each other country opens once the
/// country before it is cleared ("Japan", "France", "UK", "Russia" set to 1).
/// </summary>
public class WorldMapsController : MonoBehaviour
{
    public Button[] btnCountries;
    public GameObject[] objLockCountries;
    private string[] countries = { "Japan", "France", "UK", "Russia", "USA" };

    private void OnEnable()
    {
        SetUpCountries();
    }

    void SetUpCountries()
    {
        for (int i = 0; i < btnCountries.Length; i++)
        {
            bool open = i == 0 || PlayerPrefs.GetInt(countries[i - 1]) == 1;
            btnCountries[i].interactable = open;
            objLockCountries[i].SetActive(!open);
        }
    }

    /// <summary>
    /// Shows the country's monster map in place of the world map.
    /// </summary>
    public void ClickCountry(int number)
    {
        MonsterMapController.THIS.ShowMonsterMapChildrenChoosed(number);
        MonsterMapController.THIS.ChangeStateMonsterMap(number);
        MonsterMapController.THIS.canvasGroupMonsterMap.alpha = 1;
        MonsterMapController.THIS.canvasGroupMonsterMap.blocksRaycasts = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the country that a map clear has just opened.
    /// </summary>
    public void NewWorldMapUnlocked(int number)
    {
        SetUpCountries();
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.levelUp);
        btnCountries[number].GetComponent<Animation>().Play("NewMapUnlocked");
    }
}
