/*
 * Runs one dice battle between the chosen hero and a monster or a boss, from the countdown that
 * starts whenever this object is enabled to the win, defeat or quit that hands control back to the
 * monster map. In each round, Roll picks both die faces, the enemy die's "click" completion calls
 * EndAnim, and the RollOf… coroutines add stored damage, hand out skill icons or silence a side
 * that rolled a 1. ClickFight then runs one of the attack coroutines. Damage lands only when Spine
 * hit and stun events reach HandleEventPlayer or HandleEventEnemy, whose CheckHealthOf… coroutines
 * set _gameState to Win or Lose, and the attack coroutines read that state after each animation.
 * The stored damage, skill counts, die faces and the isClick, isHaveSkill and canClick flags are
 * shared by all these coroutines, and RestartAll resets them together.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Singleton handle. Awake assigns it only while it is still null, so the first GameManager to
    /// wake keeps it and later instances leave it alone.
    /// </summary>
    public static GameManager THIS;
    public Transform canvasAllPopUp;
    public PopUpShowConversation popupShowConversation;
    /// <summary>
    /// Opened from AttackTogether when the tutorial is at step 5 and the battle is still being
    /// played.
    /// </summary>
    public GameObject canvasTutorial;
    /// <summary>
    /// Opened at several tutorial steps: after the countdown, after certain rolls, on reroll, at
    /// step 7 in RestartAll and after a win, all while the PlayerPrefs key Tutorial is 0.
    /// </summary>
    public GameObject canvasShowConversation;

    /// <summary>
    /// Number of skill icons the player has collected this round, one slot per skill kind. Slot 0
    /// adds 30% damage per icon and slot 1 adds 50%. Slot 2 multiplies the skill_1 damage, slot 3
    /// multiplies the skill_2 damage, and slot 4 scales the heal. RestartPlayer zeroes all five.
    /// </summary>
    private int[] numberSkillPlayers = new int[5];
    /// <summary>
    /// Same five slots for the enemy. A normal monster only ever fills slot 2. A boss fills
    /// whichever slots its kindSkill list names.
    /// </summary>
    private int[] numberSkillEnemys = new int[5];
    /// <summary>
    /// Battle phase shared by all the coroutines. CheckHealthOfEnemy sets Win and
    /// CheckHealthOfPlayer sets Lose. The attack coroutines read it after each animation, the end
    /// listeners only return a vic pose to idle while it is Playing, and RestartAll re-shows the
    /// dice only while it is Playing.
    /// </summary>
    public GameState _gameState;

    /// <summary>
    /// SmoothDamp settings for the flying skill icons. The player and the enemy keep separate
    /// velocity fields because both sides can have an icon in flight during the same frames, and a
    /// shared velocity would mix their motion.
    /// </summary>
    float smoothTime = 0.25f;
    Vector3 velocity = Vector3.zero;
    Vector3 velocity2 = Vector3.zero;
    /// <summary>
    /// Fixed world positions beside each fighter where skill names, buff percentages and damage or
    /// heal numbers pop up as fly text.
    /// </summary>
    Vector3 pointAppearNameSkillPlayer = new Vector3(-3.5f, 0.9f, 0);
    Vector3 pointAppearNameSkillEnemy = new Vector3(3.5f, 0.9f, 0);
    /// <summary>
    /// Cleared while the countdown, a skill icon flight or an attack sequence is running, and set
    /// again when each of them ends. ShowPopUpWarning and ClickSetting do nothing while it is
    /// false.
    /// </summary>
    private bool canClick;

    public GameObject sceneMonsterMap;
    public GameObject canvasTopBg;

    /// <summary>
    /// characterPlayer holds the hero's data. bossEnemy is read from the same character table and
    /// is only assigned when the fight is against a boss, so the monster branches must not touch
    /// it.
    /// </summary>
    CharacterPlayer characterPlayer, bossEnemy;
    /// <summary>
    /// Parsed from local JSON for monster fights. Its baseHp and skillDamage are scaled by the
    /// encounter count in CountDownAnim, and its reward ranges are read in AddMoreHpMpWhenWinGame.
    /// </summary>
    EnemyNormalData normalEnemy;

    /// <summary>
    /// numberHeroUsing comes from the PlayerPrefs key CurrentHeroUsing. numberEnemyChoosed indexes
    /// the enemy prefab, the enemy data and the per-enemy sound lists alike.
    /// </summary>
    private int numberHeroUsing, numberEnemyChoosed;
    /// <summary>
    /// Copied from MonsterMapController when the battle starts. isMeetBoss switches every enemy
    /// branch between boss data and monster data. isFinishBoss selects the map-clear handling in
    /// WinGame.
    /// </summary>
    bool isMeetBoss, isFinishBoss;

    public GameObject objMainGamePlay;

    #region screen
    public Sprite[] spriteWorldMapNames;
    public GameObject[] imgBgIngames;
    /// <summary>
    /// Index of the background currently shown, so that the next countdown can hide it before it
    /// activates a newly picked one.
    /// </summary>
    private int numberBgMapOpen;
    List<int> japanListMap, franceListMap, ukListMap, russiaListMap, usaListMap;
    /// <summary>
    /// Candidate background indexes for the current world map: the map's own index plus the shared
    /// backgrounds 5, 6 and 7.
    /// </summary>
    public List<int> listSpriteMap;
    #endregion



    #region region play game
    public Button btnFight;
    public Button btnRoll, btnReroll;

    public Image imgSliderHealthPlayer, imgSliderHealthEnemy, imgSliderManaSlider;
    public Text txtNumberHealthPlayer, txtNumberHealthEnemy, txtNumberMana;

    public GameObject[] objDeactiveSkillPlayer, objActiveSkillPlayer;
    public Animation[] animSkillPlayer;
    public GameObject[] objDeactiveSkillEnemy, objActiveSkillEnemy;
    public Animation[] animSkillEnemy;
    public Text[] txtPlayerSkill;
    public Text txtDamagePlayer;
    public Animation animCameraShaker;
    public Animation animAtkPlayer;
    public SkeletonAnimation skeletonEffectSkillPlayer;

    public Text[] txtEnemySkill;
    public Text txtDamageEnemy;
    public Animation animAtkEnemy;
    public SkeletonAnimation skeletonEffectSkillEnemy;

    public Text txtNumberHeart;

    public Image imgNameWorldMap;

    public Transform pointAppearPlayer, pointAppearEnemy;

    public SkeletonAnimation diceSkeletonPlayer, diceSkeletonEnemy;
    public Button btnDiceRoll;
    /// <summary>
    /// Set by Roll so that repeated presses do nothing while a roll is in progress. RollOfPlayer1
    /// clears it as soon as the dice have settled, and RestartAll also clears it.
    /// </summary>
    private bool isClick;
    #endregion


    #region protect animation
    public SkeletonAnimation stunSkeletonPlayer, stunSkeletonEnemy,
        slientSkeletonPlayer, slientSkeletonEnemy, shadowSkeletonPlayer, shadowSkeletonEnemy,
        dieSkeletonPlayer, dieSkeletonEnemy;
    /// <summary>
    /// silentPlayer and silentEnemy mark a side whose roll of 1 forfeited its attack. The opposing
    /// hit_atk event, the end of an attack in AttackTogether, or the next DiceRoll clears the flag
    /// and its overlay. stunEnemy is raised by the player's stun_enemy event and delays the enemy's
    /// reply in AttackTogether.
    /// </summary>
    bool silentPlayer, silentEnemy, stunEnemy;

    /// <summary>
    /// Player die face from 1 to 6. A 1 means no damage this roll. RestartPlayer sets it back to 1,
    /// so after a reset ClickFight sees the player as having missed.
    /// </summary>
    private int rdOfPlayer;
    /// <summary>
    /// Player HP and MP for this battle. They are copied from MonsterMapController at the start and
    /// written back to it on a win or a loss.
    /// </summary>
    public int currentHealth, currentMana;
    /// <summary>
    /// Player attack damage built up over consecutive rolls. Each roll above 1 adds face times
    /// dameMultily. A roll of 1 or a finished fight zeroes it through RestartPlayer.
    /// </summary>
    private int dameAtk;

    SkeletonAnimation skeletonAnimPlayer;
    /// <summary>
    /// Skill damage per collected icon, read from the hero's star arrays at the saved
    /// CharacterLevel.
    /// </summary>
    private int dameSkill1Player, dameSkill2Player;

    GameObject objPlayer;

    public Animation animHealthBuffPlayer;
    public Animation animManaSilderNotEnought;
    public Animation topMainGameDown;
    public Animation bottomMainGameUp;
    public GameObject objContainSkillPlayer, objContainSkillEnemy;
    public RectTransform topMainMenu, bottomMainMenu;

    /// <summary>
    /// Fraction of the base HP healed per slot 4 icon, read from buffSkillwithStar at the hero's
    /// level.
    /// </summary>
    private float percentBuffPlayer;
    public Text txtNamePlayer;
    #endregion


    #region enemy
    /// <summary>
    /// Enemy counterpart of percentBuffPlayer. It is set only for bosses, since monsters never
    /// collect a slot 4 icon.
    /// </summary>
    private float percentBuffEnemy;
    public Text txtNameEnemy;
    /// <summary>
    /// rdOfEnemy is the enemy die face, with 1 meaning a miss. currentHealthEnemy goes below zero
    /// on the killing blow and is not clamped back to zero.
    /// </summary>
    private int rdOfEnemy, currentHealthEnemy;
    /// <summary>
    /// Exponent of the reroll cost. It is reset to 1 at each battle start, so successive rerolls
    /// cost 2, 4 and then 8 mana.
    /// </summary>
    int numberRerolled;
    /// <summary>
    /// Enemy maximum HP for this battle. It is the denominator of the enemy health bar and the cap
    /// for enemy healing.
    /// </summary>
    int baseHealthEnemy;
    /// <summary>
    /// Enemy counterpart of dameAtk. Bosses add face times dameMultily and monsters add the face
    /// alone.
    /// </summary>
    private int dameAtkEnemy;
    private int dameSkill1Enemy, dameSkill2Enemy;
    SkeletonAnimation skeletonAnimEnemy;
    GameObject objEnemy;

    public Animation animHealthBuffEnemy;

    public GameObject btnControllers;
    #endregion


    #region yaya
    public Sprite[] spriteSkills;
    public GameObject popUpWin, popUpDefeat, popUpWarning, popUpSetting;

    public GameObject flyTextOrange;
    private List<GameObject> listFlyTextOrange;
    public GameObject flyTextHealthLost;
    private List<GameObject> listFlyTextHealthLost;
    public GameObject flyTextHealthBuff;
    private List<GameObject> listFlyTextHealthBuff;
    public Transform parent;

    private List<GameObject> listEffectSkill;
    public GameObject effectSkill;

    /// <summary>
    /// Raised while a skill icon is being handed out and lowered when the flight ends or 0.8 s have
    /// passed. RollOfPlayer2 waits for it to fall before it shows the controls again, so the
    /// buttons never return while an icon is still flying.
    /// </summary>
    private bool isHaveSkill;

    public GameObject imgSkillAppear;

    public List<AudioClip> audioAtkEnemys;

    public SkeletonAnimation countDownSkeleton;
    /// <summary>
    /// imgLockCountDown is shown for the length of the countdown animation and hidden before the
    /// fighters appear.
    /// </summary>
    public GameObject imgLockAllScreen, imgLockCountDown;

    /// <summary>
    /// Set by LoseGame and never cleared in this class.
    /// </summary>
    public bool isLoseGame;
    #endregion

    /// <summary>
    /// Counter raised on every win and every loss. WinGame raises it before it checks for a
    /// multiple of 3, so starting from 1, a non-final win that brings it to 3, 6, 9 and so on may
    /// show an interstitial.
    /// </summary>
    public int numberShowAds = 1;
    public GoogleMobileAdsDemoScript googleAds;
    public GameObject popUpcongratulation;

    /// <summary>
    /// Singleton registration.
    /// </summary>
    private void Awake()
    {
        if (THIS == null)
        {
            THIS = this;
        }
    }
    /// <summary>
    /// OnEnable runs before Start, so CountDownAnim is already waiting on the countdown when Start
    /// runs. The pools are built here before anything after that wait creates fly text or skill
    /// icons.
    /// </summary>
    private void Start()
    {
        _gameState = GameState.Playing;
        CreateObjectPooling();
    }

    /// <summary>
    /// Pre-creates 4 skill icons and 3 of each fly-text kind, all inactive under parent.
    /// GetPoolingObject adds more whenever every entry of a kind is busy, so these counts are only
    /// a starting size.
    /// </summary>
    private void CreateObjectPooling()
    {
        listEffectSkill = new List<GameObject>();
        listFlyTextOrange = new List<GameObject>();
        listFlyTextHealthLost = new List<GameObject>();
        listFlyTextHealthBuff = new List<GameObject>();

        for (int i = 0; i < 4; i++)
        {
            GameObject objEffectSkill = Instantiate(effectSkill);
            objEffectSkill.SetActive(false);
            objEffectSkill.transform.parent = parent;
            listEffectSkill.Add(objEffectSkill);
        }

        for (int i = 0; i < 3; i++)
        {
            GameObject objFlyTextOrange = Instantiate(flyTextOrange);
            objFlyTextOrange.SetActive(false);
            objFlyTextOrange.transform.parent = parent;
            listFlyTextOrange.Add(objFlyTextOrange);

            GameObject objFlyTextHealthLost = Instantiate(flyTextHealthLost);
            objFlyTextHealthLost.SetActive(false);
            objFlyTextHealthLost.transform.parent = parent;
            listFlyTextHealthLost.Add(objFlyTextHealthLost);

            GameObject objFlyTextHealthBuff = Instantiate(flyTextHealthBuff);
            objFlyTextHealthBuff.SetActive(false);
            objFlyTextHealthBuff.transform.parent = parent;
            listFlyTextHealthBuff.Add(objFlyTextHealthBuff);
        }
    }

    /// <summary>
    /// Hands out the first inactive object of the requested kind. If every entry is active, it
    /// instantiates a new one, registers it and returns it still inactive. The caller positions and
    /// activates it. Only kinds 1 to 4 are handled and any other number returns null. For example,
    /// if all three orange texts are showing, a fourth request for kind 2 grows that list to four.
    /// </summary>
    private GameObject GetPoolingObject(int number)
    {
        //1: skill
        //2: flyOrange
        //3: flyHealthLost
        //4: flyHealthBuff
        if (number == 1)
        {
            // An entry counts as free whenever it is inactive in the hierarchy. Nothing else marks
            // it as in use, so it must stay active for as long as it is needed.
            for (int i = 0; i < listEffectSkill.Count; i++)
            {
                if (!listEffectSkill[i].activeInHierarchy)
                {
                    return listEffectSkill[i];
                }
            }

            // A new object is parented like the pre-created ones so that it shares their canvas
            // and transform space.
            GameObject objEffecSkill = Instantiate(effectSkill);
            objEffecSkill.SetActive(false);
            objEffecSkill.transform.parent = parent;
            listEffectSkill.Add(objEffecSkill);
            return objEffecSkill;

        }
        else if (number == 2)
        {
            for (int i = 0; i < listFlyTextOrange.Count; i++)
            {
                if (!listFlyTextOrange[i].activeInHierarchy)
                {
                    return listFlyTextOrange[i];
                }
            }

            GameObject objFlyTextOrange = Instantiate(flyTextOrange);
            objFlyTextOrange.SetActive(false);
            objFlyTextOrange.transform.parent = parent;
            listFlyTextOrange.Add(objFlyTextOrange);
            return objFlyTextOrange;
        }
        else if (number == 3)
        {
            for (int i = 0; i < listFlyTextHealthLost.Count; i++)
            {
                if (!listFlyTextHealthLost[i].activeInHierarchy)
                {
                    return listFlyTextHealthLost[i];
                }
            }

            GameObject objFlyTextHealthLost = Instantiate(flyTextHealthLost);
            objFlyTextHealthLost.SetActive(false);
            objFlyTextHealthLost.transform.parent = parent;
            listFlyTextHealthLost.Add(objFlyTextHealthLost);
            return objFlyTextHealthLost;
        }
        else if (number == 4)
        {
            for (int i = 0; i < listFlyTextHealthBuff.Count; i++)
            {
                if (!listFlyTextHealthBuff[i].activeInHierarchy)
                {
                    return listFlyTextHealthBuff[i];
                }
            }

            GameObject objFlyTextHealthBuff = Instantiate(flyTextHealthBuff);
            objFlyTextHealthBuff.SetActive(false);
            objFlyTextHealthBuff.transform.parent = parent;
            listFlyTextHealthBuff.Add(objFlyTextHealthBuff);
            return objFlyTextHealthBuff;
        }

        return null;
    }

    /// <summary>
    /// typeFont picks the pool: 2 is orange text for skill names, buff percentages and mana costs,
    /// 3 is health lost and 4 is health gained. The label sits on the grandchild of the pooled
    /// object.
    /// </summary>
    private void CreateFlyText(string str, Vector3 postion, int typeFont)
    {
        GameObject objFlyText = GetPoolingObject(typeFont);
        // Expects the prefab's first child's first child to carry the Text component.
        Text txtFlyText = objFlyText.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        txtFlyText.text = str;
        objFlyText.transform.position = postion;
        objFlyText.SetActive(true);
    }

    /// <summary>
    /// Each time this object is enabled, a new battle starts. Every end-of-battle path deactivates
    /// the object, so the map starts combat again by enabling it.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(CountDownAnim());
    }

    /// <summary>
    /// Prepares one battle. It chooses a background, parks the bars off-screen and plays the
    /// countdown. After the countdown it reads the hero, enemy, HP and MP from the map controller
    /// and PlayerPrefs, spawns both fighters and subscribes their animation events. Finally it
    /// slides the UI in and sets canClick.
    /// </summary>
    IEnumerator CountDownAnim()
    {
        canClick = false;
        // Hides the previous battle's background before choosing the next one. numberBgMapOpen
        // starts at 0, so the first battle hides background 0.
        imgBgIngames[numberBgMapOpen].SetActive(false);
        // Only map values 0 to 4 assign a list. Each list holds that map's own background followed
        // by the shared 5, 6 and 7.
        switch (MonsterMapController.THIS._monsterMap)
        {
            case 0:
                listSpriteMap = new List<int>() { 0, 5, 6, 7 };
                break;
            case 1:
                listSpriteMap = new List<int>() { 1, 5, 6, 7 };
                break;
            case 2:
                listSpriteMap = new List<int>() { 2, 5, 6, 7 };
                break;
            case 3:
                listSpriteMap = new List<int>() { 3, 5, 6, 7 };
                break;
            case 4:
                listSpriteMap = new List<int>() { 4, 5, 6, 7 };
                break;
        }


        // The integer Random.Range excludes its upper bound, so rd is 0 to 3 and each candidate is
        // equally likely. For map 2, rd 0 shows background 2 and rd 3 shows background 7.
        int rd = Random.Range(0, 4);
        numberBgMapOpen = listSpriteMap[rd];
        imgBgIngames[numberBgMapOpen].SetActive(true);

        imgNameWorldMap.sprite = spriteWorldMapNames[MonsterMapController.THIS._monsterMap];
        imgNameWorldMap.SetNativeSize();

        objContainSkillPlayer.SetActive(false);
        objContainSkillEnemy.SetActive(false);
        btnControllers.SetActive(false);

        // Parks the top and bottom bars at plus and minus 115 so that TopMainGameDown and
        // BottomMainGameUp can slide them into view at the end.
        topMainMenu.anchoredPosition = new Vector2(0, 115);
        bottomMainMenu.anchoredPosition = new Vector2(0, -115);

        slientSkeletonPlayer.gameObject.SetActive(false);
        slientSkeletonEnemy.gameObject.SetActive(false);
        dieSkeletonPlayer.gameObject.SetActive(false);
        dieSkeletonEnemy.gameObject.SetActive(false);

        countDownSkeleton.gameObject.SetActive(true);
        imgLockCountDown.SetActive(true);

        countDownSkeleton.state.ClearTrack(0);
        // Everything after this yield waits until the countdown animation completes.
        TrackEntry track = countDownSkeleton.state.SetAnimation(0, "countdown", false);
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.countDown);
        yield return new WaitForSpineAnimationComplete(track);

        // While the tutorial is unfinished, the conversation panel opens as soon as the countdown
        // ends.
        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            canvasShowConversation.SetActive(true);
        }


        isMeetBoss = MonsterMapController.THIS.isMeetBoss;
        isFinishBoss = MonsterMapController.THIS.isFinishBoss;
        numberEnemyChoosed = MonsterMapController.THIS.numberEnemyChoosed;

        // This first reset runs while _gameState may still be Win or Lose from the previous
        // battle. It clears counters and buttons but cannot re-show the dice. The second call,
        // made after Playing is set, brings the dice back.
        RestartAll();

        countDownSkeleton.gameObject.SetActive(false);
        imgLockCountDown.SetActive(false);

        stunSkeletonPlayer.gameObject.SetActive(false);
        stunSkeletonEnemy.gameObject.SetActive(false);

        // The battle counts as in play from here. Start sets the same value, but only once.
        _gameState = GameState.Playing;

        numberHeroUsing = PlayerPrefs.GetInt("CurrentHeroUsing");

        shadowSkeletonPlayer.gameObject.SetActive(true);
        shadowSkeletonEnemy.gameObject.SetActive(true);

        // The reroll cost starts over each battle, so the first reroll again costs 2 mana.
        numberRerolled = 1;

        // The run's HP and MP carry over from the map controller rather than starting full.
        currentMana = MonsterMapController.THIS.currentMp;
        currentHealth = MonsterMapController.THIS.currentHp;

        characterPlayer = ManagerDatabase.THIS.characterPlayers[numberHeroUsing];
        // The saved level for this hero selects the same element of all three star arrays. For
        // example, level 2 reads element 2 of damesSkillwithStar1, damesSkillwithStar2 and
        // buffSkillwithStar.
        dameSkill1Player = characterPlayer.damesSkillwithStar1[PlayerPrefs.GetInt("CharacterLevel" + numberHeroUsing)];
        dameSkill2Player = characterPlayer.damesSkillwithStar2[PlayerPrefs.GetInt("CharacterLevel" + numberHeroUsing)];
        percentBuffPlayer = characterPlayer.buffSkillwithStar[PlayerPrefs.GetInt("CharacterLevel" + numberHeroUsing)];

        txtNamePlayer.text = characterPlayer.name;

        // Hero prefabs are loaded from the Boss folder by hero index. Bosses are spawned from the
        // same folder by enemy index.
        objPlayer = Instantiate(Resources.Load("Prefabs/Boss/" + numberHeroUsing), pointAppearPlayer.position, Quaternion.identity) as GameObject;

        skeletonAnimPlayer = objPlayer.GetComponent<SkeletonAnimation>();

        skeletonAnimPlayer.state.SetAnimation(0, "idle_1", true);

        // A negative x scale mirrors the hero so it faces the enemy, which keeps a scale of 1.
        objPlayer.transform.localScale = new Vector3(-1, 1, 1);


        // The hero's Spine events deal its damage to the enemy. Its Complete events drive idle
        // variation and the return to idle after attacks.
        skeletonAnimPlayer.state.Event += HandleEventPlayer;
        skeletonAnimPlayer.state.Complete += PlayerEndListener;

        objMainGamePlay.SetActive(true);
        // Only the enemy die's completion is listened to. DiceRoll starts both dice on "click" in
        // the same call, so EndAnim reads both faces when the enemy's ends. Each end-of-battle
        // path removes the handler, so the next OnEnable does not add a second copy.
        diceSkeletonEnemy.state.Complete += EndAnim;

        // Both dice show face 1 until the first roll swaps the attachment.
        diceSkeletonPlayer.skeleton.SetAttachment("dice/1", "dice/" + 1);
        diceSkeletonEnemy.skeleton.SetAttachment("dice/1", "dice/" + 1);

        // Boss fights switch music and read the boss stats from the character table. The other
        // path builds a scaled monster from local JSON.
        if (isMeetBoss)
        {
            Musics.THIS.musicAudioSource.clip = Musics.THIS.ingameBoss;
            Musics.THIS.musicAudioSource.Play();
            // Bosses come from the character table, so their attack sounds come from the hero
            // attack list, indexed by enemy number.
            audioAtkEnemys = FxSounds.THIS.atkPlayers;

            // Boss skills always use star level 1. Its HP is read from PlayerPrefs under
            // BaseHpEnemy plus the enemy index and serves as both the starting and the maximum
            // value.
            bossEnemy = ManagerDatabase.THIS.characterPlayers[numberEnemyChoosed];
            baseHealthEnemy = currentHealthEnemy = PlayerPrefs.GetInt("BaseHpEnemy" + numberEnemyChoosed);
            dameSkill1Enemy = bossEnemy.damesSkillwithStar1[1];
            dameSkill2Enemy = bossEnemy.damesSkillwithStar2[1];
            percentBuffEnemy = bossEnemy.buffSkillwithStar[1];


            txtNameEnemy.text = bossEnemy.name;


            txtNumberHealthEnemy.text = currentHealthEnemy.ToString() + "/" + currentHealthEnemy.ToString();

            objEnemy = Instantiate(Resources.Load("Prefabs/Boss/" + numberEnemyChoosed), pointAppearEnemy.position, Quaternion.identity) as GameObject;


            skeletonAnimEnemy = objEnemy.GetComponent<SkeletonAnimation>();

            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "idle_1", true);

            objEnemy.transform.localScale = new Vector3(1, 1, 1);


            skeletonAnimEnemy.state.Event += HandleEventEnemy;
            skeletonAnimEnemy.state.Complete += EnemyEndListener;


        }
        else
        {
            // Monster fight: map music changes, and stats are scaled by how often this monster
            // index has been fought.
            Musics.THIS.musicAudioSource.clip = Musics.THIS.ingameMonster;
            Musics.THIS.musicAudioSource.Play();
            // The encounter counter is read and then raised, so the first fight uses exponent 0
            // and each later one adds 5%. On the third fight, a baseHp of 100 becomes 100 × 1.05²
            // = 110.25, which is truncated to 110. Skill damage scales the same way.
            int caculatorDame = MonsterMapController.THIS.caculatorDameOfEnemy[numberEnemyChoosed];
            MonsterMapController.THIS.caculatorDameOfEnemy[numberEnemyChoosed] += 1;

            audioAtkEnemys = FxSounds.THIS.atkMonsters;

            normalEnemy = JsonUtility.FromJson<EnemyNormalData>(ManagerDatabase.THIS.LoadDataFromLocal("EnemyNormal", numberEnemyChoosed));
            baseHealthEnemy = currentHealthEnemy = (int)(normalEnemy.baseHp * Mathf.Pow(1.05f, caculatorDame));
            dameSkill1Enemy = (int)(normalEnemy.skillDamage * Mathf.Pow(1.05f, caculatorDame));
            // Monsters have no second skill, so slot 3 damage is zero. Only slot 2 is ever filled
            // for them.
            dameSkill2Enemy = 0;

            txtNameEnemy.text = normalEnemy.name;

            txtNumberHealthEnemy.text = baseHealthEnemy.ToString() + "/" + baseHealthEnemy.ToString();

            objEnemy = Instantiate(Resources.Load("Prefabs/Monster/" + numberEnemyChoosed), pointAppearEnemy.position, Quaternion.identity) as GameObject;


            skeletonAnimEnemy = objEnemy.GetComponent<SkeletonAnimation>();

            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "idle_1", true);

            objEnemy.transform.localScale = new Vector3(1, 1, 1);


            skeletonAnimEnemy.state.Event += HandleEventEnemy;
            skeletonAnimEnemy.state.Complete += EnemyEndListener;
        }

        // Second reset, now with _gameState at Playing, so RestartAll shows both dice again.
        RestartAll();

        // The bars and mana fill are set up in a parallel coroutine while the top and bottom
        // panels slide in.
        StartCoroutine(SetUpUIWhenPlayingGame());

        topMainGameDown.Play("TopMainGameDown");
        bottomMainGameUp.Play("BottomMainGameUp");
        btnControllers.SetActive(true);
        objContainSkillPlayer.SetActive(true);
        objContainSkillEnemy.SetActive(true);
        // Input is allowed only after every fighter and handler is in place.
        canClick = true;
    }

    /// <summary>
    /// Turns the hero's animation events into damage to the enemy. hit_atk uses the stored dameAtk.
    /// hit_skill_1 and hit_skill_2 use per-icon skill damage times the slot count: 15 per icon with
    /// two slot 2 icons deals 30. No event acts once enemy HP is 0 or below, so a defeated enemy
    /// takes no further hits.
    /// </summary>
    private void HandleEventPlayer(TrackEntry trackEnty, Event e)
    {
        if (currentHealthEnemy > 0)
        {
            if (e.Data.Name.Equals("hit_atk"))
            {
                // A hit wakes the enemy from silence: its flag is cleared and its overlay hidden.
                if (silentEnemy)
                {
                    silentEnemy = false;
                    slientSkeletonEnemy.gameObject.SetActive(false);
                }
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "get_hit", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.getHit);
                StartCoroutine(CheckHealthOfEnemy(dameAtk, false, 0));

                animCameraShaker.Play("CameraShaker");
            }
            else if (e.Data.Name.Equals("hit_skill_1"))
            {

                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "get_hit", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.getHit);
                StartCoroutine(CheckHealthOfEnemy(dameSkill1Player * numberSkillPlayers[2], true, 2));

                animCameraShaker.Play("CameraShakerSkill");
            }
            else if (e.Data.Name.Equals("hit_skill_2"))
            {
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "get_hit", false);
                StartCoroutine(CheckHealthOfEnemy(dameSkill2Player * numberSkillPlayers[3], true, 3));
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.getHit);

                animCameraShaker.Play("CameraShakerSkill");
            }
            else if (e.Data.Name.Equals("stun_enemy"))
            {
                // The flag makes AttackTogether wait 1.6 s before the enemy replies.
                stunEnemy = true;
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "stun", false);
                stunSkeletonEnemy.gameObject.SetActive(true);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.stun);

                // A stun deals slot 2 skill damage if any slot 2 icons remain, otherwise slot 3
                // damage. The attack coroutines zero slot 2 before skill_2 starts, so a stun fired
                // during skill_2 takes the slot 3 branch.
                if (numberSkillPlayers[2] > 0)
                {
                    StartCoroutine(CheckHealthOfEnemy(dameSkill1Player * numberSkillPlayers[2], true, 2));
                }
                else if (numberSkillPlayers[3] > 0)
                {
                    StartCoroutine(CheckHealthOfEnemy(dameSkill2Player * numberSkillPlayers[3], true, 3));
                }

                animCameraShaker.Play("CameraShaker");
            }
        }
    }

    /// <summary>
    /// Runs whenever an animation on the hero's track completes, including each cycle of a looping
    /// one. It branches on the entry's string form, which for a Spine TrackEntry is its animation
    /// name.
    /// </summary>
    public void PlayerEndListener(TrackEntry trackEnty)
    {
        if (trackEnty.ToString().Contains("idle"))
        {
            // Random.Range(0, 4) gives 0 to 3, so one completed idle cycle in four switches to
            // idle_2 and the rest play idle_1.
            int rd = Random.Range(0, 4);
            if (rd == 0)
            {
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "idle_2", true);
            }
            else
            {
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "idle_1", true);
            }
        }
        else if (trackEnty.ToString().Equals("vic"))
        {
            // A looping vic set on a win fires Complete every cycle. Requiring Playing keeps the
            // win pose looping while the short vic poses played before buffs return to idle.
            if (_gameState == GameState.Playing)
            {
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "idle_1", true);
            }
        }
        else if (trackEnty.ToString().Equals("stun"))
        {
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "idle_1", true);
            stunSkeletonPlayer.gameObject.SetActive(false);
        }
        else
        {
            // Any other finished animation, such as atk, skill_1, skill_2 or get_hit, returns to
            // idle_1 and drops to sorting order 5. Order 5 is below the 7 and 8 used while a
            // fighter acts.
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "idle_1", true);
            skeletonAnimPlayer.GetComponent<MeshRenderer>().sortingOrder = 5;
        }
    }

    /// <summary>
    /// Mirrors HandleEventPlayer against the hero and ignores events once the player's HP is 0 or
    /// below. The enemy's slot 2 and slot 3 damage use enemy skill values and enemy icon counts.
    /// </summary>
    private void HandleEventEnemy(TrackEntry trackEnty, Event e)
    {
        if (currentHealth > 0)
        {
            if (e.Data.Name.Equals("hit_atk"))
            {
                if (silentPlayer)
                {
                    silentPlayer = false;
                    slientSkeletonPlayer.gameObject.SetActive(false);
                }

                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "get_hit", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.getHit);

                StartCoroutine(CheckHealthOfPlayer(dameAtkEnemy, false, 0));
                animCameraShaker.Play("CameraShaker");
            }
            else if (e.Data.Name.Equals("hit_skill_1"))
            {

                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "get_hit", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.getHit);
                StartCoroutine(CheckHealthOfPlayer(dameSkill1Enemy * numberSkillEnemys[2], true, 2));

                animCameraShaker.Play("CameraShakerSkill");
            }
            else if (e.Data.Name.Equals("hit_skill_2"))
            {
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "get_hit", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.getHit);
                StartCoroutine(CheckHealthOfPlayer(dameSkill2Enemy * numberSkillEnemys[3], true, 3));

                animCameraShaker.Play("CameraShakerSkill");
            }
            else if (e.Data.Name.Equals("stun_enemy"))
            {
                // The enemy's stun plays the stun animation on the hero, but no flag is set, so no
                // delay follows it.
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "stun", false);
                stunSkeletonPlayer.gameObject.SetActive(true);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.stun);

                if (numberSkillEnemys[2] > 0)
                {
                    StartCoroutine(CheckHealthOfPlayer(dameSkill1Enemy * numberSkillEnemys[2], true, 2));
                }
                else if (numberSkillEnemys[3] > 0)
                {
                    StartCoroutine(CheckHealthOfPlayer(dameSkill2Enemy * numberSkillEnemys[3], true, 3));
                }

                animCameraShaker.Play("CameraShaker");
            }
        }

    }

    /// <summary>
    /// Enemy counterpart of PlayerEndListener with the same idle, vic, stun and fallback branches.
    /// </summary>
    public void EnemyEndListener(TrackEntry trackEnty)
    {
        if (trackEnty.ToString().Contains("idle"))
        {
            int rd = Random.Range(0, 4);
            if (rd == 0)
            {
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "idle_2", true);
            }
            else
            {
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "idle_1", true);
            }
        }
        else if (trackEnty.ToString().Equals("vic"))
        {
            if (_gameState == GameState.Playing)
            {
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "idle_1", true);
            }
        }
        else if (trackEnty.ToString().Equals("stun"))
        {
            stunSkeletonEnemy.gameObject.SetActive(false);
            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "idle_1", true);
        }
        else
        {
            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "idle_1", true);
            skeletonAnimEnemy.GetComponent<MeshRenderer>().sortingOrder = 5;

        }
    }

    /// <summary>
    /// Records a won battle. It updates missions, boss and map-clear progress and syncs HP and MP
    /// back to the map. Then it leaves combat either directly or after an interstitial.
    /// </summary>
    public void WinGame()
    {
        _gameState = GameState.Win;
        numberShowAds += 1;

        // The three PlayerPrefs mission slots hold mission ids, and each one is offered this
        // defeat and this hero-versus-enemy pairing.
        for (int i = 0; i < 3; i++)
        {
            int a = PlayerPrefs.GetInt("Mission" + i);
            TopBgMenuController.THIS.CheckMissionDefeat(a, numberEnemyChoosed);
            TopBgMenuController.THIS.CheckCharacterDefeatBoss(a, numberHeroUsing, numberEnemyChoosed);
        }


        // Boss wins are stored per enemy index. The map controller's boss flag is cleared so the
        // next fight is not treated as a boss fight.
        if (isMeetBoss)
        {
            for (int i = 0; i < 3; i++)
            {
                int a = PlayerPrefs.GetInt("Mission" + i);
                TopBgMenuController.THIS.CheckDefeatBoss(a, numberEnemyChoosed);
            }

            PlayerPrefs.SetInt("DefeatBoss" + numberEnemyChoosed, 1);
            PlayerPrefs.SetInt("WinBoss" + numberEnemyChoosed, 1);
            PlayerPrefs.Save();
            MonsterMapController.THIS.isMeetBoss = false;
            isMeetBoss = false;
        }

        GooglePlayServiceController.THIS.CheckAchivementDefeat(numberEnemyChoosed);
        // Writes the battle HP and MP back and refreshes the top bar. The fill is current over
        // base, so 45 of 60 gives 0.75.
        MonsterMapController.THIS.currentHp = currentHealth;
        MonsterMapController.THIS.currentMp = currentMana;
        TopBgMenuController.THIS.txtHealth.text = currentHealth + "/" + TopBgMenuController.THIS.baseHp;
        TopBgMenuController.THIS.imgSildeHealth.fillAmount = (float)currentHealth / (float)TopBgMenuController.THIS.baseHp;

        // Beating the final boss of a world map resets the saved run and branches on the map's
        // name. Each branch records the clear for missions and achievements, then opens the next
        // step.
        if (isFinishBoss)
        {
            numberHeroUsing = PlayerPrefs.GetInt("CurrentHeroUsing");
            PlayerPrefs.SetInt("SaveDataGame", 0);
            MonsterMapController.THIS.isFinishBoss = false;
            MonsterMapController.THIS.ResetStateGame();
            switch (MonsterMapController.THIS.worlMapString)
            {
                case "Japan":

                    for (int i = 0; i < 3; i++)
                    {
                        int a = PlayerPrefs.GetInt("Mission" + i);
                        TopBgMenuController.THIS.CheckClearMap(a, 0);
                    }
                    GooglePlayServiceController.THIS.CheckAchievementClearMap(0);
                    // The first clear of this map by this hero stores the run's raised base HP and
                    // MP as the hero's saved base values. Repeat clears leave them unchanged.
                    if (PlayerPrefs.GetInt("Japan" + numberHeroUsing) == 0)
                    {
                        PlayerPrefs.SetInt("BaseHp" + numberHeroUsing, TopBgMenuController.THIS.baseHp);
                        PlayerPrefs.SetInt("BaseMp" + numberHeroUsing, TopBgMenuController.THIS.baseMp);
                        PlayerPrefs.Save();
                        PlayerPrefs.SetInt("Japan" + numberHeroUsing, 1);
                        PlayerPrefs.Save();

                    }
                    // The first clear of this map by any hero opens a conversation (stringIndex
                    // 14) that carries the next map number. Later clears call WinBoss directly
                    // with that number.
                    if (PlayerPrefs.GetInt("Japan") == 0)
                    {
                        PlayerPrefs.SetInt("Japan", 1);
                        PlayerPrefs.Save();
                        popupShowConversation.numberMapOpened = 1;
                        popupShowConversation.stringIndex = 14;
                        popupShowConversation.gameObject.SetActive(true);
                    }
                    else
                    {
                        TopBgMenuController.THIS.WinBoss(false, 1);
                    }
                    break;
                case "France":

                    for (int i = 0; i < 3; i++)
                    {
                        int a = PlayerPrefs.GetInt("Mission" + i);
                        TopBgMenuController.THIS.CheckClearMap(a, 1);
                    }
                    GooglePlayServiceController.THIS.CheckAchievementClearMap(1);
                    if (PlayerPrefs.GetInt("France" + numberHeroUsing) == 0)
                    {
                        PlayerPrefs.SetInt("BaseHp" + numberHeroUsing, TopBgMenuController.THIS.baseHp);
                        PlayerPrefs.SetInt("BaseMp" + numberHeroUsing, TopBgMenuController.THIS.baseMp);
                        PlayerPrefs.SetInt("France" + numberHeroUsing, 1);
                        PlayerPrefs.Save();
                    }
                    if (PlayerPrefs.GetInt("France") == 0)
                    {
                        PlayerPrefs.SetInt("France", 1);
                        PlayerPrefs.Save();
                        popupShowConversation.numberMapOpened = 2;
                        popupShowConversation.stringIndex = 14;
                        popupShowConversation.gameObject.SetActive(true);
                    }
                    else
                    {
                        TopBgMenuController.THIS.WinBoss(false, 2);
                    }
                    break;
                case "UK":

                    for (int i = 0; i < 3; i++)
                    {
                        int a = PlayerPrefs.GetInt("Mission" + i);
                        TopBgMenuController.THIS.CheckClearMap(a, 2);
                    }
                    GooglePlayServiceController.THIS.CheckAchievementClearMap(2);
                    if (PlayerPrefs.GetInt("UK" + numberHeroUsing) == 0)
                    {
                        PlayerPrefs.SetInt("BaseHp" + numberHeroUsing, TopBgMenuController.THIS.baseHp);
                        PlayerPrefs.SetInt("BaseMp" + numberHeroUsing, TopBgMenuController.THIS.baseMp);
                        PlayerPrefs.SetInt("UK" + numberHeroUsing, 1);
                        PlayerPrefs.Save();
                    }
                    if (PlayerPrefs.GetInt("UK") == 0)
                    {
                        PlayerPrefs.SetInt("UK", 1);
                        PlayerPrefs.Save();
                        popupShowConversation.numberMapOpened = 3;
                        popupShowConversation.stringIndex = 14;
                        popupShowConversation.gameObject.SetActive(true);
                    }
                    else
                    {
                        TopBgMenuController.THIS.WinBoss(false, 3);
                    }
                    break;
                case "Russia":
                    for (int i = 0; i < 3; i++)
                    {
                        int a = PlayerPrefs.GetInt("Mission" + i);
                        TopBgMenuController.THIS.CheckClearMap(a, 3);
                    }
                    GooglePlayServiceController.THIS.CheckAchievementClearMap(3);
                    if (PlayerPrefs.GetInt("Russia" + numberHeroUsing) == 0)
                    {
                        PlayerPrefs.SetInt("BaseHp" + numberHeroUsing, TopBgMenuController.THIS.baseHp);
                        PlayerPrefs.SetInt("BaseMp" + numberHeroUsing, TopBgMenuController.THIS.baseMp);
                        PlayerPrefs.SetInt("Russia" + numberHeroUsing, 1);
                        PlayerPrefs.Save();

                    }
                    if (PlayerPrefs.GetInt("Russia") == 0)
                    {
                        PlayerPrefs.SetInt("Russia", 1);
                        PlayerPrefs.Save();
                        popupShowConversation.numberMapOpened = 4;
                        popupShowConversation.stringIndex = 14;
                        popupShowConversation.gameObject.SetActive(true);
                    }
                    else
                    {
                        TopBgMenuController.THIS.WinBoss(false, 4);
                    }
                    break;
                case "USA":
                    // On the last map the conversation (stringIndex 17) opens on every clear. The
                    // USA flag, WinBoss(false, 5) and the congratulation popup happen only on this
                    // hero's first clear there.
                    popupShowConversation.numberMapOpened = 4;
                    popupShowConversation.stringIndex = 17;
                    popupShowConversation.gameObject.SetActive(true);

                    for (int i = 0; i < 3; i++)
                    {
                        int a = PlayerPrefs.GetInt("Mission" + i);
                        TopBgMenuController.THIS.CheckClearMap(a, 4);
                    }
                    GooglePlayServiceController.THIS.CheckAchievementClearMap(4);
                    if (PlayerPrefs.GetInt("USA" + numberHeroUsing) == 0)
                    {
                        PlayerPrefs.SetInt("BaseHp" + numberHeroUsing, TopBgMenuController.THIS.baseHp);
                        PlayerPrefs.SetInt("BaseMp" + numberHeroUsing, TopBgMenuController.THIS.baseMp);
                        PlayerPrefs.SetInt("USA", 1);
                        PlayerPrefs.SetInt("USA" + numberHeroUsing, 1);
                        PlayerPrefs.Save();
                        TopBgMenuController.THIS.WinBoss(false, 5);
                        popUpcongratulation.SetActive(true);
                    }
                    break;
            }
        }
        else
        {
            // Non-final wins switch back to map music. Final wins leave the music to the
            // conversation or map-clear flow.
            Musics.THIS.musicAudioSource.Stop();
            Musics.THIS.musicAudioSource.clip = Musics.THIS.mainGameMusics;
            Musics.THIS.musicAudioSource.Play();
        }



        // An ad is considered only after a non-final win when the counter is a multiple of 3.
        // Otherwise teardown happens at once.
        if (numberShowAds % 3 == 0 && !isFinishBoss)
        {
            StartCoroutine(WaitShowAds());
        }
        else
        {
            // Teardown: the fighters are destroyed, the battle root is hidden, EndAnim is
            // unsubscribed, and the map and top bar are shown. Deactivating this object also stops
            // its remaining coroutines.
            Destroy(objPlayer);
            Destroy(objEnemy);
            objMainGamePlay.SetActive(false);
            diceSkeletonEnemy.state.Complete -= EndAnim;
            sceneMonsterMap.SetActive(true);
            canvasTopBg.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With a loaded interstitial and the PlayerPrefs key RemoveAds at 0, this shows the ad and
    /// holds the battle screen until InitGame.THIS.isShow turns true. It then runs the same
    /// teardown as WinGame. Without a loaded ad, or with ads removed, teardown happens at once.
    /// </summary>
    IEnumerator WaitShowAds()
    {
        if (googleAds.interstitial.IsLoaded() && PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            googleAds.ShowInterstitial();
            InitGame.THIS.isShow = false;
            // The flag is cleared before showing, so only a value set after this ad ends the wait.
            // It is polled each fixed step, and this loop has no time limit.
            while (!InitGame.THIS.isShow)
            {
                yield return new WaitForFixedUpdate();
            }
            InitGame.THIS.isShow = false;
            Destroy(objPlayer);
            Destroy(objEnemy);
            objMainGamePlay.SetActive(false);
            diceSkeletonEnemy.state.Complete -= EndAnim;
            sceneMonsterMap.SetActive(true);
            canvasTopBg.SetActive(true);
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(objPlayer);
            Destroy(objEnemy);
            objMainGamePlay.SetActive(false);
            diceSkeletonEnemy.state.Complete -= EndAnim;
            sceneMonsterMap.SetActive(true);
            canvasTopBg.SetActive(true);
            gameObject.SetActive(false);
        }



    }


    /// <summary>
    /// Records a defeat and returns to the map.
    /// </summary>
    public void LoseGame()
    {
        _gameState = GameState.Lose;
        numberShowAds += 1;
        isLoseGame = true;
        sceneMonsterMap.SetActive(true);
        canvasTopBg.SetActive(true);

        Musics.THIS.musicAudioSource.Stop();
        Musics.THIS.musicAudioSource.clip = Musics.THIS.mainGameMusics;
        Musics.THIS.musicAudioSource.Play();


        // Boss flags are cleared on both sides, so the next enemy picked on the map starts as a
        // normal fight.
        isMeetBoss = false;
        isFinishBoss = false;
        MonsterMapController.THIS.isMeetBoss = false;
        MonsterMapController.THIS.isFinishBoss = false;

        // The HP written back is the 0 that CheckHealthOfPlayer stored on the killing blow.
        MonsterMapController.THIS.currentHp = currentHealth;
        MonsterMapController.THIS.currentMp = currentMana;
        TopBgMenuController.THIS.txtHealth.text = MonsterMapController.THIS.currentHp + "/" + TopBgMenuController.THIS.baseHp;
        TopBgMenuController.THIS.imgSildeHealth.fillAmount = (float)MonsterMapController.THIS.currentHp / (float)TopBgMenuController.THIS.baseHp;

        Destroy(objPlayer);
        Destroy(objEnemy);
        objMainGamePlay.SetActive(false);
        diceSkeletonEnemy.state.Complete -= EndAnim;
        // Deactivating this object stops every coroutine running on it, including the attack
        // coroutine that called LoseGame, so the steps after that call do not run.
        gameObject.SetActive(false);

    }

    /// <summary>
    /// Abandons both the battle and the run. State goes to Prepare, HP and MP are restored from the
    /// hero's saved BaseHp and BaseMp, the map state is reset, and the fighters and music are
    /// cleaned up like the other exits.
    /// </summary>
    public void ClearState()
    {
        _gameState = GameState.Prepare;
        isMeetBoss = false;
        isFinishBoss = false;
        // Both keys are built from the CurrentHeroUsing index, so they read the active hero's
        // saved base values.
        MonsterMapController.THIS.currentHp = PlayerPrefs.GetInt("BaseHp" + PlayerPrefs.GetInt("CurrentHeroUsing"));
        MonsterMapController.THIS.currentMp = PlayerPrefs.GetInt("BaseMp" + PlayerPrefs.GetInt("CurrentHeroUsing"));
        MonsterMapController.THIS.ResetStateGame();
        TopBgMenuController.THIS.txtHealth.text = MonsterMapController.THIS.currentHp + "/" + TopBgMenuController.THIS.baseHp;
        TopBgMenuController.THIS.imgSildeHealth.fillAmount = 1;

        Destroy(objPlayer);
        Destroy(objEnemy);
        sceneMonsterMap.SetActive(true);
        canvasTopBg.SetActive(true);
        objMainGamePlay.SetActive(false);
        diceSkeletonEnemy.state.Complete -= EndAnim;
        Musics.THIS.musicAudioSource.Stop();
        Musics.THIS.musicAudioSource.clip = Musics.THIS.mainGameMusics;
        Musics.THIS.musicAudioSource.Play();
        gameObject.SetActive(false);

    }

    /// <summary>
    /// Sets up the bars, texts and buttons for the first round. The player bar's maximum is the top
    /// bar's baseHp, while the enemy bar starts full. Fight is disabled and Roll is shown.
    /// </summary>
    IEnumerator SetUpUIWhenPlayingGame()
    {
        // Carried-over HP can be below the maximum, so the player bar may start partly empty.
        imgSliderHealthPlayer.fillAmount = (float)currentHealth / (float)TopBgMenuController.THIS.baseHp;
        imgSliderHealthEnemy.fillAmount = 1;

        txtNumberHealthPlayer.text = currentHealth.ToString() + "/" + TopBgMenuController.THIS.baseHp.ToString();

        btnFight.interactable = false;
        btnRoll.gameObject.SetActive(true);
        btnReroll.gameObject.SetActive(false);
        btnControllers.SetActive(true);

        txtNumberHeart.text = PlayerPrefs.GetInt("YourHearts").ToString();

        txtDamagePlayer.text = "0";
        txtDamageEnemy.text = "0";

        for (int i = 0; i < 4; i++)
        {
            objDeactiveSkillPlayer[i].SetActive(true);
            objActiveSkillPlayer[i].SetActive(false);
            objDeactiveSkillEnemy[i].SetActive(true);
            objActiveSkillEnemy[i].SetActive(false);
        }

        // Target fill for the mana bar. 30 of 40 mana ends at 0.75.
        float numberMana = (float)currentMana / (float)TopBgMenuController.THIS.baseMp;
        txtNumberMana.text = currentMana + "/" + TopBgMenuController.THIS.baseMp;

        // time grows by twice each frame's delta, so the fill rises from 0 to its target over
        // deltas that sum to half a second.
        float time = 0;
        while (time < 1)
        {
            time += 2f * Time.deltaTime;
            float number = Mathf.Lerp(0, numberMana, time);
            imgSliderManaSlider.fillAmount = number;
            yield return new WaitForFixedUpdate();
        }

    }



    #region Dice



    /// <summary>
    /// Handler for the roll button. The isClick guard lets only one roll run at a time. Tutorial
    /// steps 3 and 5 are completed before the dice start.
    /// </summary>
    public void Roll()
    {
        // RestartAll and RollOfPlayer1 clear the flag. Reroll calls RestartAll first so this guard
        // lets its own Roll call through.
        if (!isClick)
        {
            isClick = true;
            if (PlayerPrefs.GetInt("Tutorial") == 0)
            {
                if (TutorialController.THIS.stepTutorial == 3)
                {
                    TutorialController.THIS.CompleteTutorialStep3();
                }
                else if (TutorialController.THIS.stepTutorial == 5)
                {
                    TutorialController.THIS.CompleteTutorial5();
                }
            }
            DiceRoll();
        }


    }

    /// <summary>
    /// Chooses both die faces immediately, but they become visible only when EndAnim swaps the
    /// attachments after the click animation.
    /// </summary>
    private void DiceRoll()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.roll);
        // During the tutorial some steps force the player's face: 3 at steps 4 and 7, and 1 at
        // step 6. The other steps roll normally, from 1 to 6.
        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            if (TutorialController.THIS.stepTutorial == 4 || TutorialController.THIS.stepTutorial == 7)
            {
                rdOfPlayer = 3;
            }
            else if (TutorialController.THIS.stepTutorial == 6)
            {
                rdOfPlayer = 1;
            }
            else
            {
                rdOfPlayer = Random.Range(1, 7);
            }

        }
        else
        {
            rdOfPlayer = Random.Range(1, 7);
        }


        // Monsters roll 3 to 6 during the tutorial, so they never miss there, and 1 to 6
        // otherwise. Bosses always roll 2 to 6, so a boss never rolls a 1.
        if (!isMeetBoss)
        {
            if (PlayerPrefs.GetInt("Tutorial") == 0)
            {
                rdOfEnemy = Random.Range(3, 7);
            }
            else
            {
                rdOfEnemy = Random.Range(1, 7);
            }
        }
        else
        {
            rdOfEnemy = Random.Range(2, 7);
        }


        // The controls stay hidden until RollOfPlayer2 or RestartAll shows them again.
        btnControllers.SetActive(false);

        // A new roll lifts any silence left from the previous roll.
        silentPlayer = false;
        silentEnemy = false;
        slientSkeletonPlayer.gameObject.SetActive(false);
        slientSkeletonEnemy.gameObject.SetActive(false);

        btnDiceRoll.interactable = false;
        btnFight.interactable = false;

        // Setting AnimationName starts "click" once, without looping. The end of the enemy die's
        // "click" triggers EndAnim.
        diceSkeletonPlayer.loop = false;
        diceSkeletonPlayer.AnimationName = "click";
        diceSkeletonEnemy.loop = false;
        diceSkeletonEnemy.AnimationName = "click";

    }

    /// <summary>
    /// Fires for every animation that completes on the enemy die. Only "click" acts, so completions
    /// of the looping idle are ignored.
    /// </summary>
    private void EndAnim(TrackEntry trackEnty)
    {
        if (trackEnty.ToString().Equals("click"))
        {
            // The die skeleton's dice/1 slot is given the attachment named after the chosen face,
            // from dice/1 to dice/6.
            diceSkeletonPlayer.skeleton.SetAttachment("dice/1", "dice/" + rdOfPlayer);
            diceSkeletonEnemy.skeleton.SetAttachment("dice/1", "dice/" + rdOfEnemy);
            if (PlayerPrefs.GetInt("Tutorial") == 0)
            {
                if (TutorialController.THIS.stepTutorial == 6)
                {
                    canvasShowConversation.SetActive(true);
                }
            }
            RollOfPlayer();
            RollOfEnemy();
        }
    }

    /// <summary>
    /// Adds one icon to player slot i and flies its sprite from the die to that slot. The motion
    /// uses SmoothDamp until time passes 1, advancing 1.5 per second of delta, so the flight lasts
    /// about two thirds of a second. The slot then shows its count, such as x2. canClick stays
    /// false during the flight, and the final clear of isHaveSkill releases RollOfPlayer2's wait.
    /// </summary>
    IEnumerator SetUpSkillPlayer(int i)
    {
        canClick = false;
        numberSkillPlayers[i] += 1;

        // The slot's inactive icon gives the flight target even while it is hidden.
        Vector3 pointEnd = objDeactiveSkillPlayer[i].transform.position;
        float time = 0;

        GameObject objEffectSkill = GetPoolingObject(1);
        objEffectSkill.GetComponent<SpriteRenderer>().sprite = spriteSkills[i];
        objEffectSkill.transform.position = new Vector3(diceSkeletonPlayer.transform.position.x, diceSkeletonPlayer.transform.position.y, 0);
        objEffectSkill.SetActive(true);
        // The loop runs on elapsed time rather than on distance, so the icon may stop just short
        // of the target before it is hidden.
        while (time <= 1)
        {

            time += 1.5f * Time.deltaTime;
            objEffectSkill.transform.position = Vector3.SmoothDamp(objEffectSkill.transform.position, pointEnd, ref velocity, smoothTime);
            yield return new WaitForFixedUpdate();
        }

        // Deactivating the icon returns it to the pool.
        objEffectSkill.SetActive(false);


        animSkillPlayer[i].Play("SkillAnim");

        // The first icon of a slot swaps the grey icon for the active one. Later icons only update
        // the count.
        if (!objActiveSkillPlayer[i].activeInHierarchy)
        {
            objDeactiveSkillPlayer[i].SetActive(false);
            txtPlayerSkill[i].text = "x" + numberSkillPlayers[i];
            objActiveSkillPlayer[i].SetActive(true);
        }
        else
        {
            txtPlayerSkill[i].text = "x" + numberSkillPlayers[i];
        }

        // Tutorial steps 4 and 9 open the conversation once the icon has landed.
        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            if (TutorialController.THIS.stepTutorial == 4 || TutorialController.THIS.stepTutorial == 9)
            {
                canvasShowConversation.SetActive(true);
            }
        }

        // isHaveSkill is cleared here as well as by the 0.8 s timer, whichever comes first.
        canClick = true;
        isHaveSkill = false;
    }

    /// <summary>
    /// Enemy counterpart of SetUpSkillPlayer. It uses velocity2 and the enemy die and slots, and
    /// has no tutorial hook.
    /// </summary>
    IEnumerator SetUpSkillEnemy(int i)
    {
        canClick = false;
        numberSkillEnemys[i] += 1;

        Vector3 pointEnd = objDeactiveSkillEnemy[i].transform.position;
        float time = 0;

        GameObject objEffectSkill = GetPoolingObject(1);
        objEffectSkill.GetComponent<SpriteRenderer>().sprite = spriteSkills[i];
        objEffectSkill.transform.position = new Vector3(diceSkeletonEnemy.transform.position.x, diceSkeletonEnemy.transform.position.y, 0);
        objEffectSkill.SetActive(true);
        while (time <= 1)
        {


            time += 1.5f * Time.deltaTime;
            objEffectSkill.transform.position = Vector3.SmoothDamp(objEffectSkill.transform.position, pointEnd, ref velocity2, smoothTime);
            yield return new WaitForFixedUpdate();
        }

        objEffectSkill.SetActive(false);


        animSkillEnemy[i].Play("SkillAnim");

        if (!objActiveSkillEnemy[i].activeInHierarchy)
        {
            objDeactiveSkillEnemy[i].SetActive(false);
            txtEnemySkill[i].text = "x" + numberSkillEnemys[i];
            objActiveSkillEnemy[i].SetActive(true);
        }
        else
        {
            txtEnemySkill[i].text = "x" + numberSkillEnemys[i];
        }
        canClick = true;
        isHaveSkill = false;
    }


    /// <summary>
    /// Returns both dice to their looping idle and re-enables rolling straight away, so the player
    /// can roll again while the damage is still counting. A face above 1 adds face times
    /// dameMultily. The text counts up by 1 every 0.05 s, so a 4 with a multiplier of 3 adds 12 in
    /// 0.6 s.
    /// </summary>
    IEnumerator RollOfPlayer1()
    {

        diceSkeletonPlayer.loop = true;
        diceSkeletonPlayer.AnimationName = "idle";

        diceSkeletonEnemy.loop = true;
        diceSkeletonEnemy.AnimationName = "idle";
        // Clearing isClick here is what allows consecutive rolls to stack damage before Fight is
        // pressed.
        isClick = false;
        btnDiceRoll.interactable = true;

        // A roll of 1 adds nothing here. RollOfPlayer2 wipes the stored damage for it.
        if (rdOfPlayer != 1)
        {
            int dameBefore = dameAtk;
            dameAtk += rdOfPlayer * characterPlayer.dameMultily;
            while (dameBefore < dameAtk)
            {
                dameBefore += 1;
                txtDamagePlayer.text = dameBefore.ToString();
                yield return new WaitForSeconds(0.05f);
            }
            txtDamagePlayer.text = dameAtk.ToString();
            animAtkPlayer.Play("AtkAnim");
        }

    }

    /// <summary>
    /// Decides whether Fight is available and which controls come back after the player's roll. It
    /// also applies the consequences of a player roll of 1, or starts the skill icon for a skill
    /// face.
    /// </summary>
    IEnumerator RollOfPlayer2()
    {
        // If both sides rolled 1, RestartAll wipes the round, which leaves Fight disabled and Roll
        // shown.
        if (rdOfPlayer == 1 && rdOfEnemy == 1)
        {
            if (dameAtk == 0 && dameAtkEnemy == 0)
            {
                btnFight.interactable = false;
            }
        }
        else if (rdOfPlayer == 1 && currentMana - Mathf.Pow(2, numberRerolled) < 0)
        {
            // The player missed and cannot pay the next reroll of 2 to the power numberRerolled.
            // With 3 mana and numberRerolled at 2, 3 − 4 < 0, so Fight stays off and the enemy
            // attacks automatically below.
            btnFight.interactable = false;
        }
        else
        {
            btnFight.interactable = true;
        }

        // On a player miss only the player side is wiped. The enemy keeps its stored damage and
        // icons for the attack that follows.
        if (rdOfPlayer == 1)
        {
            if (rdOfEnemy == 1)
            {
                RestartAll();
                btnControllers.SetActive(true);
            }
            else
            {
                // Silence is shown and the player's stored damage and icons are cleared. The
                // controls come back with Reroll in place of Roll.
                silentPlayer = true;
                // isHaveSkill is raised in advance when the enemy's face grants a skill, so the
                // wait below holds until the enemy's icon has landed.
                if (isMeetBoss)
                {
                    if (bossEnemy.dicesNumberSkill.Contains(rdOfEnemy))
                    {
                        isHaveSkill = true;
                    }
                }
                else
                {
                    if (normalEnemy.diceHaveSkill == rdOfEnemy)
                    {
                        isHaveSkill = true;
                    }
                }

                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.lostAttack);
                slientSkeletonPlayer.gameObject.SetActive(true);
                RestartPlayer();
                // The same cost test as the Fight check above.
                if (currentMana - Mathf.Pow(2, numberRerolled) >= 0)
                {
                    while (isHaveSkill)
                    {
                        yield return new WaitForFixedUpdate();
                    }

                    btnRoll.gameObject.SetActive(false);
                    btnReroll.gameObject.SetActive(true);
                    btnControllers.SetActive(true);

                }
                else
                {
                    // Reroll and Fight are both disabled. After 0.5 s the enemy attacks on its own
                    // through CorountineOnlyEnemyAttack.
                    while (isHaveSkill)
                    {
                        yield return new WaitForFixedUpdate();
                    }
                    btnReroll.interactable = false;
                    btnFight.interactable = false;
                    btnRoll.gameObject.SetActive(false);
                    btnReroll.gameObject.SetActive(true);
                    btnControllers.SetActive(true);
                    StartCoroutine(CorountineOnlyEnemyAttack());
                }

            }
        }
        else
        {
            // A face listed in dicesNumberSkill grants the skill kind at the same index of
            // kindSkill. With dicesNumberSkill {2, 5} and kindSkill {0, 3}, rolling 5 adds one
            // slot 3 icon. A kind outside 0 to 4 grants nothing. The controls return after 0.8 s.
            if (characterPlayer.dicesNumberSkill.Contains(rdOfPlayer))
            {
                isHaveSkill = true;
                // IndexOf gives the first match, so a face listed twice always maps to its first
                // kind.
                int indexOfSkill = characterPlayer.dicesNumberSkill.IndexOf(rdOfPlayer);
                int kindOfSkill = characterPlayer.kindSkill[indexOfSkill];

                if (kindOfSkill == 0)
                {
                    StartCoroutine(SetUpSkillPlayer(0));
                }
                else if (kindOfSkill == 1)
                {
                    StartCoroutine(SetUpSkillPlayer(1));
                }
                else if (kindOfSkill == 2)
                {
                    StartCoroutine(SetUpSkillPlayer(2));
                }
                else if (kindOfSkill == 3)
                {
                    StartCoroutine(SetUpSkillPlayer(3));
                }
                else if (kindOfSkill == 4)
                {
                    StartCoroutine(SetUpSkillPlayer(4));
                }
                // The 0.8 s pause is slightly longer than the icon flight, so the controls
                // reappear after it.
                yield return new WaitForSeconds(0.8f);
                isHaveSkill = false;
                btnControllers.SetActive(true);
            }
            else
            {
                // With no skill for the player, this waits out any enemy icon still flying before
                // the controls return.
                yield return new WaitForSeconds(0.1f);
                while (isHaveSkill)
                {
                    yield return new WaitForFixedUpdate();
                }
                btnControllers.SetActive(true);

            }
        }


    }
    /// <summary>
    /// The two coroutines run side by side: one counts the damage text, the other handles skills,
    /// silence and buttons.
    /// </summary>
    private void RollOfPlayer()
    {

        StartCoroutine(RollOfPlayer1());
        StartCoroutine(RollOfPlayer2());
    }

    /// <summary>
    /// Adds the enemy's roll to its stored damage. Bosses multiply the face by dameMultily and
    /// monsters add the face as is. The text counts up by 1 every 0.05 s.
    /// </summary>
    IEnumerator RollOfEnemy1()
    {

        // A roll of 1 adds nothing here. For monsters, RollOfEnemy2 handles the reset.
        if (rdOfEnemy != 1)
        {
            if (isMeetBoss)
            {
                int dameBefore = dameAtkEnemy;

                dameAtkEnemy += rdOfEnemy * bossEnemy.dameMultily;
                while (dameBefore < dameAtkEnemy)
                {
                    dameBefore += 1;
                    txtDamageEnemy.text = dameBefore.ToString();
                    yield return new WaitForSeconds(0.05f);
                }
                animAtkEnemy.Play("AtkAnim");
            }
            else
            {
                int dameBefore = dameAtkEnemy;
                dameAtkEnemy += rdOfEnemy;
                while (dameBefore < dameAtkEnemy)
                {
                    dameBefore += 1;
                    txtDamageEnemy.text = dameBefore.ToString();
                    yield return new WaitForSeconds(0.05f);
                }
                animAtkEnemy.Play("AtkAnim");
            }
            txtDamageEnemy.text = dameAtkEnemy.ToString();
        }
    }

    /// <summary>
    /// Grants an enemy skill icon or applies a monster's roll of 1. Bosses roll 2 to 6, so their
    /// branch has no miss case.
    /// </summary>
    IEnumerator RollOfEnemy2()
    {
        if (isMeetBoss)
        {
            if (bossEnemy.dicesNumberSkill.Contains(rdOfEnemy))
            {
                isHaveSkill = true;
                int indexOfSkill = bossEnemy.dicesNumberSkill.IndexOf(rdOfEnemy);
                int kindOfSkill = bossEnemy.kindSkill[indexOfSkill];

                if (kindOfSkill == 0)
                {
                    StartCoroutine(SetUpSkillEnemy(0));
                }
                else if (kindOfSkill == 1)
                {
                    StartCoroutine(SetUpSkillEnemy(1));
                }
                else if (kindOfSkill == 2)
                {
                    StartCoroutine(SetUpSkillEnemy(2));
                }
                else if (kindOfSkill == 3)
                {
                    StartCoroutine(SetUpSkillEnemy(3));
                }
                else if (kindOfSkill == 4)
                {
                    StartCoroutine(SetUpSkillEnemy(4));
                }
                yield return new WaitForSeconds(0.8f);
                isHaveSkill = false;
            }
        }
        else
        {
            // A monster roll of 1 always wipes its stored damage. Silence is only shown when the
            // player did not also roll 1, because a double 1 is reset as a whole by RollOfPlayer2.
            if (rdOfEnemy == 1)
            {

                // The enemy drops back to idle, and its silence overlay stays on until the
                // player's next hit or roll.
                if (rdOfPlayer != 1)
                {
                    silentEnemy = true;
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.lostAttack);
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "idle_1", true);
                    slientSkeletonEnemy.gameObject.SetActive(true);
                }
                RestartEnemy();
            }
            else
            {
                // A monster has a single skill face, diceHaveSkill, and that face always fills
                // slot 2.
                if (rdOfEnemy == normalEnemy.diceHaveSkill)
                {

                    isHaveSkill = true;
                    StartCoroutine(SetUpSkillEnemy(2));
                    yield return new WaitForSeconds(0.8f);
                    isHaveSkill = false;
                }
            }
        }
    }

    /// <summary>
    /// Starts the enemy's damage count and its skill or miss handling side by side.
    /// </summary>
    private void RollOfEnemy()
    {

        StartCoroutine(RollOfEnemy1());
        StartCoroutine(RollOfEnemy2());
    }

    /// <summary>
    /// Reroll button handler.
    /// </summary>
    public void ClickedReroll()
    {
        StartCoroutine(Reroll());
    }

    /// <summary>
    /// Pays 2 to the power numberRerolled mana, raises the exponent, wipes the round and rolls
    /// again. The first reroll in a battle costs 2 and the next costs 4. The mana bar slides from
    /// the old value to the new one, advancing 3 per second of delta, and the text updates after
    /// the slide.
    /// </summary>
    IEnumerator Reroll()
    {

        GoogleAnalyticsManager.THIS.LogEventMiniParameter("Reroll", "Click Reroll");
        // Any reroll while the tutorial is unfinished completes tutorial step 6.
        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            TutorialController.THIS.CompleteTutorial6();
            canvasShowConversation.SetActive(true);
        }

        btnControllers.SetActive(false);
        silentPlayer = false;
        slientSkeletonPlayer.gameObject.SetActive(false);

        // The pre-payment mana is kept as the start point of the bar animation.
        float mana = currentMana;
        int subMana = (int)Mathf.Pow(2, numberRerolled);
        currentMana -= subMana;
        CreateFlyText("-" + subMana.ToString(), imgSliderManaSlider.transform.position, 2);
        numberRerolled += 1;

        // RestartAll must come before Roll, because it clears the isClick flag that Roll checks.
        RestartAll();
        Roll();

        // currentMana is already final, so only the display lags behind.
        float time = 0;
        while (time < 1)
        {
            time += 3f * Time.deltaTime;
            float number = Mathf.Lerp(mana, currentMana, time);
            imgSliderManaSlider.fillAmount = number / TopBgMenuController.THIS.baseMp;
            yield return new WaitForFixedUpdate();
        }

        txtNumberMana.text = currentMana.ToString() + "/" + TopBgMenuController.THIS.baseMp.ToString();
    }

    /// <summary>
    /// Clears the player's stored damage, die face and every icon slot, and hides the buff effect.
    /// The enemy side is left alone.
    /// </summary>
    private void RestartPlayer()
    {
        dameAtk = 0;
        skeletonEffectSkillPlayer.gameObject.SetActive(false);
        rdOfPlayer = 1;
        for (int i = 0; i < 5; i++)
        {
            numberSkillPlayers[i] = 0;
            objActiveSkillPlayer[i].SetActive(false);
            objDeactiveSkillPlayer[i].SetActive(true);

        }

        txtDamagePlayer.text = "0";
    }

    /// <summary>
    /// Enemy counterpart of RestartPlayer.
    /// </summary>
    private void RestartEnemy()
    {
        rdOfEnemy = 1;
        dameAtkEnemy = 0;
        skeletonEffectSkillEnemy.gameObject.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            numberSkillEnemys[i] = 0;
            objActiveSkillEnemy[i].SetActive(false);
            objDeactiveSkillEnemy[i].SetActive(true);
        }

        txtDamageEnemy.text = "0";

    }

    /// <summary>
    /// Starts a fresh round for both sides. Roll is shown and enabled, Fight is disabled, and
    /// Reroll is hidden but re-enabled for its next use.
    /// </summary>
    private void RestartAll()
    {
        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            if (TutorialController.THIS.stepTutorial == 7)
            {
                canvasShowConversation.SetActive(true);
            }
        }
        RestartPlayer();
        RestartEnemy();
        isHaveSkill = false;
        isClick = false;

        btnFight.interactable = false;
        btnRoll.interactable = true;
        btnRoll.gameObject.SetActive(true);
        btnReroll.interactable = true;
        btnReroll.gameObject.SetActive(false);
        btnControllers.SetActive(true);

        // The dice come back only while the battle is Playing, so a won or lost battle keeps them
        // hidden.
        if (_gameState == GameState.Playing)
        {
            diceSkeletonEnemy.gameObject.SetActive(true);
            diceSkeletonPlayer.gameObject.SetActive(true);
        }


    }

    /// <summary>
    /// Handler for the fight button. It picks the attack sequence from the die faces.
    /// </summary>
    public void ClickFight()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            if (TutorialController.THIS.stepTutorial == 4)
            {
                TutorialController.THIS.CompleteTutorialFight();
            }
            else if (TutorialController.THIS.stepTutorial == 8)
            {
                TutorialController.THIS.CompleteTutorialFightAgain();
            }
        }



        btnControllers.SetActive(false);
        btnFight.interactable = false;

        // The player attacks alone when the enemy missed, and the enemy attacks alone when the
        // player missed. Anything else, normally both sides above 1, runs AttackTogether.
        if (rdOfPlayer != 1 && rdOfEnemy == 1)
        {
            btnRoll.interactable = false;
            StartCoroutine(OnlyPlayerAttack());
        }
        else if (rdOfPlayer == 1 && rdOfEnemy != 1)
        {
            btnReroll.interactable = false;
            StartCoroutine(OnlyEnemyAttack());
        }
        else
        {
            btnRoll.interactable = false;
            StartCoroutine(AttackTogether());
        }


    }

    /// <summary>
    /// Player turn when the enemy missed. Buffs from slots 0 and 1 are applied first, then the atk
    /// animation, whose hit_atk event deals the stored damage. skill_1, skill_2 and the heal
    /// follow, each skipped once the enemy is down. The round then resets if the battle is still
    /// Playing.
    /// </summary>
    IEnumerator OnlyPlayerAttack()
    {
        canClick = false;
        btnControllers.SetActive(false);
        diceSkeletonEnemy.gameObject.SetActive(false);
        diceSkeletonPlayer.gameObject.SetActive(false);


        MeshRenderer meshPlayer = skeletonAnimPlayer.GetComponent<MeshRenderer>();

        // Both buffs are computed from the damage before any buff, so they add rather than
        // compound. 10 with one 30% and one 50% icon gives 13, then 13 + 5 = 18, and each result
        // is truncated to an int.
        int atkBeforeBuff = dameAtk;

        // Using a slot resets its icon to grey, but its count stays until the round is reset.
        if (numberSkillPlayers[0] != 0)
        {
            dameAtk = (int)(dameAtk + atkBeforeBuff * 0.3f * numberSkillPlayers[0]);
            objDeactiveSkillPlayer[0].SetActive(true);
            objActiveSkillPlayer[0].SetActive(false);

            meshPlayer.sortingOrder = 8;
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "vic", false);

            skeletonEffectSkillPlayer.gameObject.SetActive(true);
            skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_dame_30", false);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.boost);

            CreateFlyText("+" + (numberSkillPlayers[0] * 30).ToString() + "%", pointAppearNameSkillPlayer, 2);

            // The attack starts only after the buff effect has finished.
            yield return new WaitForSpineAnimationComplete(skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_dame_30", false));

            skeletonEffectSkillPlayer.gameObject.SetActive(false);

            animAtkPlayer.Play("AtkAnim");
            txtDamagePlayer.text = dameAtk.ToString();
        }


        if (numberSkillPlayers[1] != 0)
        {
            dameAtk = (int)(dameAtk + atkBeforeBuff * 0.5f * numberSkillPlayers[1]);
            objDeactiveSkillPlayer[1].SetActive(true);
            objActiveSkillPlayer[1].SetActive(false);
            meshPlayer.sortingOrder = 8;
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "vic", false);

            skeletonEffectSkillPlayer.gameObject.SetActive(true);
            skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_dame_50", false);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.heavyBoost);

            CreateFlyText("+" + (numberSkillPlayers[1] * 50).ToString() + "%", pointAppearNameSkillPlayer, 2);

            yield return new WaitForSpineAnimationComplete(skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_dame_50", false));

            skeletonEffectSkillPlayer.gameObject.SetActive(false);

            animAtkPlayer.Play("AtkAnim");
            txtDamagePlayer.text = dameAtk.ToString();
        }

        // Order 8 draws the acting fighter above the other, and the end of the sequence restores
        // 7.
        meshPlayer.sortingOrder = 8;
        animAtkPlayer.Play("Attack");
        skeletonAnimPlayer.state.ClearTrack(0);
        skeletonAnimPlayer.state.SetAnimation(0, "atk", false);
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.atkPlayers[numberHeroUsing]);
        yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "atk", false));
        txtDamagePlayer.text = "0";
        // The hit_atk event fired during atk has already set Win if the enemy fell. The win pose
        // plays, then after 1 s the rewards are granted and the win popup opens.
        if (_gameState == GameState.Win)
        {
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
            yield return new WaitForSeconds(1f);
            AddMoreHpMpWhenWinGame(isMeetBoss);
        }

        // Every later block requires enemy HP above zero, so after a win they are skipped and the
        // reward is granted only once.
        if (numberSkillPlayers[2] != 0)
        {
            if (currentHealthEnemy > 0)
            {
                imgSkillAppear.SetActive(true);
                CreateFlyText(characterPlayer.skillsName[2], pointAppearNameSkillPlayer, 2);

                yield return new WaitForSeconds(0.5f);
                objDeactiveSkillPlayer[2].SetActive(true);
                objActiveSkillPlayer[2].SetActive(false);
                meshPlayer.sortingOrder = 8;

                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "skill_1", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill1Players[numberHeroUsing]);
                yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "skill_1", false));
                imgSkillAppear.SetActive(false);

                if (_gameState == GameState.Win)
                {
                    skeletonAnimPlayer.state.ClearTrack(0);
                    skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                    yield return new WaitForSeconds(1f);
                    AddMoreHpMpWhenWinGame(isMeetBoss);
                }
            }

        }

        // Only reached with at least one slot 3 icon. The damage per icon is dameSkill2Player.
        if (numberSkillPlayers[3] != 0)
        {
            if (currentHealthEnemy > 0)
            {
                imgSkillAppear.SetActive(true);
                CreateFlyText(characterPlayer.skillsName[3], pointAppearNameSkillPlayer, 2);
                yield return new WaitForSeconds(0.5f);
                // Zeroing slot 2 means a stun_enemy event fired during skill_2 deals slot 3 damage
                // in HandleEventPlayer.
                numberSkillPlayers[2] = 0;
                objDeactiveSkillPlayer[3].SetActive(true);
                objActiveSkillPlayer[3].SetActive(false);
                meshPlayer.sortingOrder = 8;
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "skill_2", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill2Players[numberHeroUsing]);
                yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "skill_2", false));
                imgSkillAppear.SetActive(false);

                if (_gameState == GameState.Win)
                {
                    skeletonAnimPlayer.state.ClearTrack(0);
                    skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                    yield return new WaitForSeconds(1f);
                    AddMoreHpMpWhenWinGame(isMeetBoss);
                }
            }

        }

        // The heal slot plays its effect and runs UsingBuffHealthPlayer at the same time, and the
        // sequence waits only for the effect.
        if (numberSkillPlayers[4] != 0)
        {
            if (currentHealthEnemy > 0)
            {
                CreateFlyText(characterPlayer.skillsName[4], pointAppearNameSkillPlayer, 2);
                yield return new WaitForSeconds(0.5f);
                objDeactiveSkillPlayer[4].SetActive(true);
                objActiveSkillPlayer[4].SetActive(false);
                meshPlayer.sortingOrder = 8;
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "vic", false);

                skeletonEffectSkillPlayer.gameObject.SetActive(true);
                skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_heath", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.healing);
                StartCoroutine(UsingBuffHealthPlayer());
                yield return new WaitForSpineAnimationComplete(skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_heath", false));
                skeletonEffectSkillPlayer.gameObject.SetActive(false);
            }

        }
        // The fighter goes back to its normal sorting order.
        meshPlayer.sortingOrder = 7;

        // After a win the round is not reset, so the dice and buttons stay hidden behind the win
        // popup.
        if (_gameState == GameState.Playing)
        {
            RestartAll();
        }
        canClick = true;
    }

    /// <summary>
    /// Gives a player who cannot afford a reroll a 0.5 s pause before the enemy attacks
    /// automatically.
    /// </summary>
    IEnumerator CorountineOnlyEnemyAttack()
    {
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(OnlyEnemyAttack());
    }

    /// <summary>
    /// Enemy turn when the player missed. It has the same structure as OnlyPlayerAttack, but the
    /// sounds come from audioAtkEnemys and the monster or boss lists. A loss ends it early, because
    /// LoseGame deactivates this object.
    /// </summary>
    IEnumerator OnlyEnemyAttack()
    {
        canClick = false;
        btnControllers.SetActive(false);
        diceSkeletonEnemy.gameObject.SetActive(false);
        diceSkeletonPlayer.gameObject.SetActive(false);


        MeshRenderer meshEnemy = skeletonAnimEnemy.GetComponent<MeshRenderer>();

        int atkBeforeBuff = dameAtkEnemy;

        if (numberSkillEnemys[0] != 0)
        {
            dameAtkEnemy = (int)(dameAtkEnemy + atkBeforeBuff * 0.3f * numberSkillEnemys[0]);
            objDeactiveSkillEnemy[0].SetActive(true);
            objActiveSkillEnemy[0].SetActive(false);

            meshEnemy.sortingOrder = 8;
            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "vic", false);

            skeletonEffectSkillEnemy.gameObject.SetActive(true);
            skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_dame_30", false);
            CreateFlyText("+" + (numberSkillEnemys[0] * 30).ToString() + "%", pointAppearNameSkillEnemy, 2);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.boost);

            yield return new WaitForSpineAnimationComplete(skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_dame_30", false));

            skeletonEffectSkillEnemy.gameObject.SetActive(false);

            animAtkEnemy.Play("AtkAnim");
            txtDamageEnemy.text = dameAtkEnemy.ToString();
        }

        if (numberSkillEnemys[1] != 0)
        {
            dameAtkEnemy = (int)(dameAtkEnemy + atkBeforeBuff * 0.5f * numberSkillEnemys[1]);
            objDeactiveSkillEnemy[1].SetActive(true);
            objActiveSkillEnemy[1].SetActive(false);

            meshEnemy.sortingOrder = 8;
            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "vic", false);

            skeletonEffectSkillEnemy.gameObject.SetActive(true);
            skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_dame_50", false);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.heavyBoost);
            CreateFlyText("+" + (numberSkillEnemys[1] * 50).ToString() + "%", pointAppearNameSkillEnemy, 2);

            yield return new WaitForSpineAnimationComplete(skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_dame_50", false));

            skeletonEffectSkillEnemy.gameObject.SetActive(false);

            animAtkEnemy.Play("AtkAnim");
            txtDamageEnemy.text = dameAtkEnemy.ToString();
        }

        meshEnemy.sortingOrder = 8;
        animAtkEnemy.Play("Attack");
        skeletonAnimEnemy.state.ClearTrack(0);
        skeletonAnimEnemy.state.SetAnimation(0, "atk", false);
        FxSounds.THIS.fxSound.PlayOneShot(audioAtkEnemys[numberEnemyChoosed]);
        yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "atk", false));
        txtDamageEnemy.text = "0";
        // The enemy's hit_atk event has already set Lose if the player fell. LoseGame then
        // deactivates this object, which stops this coroutine.
        if (_gameState == GameState.Lose)
        {
            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.loseGame);
            yield return new WaitForSeconds(1f);
            popUpDefeat.SetActive(true);
            LoseGame();
        }

        if (numberSkillEnemys[2] != 0)
        {
            if (currentHealth > 0)
            {
                imgSkillAppear.SetActive(true);
                // Monsters use their own skill name and the monster skill sound. Bosses use their
                // slot 2 skill name and the hero skill_1 sound list.
                if (!isMeetBoss)
                {
                    CreateFlyText(normalEnemy.skillName, pointAppearNameSkillEnemy, 2);
                    yield return new WaitForSeconds(0.5f);
                    objDeactiveSkillEnemy[2].SetActive(true);
                    objActiveSkillEnemy[2].SetActive(false);
                    meshEnemy.sortingOrder = 8;
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skillMonsters[numberEnemyChoosed]);
                    yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false));
                    imgSkillAppear.SetActive(false);
                }
                else
                {
                    CreateFlyText(bossEnemy.skillsName[2], pointAppearNameSkillEnemy, 2);
                    yield return new WaitForSeconds(0.5f);
                    objDeactiveSkillEnemy[2].SetActive(true);
                    objActiveSkillEnemy[2].SetActive(false);
                    meshEnemy.sortingOrder = 8;
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill1Players[numberEnemyChoosed]);
                    yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false));
                    imgSkillAppear.SetActive(false);

                }


                if (_gameState == GameState.Lose)
                {
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.loseGame);
                    yield return new WaitForSeconds(1f);
                    popUpDefeat.SetActive(true);
                    LoseGame();
                }
            }

        }

        // Only bosses fill slots 3 and 4, so bossEnemy is read here.
        if (numberSkillEnemys[3] != 0)
        {
            if (currentHealth > 0)
            {
                imgSkillAppear.SetActive(true);
                CreateFlyText(bossEnemy.skillsName[3], pointAppearNameSkillEnemy, 2);
                yield return new WaitForSeconds(0.5f);
                numberSkillEnemys[2] = 0;
                objDeactiveSkillEnemy[3].SetActive(true);
                objActiveSkillEnemy[3].SetActive(false);
                meshEnemy.sortingOrder = 8;
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "skill_2", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill2Players[numberEnemyChoosed]);
                yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_2", false));
                imgSkillAppear.SetActive(false);

                if (_gameState == GameState.Lose)
                {
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.loseGame);
                    yield return new WaitForSeconds(1f);
                    popUpDefeat.SetActive(true);
                    LoseGame();
                }
            }

        }

        if (numberSkillEnemys[4] != 0)
        {
            if (currentHealth > 0)
            {
                CreateFlyText(bossEnemy.skillsName[4], pointAppearNameSkillEnemy, 2);
                yield return new WaitForSeconds(0.5f);
                objDeactiveSkillEnemy[4].SetActive(true);
                objActiveSkillEnemy[4].SetActive(false);
                meshEnemy.sortingOrder = 8;
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "vic", false);

                skeletonEffectSkillEnemy.gameObject.SetActive(true);
                skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_heath", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.healing);

                StartCoroutine(UsingBuffHealthEnemy());
                yield return new WaitForSpineAnimationComplete(skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_heath", false));
                skeletonEffectSkillEnemy.gameObject.SetActive(false);
            }


        }
        meshEnemy.sortingOrder = 7;


        if (_gameState == GameState.Playing)
        {
            RestartAll();
        }
        canClick = true;
    }

    /// <summary>
    /// Both sides attack. The player's full sequence runs first, and the enemy replies only if it
    /// survived, after a 1.6 s pause if it was stunned. The round then resets while the battle is
    /// still Playing.
    /// </summary>
    IEnumerator AttackTogether()
    {
        canClick = false;
        // Clearing the flag first means only a stun during this exchange delays the enemy.
        stunEnemy = false;
        btnControllers.SetActive(false);
        diceSkeletonEnemy.gameObject.SetActive(false);
        diceSkeletonPlayer.gameObject.SetActive(false);
        MeshRenderer meshPlayer = skeletonAnimPlayer.GetComponent<MeshRenderer>();

        int atkPlayerBeforeBuff = dameAtk;
        if (numberSkillPlayers[0] != 0)
        {
            dameAtk = (int)(dameAtk + atkPlayerBeforeBuff * 0.3f * numberSkillPlayers[0]);
            objDeactiveSkillPlayer[0].SetActive(true);
            objActiveSkillPlayer[0].SetActive(false);

            meshPlayer.sortingOrder = 8;
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "vic", false);

            skeletonEffectSkillPlayer.gameObject.SetActive(true);
            skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_dame_30", false);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.boost);

            CreateFlyText("+" + (numberSkillPlayers[0] * 30).ToString() + "%", pointAppearNameSkillPlayer, 2);

            yield return new WaitForSpineAnimationComplete(skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_dame_30", false));

            skeletonEffectSkillPlayer.gameObject.SetActive(false);

            animAtkPlayer.Play("AtkAnim");
            txtDamagePlayer.text = dameAtk.ToString();
        }


        if (numberSkillPlayers[1] != 0)
        {
            dameAtk = (int)(dameAtk + atkPlayerBeforeBuff * 0.5f * numberSkillPlayers[1]);
            objDeactiveSkillPlayer[1].SetActive(true);
            objActiveSkillPlayer[1].SetActive(false);
            meshPlayer.sortingOrder = 8;
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "vic", false);

            skeletonEffectSkillPlayer.gameObject.SetActive(true);
            skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_dame_50", false);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.heavyBoost);

            CreateFlyText("+" + (numberSkillPlayers[1] * 50).ToString() + "%", pointAppearNameSkillPlayer, 2);

            yield return new WaitForSpineAnimationComplete(skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_dame_50", false));

            skeletonEffectSkillPlayer.gameObject.SetActive(false);

            animAtkPlayer.Play("AtkAnim");
            txtDamagePlayer.text = dameAtk.ToString();
        }

        meshPlayer.sortingOrder = 8;
        animAtkPlayer.Play("Attack");
        skeletonAnimPlayer.state.ClearTrack(0);
        skeletonAnimPlayer.state.SetAnimation(0, "atk", false);
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.atkPlayers[numberHeroUsing]);
        yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "atk", false));
        txtDamagePlayer.text = "0";

        // The enemy's silence from an earlier miss ends once the player's attack has played.
        silentEnemy = false;
        slientSkeletonEnemy.gameObject.SetActive(false);

        if (_gameState == GameState.Win)
        {
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
            yield return new WaitForSeconds(1f);
            AddMoreHpMpWhenWinGame(isMeetBoss);
        }

        if (numberSkillPlayers[2] != 0)
        {
            if (currentHealthEnemy > 0)
            {
                imgSkillAppear.SetActive(true);
                CreateFlyText(characterPlayer.skillsName[2], pointAppearNameSkillPlayer, 2);

                yield return new WaitForSeconds(0.5f);
                objDeactiveSkillPlayer[2].SetActive(true);
                objActiveSkillPlayer[2].SetActive(false);
                meshPlayer.sortingOrder = 8;

                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "skill_1", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill1Players[numberHeroUsing]);
                yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "skill_1", false));
                imgSkillAppear.SetActive(false);

                if (_gameState == GameState.Win)
                {
                    skeletonAnimPlayer.state.ClearTrack(0);
                    skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                    yield return new WaitForSeconds(1f);
                    AddMoreHpMpWhenWinGame(isMeetBoss);
                }
            }

        }

        if (numberSkillPlayers[3] != 0)
        {
            if (currentHealthEnemy > 0)
            {
                imgSkillAppear.SetActive(true);
                CreateFlyText(characterPlayer.skillsName[3], pointAppearNameSkillPlayer, 2);
                yield return new WaitForSeconds(0.5f);
                numberSkillPlayers[2] = 0;
                objDeactiveSkillPlayer[3].SetActive(true);
                objActiveSkillPlayer[3].SetActive(false);
                meshPlayer.sortingOrder = 8;
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "skill_2", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill2Players[numberHeroUsing]);
                yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "skill_2", false));
                imgSkillAppear.SetActive(false);

                if (_gameState == GameState.Win)
                {
                    skeletonAnimPlayer.state.ClearTrack(0);
                    skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                    yield return new WaitForSeconds(0.1f);
                    AddMoreHpMpWhenWinGame(isMeetBoss);
                }
            }

        }

        if (numberSkillPlayers[4] != 0)
        {
            if (currentHealthEnemy > 0)
            {
                CreateFlyText(characterPlayer.skillsName[4], pointAppearNameSkillPlayer, 2);
                yield return new WaitForSeconds(0.5f);
                objDeactiveSkillPlayer[4].SetActive(true);
                objActiveSkillPlayer[4].SetActive(false);
                meshPlayer.sortingOrder = 8;
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "vic", false);

                skeletonEffectSkillPlayer.gameObject.SetActive(true);
                skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_heath", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.healing);
                StartCoroutine(UsingBuffHealthPlayer());
                yield return new WaitForSpineAnimationComplete(skeletonEffectSkillPlayer.state.SetAnimation(0, "buff_heath", false));
                skeletonEffectSkillPlayer.gameObject.SetActive(false);
            }

        }
        meshPlayer.sortingOrder = 7;

        // A defeated enemy does not reply. The win flow already started in the player's part.
        if (currentHealthEnemy > 0)
        {
            // The wait lets the enemy's stun animation play out before it attacks.
            if (stunEnemy)
            {
                stunEnemy = false;
                yield return new WaitForSeconds(1.6f);
            }

            diceSkeletonEnemy.gameObject.SetActive(false);
            diceSkeletonPlayer.gameObject.SetActive(false);
            MeshRenderer meshEnemy = skeletonAnimEnemy.GetComponent<MeshRenderer>();

            int atkEnemyBeforeBuff = dameAtkEnemy;
            if (numberSkillEnemys[0] != 0)
            {
                dameAtkEnemy = (int)(dameAtkEnemy + atkEnemyBeforeBuff * 0.3f * numberSkillEnemys[0]);
                objDeactiveSkillEnemy[0].SetActive(true);
                objActiveSkillEnemy[0].SetActive(false);

                meshEnemy.sortingOrder = 8;
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "vic", false);

                skeletonEffectSkillEnemy.gameObject.SetActive(true);
                skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_dame_30", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.boost);

                CreateFlyText("+" + (numberSkillEnemys[0] * 30).ToString() + "%", pointAppearNameSkillEnemy, 2);

                yield return new WaitForSpineAnimationComplete(skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_dame_30", false));

                skeletonEffectSkillEnemy.gameObject.SetActive(false);

                animAtkEnemy.Play("AtkAnim");
                txtDamageEnemy.text = dameAtkEnemy.ToString();
            }

            if (numberSkillEnemys[1] != 0)
            {
                dameAtkEnemy = (int)(dameAtkEnemy + atkEnemyBeforeBuff * 0.5f * numberSkillEnemys[1]);
                objDeactiveSkillEnemy[1].SetActive(true);
                objActiveSkillEnemy[1].SetActive(false);

                meshEnemy.sortingOrder = 8;
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "vic", false);

                skeletonEffectSkillEnemy.gameObject.SetActive(true);
                skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_dame_50", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.heavyBoost);
                CreateFlyText("+" + (numberSkillEnemys[1] * 50).ToString() + "%", pointAppearNameSkillEnemy, 2);


                yield return new WaitForSpineAnimationComplete(skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_dame_50", false));

                skeletonEffectSkillEnemy.gameObject.SetActive(false);

                animAtkEnemy.Play("AtkAnim");
                txtDamageEnemy.text = dameAtkEnemy.ToString();
            }

            meshEnemy.sortingOrder = 8;
            animAtkEnemy.Play("Attack");
            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "atk", false);
            FxSounds.THIS.fxSound.PlayOneShot(audioAtkEnemys[numberEnemyChoosed]);
            yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "atk", false));
            txtDamageEnemy.text = "0";

            // The player's silence from an earlier miss ends once the enemy's attack has played.
            silentPlayer = false;
            slientSkeletonPlayer.gameObject.SetActive(false);

            // LoseGame deactivates this object, so nothing after this block runs on a defeat.
            if (_gameState == GameState.Lose)
            {
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.loseGame);
                yield return new WaitForSeconds(1f);
                popUpDefeat.SetActive(true);
                LoseGame();
            }

            if (numberSkillEnemys[2] != 0)
            {
                if (currentHealth > 0)
                {
                    imgSkillAppear.SetActive(true);
                    if (!isMeetBoss)
                    {
                        CreateFlyText(normalEnemy.skillName, pointAppearNameSkillEnemy, 2);
                        yield return new WaitForSeconds(0.5f);
                        objDeactiveSkillEnemy[2].SetActive(true);
                        objActiveSkillEnemy[2].SetActive(false);
                        meshEnemy.sortingOrder = 8;
                        skeletonAnimEnemy.state.ClearTrack(0);
                        skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false);
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skillMonsters[numberEnemyChoosed]);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false));
                        imgSkillAppear.SetActive(false);
                    }
                    else
                    {
                        CreateFlyText(bossEnemy.skillsName[2], pointAppearNameSkillEnemy, 2);
                        yield return new WaitForSeconds(0.5f);
                        objDeactiveSkillEnemy[2].SetActive(true);
                        objActiveSkillEnemy[2].SetActive(false);
                        meshEnemy.sortingOrder = 8;
                        skeletonAnimEnemy.state.ClearTrack(0);
                        skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false);
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill1Players[numberEnemyChoosed]);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false));
                        imgSkillAppear.SetActive(false);
                    }


                    if (_gameState == GameState.Lose)
                    {
                        skeletonAnimEnemy.state.ClearTrack(0);
                        skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.loseGame);
                        yield return new WaitForSeconds(1f);
                        popUpDefeat.SetActive(true);
                        LoseGame();
                    }
                }

            }

            if (numberSkillEnemys[3] != 0)
            {
                if (currentHealth > 0)
                {
                    imgSkillAppear.SetActive(true);
                    CreateFlyText(bossEnemy.skillsName[3], pointAppearNameSkillEnemy, 2);
                    yield return new WaitForSeconds(0.5f);
                    numberSkillEnemys[2] = 0;
                    objDeactiveSkillEnemy[3].SetActive(true);
                    objActiveSkillEnemy[3].SetActive(false);
                    meshEnemy.sortingOrder = 8;
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "skill_2", false);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill2Players[numberEnemyChoosed]);
                    yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_2", false));
                    imgSkillAppear.SetActive(false);

                    if (_gameState == GameState.Lose)
                    {
                        skeletonAnimEnemy.state.ClearTrack(0);
                        skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.loseGame);
                        yield return new WaitForSeconds(1f);
                        popUpDefeat.SetActive(true);
                        LoseGame();
                    }
                }

            }

            if (numberSkillEnemys[4] != 0)
            {
                if (currentHealth > 0)
                {
                    CreateFlyText(bossEnemy.skillsName[4], pointAppearNameSkillEnemy, 2);
                    yield return new WaitForSeconds(0.5f);
                    objDeactiveSkillEnemy[4].SetActive(true);
                    objActiveSkillEnemy[4].SetActive(false);
                    meshEnemy.sortingOrder = 8;
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "vic", false);

                    skeletonEffectSkillEnemy.gameObject.SetActive(true);
                    skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_heath", false);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.healing);
                    StartCoroutine(UsingBuffHealthEnemy());
                    yield return new WaitForSpineAnimationComplete(skeletonEffectSkillEnemy.state.SetAnimation(0, "buff_heath", false));
                    skeletonEffectSkillEnemy.gameObject.SetActive(false);
                }
            }

            meshEnemy.sortingOrder = 7;
        }

        // Tutorial step 5 opens the tutorial canvas before the next round starts.
        if (_gameState == GameState.Playing)
        {
            if (PlayerPrefs.GetInt("Tutorial") == 0)
            {
                if (TutorialController.THIS.stepTutorial == 5)
                {
                    canvasTutorial.SetActive(true);
                }
            }
            RestartAll();
        }
        canClick = true;
    }

    /// <summary>
    /// Grants the rewards for a win and opens the win popup with the amounts gained. Monsters can
    /// raise the base HP and MP, restore current HP and MP, and drop scaled coins. Bosses can only
    /// raise base values and drop a fixed amount of coins. The parameter shadows the field of the
    /// same name, and callers pass that field.
    /// </summary>
    private void AddMoreHpMpWhenWinGame(bool isMeetBoss)
    {

        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            canvasShowConversation.SetActive(true);
        }

        WinGame winGame = popUpWin.GetComponent<WinGame>();

        // A single luck value from 0.00 to 0.99 decides every reward. With 0.25, a monster raises
        // base HP (≤ 0.3) but not base MP (> 0.2) and restores both HP and MP. With 0.75, it
        // restores HP only (≤ 0.8 but > 0.7).
        float luckHp = Random.Range(0, 100) / 100f;

        if (!isMeetBoss)
        {
            // Base stats grow only until this hero has cleared the current world map. WinGame sets
            // the flag keyed by the map name and hero index on that clear.
            if (PlayerPrefs.GetInt(MonsterMapController.THIS.worlMapString + numberHeroUsing.ToString()) == 0)
            {
                if (luckHp <= 0.3f)
                {
                    // The integer Random.Range excludes the maximum, so a range of {5, 10} gives 5
                    // to 9.
                    int increaseHp = Random.Range(normalEnemy.increaseHp[0], normalEnemy.increaseHp[1]);

                    TopBgMenuController.THIS.baseHp += increaseHp;

                    currentHealth = currentHealth + increaseHp;
                    if (currentHealth >= TopBgMenuController.THIS.baseHp)
                    {
                        currentHealth = TopBgMenuController.THIS.baseHp;
                    }

                    winGame.txtIncreaseHp.text = "+" + increaseHp;

                }
                else
                {
                    winGame.txtIncreaseHp.text = "0";
                }

                // Raising the base also raises current mana by the same amount, capped at the new
                // base.
                if (luckHp <= 0.2f)
                {
                    int increaseMp = Random.Range(normalEnemy.increaseMp[0], normalEnemy.increaseMp[1]);

                    TopBgMenuController.THIS.baseMp += increaseMp;

                    currentMana = currentMana + increaseMp;
                    if (currentMana >= TopBgMenuController.THIS.baseMp)
                    {
                        currentMana = TopBgMenuController.THIS.baseMp;
                    }
                    winGame.txtIncreaseMp.text = "+" + increaseMp;
                }
                else
                {
                    winGame.txtIncreaseMp.text = "0";
                }
            }
            else
            {
                winGame.txtIncreaseHp.text = "0";
                winGame.txtIncreaseMp.text = "0";
            }
            // Every luck value that raises base HP (≤ 0.3) also passes this ≤ 0.8 check, so the
            // map controller's HP is always updated after a raise.
            if (luckHp <= 0.8f)
            {
                int number = Random.Range(normalEnemy.restoreHp[0], normalEnemy.restoreHp[1]);

                currentHealth = currentHealth + number;
                winGame.txtHp.text = "+" + number;
                if (currentHealth >= TopBgMenuController.THIS.baseHp)
                {
                    currentHealth = TopBgMenuController.THIS.baseHp;
                }
                MonsterMapController.THIS.currentHp = currentHealth;
            }
            else
            {
                winGame.txtHp.text = "0";
            }

            if (luckHp <= 0.7f)
            {
                int number = Random.Range(normalEnemy.restoreMp[0], normalEnemy.restoreMp[1]);
                currentMana = currentMana + number;
                winGame.txtMp.text = "+" + number;

                if (currentMana >= TopBgMenuController.THIS.baseMp)
                {
                    currentMana = TopBgMenuController.THIS.baseMp;
                }
                MonsterMapController.THIS.currentMp = currentMana;
            }
            else
            {
                winGame.txtMp.text = "0";
            }

            // Coins scale with the same exponent as this fight's HP. CountDownAnim raised the
            // counter, so subtracting 1 recovers it. With coinDrops of 20 on a third fight, the
            // exponent is 2, giving 22.05, which truncates to 22.
            int caculatorDame = MonsterMapController.THIS.caculatorDameOfEnemy[numberEnemyChoosed] - 1;
            int coinDrop = (int)(normalEnemy.coinDrops * Mathf.Pow(1.05f, caculatorDame));

            for (int i = 0; i < 3; i++)
            {
                int mission = PlayerPrefs.GetInt("Mission" + i);
                TopBgMenuController.THIS.CheckMissonCollectCoins(mission, coinDrop);
            }

            // Coins are saved straight into PlayerPrefs and the top bar is refreshed.
            PlayerPrefs.SetInt("YourCoins", PlayerPrefs.GetInt("YourCoins") + coinDrop);
            winGame.txtCoin.text = coinDrop.ToString();
            TopBgMenuController.THIS.txtNumberCoins.text = PlayerPrefs.GetInt("YourCoins").ToString();

        }
        else
        {
            // Bosses raise base HP and base MP at higher chances, 0.6 and 0.4, but never restore
            // current HP or MP, and their coin drop is fixed.
            if (PlayerPrefs.GetInt(MonsterMapController.THIS.worlMapString + PlayerPrefs.GetInt("CurrentHeroUsing")) == 0)
            {
                if (luckHp <= 0.6f)
                {
                    int increaseHp = Random.Range(bossEnemy.increaseHp[0], bossEnemy.increaseHp[1]);

                    TopBgMenuController.THIS.baseHp += increaseHp;

                    currentHealth = currentHealth + increaseHp;
                    if (currentHealth >= TopBgMenuController.THIS.baseHp)
                    {
                        currentHealth = TopBgMenuController.THIS.baseHp;
                    }
                    MonsterMapController.THIS.currentHp = currentHealth;

                    winGame.txtIncreaseHp.text = "+" + increaseHp;
                }
                else
                {
                    winGame.txtIncreaseHp.text = "0";
                }

                if (luckHp <= 0.4f)
                {
                    int increaseMp = Random.Range(bossEnemy.increaseMp[0], bossEnemy.increaseMp[1]);

                    TopBgMenuController.THIS.baseMp += increaseMp;

                    currentMana = currentMana + increaseMp;
                    if (currentMana >= TopBgMenuController.THIS.baseMp)
                    {
                        currentMana = TopBgMenuController.THIS.baseMp;
                    }
                    MonsterMapController.THIS.currentMp = currentMana;

                    winGame.txtIncreaseMp.text = "+" + increaseMp;
                }
                else
                {
                    winGame.txtIncreaseMp.text = "0";
                }
            }
            else
            {
                winGame.txtIncreaseHp.text = "0";
                winGame.txtIncreaseMp.text = "0";
            }


            // Every mission slot is offered the boss's coin amount.
            for (int i = 0; i < 3; i++)
            {
                int mission = PlayerPrefs.GetInt("Mission" + i);
                TopBgMenuController.THIS.CheckMissonCollectCoins(mission, bossEnemy.coinsDrop);
            }

            PlayerPrefs.SetInt("YourCoins", PlayerPrefs.GetInt("YourCoins") + bossEnemy.coinsDrop);
            winGame.txtCoin.text = bossEnemy.coinsDrop.ToString();
            TopBgMenuController.THIS.txtNumberCoins.text = PlayerPrefs.GetInt("YourCoins").ToString();
        }

        // Saves the coins and any flags set above.
        PlayerPrefs.Save();

        popUpWin.SetActive(true);

    }


    /// <summary>
    /// Heals the player by slot 4 count × percentBuffPlayer × base HP, capped at the base. With 2
    /// icons at 0.1 and a base of 200, the heal is 40. At 180 HP the cap leaves a real gain of 20,
    /// so "+20" flies. The bar slides first, and currentHealth and its text change only after the
    /// slide.
    /// </summary>
    IEnumerator UsingBuffHealthPlayer()
    {
        // The product is truncated to an int before it is added.
        int healthBuff = (int)(numberSkillPlayers[4] * percentBuffPlayer * TopBgMenuController.THIS.baseHp);

        int healthAfterAdd = currentHealth + healthBuff;

        if (healthAfterAdd > TopBgMenuController.THIS.baseHp)
        {
            healthAfterAdd = TopBgMenuController.THIS.baseHp;
        }

        // The fly text shows the gain after the cap, not the raw heal.
        int textFly = healthAfterAdd - currentHealth;
        float time = 0;
        while (time < 1)
        {
            time += 3f * Time.deltaTime;
            float number = Mathf.Lerp(currentHealth, healthAfterAdd, time);
            imgSliderHealthPlayer.fillAmount = number / TopBgMenuController.THIS.baseHp;
            yield return new WaitForFixedUpdate();
        }
        // currentHealth is assigned only after the animation. Damage landing during the slide is
        // overwritten by this assignment.
        CreateFlyText("+" + textFly, pointAppearNameSkillPlayer, 4);
        currentHealth = healthAfterAdd;


        txtNumberHealthPlayer.text = currentHealth.ToString() + "/" + TopBgMenuController.THIS.baseHp.ToString();

        animHealthBuffPlayer.Play("HealthBuffAnim");
    }

    /// <summary>
    /// Enemy counterpart of UsingBuffHealthPlayer, using baseHealthEnemy as both the scale and the
    /// cap.
    /// </summary>
    IEnumerator UsingBuffHealthEnemy()
    {
        int healtBuff = (int)(numberSkillEnemys[4] * percentBuffEnemy * baseHealthEnemy);
        int healthAfterAdd = currentHealthEnemy + healtBuff;
        if (healthAfterAdd > baseHealthEnemy)
        {
            healthAfterAdd = baseHealthEnemy;
        }

        int textFly = healthAfterAdd - currentHealthEnemy;
        float time = 0;
        while (time < 1)
        {
            time += 3f * Time.deltaTime;
            float number = Mathf.Lerp(currentHealthEnemy, healthAfterAdd, time);
            imgSliderHealthEnemy.fillAmount = number / baseHealthEnemy;
            yield return new WaitForFixedUpdate();
        }
        CreateFlyText("+" + textFly, pointAppearNameSkillEnemy, 4);
        currentHealthEnemy = healthAfterAdd;


        txtNumberHealthEnemy.text = currentHealthEnemy.ToString() + "/" + baseHealthEnemy.ToString();

        animHealthBuffEnemy.Play("HealthBuffAnim");

    }



    /// <summary>
    /// Applies damage to the enemy at once, so later events see the new HP, and then animates the
    /// bar. Each step advances 5 per second of delta, which takes about 0.2 s. When HP reaches 0 or
    /// below, it sets Win before its first yield, so the attack coroutine sees it when the atk
    /// animation ends. It then swaps the enemy for its die animation.
    /// </summary>
    IEnumerator CheckHealthOfEnemy(int dame, bool isHaveSkill, int numberSkill)
    {
        int healthBeforeTakeDame = currentHealthEnemy;
        // Deducted immediately, before any animation, so the checks in HandleEventPlayer see the
        // result right away.
        currentHealthEnemy = currentHealthEnemy - dame;
        if (currentHealthEnemy > 0)
        {
            if (isHaveSkill)
            {
                // Skill damage text is recomputed from the current icon count, which matches the
                // value passed in as dame.
                if (numberSkill == 2)
                {
                    CreateFlyText(("-" + dameSkill1Player * numberSkillPlayers[2]).ToString(), pointAppearNameSkillEnemy, 3);
                }
                else if (numberSkill == 3)
                {
                    CreateFlyText(("-" + dameSkill2Player * numberSkillPlayers[3]).ToString(), pointAppearNameSkillEnemy, 3);
                }
            }
            else
            {
                CreateFlyText("-" + dame, pointAppearNameSkillEnemy, 3);
            }
            txtNumberHealthEnemy.text = currentHealthEnemy.ToString() + "/" + baseHealthEnemy.ToString();

            float time = 0;

            while (time < 1)
            {
                time += 5f * Time.deltaTime;
                float number = Mathf.Lerp(healthBeforeTakeDame, currentHealthEnemy, time);
                imgSliderHealthEnemy.fillAmount = number / baseHealthEnemy;

                yield return new WaitForFixedUpdate();
            }

        }
        else
        {
            // Set synchronously, before any yield.
            _gameState = GameState.Win;
            if (imgSkillAppear.activeInHierarchy)
            {
                imgSkillAppear.SetActive(false);
            }
            // An enemy already at 0 or below has nothing left to animate or show.
            if (healthBeforeTakeDame > 0)
            {
                float time = 0;

                while (time < 1)
                {
                    time += 5f * Time.deltaTime;
                    float number = Mathf.Lerp(healthBeforeTakeDame, currentHealthEnemy, time);
                    imgSliderHealthEnemy.fillAmount = number / baseHealthEnemy;

                    yield return new WaitForFixedUpdate();
                }
                // The killing blow shows only the HP that was left. An enemy at 12 hit for 20
                // shows "-12".
                CreateFlyText("-" + healthBeforeTakeDame, pointAppearNameSkillEnemy, 3);
            }
            healthBeforeTakeDame = 0;

            // The Spine enemy is destroyed and a separate die skeleton plays in its place. The
            // enemy HP stays negative, and the text shows 0.
            Destroy(skeletonAnimEnemy.gameObject);
            shadowSkeletonEnemy.gameObject.SetActive(false);
            dieSkeletonEnemy.gameObject.SetActive(true);
            dieSkeletonEnemy.state.ClearTrack(0);
            dieSkeletonEnemy.state.SetAnimation(0, "die", false);

            if (stunSkeletonEnemy.gameObject.activeInHierarchy)
            {
                stunSkeletonEnemy.gameObject.SetActive(false);
            }

            txtNumberHealthEnemy.text = "0/" + baseHealthEnemy.ToString();
        }
    }

    /// <summary>
    /// Player counterpart of CheckHealthOfEnemy. It sets Lose on a fatal hit and swaps the hero for
    /// its die animation.
    /// </summary>
    IEnumerator CheckHealthOfPlayer(int dame, bool isHaveSkill, int numberSkill)
    {
        int healthBeforeTakeDame = currentHealth;
        currentHealth = currentHealth - dame;
        if (currentHealth > 0)
        {
            if (isHaveSkill)
            {
                if (numberSkill == 2)
                {
                    CreateFlyText(("-" + dameSkill1Enemy * numberSkillEnemys[numberSkill]).ToString(), pointAppearNameSkillPlayer, 3);
                }
                else if (numberSkill == 3)
                {
                    CreateFlyText(("-" + dameSkill2Enemy * numberSkillEnemys[numberSkill]).ToString(), pointAppearNameSkillPlayer, 3);
                }
            }
            else
            {
                CreateFlyText("-" + dame, pointAppearNameSkillPlayer, 3);
            }
            txtNumberHealthPlayer.text = currentHealth.ToString() + "/" + TopBgMenuController.THIS.baseHp.ToString();

            float time = 0;

            while (time < 1)
            {
                time += 5f * Time.deltaTime;
                float number = Mathf.Lerp(healthBeforeTakeDame, currentHealth, time);
                imgSliderHealthPlayer.fillAmount = number / TopBgMenuController.THIS.baseHp;

                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            _gameState = GameState.Lose;
            if (imgSkillAppear.activeInHierarchy)
            {
                imgSkillAppear.SetActive(false);
            }
            if (healthBeforeTakeDame > 0)
            {
                float time = 0;

                while (time < 1)
                {
                    time += 5f * Time.deltaTime;
                    float number = Mathf.Lerp(healthBeforeTakeDame, currentHealth, time);
                    imgSliderHealthPlayer.fillAmount = number / TopBgMenuController.THIS.baseHp;

                    yield return new WaitForFixedUpdate();
                }
                CreateFlyText("-" + healthBeforeTakeDame, pointAppearNameSkillPlayer, 3);
            }
            // Clamped to 0, because LoseGame writes this value back to the map controller and the
            // top bar.
            currentHealth = 0;
            healthBeforeTakeDame = 0;

            Destroy(skeletonAnimPlayer.gameObject);
            shadowSkeletonPlayer.gameObject.SetActive(false);
            dieSkeletonPlayer.gameObject.SetActive(true);
            dieSkeletonPlayer.state.ClearTrack(0);
            dieSkeletonPlayer.state.SetAnimation(0, "die", false);

            if (stunSkeletonPlayer.gameObject.activeInHierarchy)
            {
                stunSkeletonPlayer.gameObject.SetActive(false);
            }

            txtNumberHealthPlayer.text = "0/" + TopBgMenuController.THIS.baseHp.ToString();


        }






    }


    /// <summary>
    /// Opens the leave-battle warning, but only while no countdown, icon flight or attack is
    /// running.
    /// </summary>
    public void ShowPopUpWarning()
    {
        if (canClick)
        {
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            popUpWarning.SetActive(true);
        }

    }


    /// <summary>
    /// The Escape key opens the warning only when no popup under canvasAllPopUp is active.
    /// ShowPopUpWarning also requires canClick.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Iterating a Transform visits its direct children only.
            foreach (Transform popUp in canvasAllPopUp)
            {
                if (popUp.gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            ShowPopUpWarning();
        }
    }

    /// <summary>
    /// Opens the settings popup under the same canClick rule as the warning.
    /// </summary>
    public void ClickSetting()
    {
        if (canClick)
        {
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            popUpSetting.SetActive(true);
        }
    }
    #endregion
}
