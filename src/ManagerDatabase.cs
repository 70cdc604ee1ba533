/*
 * When the component wakes, it loads nine character and nine upgrade records from JSON text assets
 * in Resources and exposes them through the static THIS. JsonUtility fills public fields by name,
 * so JSON keys must match the spellings here, such as dameMultily.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterPlayer
{
    public string name;
    public int dameMultily;
    public string[] skillsName;
    public List<int> dicesNumberSkill;
    public int[] kindSkill;
    public int[] damesSkillwithStar1;
    public int[] damesSkillwithStar2;
    public float[] buffSkillwithStar;
    public int coinsDrop;
    public int[] increaseHp;
    public int[] increaseMp;
    public string sex;
    public int hpFiveStar;
    public int mpFiveStar;
    public int pvpHp;
    public int pvpReroll;
    public int pvpSkillDame1;
    public int pvpSkillDame2;
}

public class Upgrade
{
    public int gemBuys;
    public int[] coinsUpgrade;
    public int[] baseHpUpgrade;
    public int[] baseMpUpgrade;
}

public class ManagerDatabase : MonoBehaviour
{
    public static ManagerDatabase THIS;
    public CharacterPlayer[] characterPlayers;
    public Upgrade[] upgradePlayers;
    public bool isHavePopupShow;
    public Sprite[] spriteCharacters;

    public Sprite[] spriteSkills;

    void Awake()
    {
        // Scripts reading THIS before this Awake runs get null.
        THIS = this;
        characterPlayers = new CharacterPlayer[9];
        upgradePlayers = new Upgrade[9];
        for (int a = 0; a < 9; a++)
        {
            // Index a selects file a in each folder, e.g. a = 3 reads "CharacterPlayer/3" and
            // "Upgrade/3".
            characterPlayers[a] = JsonUtility.FromJson<CharacterPlayer>(LoadDataFromLocal("CharacterPlayer", a));
            upgradePlayers[a] = JsonUtility.FromJson<Upgrade>(LoadDataFromLocal("Upgrade", a));
        }
    }

    /// <summary>
    /// Joins folder and number into a Resources path, e.g. ("Upgrade", 3) gives "Upgrade/3", and
    /// returns that asset's text.
    /// </summary>
    public string LoadDataFromLocal(string path, int numberEnemy)
    {
        TextAsset file = Resources.Load(path + "/" + numberEnemy) as TextAsset;
        if (file == null)
        {
            file = Resources.Load(path + "/" + numberEnemy) as TextAsset;
        }
        return file.text;
    }
}
