/*
 * Runs a two-side dice duel in which each side rolls with its own buttons. On enable it plays a
 * countdown, spawns both fighters from the selection indices, then repeats rounds: a ten-second
 * rolling window, a fight, and a restart, until one side's health reaches zero. Each non-1 roll
 * adds its value to that side's damage for the round, and matching faces add skill charges; a 1
 * wipes both. Fight picks who attacks from the two last rolls. Spine events fired by the attack
 * animations then call the health coroutines that apply the damage, all through shared fields read
 * across frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using UnityEngine.UI;

/// <summary>
/// Every Player field has an Enemy twin, and the two sides are handled by mirrored code paths. The
/// player wins with the p1 popup and the enemy with the p2 popup.
/// </summary>
public class MainGame2pvp : MonoBehaviour
{
    public GameObject objContainSkillPlayer;
    public GameObject objContainSkillEnemy;
    /// <summary>
    /// Shown once the player fighter is loaded in CountDownAnim and hidden again in
    /// ResetGameCorountine.
    /// </summary>
    public GameObject objMainGamePlay;
    public GameObject imgSkillAppear;
    /// <summary>
    /// The silent skeletons are hidden at the countdown and whenever that side takes a basic hit or
    /// the other side finishes its basic attack.
    /// </summary>
    public SkeletonAnimation slientSkeletonPlayer;
    public SkeletonAnimation slientSkeletonEnemy;
    public SkeletonAnimation shadowSkeletonPlayer;
    public SkeletonAnimation shadowSkeletonEnemy;
    /// <summary>
    /// The die skeletons are shown to play die after the fighter's own GameObject is destroyed, and
    /// hidden again at the next countdown.
    /// </summary>
    public SkeletonAnimation dieSkeletonPlayer;
    public SkeletonAnimation dieSkeletonEnemy;
    /// <summary>
    /// Plays the countdown once per match; CountDownAnim waits for it to complete before loading
    /// the fighters.
    /// </summary>
    public SkeletonAnimation countDownSkeleton;
    /// <summary>
    /// Each die skeleton plays click once per roll and then loops idle. Its Complete callback is
    /// where a roll's result is actually applied.
    /// </summary>
    public SkeletonAnimation diceSkeletonPlayer;
    public SkeletonAnimation diceSkeletonEnemy;
    public SkeletonAnimation skeletonEffectSkillPlayer;
    public SkeletonAnimation skeletonEffectSkillEnemy;
    /// <summary>
    /// Spine components of the spawned fighters, set in CountDownAnim. Their Event callbacks
    /// deliver hit events that apply damage, and their Complete callbacks return the fighters to
    /// idle.
    /// </summary>
    private SkeletonAnimation skeletonAnimEnemy;
    private SkeletonAnimation skeletonAnimPlayer;
    /// <summary>
    /// Selection indices copied from ChooseCharacter after the countdown. For non-boss picks they
    /// are shifted down by 9, so they index the monster data, prefabs and sound lists rather than
    /// the selection list.
    /// </summary>
    int numberEnemyChoosed, numberHeroUsing;
    public GameObject imgLockCountDown;
    public GameObject objNamePlayer;
    public GameObject objNameEnemy;
    /// <summary>
    /// Plays CameraShaker on basic hits. Enemy skill hits on the player use CameraShakerSkill
    /// instead.
    /// </summary>
    public Animation animCameraShaker;

    /// <summary>
    /// Shows which side opens the exchange this round. CountDownTime starts it and Fight stops it.
    /// </summary>
    public Animation animFirstAttackPlayer;
    public Animation animFirstAttackEnemy;

    #region Information of Character

    CharacterPlayer characterPlayer;
    CharacterPlayer characterEnemy;
    EnemyNormalData normalCharacterPlayer;
    EnemyNormalData normalCharacterEnemy;
    /// <summary>
    /// True when the selection index is 8 or lower. Such picks load from ManagerDatabase and the
    /// Boss prefabs; higher ones load EnemyNormal data and the Monster prefabs.
    /// </summary>
    bool playerIsBoss, enemyIsBoss;
    /// <summary>
    /// Per-charge damage of each skill. A skill hit deals this value times the charge count in slot
    /// 2 (skill 1) or slot 3 (skill 2).
    /// </summary>
    int dameSkill1Player, dameSkill2Player,dameSkill1Enemy, dameSkill2Enemy;
    /// <summary>
    /// Spawned fighter instances; ResetGameCorountine destroys them when the match is left.
    /// </summary>
    GameObject objPlayer, objEnemy;
    public Transform pointAppearPlayer, pointAppearEnemy;

    #endregion

    #region ControlDice
    /// <summary>
    /// Skill charges gathered during the current round, indexed by slot. Only slots 2 and 3 are
    /// read or written in this class.
    /// </summary>
    int[] numberSkillPlayers = new int[5];
    int[] numberSkillEnemys = new int[5];
    /// <summary>
    /// Set to Playing when a match starts. CheckHealthOfEnemy sets Win and CheckHealthOfPlayer sets
    /// Lose, after which the attack coroutines stop starting new rounds.
    /// </summary>
    GameState _gameState;
    /// <summary>
    /// Last die result per side. A value of 1 stands for either a bust or no roll this round,
    /// because RestartPlayer and RestartEnemy put it back to 1. Fight reads it to choose who
    /// attacks.
    /// </summary>
    int rdOfPlayer = 1, rdOfEnemy = 1;
    #endregion

    #region Health

    /// <summary>
    /// dameAtk and dameAtkEnemy are the running sums of non-1 rolls in the current round. The base
    /// values keep the starting health and reroll counts, which serve as denominators for the
    /// labels and sliders.
    /// </summary>
    int healthPlayer, healthEnemy, dameAtk, dameAtkEnemy, baseHealthPlayer, baseHealthEnemy, baseRerollPlayer, baseRerollEnemy;
    public Image imgSliderHealthPlayer, imgSliderHealthEnemy;
    public Text txtNumberHealthPlayer, txtNumberHealthEnemy, txtDamagePlayer, txtDamageEnemy;
    /// <summary>
    /// Panels holding each side's roll and reroll buttons. A panel hides while its die rolls and
    /// reappears 0.2 s after the result if the window is still open.
    /// </summary>
    public GameObject objControlPlayer, objControlEnemy, objRollPlayer, objRollEnemy, objRerollPlayer, objRerollEnemy;
    /// <summary>
    /// Indexed by skill slot; only slots 2 and 3 are used. Each slot has an inactive and an active
    /// icon, and one of them is shown at a time.
    /// </summary>
    public GameObject[] objDeactiveSkillPlayer, objActiveSkillPlayer, objDeactiveSkillEnemy, objActiveSkillEnemy;
    /// <summary>
    /// numberMapOpened records which background is shown so it can be hidden on exit. The reroll
    /// counts are set only when the fighters are loaded and are not refilled between rounds.
    /// </summary>
    int numberMapOpened, numberRerollPlayer, numberRerollEnemy;
    /// <summary>
    /// Indexed by skill slot. The flying effect for a charge takes its sprite from the same slot.
    /// </summary>
    public Sprite[] spriteSkills;
    /// <summary>
    /// Charge labels, written as x followed by the count, for example x2.
    /// </summary>
    public Text[] txtEnemySkill, txtPlayerSkill;
    #endregion

    #region BoolVariable

    /// <summary>
    /// isCanRoll is true while the rolling window is open; the roll coroutines read it before
    /// re-showing a panel. The rolling flags stay true from the roll press until the click
    /// animation completes, and CountDownTime waits on them before Fight.
    /// </summary>
    bool isCanRoll, isDicePlayerRolling, isDiceEnemyRolling;

    /// <summary>
    /// Flipped at the start of every window, so the opening side alternates each round. It starts
    /// false, which makes the player open the first round, and it is not reset between matches.
    /// </summary>
    bool isFirstAttack;

    #endregion

    #region Fly Text

    /// <summary>
    /// Parent transform for every pooled effect and fly text.
    /// </summary>
    public Transform parent;
    public GameObject flyTextOrange;
    /// <summary>
    /// Fly text pools. GetPoolingObject serves them by number: 2 for orange text (skill names), 3
    /// for health lost (damage), 4 for health buff.
    /// </summary>
    List<GameObject> listFlyTextOrange;
    public GameObject flyTextHealthLost;
    List<GameObject> listFlyTextHealthLost;
    public GameObject flyTextHealthBuff;
    List<GameObject> listFlyTextHealthBuff;
    #endregion

    #region EffectSkill

    /// <summary>
    /// Pool of sprite effects that fly from a die to a skill icon; pool number 1.
    /// </summary>
    List<GameObject> listEffectSkill;
    public GameObject effectSkill;
    #endregion

    /// <summary>
    /// Seconds elapsed in the current rolling window, counted up to 10 in whole-second steps.
    /// </summary>
    public float timeAttack;
    public Text txtTimeAttack;

    public Text txtRerollPlayer, txtRerollEnemy;

    public GameObject popUpWinGame, objChooseCharacter, objTimePlay;

    public GameObject[] imgBgIngames;

    /// <summary>
    /// Animator on this object. It receives the In trigger when a match starts and the Out trigger
    /// when leaving.
    /// </summary>
    Animator animMainGame;
    /// <summary>
    /// Mana sliders show remaining rerolls as a fraction of the base count.
    /// </summary>
    public Image imgManaSliderPlayer,imgManaSliderEnemy;
    public Image imgTimeSlider;

    /// <summary>
    /// Smoothing time passed to Vector3.SmoothDamp when a skill effect flies to its icon.
    /// </summary>
    float smoothTime = 0.25f;

    /// <summary>
    /// Set by RollOfPlayer or RollOfEnemy when both sides have busted with no rerolls left. It ends
    /// the countdown loop early and is cleared before Fight.
    /// </summary>
    bool isResetRollTogether;

    /// <summary>
    /// Records whether each side pressed roll during the current window. The other side's bust
    /// check needs this, because a side that has not rolled yet also reads 1 and must not count as
    /// busted.
    /// </summary>
    bool isRolledPlayer;
    bool isRolledEnemy;
    /// <summary>
    /// World positions for fly texts. A side's skill names and the damage it takes both appear at
    /// that side's position.
    /// </summary>
    Vector3 pointAppearNameSkillPlayer = new Vector3(-3.5f, 0.9f, 0);
    Vector3 pointAppearNameSkillEnemy = new Vector3(3.5f, 0.9f,0);

    #region SoundCharacter

    /// <summary>
    /// Attack sound lists taken from FxSounds by fighter kind, indexed by numberHeroUsing or
    /// numberEnemyChoosed.
    /// </summary>
    [HideInInspector]
    public List<AudioClip> audioAtkEnemys;
    [HideInInspector]
    public List<AudioClip> audioAtkPlayer;
    #endregion
    /// <summary>
    /// UI animations for each side. The player's plays AtkAnim when damage is added, and both play
    /// Attack when an attack starts.
    /// </summary>
    public Animation animAtkPlayer, animAtkEnemy;

    /// <summary>
    /// Plays p1_win_begin or p2_win_begin in the win popup; btnWinGame appears when it completes.
    /// </summary>
    public Spine.Unity.SkeletonGraphic skeletonWin;
    public GameObject btnWinGame;
    public GameObject popUpWarning;
    public GameObject popUpSetting;
    /// <summary>
    /// False during the intro and while an attack sequence runs. ClickBack, Escape and ClickSetting
    /// do nothing until it is true again.
    /// </summary>
    bool canClick;
    /// <summary>
    /// Update checks the children of this transform; while any is active, Escape does nothing.
    /// </summary>
    public Transform tranformPopUp;
    public GoogleMobileAdsDemoScript googleAds;

    public GameObject objFirstAttackPlayer, objFirstAttackEnemy;

    /// <summary>
    /// Runs on every enable, including after ResetGameCorountine deactivates this object, so each
    /// enable begins a new match. On the first enable Unity calls this before Start. CountDownAnim
    /// reaches animMainGame and the pools only after its first yield, by which time Start has run.
    /// </summary>
    void OnEnable()
    {
        SetUpBeginGame();

        StartCoroutine(CountDownAnim());
    }

    /// <summary>
    /// Runs once. It creates the pools and hides both control panels until SetUpUIWhenPlayingGame
    /// shows them.
    /// </summary>
    void Start()
    {
        timeAttack = 0;
        animMainGame = GetComponent<Animator>();
        CreateObjectPooling();

        objControlEnemy.SetActive(false);
        objControlPlayer.SetActive(false);
    }

    /// <summary>
    /// Resets the per-match flags and buttons before the countdown. Index 3 makes a boss; index 11
    /// makes a normal fighter, which CountDownAnim later loads as monster 2.
    /// </summary>
    void SetUpBeginGame()
    {
        if (ChooseCharacter.THIS.numberCharacter > 8)
        {
            playerIsBoss = false;
        }
        else
        {
            playerIsBoss = true;
        }

        if (ChooseCharacter.THIS.numberEnemy > 8)
        {
            enemyIsBoss = false;
        }
        else
        {
            enemyIsBoss = true;
        }
        isResetRollTogether = false;

        isRolledPlayer = false;
        isRolledEnemy = false;
        // The mana sliders start full; each reroll drains one step.
        imgManaSliderPlayer.fillAmount = 1;
        imgManaSliderEnemy.fillAmount = 1;

        // Both sides begin with the roll button showing and the reroll button hidden.
        objRollPlayer.SetActive(true);
        objRerollPlayer.SetActive(false);

        objRollEnemy.SetActive(true);
        objRerollEnemy.SetActive(false);
    }

    /// <summary>
    /// Pre-creates four skill effects and three of each fly text, all inactive under parent, so
    /// early uses need not instantiate.
    /// </summary>
    void CreateObjectPooling()
    {
        listEffectSkill = new List<GameObject>();

        listFlyTextOrange = new List<GameObject>();

        listFlyTextHealthLost = new List<GameObject>();
        listFlyTextHealthBuff = new List<GameObject>();

        for (int i = 0; i < 4; i++)
        {
            GameObject effect = Instantiate(effectSkill) as GameObject;
            effect.SetActive(false);
            effect.transform.parent = parent;
            listEffectSkill.Add(effect);
        }

        for (int i = 0; i < 3; i++)
        {
            GameObject obj = Instantiate(flyTextOrange) as GameObject;
            obj.SetActive(false);
            obj.transform.parent = parent;
            listFlyTextOrange.Add(obj);

            GameObject objOne = Instantiate(flyTextHealthLost) as GameObject;
            objOne.SetActive(false);
            objOne.transform.parent = parent;
            listFlyTextHealthLost.Add(objOne);

            GameObject objTwo = Instantiate(flyTextHealthBuff) as GameObject;
            objTwo.SetActive(false);
            objTwo.transform.parent = parent;
            listFlyTextHealthBuff.Add(objTwo);
        }
    }

    /// <summary>
    /// Returns the first inactive object from the pool chosen by number: 1 skill effect, 2 orange
    /// text, 3 health lost, 4 health buff. When every object is in use, it instantiates one,
    /// parents it, adds it inactive, and returns it, so pools grow with demand. Any other number
    /// returns null. The caller activates the object, and it counts as free once it is inactive in
    /// the hierarchy.
    /// </summary>
    public GameObject GetPoolingObject(int number)
    {
        if (number == 1)
        {
            for (int i = 0; i < listEffectSkill.Count; i++)
            {
                if (!listEffectSkill[i].activeInHierarchy)
                {
                    return listEffectSkill[i];
                }
            }

            GameObject effect = Instantiate(effectSkill) as GameObject;
            effect.SetActive(false);
            effect.transform.parent = parent;
            listEffectSkill.Add(effect);
            return effect;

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

            GameObject obj = Instantiate(flyTextOrange) as GameObject;
            obj.SetActive(false);
            obj.transform.parent = parent;
            listFlyTextOrange.Add(obj);
            return obj;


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

            GameObject obj = Instantiate(flyTextHealthLost) as GameObject;
            obj.SetActive(false);
            obj.transform.parent = parent;
            listFlyTextHealthLost.Add(obj);
            return obj;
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

            GameObject obj = Instantiate(flyTextHealthBuff) as GameObject;
            obj.SetActive(false);
            obj.transform.parent = parent;
            listFlyTextHealthBuff.Add(obj);
            return obj;
        }
        return null;

    }

    /// <summary>
    /// Complete callback of the player's die. It reacts only when the finished entry's name is
    /// click. It then shows the face for rdOfPlayer by swapping the attachment in slot dice/1 (a
    /// roll of 4 shows dice/4), clears the rolling flag and hands over to RollOfPlayer.
    /// </summary>
    private void EndAnimPlayer(TrackEntry trackEnty)
    {
        if (trackEnty.ToString().Equals("click"))
        {
            diceSkeletonPlayer.skeleton.SetAttachment("dice/1", ("dice/" + rdOfPlayer));

            isDicePlayerRolling = false;

            StartCoroutine(RollOfPlayer());
        }
    }

    /// <summary>
    /// Same as EndAnimPlayer, for the enemy die and RollOfEnemy.
    /// </summary>
    private void EndAnimEnemy(TrackEntry trackEnty)
    {
        if (trackEnty.ToString().Equals("click"))
        {
            diceSkeletonEnemy.skeleton.SetAttachment("dice/1", ("dice/" + rdOfEnemy));

            isDiceEnemyRolling = false;

            StartCoroutine(RollOfEnemy());
        }
    }

    /// <summary>
    /// Wipes the enemy's round progress: die back to 1, damage sum to 0, charges in slots 2 and 3
    /// cleared, and those icons back to inactive. It runs on a bust, at each round restart and when
    /// leaving the match.
    /// </summary>
    void RestartEnemy()
    {
        rdOfEnemy = 1;
        dameAtkEnemy = 0;
        for (int i = 2; i < 4; i++)
        {
            numberSkillEnemys[i] = 0;
            objActiveSkillEnemy[i].SetActive(false);
            objDeactiveSkillEnemy[i].SetActive(true);
        }
        txtDamageEnemy.text = "0";
    }

    /// <summary>
    /// Player twin of RestartEnemy. After it runs, rdOfPlayer reads 1, so Fight treats the player
    /// as not attacking this round.
    /// </summary>
    void RestartPlayer()
    {
        rdOfPlayer = 1;
        dameAtk = 0;
        for (int i = 2; i < 4; i++)
        {
            numberSkillPlayers[i] = 0;
            objActiveSkillPlayer[i].SetActive(false);
            objDeactiveSkillPlayer[i].SetActive(true);
        }
        txtDamagePlayer.text = "0";
    }

    /// <summary>
    /// Applies one finished player roll. A value from 2 to 6 adds to dameAtk and may grant a skill
    /// charge. A 1 plays the loss sound, wipes the round through RestartPlayer, and leaves only the
    /// reroll button if rerolls remain. Example: rolls of 4 and 5 give dameAtk 9, and a following 1
    /// drops it to 0.
    /// </summary>
    IEnumerator RollOfPlayer()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.roll);

        // With no rerolls left, the reroll button is hidden before the result is handled.
        if (numberRerollPlayer < 1)
        {
            objRerollPlayer.SetActive(false);
        }

        // Returns the die to its looping idle animation after the click roll.
        diceSkeletonPlayer.loop = true;
        diceSkeletonPlayer.AnimationName = "idle";

        if (rdOfPlayer != 1)
        {
            // Only faces 2 to 6 reach this line. The sum is the damage the hit_atk event deals
            // later.
            dameAtk += rdOfPlayer;

            animAtkPlayer.Play("AtkAnim");

            txtDamagePlayer.text = dameAtk.ToString();

            // For a boss, the rolled value is looked up in dicesNumberSkill, and the matching
            // kindSkill entry picks the slot; kinds other than 2 and 3 grant nothing. A normal
            // fighter has a single skill face, diceHaveSkill, which charges slot 2.
            if (playerIsBoss)
            {
                if (characterPlayer.dicesNumberSkill.Contains(rdOfPlayer))
                {
                    // IndexOf takes the first match, so if a face is listed twice in
                    // dicesNumberSkill, only its first kindSkill entry counts.
                    int indexOfSkill = characterPlayer.dicesNumberSkill.IndexOf(rdOfPlayer);
                    int kindOfSkill = characterPlayer.kindSkill[indexOfSkill];

                    if (kindOfSkill == 2)
                    {
                        StartCoroutine(SetUpSkillPlayer(2));
                    }
                    else if (kindOfSkill == 3)
                    {
                        StartCoroutine(SetUpSkillPlayer(3));
                    }
                }
            }
            else
            {
                if (rdOfPlayer == normalCharacterPlayer.diceHaveSkill)
                {
                    StartCoroutine(SetUpSkillPlayer(2));
                }
            }

        }
        else
        {
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.lostAttack);

            // After a bust with a reroll left, the reroll button is shown. With none left, the
            // window ends early once the enemy has also rolled, sits on 1 and has no rerolls
            // either.
            if (numberRerollPlayer > 0)
            {
                objRerollPlayer.SetActive(true);
            }
            else
            {
                // rdOfEnemy of 1 together with isRolledEnemy means the enemy rolled in this window
                // and its last result was a bust.
                if (numberRerollEnemy < 1 && rdOfEnemy == 1 && isRolledEnemy)
                {
                    isResetRollTogether = true;
                }
            }

            // The roll button hides after a bust. RestartAll, or pressing reroll, shows it again.
            objRollPlayer.SetActive(false);
            RestartPlayer();
        }

        // isCanRoll is checked again after the 0.2 s wait because the window may have closed in
        // the meantime. The panel then stays hidden until RestartAll reopens it.
        if (isCanRoll)
        {
            yield return new WaitForSeconds(0.2f);
            if (isCanRoll)
            {
                objControlPlayer.SetActive(true);
            }
            else
            {
                yield break;
            }
        }

        
    }

    /// <summary>
    /// Mirror of RollOfPlayer for the enemy, using dameAtkEnemy, characterEnemy or
    /// normalCharacterEnemy, and SetUpSkillEnemy. It raises isResetRollTogether when the player has
    /// already busted with no rerolls.
    /// </summary>
    IEnumerator RollOfEnemy()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.roll);

        if (numberRerollEnemy < 1)
        {
            objRerollEnemy.SetActive(false);
        }

        diceSkeletonEnemy.loop = true;
        diceSkeletonEnemy.AnimationName = "idle";

        if (rdOfEnemy != 1)
        {
            dameAtkEnemy += rdOfEnemy;

            animAtkEnemy.Play("Attack");

            txtDamageEnemy.text = dameAtkEnemy.ToString();

            if (enemyIsBoss)
            {
                if (characterEnemy.dicesNumberSkill.Contains(rdOfEnemy))
                {
                    int indexOfSkill = characterEnemy.dicesNumberSkill.IndexOf(rdOfEnemy);
                    int kindOfSkill = characterEnemy.kindSkill[indexOfSkill];
                    if (kindOfSkill == 2)
                    {
                        StartCoroutine(SetUpSkillEnemy(2));
                    }
                    else if (kindOfSkill == 3)
                    {
                        StartCoroutine(SetUpSkillEnemy(3));
                    }
                }
            }
            else
            {
                if (rdOfEnemy == normalCharacterEnemy.diceHaveSkill)
                {
                    StartCoroutine(SetUpSkillEnemy(2));
                }
            }

        }
        else
        {
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.lostAttack);

            // A bust with rerolls left offers the reroll button. Otherwise the enemy's bust can
            // end the window if the player is also out.
            if (numberRerollEnemy > 0)
            {
                objRerollEnemy.SetActive(true);
            }
            else
            {
                if (numberRerollPlayer < 1 && rdOfPlayer == 1 && isRolledPlayer)
                {
                    isResetRollTogether = true;
                }
            }

            objRollEnemy.SetActive(false);
            RestartEnemy();
        }

        if (isCanRoll)
        {
            yield return new WaitForSeconds(0.2f);
            if (isCanRoll)
            {
                objControlEnemy.SetActive(true);
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Adds one charge to slot i immediately, then flies a pooled effect showing spriteSkills[i]
    /// from the die to the slot's inactive icon. The loop ends when t passes 1, about two thirds of
    /// a second at 1.5 per second. Only then does the icon switch to its active form with the
    /// count, such as x2 after a second charge.
    /// </summary>
    IEnumerator SetUpSkillPlayer(int i)
    {
        numberSkillPlayers[i]++;

        Vector3 velocity = Vector3.zero;
        Vector3 pointEnd = objDeactiveSkillPlayer[i].transform.position;

        float t = 0;

        // Pool 1 holds skill effects. The effect is set inactive after the flight, which returns
        // it to the pool.
        GameObject effectSkill = GetPoolingObject(1);

        effectSkill.GetComponent<SpriteRenderer>().sprite = spriteSkills[i];

        // z is set to 0 so the effect sits on the same plane as the other sprites regardless of
        // the die's depth.
        effectSkill.transform.position = new Vector3(diceSkeletonPlayer.transform.position.x, diceSkeletonPlayer.transform.position.y, 0);

        effectSkill.SetActive(true);

        // SmoothDamp carries its speed in velocity from one step to the next. The loop yields on
        // fixed updates but advances t by Time.deltaTime.
        while (t <= 1)
        {
            t += 1.5f * Time.deltaTime;
            effectSkill.transform.position = Vector3.SmoothDamp(effectSkill.transform.position, pointEnd, ref velocity, smoothTime);

            yield return new WaitForFixedUpdate();
        }

        effectSkill.SetActive(false);

        // The first charge swaps the inactive icon for the active one; later charges only update
        // the count label.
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
    }

    /// <summary>
    /// Mirror of SetUpSkillPlayer for the enemy's charges, die and icons.
    /// </summary>
    IEnumerator SetUpSkillEnemy(int i)
    {
        numberSkillEnemys[i]++;

        Vector3 velocity = Vector3.zero;
        Vector3 pointEnd = objDeactiveSkillEnemy[i].transform.position;

        float t = 0;

        GameObject effectSkill = GetPoolingObject(1);

        effectSkill.GetComponent<SpriteRenderer>().sprite = spriteSkills[i];

        effectSkill.transform.position = new Vector3(diceSkeletonEnemy.transform.position.x, diceSkeletonEnemy.transform.position.y, 0);

        effectSkill.SetActive(true);

        while (t <= 1)
        {
            t += 1.5f * Time.deltaTime;
            effectSkill.transform.position = Vector3.SmoothDamp(effectSkill.transform.position, pointEnd, ref velocity, smoothTime);

            yield return new WaitForFixedUpdate();
        }

        effectSkill.SetActive(false);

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
    }

    /// <summary>
    /// Starts a match. It blocks input, plays the countdown, loads both fighters, shows the arena
    /// and opens the first rolling window. A boss is loaded from ManagerDatabase.characterPlayers
    /// and the Boss prefabs; any other fighter is loaded from EnemyNormal JSON and the Monster
    /// prefabs, after its index is shifted down by 9.
    /// </summary>
    IEnumerator CountDownAnim()
    {
        canClick = false;

        // Setting Playing here lets the attack coroutines keep starting rounds until a health
        // coroutine moves the state to Win or Lose.
        _gameState = GameState.Playing;

        objContainSkillPlayer.SetActive(false);
        objContainSkillEnemy.SetActive(false);

        slientSkeletonPlayer.gameObject.SetActive(false);
        slientSkeletonEnemy.gameObject.SetActive(false);
        dieSkeletonPlayer.gameObject.SetActive(false);
        dieSkeletonEnemy.gameObject.SetActive(false);

        countDownSkeleton.gameObject.SetActive(true);
        imgLockCountDown.SetActive(true);

        countDownSkeleton.state.ClearTrack(0);
        // The coroutine waits on this single non-looping countdown entry before loading anything.
        TrackEntry track = countDownSkeleton.state.SetAnimation(0, "countdown", false);

        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.countDown);

        yield return new WaitForSpineAnimationComplete(track);

        countDownSkeleton.gameObject.SetActive(false);
        imgLockCountDown.SetActive(false);

        slientSkeletonPlayer.gameObject.SetActive(false);
        slientSkeletonEnemy.gameObject.SetActive(false);
        // The selection is read only after the countdown, so the indices in force at that moment
        // are the ones used.
        numberHeroUsing = ChooseCharacter.THIS.numberCharacter;
        numberEnemyChoosed = ChooseCharacter.THIS.numberEnemy;
        shadowSkeletonPlayer.gameObject.SetActive(true);
        shadowSkeletonEnemy.gameObject.SetActive(true);

        if (playerIsBoss)
        {
            characterPlayer = ManagerDatabase.THIS.characterPlayers[numberHeroUsing];

            dameSkill1Player = characterPlayer.pvpSkillDame1;
            dameSkill2Player = characterPlayer.pvpSkillDame2;

            // Current and base values are assigned together. The base values become the
            // denominators for the health and reroll labels and sliders.
            healthPlayer = baseHealthPlayer = characterPlayer.pvpHp;
            numberRerollPlayer = baseRerollPlayer = characterPlayer.pvpReroll;

            // The prefab path is the folder name followed by the index, so Boss prefabs are named
            // by their selection index.
            objPlayer = (GameObject)Instantiate(Resources.Load("Prefabs/Boss/" + numberHeroUsing), pointAppearPlayer.position, Quaternion.identity);

            skeletonAnimPlayer = objPlayer.GetComponent<SkeletonAnimation>();
            skeletonAnimPlayer.state.SetAnimation(0, "idle_1", true);

            // A negative x scale mirrors the player fighter; the enemy keeps a scale of 1.
            objPlayer.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);

            // Event sends hit events from the player's animations to HandleEventPlayer, which
            // damages the enemy. Complete sends finished animations to PlayerEndListener.
            skeletonAnimPlayer.state.Event += HandleEventPlayer;
            skeletonAnimPlayer.state.Complete += PlayerEndListener;

            objMainGamePlay.SetActive(true);

            // The dice completion handlers are added once per match in either branch and removed
            // in ResetGameCorountine, so they do not pile up over repeated matches.
            diceSkeletonEnemy.state.Complete += EndAnimEnemy;
            diceSkeletonPlayer.state.Complete += EndAnimPlayer;
            diceSkeletonPlayer.skeleton.SetAttachment("dice/1", ("dice/" + 1));

            audioAtkPlayer = FxSounds.THIS.atkPlayers;
        }
        else
        {
            // Normal fighters start at selection index 9. Index 9 maps to EnemyNormal entry 0, and
            // index 12 maps to entry 3.
            numberHeroUsing = (numberHeroUsing - 9);
            normalCharacterPlayer = JsonUtility.FromJson<EnemyNormalData>(ManagerDatabase.THIS.LoadDataFromLocal("EnemyNormal", numberHeroUsing));

            dameSkill1Player = normalCharacterPlayer.pvpSkillDame1;
            dameSkill2Player = normalCharacterPlayer.pvpSkillDame2;

            healthPlayer = baseHealthPlayer = normalCharacterPlayer.pvpHp;
            numberRerollPlayer = baseRerollPlayer = normalCharacterPlayer.pvpReroll;

            objPlayer = (GameObject)Instantiate(Resources.Load("Prefabs/Monster/" + numberHeroUsing), pointAppearPlayer.position, Quaternion.identity);

            skeletonAnimPlayer = objPlayer.GetComponent<SkeletonAnimation>();
            skeletonAnimPlayer.state.SetAnimation(0, "idle_1", true);

            objPlayer.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);

            skeletonAnimPlayer.state.Event += HandleEventPlayer;
            skeletonAnimPlayer.state.Complete += PlayerEndListener;

            objMainGamePlay.SetActive(true);

            diceSkeletonEnemy.state.Complete += EndAnimEnemy;
            diceSkeletonPlayer.state.Complete += EndAnimPlayer;
            diceSkeletonPlayer.skeleton.SetAttachment("dice/1", ("dice/" + 1));

            audioAtkPlayer = FxSounds.THIS.atkMonsters;
        }

        if (enemyIsBoss)
        {
            characterEnemy = ManagerDatabase.THIS.characterPlayers[numberEnemyChoosed];

            healthEnemy = baseHealthEnemy = characterEnemy.pvpHp;

            dameSkill1Enemy = characterEnemy.pvpSkillDame1;
            dameSkill2Enemy = characterEnemy.pvpSkillDame2;

            numberRerollEnemy = baseRerollEnemy = characterEnemy.pvpReroll;

            // The enemy label starts as full over full health; the player label is written in
            // SetUpUIWhenPlayingGame.
            txtNumberHealthEnemy.text = healthEnemy + "/" + healthEnemy;

            objEnemy = (GameObject)Instantiate(Resources.Load("Prefabs/Boss/" + numberEnemyChoosed), pointAppearEnemy.position, Quaternion.identity);

            skeletonAnimEnemy = objEnemy.GetComponent<SkeletonAnimation>();

            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "idle_1", true);

            objEnemy.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            skeletonAnimEnemy.state.Event += HandleEventEnemy;
            skeletonAnimEnemy.state.Complete += EnemyEndListener;

            diceSkeletonEnemy.skeleton.SetAttachment("dice/1", ("dice/" + 1));

            audioAtkEnemys = FxSounds.THIS.atkPlayers;
        }
        else
        {
            numberEnemyChoosed = (numberEnemyChoosed - 9);
            normalCharacterEnemy = JsonUtility.FromJson<EnemyNormalData>(ManagerDatabase.THIS.LoadDataFromLocal("EnemyNormal", numberEnemyChoosed));

            healthEnemy = baseHealthEnemy = normalCharacterEnemy.pvpHp;

            dameSkill1Enemy = normalCharacterEnemy.pvpSkillDame1;
            dameSkill2Enemy = normalCharacterEnemy.pvpSkillDame2;

            numberRerollEnemy = baseRerollEnemy = normalCharacterEnemy.pvpReroll;

            txtNumberHealthEnemy.text = healthEnemy + "/" + healthEnemy;

            objEnemy = (GameObject)Instantiate(Resources.Load("Prefabs/Monster/" + numberEnemyChoosed), pointAppearEnemy.position, Quaternion.identity);

            skeletonAnimEnemy = objEnemy.GetComponent<SkeletonAnimation>();

            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "idle_1", true);

            objEnemy.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            skeletonAnimEnemy.state.Event += HandleEventEnemy;
            skeletonAnimEnemy.state.Complete += EnemyEndListener;

            diceSkeletonEnemy.skeleton.SetAttachment("dice/1", ("dice/" + 1));

            audioAtkEnemys = FxSounds.THIS.atkMonsters;
        }
        // UI setup runs after both fighters are loaded because it reads their health and reroll
        // values.
        SetUpUIWhenPlayingGame();

        animMainGame.SetTrigger("In");

        // Random.Range with integers excludes the upper bound, so one of backgrounds 0 to 6 is
        // shown; imgBgIngames needs at least seven entries.
        int rd = Random.Range(0, 7);
        numberMapOpened = rd;
        imgBgIngames[rd].SetActive(true);

        // The music switch and the skill panels wait half a second after the In trigger.
        yield return new WaitForSeconds(0.5f);

        Musics.THIS.musicAudioSource.Stop();

        Musics.THIS.musicAudioSource.clip = Musics.THIS.ingameBoss;  
        Musics.THIS.musicAudioSource.Play();

        objContainSkillPlayer.SetActive(true);
        objContainSkillEnemy.SetActive(true);

        // canClick is raised only once the first window has started.
        StartCoroutine(CountDownTime());
        canClick = true;
    }

    /// <summary>
    /// Runs one rolling window of up to ten seconds, then calls Fight. The loop shows the remaining
    /// seconds: after 3 seconds the label reads 7 and the slider sits at 0.7. It ends on reaching
    /// 10, which also closes rolling, or when a double bust sets isResetRollTogether, which is
    /// checked once per second.
    /// </summary>
    IEnumerator CountDownTime()
    {
        isCanRoll = true;

        // Toggling here makes the opening side alternate each round; Fight and AttackTogether read
        // the value.
        isFirstAttack = !isFirstAttack;

        if (isFirstAttack)
        {
            animFirstAttackPlayer.Play("FirstAttack");
        }
        else
        {
            animFirstAttackEnemy.Play("FirstAttack");
        }

        imgTimeSlider.fillAmount = 1;

        objTimePlay.SetActive(true);

        timeAttack = 0;

        objControlEnemy.SetActive(true);
        objControlPlayer.SetActive(true);

        // Both dice come back showing face 1 at the start of every window.
        diceSkeletonEnemy.gameObject.SetActive(true);
        diceSkeletonEnemy.skeleton.SetAttachment("dice/1", ("dice/" + 1));

        diceSkeletonPlayer.gameObject.SetActive(true);
        diceSkeletonPlayer.skeleton.SetAttachment("dice/1", ("dice/" + 1));

        while (timeAttack < 10 && !isResetRollTogether)
        {
            txtTimeAttack.text = (10 - timeAttack).ToString();
            imgTimeSlider.fillAmount = (10 - timeAttack) / 10f;
            yield return new WaitForSeconds(1);
            timeAttack += 1;

            // isCanRoll goes false only when time runs out. After an early end by double bust it
            // stays true, but by then both panels are out of use.
            if(timeAttack == 10)
            {
                isCanRoll = false;
                break;
            }
        }
        if (isResetRollTogether)
        {
            isResetRollTogether = false;
        }
        // Clearing the rolled flags here means the next window's bust check counts only rolls made
        // in that window.
        isRolledEnemy = false;
        isRolledPlayer = false;
        timeAttack = 0;

        // Waits while a die is still in its click animation, because its damage and charges are
        // applied only when that animation completes.
        while(isDiceEnemyRolling || isDicePlayerRolling)
        {
            yield return new WaitForFixedUpdate();
        }

        Fight();
    }

    /// <summary>
    /// Fills both health sliders and writes the player's health label. It also zeroes both damage
    /// labels, writes reroll counts as remaining/base, and puts skill slots 2 and 3 of both sides
    /// in their inactive form.
    /// </summary>
    void SetUpUIWhenPlayingGame()
    {
        imgSliderHealthPlayer.fillAmount = 1;
        imgSliderHealthEnemy.fillAmount = 1;

        txtNumberHealthPlayer.text = healthPlayer + "/" + healthPlayer;

        objControlEnemy.SetActive(true);
        objControlPlayer.SetActive(true);

        txtDamagePlayer.text = "0";
        txtDamageEnemy.text = "0";

        txtRerollPlayer.text = numberRerollPlayer + "/" + baseRerollPlayer;
        txtRerollEnemy.text = numberRerollEnemy + "/" + baseRerollEnemy;

        for (int i = 2; i < 4; i++)
        {
            objDeactiveSkillPlayer[i].SetActive(true);
            objActiveSkillPlayer[i].SetActive(false);

            objDeactiveSkillEnemy[i].SetActive(true);
            objActiveSkillEnemy[i].SetActive(false);
        }
    }

    /// <summary>
    /// Spine event callback of the enemy fighter; the timing of the enemy's animations decides when
    /// damage lands on the player. hit_atk applies dameAtkEnemy, and hit_skill_1 and hit_skill_2
    /// apply skill damage times the charges in slot 2 or 3. Example: dameSkill1Enemy 6 with 2
    /// charges deals 12. Events are ignored once the player's health is 0 or below.
    /// </summary>
    void HandleEventEnemy(TrackEntry trackEntry, Spine.Event e)
    {
        if (healthPlayer > 0)
        {
            if (e.Data.Name.Equals("hit_atk"))
            {
                slientSkeletonPlayer.gameObject.SetActive(false);
                skeletonAnimPlayer.state.ClearTrack(0);
                // When get_hit completes, PlayerEndListener's fallback branch returns the player
                // to idle_1 at sorting order 5.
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
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "stun", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.stun);
                // Slot 2 is tried before slot 3. The attack coroutines zero slot 2 before skill_2
                // plays, so a stun during skill_2 uses the slot 3 damage.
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
    /// Complete callback of the enemy fighter. A finished idle restarts as idle_2 with one chance
    /// in four and as idle_1 otherwise. vic returns to idle only while the match is playing, so
    /// after a match ends vic keeps looping. stun and every other animation return to idle_1, and
    /// the fallback also sets sorting order 5.
    /// </summary>
    public void EnemyEndListener(TrackEntry trackEnty)
    {
        // Contains is used rather than Equals so that both idle_1 and idle_2 match.
        if (trackEnty.ToString().Contains("idle"))
        {
            // Random.Range(0, 4) returns 0 to 3, so idle_2 is chosen only on 0, one time in four.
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
    /// Mirror of HandleEventEnemy: the player's animation events damage the enemy through
    /// CheckHealthOfEnemy, using dameAtk and the player's charges in slots 2 and 3. It stops
    /// reacting once the enemy's health is 0 or below.
    /// </summary>
    void HandleEventPlayer(TrackEntry trackEntry, Spine.Event e)
    {
        if (healthEnemy > 0)
        {
            if (e.Data.Name.Equals("hit_atk"))
            {
                slientSkeletonEnemy.gameObject.SetActive(false);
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

                animCameraShaker.Play("CameraShaker");
            }
            else if (e.Data.Name.Equals("hit_skill_2"))
            {
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "get_hit", false);

                
                StartCoroutine(CheckHealthOfEnemy(dameSkill2Player * numberSkillPlayers[3], true, 3));
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.getHit);
                animCameraShaker.Play("CameraShaker");
            }
            else if (e.Data.Name.Equals("stun_enemy"))
            {
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "stun", false);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.stun);
                // Slot 2 damage is used when charged; otherwise slot 3, for the same skill_2
                // ordering reason as on the enemy side.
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
    /// Mirror of EnemyEndListener for the player fighter, including the idle_2 chance and the
    /// return to sorting order 5.
    /// </summary>
    public void PlayerEndListener(TrackEntry trackEnty)
    {
        if (trackEnty.ToString().Contains("idle"))
        {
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
        }
        else
        {
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "idle_1", true);
            skeletonAnimPlayer.GetComponent<MeshRenderer>().sortingOrder = 5;
        }
    }

    /// <summary>
    /// Applies dame to the player and animates the result. While health stays above zero, it shows
    /// the loss as fly text, updates the label and lerps the slider from the old value to the new
    /// one. At zero or below it sets Lose, destroys the player fighter and plays the die skeleton
    /// instead.
    /// </summary>
    IEnumerator CheckHealthOfPlayer(int dame, bool isHaveSkill, int numberSkill)
    {
        int healthBeforeTakeDame = healthPlayer;
        healthPlayer = healthPlayer - dame;
        if (healthPlayer > 0)
        {
            
            // For skill hits the text is rebuilt from skill damage times charges. For every call
            // made by HandleEventEnemy this equals dame.
            if (isHaveSkill)
            {
                if (numberSkill == 2)
                {
                    CreateFlyText(("-" + (dameSkill1Enemy * numberSkillEnemys[numberSkill])).ToString(), pointAppearNameSkillPlayer, 3);
                }
                else if (numberSkill == 3)
                {
                    CreateFlyText(("-" + (dameSkill2Enemy * numberSkillEnemys[numberSkill])).ToString(), pointAppearNameSkillPlayer, 3);
                }
            }
            else
            {
                CreateFlyText("-" + dame, pointAppearNameSkillPlayer, 3);
            }

            // The label shows current over base health, for example 32/50.
            txtNumberHealthPlayer.text = healthPlayer + "/" + baseHealthPlayer;

            float time = 0;

            while (time < 1)
            {
                // Growing by 5 per second, time reaches 1 in about 0.2 s. Mathf.Lerp clamps it, so
                // the last step lands on the new value. Example: base 50, health 40 hit for 8
                // moves the fill from 0.8 to 0.64.
                time += 5 * Time.deltaTime;
                float number = Mathf.Lerp(healthBeforeTakeDame, healthPlayer, time);
                imgSliderHealthPlayer.fillAmount = number / baseHealthPlayer;
                yield return new WaitForFixedUpdate();
            }

        }
        else
        {
            // Lose is set the moment the hit crosses zero. The enemy's attack coroutine reads it
            // after its animation completes, to show the p2 popup.
            _gameState = GameState.Lose;
            // Only a hit that crosses from positive health animates the slider. The text then
            // shows the health that was left, so 6 health hit for 10 shows -6.
            if (healthBeforeTakeDame > 0)
            {
                

                float time = 0;

                while (time < 1)
                {
                    time += 5 * Time.deltaTime;
                    float number = Mathf.Lerp(healthBeforeTakeDame, healthPlayer, time);
                    imgSliderHealthPlayer.fillAmount = number / baseHealthPlayer;
                    yield return new WaitForFixedUpdate();
                }

                CreateFlyText("-" + healthBeforeTakeDame, pointAppearNameSkillPlayer, 3);
            }
            // Health is clamped to 0 so that the label and the > 0 checks elsewhere agree.
            healthPlayer = 0;
            healthBeforeTakeDame = 0;
            // The fighter's GameObject is destroyed, and the die skeleton plays die once at its
            // place.
            Destroy(skeletonAnimPlayer.gameObject);

            shadowSkeletonPlayer.gameObject.SetActive(false);
            dieSkeletonPlayer.gameObject.SetActive(true);
            dieSkeletonPlayer.state.ClearTrack(0);

            dieSkeletonPlayer.state.SetAnimation(0, "die", false);

            txtNumberHealthPlayer.text = "0" + "/" + baseHealthPlayer;

        }
    }

    /// <summary>
    /// Mirror of CheckHealthOfPlayer for the enemy; crossing zero sets Win. healthEnemy stays at
    /// its negative value, and since every check on it in this class is &gt; 0, it still reads as
    /// defeated.
    /// </summary>
    IEnumerator CheckHealthOfEnemy(int dame, bool isHaveSkill, int numberSkill)
    {
        int healthBeforeTakeDame = healthEnemy;
        healthEnemy = healthEnemy - dame;
        if (healthEnemy > 0)
        {
            
            if (isHaveSkill)
            {
                if (numberSkill == 2)
                {
                    CreateFlyText(("-" + (dameSkill1Player * numberSkillPlayers[2])).ToString(), pointAppearNameSkillEnemy, 3);
                }
                else if (numberSkill == 3)
                {
                    CreateFlyText(("-" + (dameSkill2Player * numberSkillPlayers[3])).ToString(), pointAppearNameSkillEnemy, 3);
                }
            }
            else
            {
                CreateFlyText("-" + dame, pointAppearNameSkillEnemy, 3);
            }

            txtNumberHealthEnemy.text = healthEnemy + "/" + baseHealthEnemy;

            float time = 0;

            while (time < 1)
            {
                time += 5 * Time.deltaTime;
                float number = Mathf.Lerp(healthBeforeTakeDame, healthEnemy, time);
                imgSliderHealthEnemy.fillAmount = number / baseHealthEnemy;
                yield return new WaitForFixedUpdate();
            }

        }
        else
        {
            // Win is set before the slider animation, so the player's attack coroutine sees it
            // once its own animation completes.
            _gameState = GameState.Win;
            if (healthBeforeTakeDame > 0)
            {
                
                

                float time = 0;

                while (time < 1)
                {
                    time += 5 * Time.deltaTime;
                    float number = Mathf.Lerp(healthBeforeTakeDame, healthEnemy, time);
                    imgSliderHealthEnemy.fillAmount = number / baseHealthEnemy;
                    yield return new WaitForFixedUpdate();
                }

                CreateFlyText("-" + healthBeforeTakeDame, pointAppearNameSkillEnemy, 3);
            }
            healthBeforeTakeDame = 0;
            Destroy(skeletonAnimEnemy.gameObject);

            shadowSkeletonEnemy.gameObject.SetActive(false);
            dieSkeletonEnemy.gameObject.SetActive(true);
            dieSkeletonEnemy.state.ClearTrack(0);

            dieSkeletonEnemy.state.SetAnimation(0, "die", false);

            txtNumberHealthEnemy.text = "0" + "/" + baseHealthEnemy;
        }
    }

    /// <summary>
    /// Roll button handler. It hides the panel, draws the result at once as 1 to 6, and starts the
    /// non-looping click animation. The result is applied only when EndAnimPlayer sees that
    /// animation finish.
    /// </summary>
    public void RollPlayer()
    {
        isRolledPlayer = true;

        objControlPlayer.SetActive(false);

        // The upper bound of the integer Random.Range is excluded, so the die shows 1 to 6.
        rdOfPlayer = Random.Range(1, 7);
        isDicePlayerRolling = true;
        diceSkeletonPlayer.loop = false;
        diceSkeletonPlayer.AnimationName = "click";
    }

    /// <summary>
    /// Mirror of RollPlayer for the enemy die.
    /// </summary>
    public void RollEnemy()
    {
        isRolledEnemy = true;

        objControlEnemy.SetActive(false);

        rdOfEnemy = Random.Range(1, 7);
        isDiceEnemyRolling = true;
        diceSkeletonEnemy.loop = false;
        diceSkeletonEnemy.AnimationName = "click";
    }

    /// <summary>
    /// Enemy reroll button handler. The work runs as a coroutine so the mana slider can animate.
    /// </summary>
    public void RerollEnemy()
    {
        StartCoroutine(RerollCorountineEnemy());
    }

    /// <summary>
    /// Spends one reroll, swaps the reroll button back to roll and rolls immediately. The mana
    /// slider then lerps from one more reroll to the new count over about 0.25 s: with base 3,
    /// going from 2 to 1 moves the fill from 0.667 to 0.333. The label reads 1/3 afterwards.
    /// </summary>
    IEnumerator RerollCorountineEnemy()
    {
        numberRerollEnemy--;

        objRerollEnemy.SetActive(false);
        objRollEnemy.SetActive(true);

        RollEnemy();

        float t = 0;
        while (t < 1)
        {
            t += 4 * Time.deltaTime;
            float number = Mathf.Lerp(numberRerollEnemy + 1, numberRerollEnemy, t);
            imgManaSliderEnemy.fillAmount = number / baseRerollEnemy;
            yield return new WaitForFixedUpdate();
        }

        txtRerollEnemy.text = numberRerollEnemy + "/" + baseRerollEnemy;
    }

    /// <summary>
    /// Player reroll button handler.
    /// </summary>
    public void RerollPlayer()
    {
        StartCoroutine(RerollCorountinePlayer());
    }

    /// <summary>
    /// Same as RerollCorountineEnemy for the player. Its slider moves over about 0.2 s, since t
    /// grows by 5 per second instead of 4.
    /// </summary>
    IEnumerator RerollCorountinePlayer()
    {
        numberRerollPlayer--;
        objRerollPlayer.SetActive(false);
        objRollPlayer.SetActive(true);
        RollPlayer();

        float t = 0;
        while (t < 1)
        {
            t += 5 * Time.deltaTime;
            float number = Mathf.Lerp(numberRerollPlayer + 1, numberRerollPlayer, t);
            imgManaSliderPlayer.fillAmount = number / baseRerollPlayer;
            yield return new WaitForFixedUpdate();
        }

        txtRerollPlayer.text = numberRerollPlayer + "/" + baseRerollPlayer;
    }

    /// <summary>
    /// Resolves a closed window. The opening side's first-attack hint stops and its name returns to
    /// scale 1, and the dice, controls and timer hide. Then the two last rolls pick the sequence:
    /// both on 1 starts the next round with no attack, and one side on 1 lets only the other
    /// attack. Both above 1 runs AttackTogether in the order set by isFirstAttack.
    /// </summary>
    void Fight()
    {
        if (isFirstAttack)
        {
            animFirstAttackPlayer.Stop();

            objNamePlayer.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            animFirstAttackEnemy.Stop();

            objNameEnemy.transform.localScale = new Vector3(1, 1, 1);
        }

        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);

        diceSkeletonEnemy.gameObject.SetActive(false);
        diceSkeletonPlayer.gameObject.SetActive(false);

        objControlEnemy.SetActive(false);
        objControlPlayer.SetActive(false);
        objTimePlay.SetActive(false);

        // A die on 1 means that side busted or never rolled this window, since a bust resets it to
        // 1.
        if (rdOfPlayer == 1 && rdOfEnemy == 1)
        {
            StartCoroutine(RestartAll());
        }
        else if (rdOfPlayer != 1 && rdOfEnemy == 1)
        {
            StartCoroutine(OnlyPlayerAttack());
        }
        else if (rdOfPlayer == 1 && rdOfEnemy != 1)
        {
            StartCoroutine(OnlyEnemyAttack());
        }
        else
        {
            StartCoroutine(AttackTogether(isFirstAttack));
        }
    }

    /// <summary>
    /// The player's full turn: a basic attack, then skill 1 and skill 2 when charged and while the
    /// enemy still stands. Damage is applied by HandleEventPlayer when the animations fire their
    /// hit events, not here. After each step it checks for Win and shows the p1 popup; if the match
    /// is still playing it ends by starting RestartAll.
    /// </summary>
    IEnumerator OnlyPlayerAttack()
    {
        canClick = false;
        objControlEnemy.SetActive(false);
        objControlPlayer.SetActive(false);

        diceSkeletonEnemy.gameObject.SetActive(false);
        diceSkeletonPlayer.gameObject.SetActive(false);

        MeshRenderer meshPlayer = skeletonAnimPlayer.GetComponent<MeshRenderer>();

        // Sorting order 8 draws the attacker above the other fighter during its turn. It drops to
        // 7 at the end, and PlayerEndListener sets 5 whenever a non-idle animation completes.
        meshPlayer.sortingOrder = 8;

        animAtkPlayer.Play("Attack");

        skeletonAnimPlayer.state.ClearTrack(0);
        skeletonAnimPlayer.state.SetAnimation(0, "atk", false);

        // Attack sounds are indexed by the fighter index, which for normal fighters is the shifted
        // one.
        FxSounds.THIS.fxSound.PlayOneShot(audioAtkPlayer[numberHeroUsing]);

        // SetAnimation is called again to obtain a TrackEntry to wait on; it replaces the entry
        // set just above.
        yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "atk", false));

        // The round's damage has already been dealt through the hit event, so the label resets to
        // 0.
        txtDamagePlayer.text = "0";

        // Win at this point means the basic attack emptied the enemy's health, and the health
        // checks below then skip both skill blocks.
        if (_gameState == GameState.Win)
        {
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);

            yield return new WaitForSeconds(0.5f);

            popUpWinGame.SetActive(true);
            skeletonWin.AnimationState.ClearTrack(0);
            skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false);
            yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false));
            btnWinGame.SetActive(true);
        }

        // Skill 1 runs on any charge in slot 2. Its damage, charges times dameSkill1Player, lands
        // through the hit_skill_1 or stun_enemy event.
        if (numberSkillPlayers[2] != 0 && healthEnemy > 0)
        {
            imgSkillAppear.SetActive(true);
            // The slot icon returns to inactive as the skill is spent. The charge count itself is
            // cleared later by RestartPlayer inside RestartAll.
            objDeactiveSkillPlayer[2].SetActive(true);
            objActiveSkillPlayer[2].SetActive(false);

            meshPlayer.sortingOrder = 8;

            if (playerIsBoss)
            {
                // Bosses show the name at skillsName index 2, while normal fighters have a single
                // skillName.
                CreateFlyText(characterPlayer.skillsName[2], pointAppearNameSkillPlayer,2);
            }
            else
            {
                CreateFlyText(normalCharacterPlayer.skillName, pointAppearNameSkillPlayer,2);
            }
            yield return new WaitForSeconds(0.5f);
            // Bosses use skill1Players and normal fighters use skillMonsters, both indexed by the
            // fighter index.
            if (playerIsBoss)
            {
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill1Players[numberHeroUsing]);
            }
            else
            {
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skillMonsters[numberHeroUsing]);
            }
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "skill_1", false);
            
            yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "skill_1", false));

            imgSkillAppear.SetActive(false);

            if (_gameState == GameState.Win)
            {
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);

                yield return new WaitForSeconds(0.5f);

                popUpWinGame.SetActive(true);
                skeletonWin.AnimationState.ClearTrack(0);
                skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false);
                yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false));
                btnWinGame.SetActive(true);
            }
        }

        // Slot 3 charges come only from boss kind-3 faces, so characterPlayer is set whenever this
        // block runs.
        if (numberSkillPlayers[3] != 0 && healthEnemy > 0)
        {
            imgSkillAppear.SetActive(true);
            CreateFlyText(characterPlayer.skillsName[3], pointAppearNameSkillPlayer, 2);
            objDeactiveSkillPlayer[3].SetActive(true);
            objActiveSkillPlayer[3].SetActive(false);

            meshPlayer.sortingOrder = 8;
            yield return new WaitForSeconds(0.5f);

            // Slot 2 is zeroed before skill_2, so a stun_enemy event during it falls through to
            // the slot 3 damage in HandleEventPlayer.
            numberSkillPlayers[2] = 0;

            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill2Players[numberHeroUsing]);

            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "skill_2", false);
            yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "skill_2", false));

            imgSkillAppear.SetActive(false);

            if (_gameState == GameState.Win)
            {
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);

                yield return new WaitForSeconds(0.5f);

                popUpWinGame.SetActive(true);
                skeletonWin.AnimationState.ClearTrack(0);
                skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false);
                yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false));
                btnWinGame.SetActive(true);
            }
        }

        meshPlayer.sortingOrder = 7;

        // RestartAll starts the next window only while the match continues.
        if (_gameState == GameState.Playing)
        {
            StartCoroutine(RestartAll());
        }
        canClick = true;
    }

    /// <summary>
    /// Button handler that leaves the match through ResetGameCorountine.
    /// </summary>
    public void ResetGame()
    {
        StartCoroutine(ResetGameCorountine());
    }

    /// <summary>
    /// Plays the Out transition, may show an interstitial, then tears the match down. Both sides
    /// are reset, the dice handlers removed, the fighters destroyed and the background hidden.
    /// Character selection is shown and this object deactivated, so the next enable starts a new
    /// match from OnEnable.
    /// </summary>
    IEnumerator ResetGameCorountine()
    {
        imgLockCountDown.SetActive(true);
        objTimePlay.SetActive(false);

        animMainGame.SetTrigger("Out");

        yield return new WaitForSeconds(1f);

        // An ad is shown only when one is loaded and the RemoveAds preference is 0, which is also
        // what GetInt returns when the key is missing. isShow is cleared first, and the coroutine
        // polls it each fixed update until it becomes true again.
        if (googleAds.interstitial.IsLoaded() && PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            googleAds.ShowInterstitial();
            InitGame.THIS.isShow = false;
            while (!InitGame.THIS.isShow)
            {
                yield return new WaitForFixedUpdate();
            }
        }



        if (popUpWarning.activeInHierarchy)
        {
            popUpWarning.SetActive(false);
        }

        RestartPlayer();
        RestartEnemy();

        objControlEnemy.SetActive(true);
        objControlPlayer.SetActive(true);

        diceSkeletonEnemy.gameObject.SetActive(true);
        diceSkeletonPlayer.gameObject.SetActive(true);

        objMainGamePlay.SetActive(false);

        // Removing these completion handlers balances the ones added in CountDownAnim.
        diceSkeletonEnemy.state.Complete -= EndAnimEnemy;
        diceSkeletonPlayer.state.Complete -= EndAnimPlayer;

        popUpWinGame.SetActive(false);
        btnWinGame.SetActive(false);
        objChooseCharacter.SetActive(true);

        Destroy(objPlayer);
        Destroy(objEnemy);
        imgBgIngames[numberMapOpened].SetActive(false);
        // Deactivating the object stops its coroutines, and the next activation runs OnEnable
        // again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Prepares the next round. Any side whose roll button a bust hid gets it back, with reroll
    /// hidden, and both sides lose their round damage and charges. After half a second the controls
    /// reopen and CountDownTime opens a new window. The dice are shown again only while the match
    /// is playing.
    /// </summary>
    IEnumerator RestartAll()
    {
        // An inactive roll button means that side busted in the last window.
        if (!objRollPlayer.activeSelf)
        {
            objRollPlayer.SetActive(true);
            objRerollPlayer.SetActive(false);
        }
        if (!objRollEnemy.activeSelf)
        {
            objRollEnemy.SetActive(true);
            objRerollEnemy.SetActive(false);
        }

        RestartPlayer();
        RestartEnemy();

        yield return new WaitForSeconds(0.5f);

        // Clears the lock overlay shown during the countdown and by ResetGameCorountine.
        imgLockCountDown.SetActive(false);

        objControlEnemy.SetActive(true);
        objControlPlayer.SetActive(true);

        if (_gameState == GameState.Playing)
        {
            diceSkeletonEnemy.gameObject.SetActive(true);
            diceSkeletonPlayer.gameObject.SetActive(true);
        }

        StartCoroutine(CountDownTime());
    }

    /// <summary>
    /// Mirror of OnlyPlayerAttack. The enemy attacks and then uses its charged skills while the
    /// player stands, checking for Lose after each step and showing the p2 popup. Damage lands
    /// through HandleEventEnemy.
    /// </summary>
    IEnumerator OnlyEnemyAttack()
    {
        canClick = false;

        objControlEnemy.SetActive(false);
        objControlPlayer.SetActive(false);

        diceSkeletonEnemy.gameObject.SetActive(false);
        diceSkeletonPlayer.gameObject.SetActive(false);

        MeshRenderer meshEnemy = skeletonAnimEnemy.GetComponent<MeshRenderer>();

        meshEnemy.sortingOrder = 8;

        animAtkEnemy.Play("Attack");

        skeletonAnimEnemy.state.ClearTrack(0);
        skeletonAnimEnemy.state.SetAnimation(0, "atk", false);

        // The sound is indexed by the enemy's fighter index, shifted for normal fighters.
        FxSounds.THIS.fxSound.PlayOneShot(audioAtkEnemys[numberEnemyChoosed]);

        yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "atk", false));

        txtDamageEnemy.text = "0";

        // Lose here means the enemy's basic attack emptied the player's health, and the skill
        // blocks below then skip.
        if (_gameState == GameState.Lose)
        {
            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
            yield return new WaitForSeconds(0.5f);

            popUpWinGame.SetActive(true);
            skeletonWin.AnimationState.ClearTrack(0);
            skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false);
            yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false));
            btnWinGame.SetActive(true);
        }

        if (numberSkillEnemys[2] != 0 && healthPlayer > 0)
        {
            imgSkillAppear.SetActive(true);
            // Bosses show skillsName[2]; normal fighters show their single skillName.
            if (enemyIsBoss)
            {
                CreateFlyText(characterEnemy.skillsName[2], pointAppearNameSkillEnemy,2);
            }
            else
            {
                CreateFlyText(normalCharacterEnemy.skillName, pointAppearNameSkillEnemy, 2);
            }
            objDeactiveSkillEnemy[2].SetActive(true);
            objActiveSkillEnemy[2].SetActive(false);

            meshEnemy.sortingOrder = 8;
            yield return new WaitForSeconds(0.5f);

            if (enemyIsBoss)
            {
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill1Players[numberEnemyChoosed]);
            }
            else
            {
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skillMonsters[numberEnemyChoosed]);
            }

            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false);
            yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false));

            imgSkillAppear.SetActive(false);

            if (_gameState == GameState.Lose)
            {
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                yield return new WaitForSeconds(0.5f);

                popUpWinGame.SetActive(true);
                skeletonWin.AnimationState.ClearTrack(0);
                skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false);
                yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false));
                btnWinGame.SetActive(true);
            }
        }

        if (numberSkillEnemys[3] != 0 && healthPlayer > 0)
        {
            imgSkillAppear.SetActive(true);
            // Slot 3 charges come only from boss kind-3 faces, so characterEnemy is set whenever
            // this block runs.
            CreateFlyText(characterEnemy.skillsName[3], pointAppearNameSkillEnemy, 2);
            objDeactiveSkillEnemy[3].SetActive(true);
            objActiveSkillEnemy[3].SetActive(false);
            meshEnemy.sortingOrder = 8;
            yield return new WaitForSeconds(0.5f);

            // Zeroed before skill_2 so that a stun during it uses the slot 3 damage in
            // HandleEventEnemy.
            numberSkillEnemys[2] = 0;

            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "skill_2", false);

            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill2Players[numberEnemyChoosed]);

            yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_2", false));

            imgSkillAppear.SetActive(false);

            if (_gameState == GameState.Lose)
            {
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                yield return new WaitForSeconds(0.5f);

                popUpWinGame.SetActive(true);
                skeletonWin.AnimationState.ClearTrack(0);
                skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false);
                yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false));
                btnWinGame.SetActive(true);
            }
        }

        meshEnemy.sortingOrder = 7;

        if (_gameState == GameState.Playing)
        {
            StartCoroutine(RestartAll());
        }
        canClick = true;
    }

    /// <summary>
    /// Both sides rolled above 1. The parameter shadows the field and picks the order. True runs
    /// the player's full turn first and the enemy's only if the enemy survived; false runs the
    /// enemy first and the player only if the player survived. Each turn repeats the basic attack,
    /// skill 1 and skill 2 steps of the single-side coroutines, and RestartAll follows while the
    /// match is still playing.
    /// </summary>
    IEnumerator AttackTogether(bool isFirstAttack)
    {
        canClick = false;

        objControlEnemy.SetActive(false);
        objControlPlayer.SetActive(false);

        diceSkeletonEnemy.gameObject.SetActive(false);
        diceSkeletonPlayer.gameObject.SetActive(false);



        if (isFirstAttack)
        {
            MeshRenderer meshPlayer = skeletonAnimPlayer.GetComponent<MeshRenderer>();

            meshPlayer.sortingOrder = 8;

            animAtkPlayer.Play("Attack");

            FxSounds.THIS.fxSound.PlayOneShot(audioAtkPlayer[numberHeroUsing]);
            skeletonAnimPlayer.state.ClearTrack(0);
            skeletonAnimPlayer.state.SetAnimation(0, "atk", false);

            yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "atk", false));

            txtDamagePlayer.text = "0";

            // The enemy's silent skeleton is hidden once the player's attack has finished.
            slientSkeletonEnemy.gameObject.SetActive(false);

            if (_gameState == GameState.Win)
            {
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);

                yield return new WaitForSeconds(0.5f);

                popUpWinGame.SetActive(true);
                skeletonWin.AnimationState.ClearTrack(0);
                skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false);
                yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false));
                btnWinGame.SetActive(true);
            }

            if (numberSkillPlayers[2] != 0 && healthEnemy > 0)
            {
                imgSkillAppear.SetActive(true);
                if (playerIsBoss)
                {
                    CreateFlyText(characterPlayer.skillsName[2], pointAppearNameSkillPlayer,2);
                }
                else
                {
                    CreateFlyText(normalCharacterPlayer.skillName, pointAppearNameSkillPlayer, 2);
                }
                objDeactiveSkillPlayer[2].SetActive(true);
                objActiveSkillPlayer[2].SetActive(false);

                meshPlayer.sortingOrder = 8;
                yield return new WaitForSeconds(0.5f);

                if (playerIsBoss)
                {
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill1Players[numberHeroUsing]);
                }
                else
                {
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skillMonsters[numberHeroUsing]);
                }
                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "skill_1", false);
                yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "skill_1", false));

                imgSkillAppear.SetActive(false);

                if (_gameState == GameState.Win)
                {
                    skeletonAnimPlayer.state.ClearTrack(0);
                    skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);

                    yield return new WaitForSeconds(0.5f);

                    popUpWinGame.SetActive(true);
                    skeletonWin.AnimationState.ClearTrack(0);
                    skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false);
                    yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false));
                    btnWinGame.SetActive(true);
                }
            }

            if (numberSkillPlayers[3] != 0 && healthEnemy > 0)
            {
                imgSkillAppear.SetActive(true);
                CreateFlyText(characterPlayer.skillsName[3], pointAppearNameSkillPlayer, 2);
                objDeactiveSkillPlayer[3].SetActive(true);
                objActiveSkillPlayer[3].SetActive(false);

                meshPlayer.sortingOrder = 8;
                yield return new WaitForSeconds(0.5f);

                numberSkillPlayers[2] = 0;

                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill2Players[numberHeroUsing]);

                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "skill_2", false);

                yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "skill_2", false));

                imgSkillAppear.SetActive(false);

                if (_gameState == GameState.Win)
                {
                    skeletonAnimPlayer.state.ClearTrack(0);
                    skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);

                    yield return new WaitForSeconds(0.5f);

                    popUpWinGame.SetActive(true);
                    skeletonWin.AnimationState.ClearTrack(0);
                    skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false);
                    yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false));
                    btnWinGame.SetActive(true);
                }
            }

            meshPlayer.sortingOrder = 7;

            // The enemy strikes back only if it survived the player's whole turn.
            if (healthEnemy > 0)
            {
                diceSkeletonEnemy.gameObject.SetActive(false);
                diceSkeletonPlayer.gameObject.SetActive(false);

                MeshRenderer meshEnemy = skeletonAnimEnemy.GetComponent<MeshRenderer>();

                meshEnemy.sortingOrder = 8;

                animAtkEnemy.Play("Attack");

                FxSounds.THIS.fxSound.PlayOneShot(audioAtkEnemys[numberEnemyChoosed]);

                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "atk", false);
                yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "atk", false));

                txtDamageEnemy.text = "0";

                slientSkeletonPlayer.gameObject.SetActive(false);


                if (_gameState == GameState.Lose)
                {
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                    yield return new WaitForSeconds(0.5f);

                    popUpWinGame.SetActive(true);
                    skeletonWin.AnimationState.ClearTrack(0);
                    skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false);
                    yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false));
                    btnWinGame.SetActive(true);
                }

                if (numberSkillEnemys[2] != 0 && healthPlayer > 0)
                {
                    imgSkillAppear.SetActive(true);
                    if (enemyIsBoss)
                    {
                        CreateFlyText(characterEnemy.skillsName[2], pointAppearNameSkillEnemy, 2);
                    }
                    else
                    {
                        CreateFlyText(normalCharacterEnemy.skillName, pointAppearNameSkillEnemy,2);
                    }
                    objDeactiveSkillEnemy[2].SetActive(true);
                    objActiveSkillEnemy[2].SetActive(false);

                    meshEnemy.sortingOrder = 8;

                    yield return new WaitForSeconds(0.5f);

                    if (enemyIsBoss)
                    {
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill1Players[numberEnemyChoosed]);
                    }
                    else
                    {
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skillMonsters[numberEnemyChoosed]);
                    }
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false);
                    yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false));

                    imgSkillAppear.SetActive(false);

                    if (_gameState == GameState.Lose)
                    {
                        skeletonAnimEnemy.state.ClearTrack(0);
                        skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                        yield return new WaitForSeconds(0.5f);

                        popUpWinGame.SetActive(true);
                        skeletonWin.AnimationState.ClearTrack(0);
                        skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false);
                        yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false));
                        btnWinGame.SetActive(true);
                    }
                }

                if (numberSkillEnemys[3] != 0 && healthPlayer > 0)
                {
                    imgSkillAppear.SetActive(true);
                    CreateFlyText(characterEnemy.skillsName[3], pointAppearNameSkillEnemy, 2);
                    objDeactiveSkillEnemy[3].SetActive(true);
                    objActiveSkillEnemy[3].SetActive(false);

                    meshEnemy.sortingOrder = 8;

                    // This branch pauses a full second before skill_2, where the other branches
                    // pause half a second.
                    yield return new WaitForSeconds(1f);

                    numberSkillEnemys[2] = 0;

                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "skill_2", false);

                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill2Players[numberEnemyChoosed]);

                    yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_2", false));

                    imgSkillAppear.SetActive(false);

                    if (_gameState == GameState.Lose)
                    {
                        skeletonAnimEnemy.state.ClearTrack(0);
                        skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                        yield return new WaitForSeconds(0.5f);

                        popUpWinGame.SetActive(true);
                        skeletonWin.AnimationState.ClearTrack(0);
                        skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false);
                        yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false));
                        btnWinGame.SetActive(true);
                    }
                }

                meshEnemy.sortingOrder = 7;
            }

            if (_gameState == GameState.Playing)
            {
                StartCoroutine(RestartAll());
            }
        }
        else
        {
            // Enemy first: the same steps as OnlyEnemyAttack, then the player's turn if the player
            // still has health.
            MeshRenderer meshEnemy = skeletonAnimEnemy.GetComponent<MeshRenderer>();

            meshEnemy.sortingOrder = 8;

            animAtkEnemy.Play("Attack");

            FxSounds.THIS.fxSound.PlayOneShot(audioAtkEnemys[numberEnemyChoosed]);

            skeletonAnimEnemy.state.ClearTrack(0);
            skeletonAnimEnemy.state.SetAnimation(0, "atk", false);

            yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "atk", false));

            txtDamageEnemy.text = "0";

            slientSkeletonPlayer.gameObject.SetActive(false);

            if (_gameState == GameState.Lose)
            {
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                yield return new WaitForSeconds(0.5f);

                popUpWinGame.SetActive(true);
                skeletonWin.AnimationState.ClearTrack(0);
                skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false);
                yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false));
                btnWinGame.SetActive(true);
            }

            if (numberSkillEnemys[2] != 0 && healthPlayer > 0)
            {
                imgSkillAppear.SetActive(true);
                
                if (enemyIsBoss)
                {
                    CreateFlyText(characterEnemy.skillsName[2], pointAppearNameSkillEnemy, 2);
                }
                else
                {
                    CreateFlyText(normalCharacterEnemy.skillName, pointAppearNameSkillEnemy,2);
                }
                objDeactiveSkillEnemy[2].SetActive(true);
                objActiveSkillEnemy[2].SetActive(false);

                meshEnemy.sortingOrder = 8;
                yield return new WaitForSeconds(0.5f);

                if (enemyIsBoss)
                {
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill1Players[numberEnemyChoosed]);
                }
                else
                {
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skillMonsters[numberEnemyChoosed]);
                }
                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false);
                yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_1", false));

                imgSkillAppear.SetActive(false);

                if (_gameState == GameState.Lose)
                {
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                    yield return new WaitForSeconds(0.5f);

                    popUpWinGame.SetActive(true);
                    skeletonWin.AnimationState.ClearTrack(0);
                    skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false);
                    yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false));
                    btnWinGame.SetActive(true);
                }
            }

            if (numberSkillEnemys[3] != 0 && healthPlayer > 0)
            {
                imgSkillAppear.SetActive(true);
                CreateFlyText(characterEnemy.skillsName[3], pointAppearNameSkillEnemy, 2);
                objDeactiveSkillEnemy[3].SetActive(true);
                objActiveSkillEnemy[3].SetActive(false);

                meshEnemy.sortingOrder = 8;

                yield return new WaitForSeconds(0.5f);

                numberSkillEnemys[2] = 0;

                skeletonAnimEnemy.state.ClearTrack(0);
                skeletonAnimEnemy.state.SetAnimation(0, "skill_2", false);

                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill2Players[numberEnemyChoosed]);

                yield return new WaitForSpineAnimationComplete(skeletonAnimEnemy.state.SetAnimation(0, "skill_2", false));

                imgSkillAppear.SetActive(false);

                if (_gameState == GameState.Lose)
                {
                    skeletonAnimEnemy.state.ClearTrack(0);
                    skeletonAnimEnemy.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);
                    yield return new WaitForSeconds(0.5f);

                    popUpWinGame.SetActive(true);
                    skeletonWin.AnimationState.ClearTrack(0);
                    skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false);
                    yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p2_win_begin", false));
                    btnWinGame.SetActive(true);
                }
            }

            meshEnemy.sortingOrder = 7;

            // The player answers only if it survived the enemy's whole turn.
            if (healthPlayer > 0)
            {

                MeshRenderer meshPlayer = skeletonAnimPlayer.GetComponent<MeshRenderer>();

                meshPlayer.sortingOrder = 8;

                animAtkPlayer.Play("Attack");

                skeletonAnimPlayer.state.ClearTrack(0);
                skeletonAnimPlayer.state.SetAnimation(0, "atk", false);

                FxSounds.THIS.fxSound.PlayOneShot(audioAtkPlayer[numberHeroUsing]);

                yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "atk", false));

                txtDamagePlayer.text = "0";

                slientSkeletonEnemy.gameObject.SetActive(false);

                if (_gameState == GameState.Win)
                {
                    skeletonAnimPlayer.state.ClearTrack(0);
                    skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                    FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);

                    yield return new WaitForSeconds(0.5f);

                    popUpWinGame.SetActive(true);
                    skeletonWin.AnimationState.ClearTrack(0);
                    skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false);
                    yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false));
                    btnWinGame.SetActive(true);
                }

                if (numberSkillPlayers[2] != 0 && healthEnemy > 0)
                {
                    imgSkillAppear.SetActive(true);
                    if (playerIsBoss)
                    {
                        CreateFlyText(characterPlayer.skillsName[2], pointAppearNameSkillPlayer,2);
                    }
                    else
                    {
                        CreateFlyText(normalCharacterPlayer.skillName, pointAppearNameSkillPlayer, 2);
                    }
                    objDeactiveSkillPlayer[2].SetActive(true);
                    objActiveSkillPlayer[2].SetActive(false);

                    meshPlayer.sortingOrder = 8;
                    yield return new WaitForSeconds(0.5f);

                    if (playerIsBoss)
                    {
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skill1Players[numberHeroUsing]);
                    }
                    else
                    {
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.skillMonsters[numberHeroUsing]);
                    }
                    skeletonAnimPlayer.state.ClearTrack(0);
                    skeletonAnimPlayer.state.SetAnimation(0, "skill_1", false);
                    yield return new WaitForSpineAnimationComplete(skeletonAnimPlayer.state.SetAnimation(0, "skill_1", false));

                    imgSkillAppear.SetActive(false);

                    if (_gameState == GameState.Win)
                    {
                        skeletonAnimPlayer.state.ClearTrack(0);
                        skeletonAnimPlayer.state.SetAnimation(0, "vic", true);
                        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.winGame);

                        yield return new WaitForSeconds(0.5f);

                        popUpWinGame.SetActive(true);
                        skeletonWin.AnimationState.ClearTrack(0);
                        skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false);
                        yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false));
                        btnWinGame.SetActive(true);
                    }
                }

                if (numberSkillPlayers[3] != 0 && healthEnemy > 0)
                {
                    imgSkillAppear.SetActive(true);
                    CreateFlyText(characterPlayer.skillsName[3], pointAppearNameSkillPlayer, 2);
                    objDeactiveSkillPlayer[3].SetActive(true);
                    objActiveSkillPlayer[3].SetActive(false);

                    meshPlayer.sortingOrder = 8;

                    yield return new WaitForSeconds(0.5f);

                    numberSkillPlayers[2] = 0;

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

                        yield return new WaitForSeconds(0.5f);

                        popUpWinGame.SetActive(true);
                        skeletonWin.AnimationState.ClearTrack(0);
                        skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false);
                        yield return new WaitForSpineAnimationComplete(skeletonWin.AnimationState.SetAnimation(0, "p1_win_begin", false));
                        btnWinGame.SetActive(true);
                    }
                }

                meshPlayer.sortingOrder = 7;
            }

            // With both turns done and no winner, the next round starts.
            if (_gameState == GameState.Playing)
            {
                StartCoroutine(RestartAll());
            }
        }
        canClick = true;
    }

    /// <summary>
    /// Takes a pooled object of type typeFont, writes str into the Text at child 0 of child 0,
    /// places it at postion and activates it. Only types 2 and 3 are requested here: type 2 for
    /// skill names and type 3 for damage numbers.
    /// </summary>
    private void CreateFlyText(string str, Vector3 postion, int typeFont)
    {
        GameObject obj = GetPoolingObject(typeFont);

        // The Text must sit at child 0 of child 0 in the prefab, or GetComponent returns null and
        // the next line fails.
        Text txt = obj.transform.GetChild(0).GetChild(0).GetComponent<Text>();

        txt.text = str;
        obj.transform.position = postion;

        obj.SetActive(true);
    }
    /// <summary>
    /// Back button handler. It opens the warning popup only when input is allowed and the popup is
    /// not already open.
    /// </summary>
    public void ClickBack()
    {
        if (canClick && !popUpWarning.activeInHierarchy)
        {
            popUpWarning.SetActive(true);
        }
    }

    /// <summary>
    /// Escape does nothing while any child of tranformPopUp is active. Otherwise it plays the click
    /// sound and opens the warning popup under the same conditions as ClickBack.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            foreach (Transform obj in tranformPopUp)
            {
                if (obj.gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            if (canClick && !popUpWarning.activeInHierarchy)
            {
                popUpWarning.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Opens the settings popup when input is allowed and it is not already showing; the click
    /// sound plays only in that case.
    /// </summary>
    public void ClickSetting()
    {
        if (canClick && !popUpSetting.activeInHierarchy)
        {
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);

            popUpSetting.SetActive(true);
        }
    }
}
