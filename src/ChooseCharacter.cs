/*
 * Runs the two-player character pick screen: Start draws two different indices from 0 to 29, shows
 * the matching player and enemy skeletons and fills the HP, reroll and skill-count labels, and the
 * change buttons redraw one side at a time. Indices below 9 read ManagerDatabase.characterPlayers
 * directly, while 9 and above deserialize an EnemyNormal JSON entry at the index minus 9.
 * StartGame swaps to the playing scene after a short pause, and Back or Escape returns to the main
 * menu.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;
using UnityEngine.UI;

public class ChooseCharacter : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static ChooseCharacter THIS;
    public GameObject objCanvasChoose;
    /// <summary>
    /// Index into skeletonPlayer and the stats source, 0 to 29, kept different from numberEnemy.
    /// </summary>
    public int numberCharacter;
    public int numberEnemy;
    public Text txtHpPlayer;
    public Text txtHpEnemy;
    public GameObject scenePlayingGame;
    public GameObject sceneMainMenu;
    public GameObject canvas2PVP;
    public SkeletonAnimation[] skeletonPlayer;
    public SkeletonAnimation[] skeletonEnemy;
    public GameObject popUpSetting;
    public Transform tranformPopUp;
    public Text txtRerollPlayer;
    public Text txtNumberSkillPlayer;
    public Text txtRerollEnemy;
    public Text txtNumberSkillEnemy;

    void Awake()
    {
        THIS = this;

        // Loads each skeleton's data ahead of use; null slots are skipped.
        for (int i = 0; i < skeletonPlayer.Length; i++)
        {
            if (skeletonPlayer[i] != null)
                skeletonPlayer[i].skeletonDataAsset.GetSkeletonData(false);
        }
    }

    void Start()
    {

        // Random.Range with int bounds excludes 30, so picks fall in 0 to 29 and both skeleton
        // arrays need at least 30 entries.
        int random1 = Random.Range(0, 30);
        int random2 = Random.Range(0, 30);
        // Redraws until the enemy differs from the player, so the two sides never show the same
        // character.
        while (random2 == random1)
        {
            random2 = Random.Range(0, 30);
        }
        skeletonPlayer[random1].gameObject.SetActive(true);
        skeletonEnemy[random2].gameObject.SetActive(true);

        numberCharacter = random1;
        numberEnemy = random2;

        if (numberCharacter < 9)
        {
            CharacterPlayer v = ManagerDatabase.THIS.characterPlayers[numberCharacter];
            txtHpPlayer.text = v.pvpHp.ToString();
			txtRerollPlayer.text = "REROLL : "+v.pvpReroll;

            // A zero second-skill damage means the character has only one skill; any other value
            // shows two.
            if (v.pvpSkillDame2 == 0)
            {
				txtNumberSkillPlayer.text = "SKILL : 1";
            }
            else
            {
				txtNumberSkillPlayer.text = "SKILL : 2";
            }
        }
        else
        {
            // Example: index 12 reads EnemyNormal entry 3, and characters from this source always
            // show one skill.
            int nn = numberCharacter-9;
            EnemyNormalData enemyNormalData = JsonUtility.FromJson<EnemyNormalData>(ManagerDatabase.THIS.LoadDataFromLocal("EnemyNormal", nn));
            txtHpPlayer.text = enemyNormalData.pvpHp.ToString();
			txtRerollPlayer.text = "REROLL : "+enemyNormalData.pvpReroll;
			txtNumberSkillPlayer.text = "SKILL : 1";
        }

        if (numberEnemy < 9)
        {
            CharacterPlayer c = ManagerDatabase.THIS.characterPlayers[numberEnemy];
            txtHpEnemy.text = c.pvpHp.ToString();	
			txtRerollEnemy.text = "REROLL : "+c.pvpReroll;

            if (c.pvpSkillDame2 == 0)
            {
				txtNumberSkillEnemy.text = "SKILL : 1";
            }
            else
            {
				txtNumberSkillEnemy.text = "SKILL : 2";
            }
        }
        else
        {
            int nn = numberEnemy-9;
            EnemyNormalData eData = JsonUtility.FromJson<EnemyNormalData>(ManagerDatabase.THIS.LoadDataFromLocal("EnemyNormal", nn));
            txtHpEnemy.text = eData.pvpHp.ToString();
			txtRerollEnemy.text = "REROLL : "+eData.pvpReroll;
			txtNumberSkillEnemy.text = "SKILL : 1";
        }
    }
    void OnEnable()
    {
        Musics.THIS.musicAudioSource.Stop();
        // Replaces whatever clip was playing with the main-game track each time the screen is
        // shown.
        Musics.THIS.musicAudioSource.clip = Musics.THIS.mainGameMusics;
        Musics.THIS.musicAudioSource.Play();
    }

    public void ChangeCharacterPlayer() 
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        int random = Random.Range(0, 30);
        // The new pick must differ from the current player, so the skeleton visibly changes, and
        // from the enemy, so both sides stay distinct.
        while (random == numberCharacter||random==numberEnemy)
        {
            random = Random.Range(0, 30);
        }

        // The old skeleton is hidden before the index moves; otherwise it would stay visible
        // alongside the new one.
        skeletonPlayer[numberCharacter].gameObject.SetActive(false);
        numberCharacter = random;        
        skeletonPlayer[numberCharacter].gameObject.SetActive(true);

        if (numberCharacter < 9)
        {
            CharacterPlayer v = ManagerDatabase.THIS.characterPlayers[numberCharacter];
            txtHpPlayer.text = v.pvpHp.ToString();
			txtRerollPlayer.text = "REROLL : "+v.pvpReroll;

            if (v.pvpSkillDame2 == 0)
            {
				txtNumberSkillPlayer.text = "SKILL : 1";
            }
            else
            {
				txtNumberSkillPlayer.text = "SKILL : 2";
            }
        }
        else
        {
            int nn = numberCharacter-9;
            EnemyNormalData enemyNormalData = JsonUtility.FromJson<EnemyNormalData>(ManagerDatabase.THIS.LoadDataFromLocal("EnemyNormal", nn));
            txtHpPlayer.text = enemyNormalData.pvpHp.ToString();
			txtRerollPlayer.text = "REROLL : "+enemyNormalData.pvpReroll;
			txtNumberSkillPlayer.text = "SKILL : 1";
        }
    }

    public void ChangeCharacterEnemy() 
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        int random = Random.Range(0, 30);
        // Same rule as the player side: both current indices are excluded.
        while (random == numberCharacter || random == numberEnemy)
        {
            random = Random.Range(0, 30);
        }

        skeletonEnemy[numberEnemy].gameObject.SetActive(false);
        numberEnemy = random;        
        skeletonEnemy[numberEnemy].gameObject.SetActive(true);

        if (numberEnemy < 9)
        {
            CharacterPlayer c = ManagerDatabase.THIS.characterPlayers[numberEnemy];
            txtHpEnemy.text = c.pvpHp.ToString();
			txtRerollEnemy.text = "REROLL : "+c.pvpReroll;

            if (c.pvpSkillDame2 == 0)
            {
				txtNumberSkillEnemy.text = "SKILL : 1";
            }
            else
            {
				txtNumberSkillEnemy.text = "SKILL : 2";
            }
        }
        else
        {
            int nn = numberEnemy-9;
            EnemyNormalData eData = JsonUtility.FromJson<EnemyNormalData>(ManagerDatabase.THIS.LoadDataFromLocal("EnemyNormal", nn));
            txtHpEnemy.text = eData.pvpHp.ToString();
			txtRerollEnemy.text = "REROLL : "+eData.pvpReroll;
			txtNumberSkillEnemy.text = "SKILL : 1";
        }
    }

    public void StartGame()
    {
        StartCoroutine(StartGameIenum());
    }

    IEnumerator StartGameIenum()
    {
        Musics.THIS.musicAudioSource.Stop();
        // Music stops at once, then the 0.7 second wait delays the switch from the choose canvas
        // to the playing scene.
        yield return new WaitForSeconds(0.7f);        
        scenePlayingGame.SetActive(true);
        objCanvasChoose.SetActive(false);
    }

    public void ClickBack()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        sceneMainMenu.SetActive(true);
        canvas2PVP.SetActive(false);
    }

    public void ClickSetting()
    {
        // Plays the click and opens the popup only when it is not already showing.
        if (popUpSetting.activeInHierarchy == false)
        {
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            popUpSetting.SetActive(true);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Any active child under tranformPopUp means a popup is open, so Escape does nothing
            // here rather than leaving the screen.
            foreach(Transform ob in tranformPopUp)
            {
                if(ob.gameObject.activeInHierarchy==true)
                {
                    return;
                }
            } 
                // With no popup open, Escape acts like ClickBack.
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
                sceneMainMenu.SetActive(true);
                canvas2PVP.SetActive(false);
            
        }
    }
}
