/*
 * Runs a three-tab shop (characters, hearts, gems) whose state is kept in PlayerPrefs keys indexed
 * by hero number 0–8: unlock flags, star levels, base HP/MP and the hero in use, plus the coin,
 * gem and heart balances. Start builds the per-hero star lists and the price tables, scales
 * objects to the aspect ratio, then SetUpShop syncs buttons and stars to the saved data. Buying,
 * upgrading and switching heroes each check the monster map canvas first. When it is interactable
 * and fully visible and no reset warning has been shown yet, popUpWarning opens and
 * numberResetProgressGame records which action ClickOkClearProgress should resume. The static
 * numberCharacterCliked carries the selected hero between click handlers, coroutines and the Spine
 * event callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using UnityEngine.UI;


public class ShopController : MonoBehaviour
{
	/// <summary>
	/// Objects whose vertical scale ScaleObjectFollowScreenSize sets from the screen aspect ratio.
	/// </summary>
	public GameObject[] objsScale;
    /// <summary>
    /// Index of the visible tab: 0 characters, 1 hearts, 2 gems, matching the branches of
    /// ShowEffectShop. It also indexes characterGemHeartPanels, animBtnShops and scrollRectShops,
    /// so each needs at least three entries.
    /// </summary>
    public int numberMapShopOpened = 0;
    public CanvasGroup[] characterGemHeartPanels;
    public Animation[] animBtnShops;
	public GameObject popUpCharacterProfile;
	public GameObject popUpCharacterUpGrade;
    /// <summary>
    /// Static, so the hero picked in one handler is still there for later confirms, the coroutines
    /// and AppearCharacter. ShowEffectUpgradeCharacter can move it on to the next hero after a max
    /// upgrade.
    /// </summary>
    public static int numberCharacterCliked;
    public ScrollSnapRect[] scrollRectShops;
    public Button btnCharacter;
    public List<List<GameObject>> newList;
    /// <summary>
    /// Input blocker shown from the start of ShowEffectUpgradeCharacter until its last step.
    /// </summary>
    public GameObject lockAllScreen;
    public GameObject[] skeletonHearts;
    public GameObject[] skeletonGems;
    public GameObject[] allEffectCharacters;
    public SkeletonAnimation[] characterSkeletons;
    public SkeletonAnimation[] upgradeSkeletons;
    /// <summary>
    /// Per-hero marker for the hero in use. The switching code turns it on for the new hero and off
    /// for the one read from CurrentHeroUsing.
    /// </summary>
    public GameObject[] effectCharacters;
    /// <summary>
    /// The per-hero button arrays below are indexed 0–8. For the hero in use the code shows the
    /// upgrade button below level 5, or the max marker at level 5. For other owned heroes it shows
    /// the use button.
    /// </summary>
    public GameObject[] btnBuys;
    public GameObject[] btnUpgrades;
    public Text[] txtCoinUpgrades;
    public GameObject[] objBtnMaxUpgrades;
    public GameObject[] objBtnUses;
	/// <summary>
	/// One list per hero of star objects, where entry j stands for level j+1. CompleteBuyCharacter
	/// lights entries 0–4, so each list needs at least five.
	/// </summary>
	public List<GameObject> star0;
	public List<GameObject> star1;
	public List<GameObject> star2;
	public List<GameObject> star3;
	public List<GameObject> star4;
	public List<GameObject> star5;
	public List<GameObject> star6;
	public List<GameObject> star7;
	public List<GameObject> star8;
	/// <summary>
	/// Filled in ScaleObjectFollowScreenSize in hero order, so stars[i] belongs to hero i. It must
	/// be filled before SetUpShop reads it.
	/// </summary>
	List<List<GameObject>> stars;

    public SkeletonAnimation effectSkeletons;
    public SkeletonAnimation[] characterBuys;
    public GameObject objPanelBuyCharacter;
	public GameObject objEffectStar;
    /// <summary>
    /// Set at the end of ShowEffectBuyCharacter. CompleteBuyCharacter does nothing until it is true
    /// and then clears it, so a tap during the effect, or a second tap, is ignored.
    /// </summary>
    bool completeBuyHero = false;
    public GameObject popUpBuyCharacter;
    public GameObject popUpHeart;
    public GameObject popUpNotification;
    public Text txtOfNotification;
    public Button btnRewardHeart;
    public Button btnRewardGems;
    /// <summary>
    /// Parallel price tables: gemsBuyHeart[k] gems buy numberHeartBuys[k] hearts.
    /// </summary>
    List<int> gemsBuyHeart;
    List<int> numberHeartBuys;
    List<int> numberGemsBuys;
    /// <summary>
    /// Heart pack picked in BuyMoreHeart, read again by AcceptBuyHeart after the player confirms.
    /// </summary>
    int indexHeartClick;
    public GameObject objBtnRemoveAds;
    public GameObject btnUsePopUpInformation;
    public GameObject popUpWarning;
    /// <summary>
    /// When set, the next ClickAgreeInNotification plays the unlock effect for
    /// numberCharacterCliked without charging gems.
    /// </summary>
    bool isHaveCharacterUnlock = false;
    /// <summary>
    /// Deferred action behind popUpWarning: 1 buy, 2 upgrade, 3 use from the list, 4 use from the
    /// profile popup. Each path sets it when it opens the warning.
    /// </summary>
    int numberResetProgressGame;
    /// <summary>
    /// When set, the next notification confirm switches to the gems tab.
    /// </summary>
    bool isNotEnoughtGems = false;
	// Use this for initialization
	void Start ()
    {
        if (PlayerPrefs.GetInt("RemoveAds") == 1)
        {
            objBtnRemoveAds.SetActive(false);
        }
		// Must exist before ScaleObjectFollowScreenSize adds the star lists into it.
		stars = new List<List<GameObject>>();
        // Index k of the two lists forms one pack, e.g. index 2 trades 640 gems for 80 hearts.
        gemsBuyHeart = new List<int> { 60, 200, 640, 2240, 7600 };
        numberHeartBuys = new List<int> { 5, 20, 80, 320, 1280 };
        numberGemsBuys = new List<int> { 500, 1200, 3000, 5000, 8000, 19000 };
        // Order matters: this call fills stars, which SetUpShop indexes next.
        ScaleObjectFollowScreenSize();
        SetUpShop();
    }

    /// <summary>
    /// Subscribed to effectSkeletons only while ShowEffectBuyCharacter runs. On the "in_char" event
    /// it reveals the selected hero's buy skeleton, looping "vic". Any other event is ignored.
    /// </summary>
    void AppearCharacter(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name.Equals("in_char"))
        {
            characterBuys[numberCharacterCliked].gameObject.SetActive(true);
            characterBuys[numberCharacterCliked].state.ClearTrack(0);
            characterBuys[numberCharacterCliked].state.SetAnimation(0, "vic", true);
        }
    }

    public void ShowInformationCharacterUsing()
    {
        // Opens the profile popup for the saved hero in use.
        numberCharacterCliked = PlayerPrefs.GetInt("CurrentHeroUsing");
        ClickInformationPlayer(numberCharacterCliked);
    }

    /// <summary>
    /// Rebuilds the character tab from PlayerPrefs. It runs from Start and each time tab 0 is
    /// opened.
    /// </summary>
    void SetUpShop()
    {
        int currentHeroUsing = PlayerPrefs.GetInt("CurrentHeroUsing");
        // The hero count is fixed at 9, so every per-hero array and stars need at least 9 entries.
        for (int i = 0; i < 9; i++)
        {
            if (PlayerPrefs.GetInt("CharacterUnlock" + i) == 1)
            {                
                btnBuys[i].SetActive(false);
            }            
			// Lights stars 0 to level−1. A missing key reads as 0 and lights none, while level 5
			// lights all five.
			for (int j = 0; j < PlayerPrefs.GetInt("CharacterLevel" + i); j++)
            {
                stars[i][j].SetActive(true);
            }
        }
		objBtnUses[currentHeroUsing].SetActive(false);
		// Hides the upgrade button, shows the use button and clears the marker for each hero
		// indexed below the one in use. Heroes above it keep whatever state the scene or earlier
		// calls gave them.
		for (int i = 0; i < currentHeroUsing; i++)
		{
			btnUpgrades [i].SetActive(false);
			objBtnUses [i].SetActive (true);
			effectCharacters[i].SetActive(false);
		}

		// Levels 0–4 show the price of the next level, e.g. level 2 shows coinsUpgrade[3]. At
		// level 4 this reads index 5, so coinsUpgrade needs at least six entries.
		if (PlayerPrefs.GetInt ("CharacterLevel" + currentHeroUsing) < 5) {
			btnUpgrades[currentHeroUsing].SetActive(true);
			txtCoinUpgrades[currentHeroUsing].text = ManagerDatabase.THIS.upgradePlayers[currentHeroUsing].coinsUpgrade [PlayerPrefs.GetInt ("CharacterLevel" + currentHeroUsing) +1] .ToString ();			
		} else {
			objBtnMaxUpgrades [currentHeroUsing].SetActive (true);
		}
    }    	

	/// <summary>
	/// Confirm on the warning popup. It sets isFirstShowReset so later actions skip the warning,
	/// zeroes SaveDataGame, then resumes the action stored in numberResetProgressGame.
	/// </summary>
	public void ClickOkClearProgress()
	{
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        TopBgMenuController.THIS.isFirstShowReset = true;
        popUpWarning.SetActive(false);        
		PlayerPrefs.SetInt ("SaveDataGame", 0);
        if (numberResetProgressGame == 1)
        {
            // Deferred buy: true means gems are charged once the effect ends.
            StartCoroutine(ShowEffectBuyCharacter(true));
        }
        else if (numberResetProgressGame == 2)
        {
            StartCoroutine(ShowEffectUpgradeCharacter());
        }
        else if (numberResetProgressGame == 3)
        {
            // Deferred switch from the list, repeating UseCharacter's switching steps without its
            // canvas check.
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);

            // Health text shows base HP as both current and max, e.g. "120/120".
            TopBgMenuController.THIS.txtHealth.text = PlayerPrefs.GetInt("BaseHp" + numberCharacterCliked) + "/" + PlayerPrefs.GetInt("BaseHp" + numberCharacterCliked);
            objBtnUses[numberCharacterCliked].SetActive(false);
            if (PlayerPrefs.GetInt("CharacterLevel" + numberCharacterCliked) < 5)
            {
                btnUpgrades[numberCharacterCliked].SetActive(true);
                txtCoinUpgrades[numberCharacterCliked].text = ManagerDatabase.THIS.upgradePlayers[numberCharacterCliked].coinsUpgrade[PlayerPrefs.GetInt("CharacterLevel" + numberCharacterCliked) + 1].ToString();
            }
            else
            {
                objBtnMaxUpgrades[numberCharacterCliked].SetActive(true);
            }
            effectCharacters[numberCharacterCliked].SetActive(true);

            // The old hero is read before CurrentHeroUsing is overwritten, so its buttons and
            // marker can be reverted. If it is the same hero, these lines override the ones above:
            // its use button ends up on and its marker off.
            int tempIndex = PlayerPrefs.GetInt("CurrentHeroUsing");
            objBtnUses[tempIndex].SetActive(true);
            effectCharacters[tempIndex].SetActive(false);
            if (PlayerPrefs.GetInt("CharacterLevel" + tempIndex) < 5)
            {
                btnUpgrades[tempIndex].SetActive(false);
            }
            else
            {
                objBtnMaxUpgrades[tempIndex].SetActive(false);
            }   
           
            PlayerPrefs.SetInt("CurrentHeroUsing", numberCharacterCliked);     
            PlayerPrefs.Save();
        }
        else if (numberResetProgressGame == 4)
        {
            // isFirstShowReset is already true, so UseCharacter switches without reopening the
            // warning.
            UseCharacter(numberCharacterCliked);
            btnUsePopUpInformation.SetActive(false);
            popUpCharacterProfile.SetActive(false);
        }

        // Runs after every case, including when no case matches. The coroutines started in cases 1
        // and 2 have only run up to their first yield at this point.
        MonsterMapController.THIS.dataGame.currentHp = MonsterMapController.THIS.currentHp;
        MonsterMapController.THIS.dataGame.currentMp = MonsterMapController.THIS.currentMp;
        MonsterMapController.THIS.dataGame.baseHp = TopBgMenuController.THIS.baseHp;
        MonsterMapController.THIS.dataGame.baseMp = TopBgMenuController.THIS.baseMp;

        TopBgMenuController.THIS.imgSildeHealth.fillAmount = 1;
    }

    /// <summary>
    /// Cancel closes the buy or upgrade popup if either is open, and the warning.
    /// numberResetProgressGame keeps its value until the next warning sets it again.
    /// </summary>
    public void ClickCancerClearProgress()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        if (popUpBuyCharacter.activeInHierarchy)
        {
            popUpBuyCharacter.SetActive(false);            
        }
        if (popUpCharacterUpGrade.activeInHierarchy)
        {
            popUpCharacterUpGrade.SetActive(false);
        }
        popUpWarning.SetActive(false);
    }

    /// <summary>
    /// Makes hero the one in use. If the map canvas is not interactable it switches at once.
    /// Otherwise it opens the warning with case 3 when the reset has not been shown and the map
    /// alpha is exactly 1, and switches directly in all other cases.
    /// </summary>
    public void UseCharacter(int hero)
    {
        if (!MonsterMapController.THIS.canvasGroupMonsterMap.interactable)
        {
            // The first and last branches run the same switching steps.
            numberCharacterCliked = hero;
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);

            TopBgMenuController.THIS.txtHealth.text = PlayerPrefs.GetInt("BaseHp" + hero) + "/" + PlayerPrefs.GetInt("BaseHp" + hero);
            objBtnUses[hero].SetActive(false);
            if (PlayerPrefs.GetInt("CharacterLevel" + hero) < 5)
            {
                btnUpgrades[hero].SetActive(true);
                txtCoinUpgrades[hero].text = ManagerDatabase.THIS.upgradePlayers[hero].coinsUpgrade[PlayerPrefs.GetInt("CharacterLevel" + hero) + 1].ToString();
            }
            else
            {
                objBtnMaxUpgrades[hero].SetActive(true);
            }
            effectCharacters[hero].SetActive(true);

            // Same revert of the previous hero as in ClickOkClearProgress, including the override
            // when hero is already in use.
            int tempIndex = PlayerPrefs.GetInt("CurrentHeroUsing");
            objBtnUses[tempIndex].SetActive(true);
            effectCharacters[tempIndex].SetActive(false);
            if (PlayerPrefs.GetInt("CharacterLevel" + tempIndex) < 5)
            {
                btnUpgrades[tempIndex].SetActive(false);
            }
            else
            {
                objBtnMaxUpgrades[tempIndex].SetActive(false);
            }            
            PlayerPrefs.SetInt("CurrentHeroUsing", hero);            
            PlayerPrefs.Save();
        }
        else
        {
            // Exact comparison, so a map that is still fading skips the warning and switches
            // directly.
            if(!TopBgMenuController.THIS.isFirstShowReset && MonsterMapController.THIS.canvasGroupMonsterMap.alpha == 1)
            {
                popUpWarning.SetActive(true);
                numberCharacterCliked = hero;
                numberResetProgressGame = 3;
            }
            else
            {
                numberCharacterCliked = hero;
                FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
                
                TopBgMenuController.THIS.txtHealth.text = PlayerPrefs.GetInt("BaseHp" + hero) + "/" + PlayerPrefs.GetInt("BaseHp" + hero);
                objBtnUses[hero].SetActive(false);
                if (PlayerPrefs.GetInt("CharacterLevel" + hero) < 5)
                {
                    btnUpgrades[hero].SetActive(true);
                    txtCoinUpgrades[hero].text = ManagerDatabase.THIS.upgradePlayers[hero].coinsUpgrade[PlayerPrefs.GetInt("CharacterLevel" + hero) + 1].ToString();
                }
                else
                {
                    objBtnMaxUpgrades[hero].SetActive(true);
                }
                effectCharacters[hero].SetActive(true);

                int tempIndex = PlayerPrefs.GetInt("CurrentHeroUsing");
                objBtnUses[tempIndex].SetActive(true);
                effectCharacters[tempIndex].SetActive(false);
                if (PlayerPrefs.GetInt("CharacterLevel" + tempIndex) < 5)
                {
                    btnUpgrades[tempIndex].SetActive(false);
                }
                else
                {
                    objBtnMaxUpgrades[tempIndex].SetActive(false);
                }

                PlayerPrefs.SetInt("CurrentHeroUsing", hero);
                PlayerPrefs.Save();
            }           
        }        
    }

    /// <summary>
    /// Profile-popup version of UseCharacter. It stores case 4 and leaves the profile open when the
    /// warning is shown, and closes the profile after a direct switch.
    /// </summary>
    public void ClickUseInPopUpInformation()
    {
        if (!MonsterMapController.THIS.canvasGroupMonsterMap.interactable)
        {
            UseCharacter(numberCharacterCliked);
            btnUsePopUpInformation.SetActive(false);
            popUpCharacterProfile.SetActive(false);
        }
        else
        {
            if (!TopBgMenuController.THIS.isFirstShowReset && MonsterMapController.THIS.canvasGroupMonsterMap.alpha == 1)
            {
                popUpWarning.SetActive(true);                
                numberResetProgressGame = 4;
            }
            else
            {
                UseCharacter(numberCharacterCliked);
                btnUsePopUpInformation.SetActive(false);
                popUpCharacterProfile.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the upgrade confirm only when coins cover the next level's price, e.g. level 2 needs
    /// coinsUpgrade[3].
    /// </summary>
    public void ShowPopUpUpgrade(int numberHero)
	{
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        numberCharacterCliked = numberHero;
		int currentLevel = PlayerPrefs.GetInt ("CharacterLevel" + numberHero);
		if (PlayerPrefs.GetInt ("YourCoins") >= ManagerDatabase.THIS.upgradePlayers [numberHero].coinsUpgrade [currentLevel +1]) {
			popUpCharacterUpGrade.SetActive (true);
		} else {
            // isNotEnoughtGems is not set here, so confirming this notice just closes it.
            popUpNotification.GetComponent<PopUpNotifications>().ShowFull("You do not have enough coins.Please fight to earn more Coins!");
            TopBgMenuController.THIS.animCoins.Play("NotEnought");
        }
	}
	
	/// <summary>
	/// Same gate as UseCharacter, with case 2 as the deferred action.
	/// </summary>
	public void UpgradeCharacter()
	{
        if (!MonsterMapController.THIS.canvasGroupMonsterMap.interactable)
        {
            StartCoroutine(ShowEffectUpgradeCharacter());
        }
        else
        {
            if (!TopBgMenuController.THIS.isFirstShowReset && MonsterMapController.THIS.canvasGroupMonsterMap.alpha == 1)
            {
                popUpWarning.SetActive(true);
                numberResetProgressGame = 2;
            }
            else
            {
                StartCoroutine(ShowEffectUpgradeCharacter());
            }
        }	
	}
	
	/// <summary>
	/// Upgrades numberCharacterCliked by one level. It adds the next level's HP/MP increments,
	/// charges coins and lights stars, then waits for one play of the upgrade animation before
	/// updating the buttons. Reaching level 5 also tells the player whether the next hero can be
	/// unlocked.
	/// </summary>
	IEnumerator ShowEffectUpgradeCharacter()
	{		
		lockAllScreen.SetActive (true);
        GoogleAnalyticsManager.THIS.LogEventMoreParameter("Upgrade", "Upgrade Character", "Upgrade Character", numberCharacterCliked);
        // Read before the level is raised. Prices and increments below use currentLevel + 1 as the
        // target level.
        int currentLevel = PlayerPrefs.GetInt("CharacterLevel" + numberCharacterCliked);
		popUpCharacterUpGrade.SetActive (false);
		upgradeSkeletons [numberCharacterCliked].gameObject.SetActive (true);
		characterSkeletons [numberCharacterCliked].state.ClearTrack (0);
		characterSkeletons [numberCharacterCliked].state.SetAnimation (0, "vic", true);
		upgradeSkeletons [numberCharacterCliked].state.ClearTrack (0);
		upgradeSkeletons [numberCharacterCliked].state.SetAnimation (0, "UpLever", true);
		FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.levelUp);
		// For example, at level 2 with BaseHp 100 and baseHpUpgrade[3] of 20, the new BaseHp is
		// 120.
		int baseHp = ManagerDatabase.THIS.upgradePlayers [numberCharacterCliked].baseHpUpgrade [PlayerPrefs.GetInt ("CharacterLevel" + numberCharacterCliked) + 1];
		int baseMp = ManagerDatabase.THIS.upgradePlayers [numberCharacterCliked].baseMpUpgrade [PlayerPrefs.GetInt ("CharacterLevel" + numberCharacterCliked) + 1];
		int addHp = PlayerPrefs.GetInt ("BaseHp" + numberCharacterCliked) + baseHp;
		int addMp = PlayerPrefs.GetInt ("BaseMp" + numberCharacterCliked) + baseMp;
		PlayerPrefs.SetInt ("BaseHp" + numberCharacterCliked, addHp);
		PlayerPrefs.SetInt ("BaseMp" + numberCharacterCliked, addMp);
		// The coin balance was checked in ShowPopUpUpgrade before the confirm opened.
		int yourcoins = PlayerPrefs.GetInt ("YourCoins") - ManagerDatabase.THIS.upgradePlayers [numberCharacterCliked].coinsUpgrade [currentLevel + 1];
		PlayerPrefs.SetInt ("YourCoins", yourcoins);
		TopBgMenuController.THIS.txtNumberCoins.text = PlayerPrefs.GetInt ("YourCoins").ToString ();
		PlayerPrefs.SetInt ("CharacterLevel" + numberCharacterCliked, currentLevel + 1);
		// Lights stars 0 to currentLevel, one star per level of the new total.
		for (int i = 0; i < currentLevel + 1; i++) {
			stars [numberCharacterCliked][i].SetActive (true);
		}		

        int health = PlayerPrefs.GetInt ("BaseHp" + numberCharacterCliked);
		TopBgMenuController.THIS.txtHealth.text = health + "/" + health;
		// A non-looping "UpLever" replaces the looping one set above, so the wait ends after a
		// single play.
		yield return new WaitForSpineAnimationComplete (upgradeSkeletons [numberCharacterCliked].state.SetAnimation (0, "UpLever", false));
		characterSkeletons [numberCharacterCliked].state.ClearTrack (0);
		characterSkeletons [numberCharacterCliked].state.SetAnimation (0, "idle_1", true);
		upgradeSkeletons [numberCharacterCliked].gameObject.SetActive (false);				
		// currentLevel 4 means the hero has just reached the maximum level 5.
		if (currentLevel == 4) {
			btnUpgrades [numberCharacterCliked].SetActive (false);
			objBtnMaxUpgrades [numberCharacterCliked].SetActive (true);
            PlayerPrefs.SetInt("MaxLevel" + numberCharacterCliked, 1);
            GooglePlayServiceController.THIS.CheckAchievementOwned5Star(numberCharacterCliked);
            //Unlock Hero    
            if (numberCharacterCliked != 8) {
                numberCharacterCliked++;
                if (PlayerPrefs.GetInt("DefeatBoss" + numberCharacterCliked) == 0)
                {
                    txtOfNotification.text = "You need to defeat \"" + ManagerDatabase.THIS.characterPlayers[numberCharacterCliked].name + "\" to unlock " + ManagerDatabase.THIS.characterPlayers[numberCharacterCliked].sex + "!";
                    popUpNotification.SetActive(true);
                }
                else
                {
                    isHaveCharacterUnlock = true;
                    txtOfNotification.text = ManagerDatabase.THIS.characterPlayers[numberCharacterCliked].name + " is unlocked!";
                    popUpNotification.SetActive(true);
                }                
            }            
        } else {
			// Shows the price of the level after the new one, e.g. going from 2 to 3 shows
			// coinsUpgrade[4].
			txtCoinUpgrades [numberCharacterCliked].text = ManagerDatabase.THIS.upgradePlayers [numberCharacterCliked].coinsUpgrade [currentLevel + 2].ToString ();
		}
        PlayerPrefs.Save ();

        // Input is released only after the animation and every PlayerPrefs update.
        lockAllScreen.SetActive(false);
	}
    /// <summary>
    /// Flags are checked in order, so an armed unlock wins over the gems redirect. Each flag is
    /// cleared when it is used.
    /// </summary>
    public void ClickAgreeInNotification()
    {        
        if (isHaveCharacterUnlock)
        {
            isHaveCharacterUnlock = false;
            popUpNotification.SetActive(false);
            // false: the unlock was earned, so no gems are charged.
            StartCoroutine(ShowEffectBuyCharacter(false));
        }
        else if (isNotEnoughtGems)
        {
            isNotEnoughtGems = false;
            // Sends the player to the gems tab.
            ButtonCharacterGemHeartClicked(2);
            popUpNotification.SetActive(false);
        }   
        else
        {
            popUpNotification.SetActive(false);
        }   
    }

    public void BuyHeroInPopupInformation()
    {
        ShowPopUpBuyCharacter(numberCharacterCliked);
    }

    /// <summary>
    /// Opens the buy confirm when gems cover gemBuys. numberCharacterCliked is only updated on that
    /// branch.
    /// </summary>
    public void ShowPopUpBuyCharacter(int numberHero)
    {
        if (PlayerPrefs.GetInt("YourGems") >= ManagerDatabase.THIS.upgradePlayers[numberHero].gemBuys)
        {		
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            numberCharacterCliked = numberHero;            
            popUpBuyCharacter.SetActive(true);       	
        } else
        {
            popUpNotification.GetComponent<PopUpNotifications>().ShowFull("You do not have enough gems.Please buy or watch ads to get more gems!");
            isNotEnoughtGems = true;
            TopBgMenuController.THIS.animGems.Play("NotEnought");
        }	
    }

	/// <summary>
	/// Same gate as UseCharacter, with case 1 as the deferred action.
	/// </summary>
	public void BuyNewCharacter()
	{
        if (!MonsterMapController.THIS.canvasGroupMonsterMap.interactable)
        {
            StartCoroutine(ShowEffectBuyCharacter(true));
        }
        else
        {
            if (!TopBgMenuController.THIS.isFirstShowReset && MonsterMapController.THIS.canvasGroupMonsterMap.alpha == 1)
            {
                popUpWarning.SetActive(true);
                numberResetProgressGame = 1;
            }
            else
            {
                StartCoroutine(ShowEffectBuyCharacter(true));
            }
        }        
	}		
	
	/// <summary>
	/// Plays the buy effect while AppearCharacter is subscribed, so the "in_char" event reveals the
	/// hero mid-animation. When isBuy is true, gemBuys is then deducted and saved. It ends by
	/// showing the star effect and arming CompleteBuyCharacter.
	/// </summary>
	IEnumerator ShowEffectBuyCharacter(bool isBuy)
	{
		FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.buyCharacter);
        objPanelBuyCharacter.SetActive(true);
		effectSkeletons.gameObject.SetActive(true);
		effectSkeletons.state.Event += AppearCharacter;
		effectSkeletons.state.ClearTrack(0);
		effectSkeletons.state.SetAnimation(0, "eft_buy_char", false);
		FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.effectBuy);
        // A second SetAnimation call restarts the same clip, and the wait follows that entry to
        // its end.
        yield return new WaitForSpineAnimationComplete (effectSkeletons.state.SetAnimation(0, "eft_buy_char", false));
        // Unsubscribes so later animations on effectSkeletons do not reveal a hero.
        effectSkeletons.state.Event -= AppearCharacter;
        if (isBuy)
        {       
            GoogleAnalyticsManager.THIS.LogEventMoreParameter("Buy Character", "Buy New Character", "Buy New Character", ManagerDatabase.THIS.upgradePlayers[numberCharacterCliked].gemBuys);
            int yourgems = PlayerPrefs.GetInt("YourGems") - ManagerDatabase.THIS.upgradePlayers[numberCharacterCliked].gemBuys;
            PlayerPrefs.SetInt("YourGems", yourgems);
            TopBgMenuController.THIS.txtNumberGems.text = PlayerPrefs.GetInt("YourGems").ToString();
            PlayerPrefs.Save();
        }
        objEffectStar.SetActive(true);     
        completeBuyHero = true;
    }

    /// <summary>
    /// Finalizes a buy or unlock once the effect has finished. Each hero indexed below the new one
    /// is marked unlocked and maxed at five stars, with base HP/MP raised to its five-star values.
    /// The new hero then becomes the one in use and the newest unlock.
    /// </summary>
    public void CompleteBuyCharacter()
    {
        if (completeBuyHero)
        {
            completeBuyHero = false;
            int currentHeroUsing = PlayerPrefs.GetInt("CurrentHeroUsing");
            effectCharacters[currentHeroUsing].SetActive(false);
            objPanelBuyCharacter.SetActive(false);

            // For example, acquiring hero 3 maxes heroes 0, 1 and 2, running the mission and
            // achievement checks for each.
            for (int i = 0; i < numberCharacterCliked; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Three mission slots, Mission0 to Mission2.
                    int valueMission = PlayerPrefs.GetInt("Mission" + j);
                    TopBgMenuController.THIS.CheckOwnedNewCharacter(valueMission, i); //Check Achievement Unlock New Character
                    TopBgMenuController.THIS.CheckOwnedCharacter5Star(valueMission, i); // Check Achievement Upgrade Character
                }
                GooglePlayServiceController.THIS.CheckAchievementOwned5Star(i);

                    PlayerPrefs.SetInt("CharacterUnlock" + i, 1);
                    PlayerPrefs.SetInt("MaxLevel" + i, 1);
                for (int j = 0; j < 5; j++)
                {
                    stars[i][j].SetActive(true);
                }
                btnUpgrades[i].SetActive(false);
                int hpMax = ManagerDatabase.THIS.characterPlayers[i].hpFiveStar;
                int mpMax = ManagerDatabase.THIS.characterPlayers[i].mpFiveStar;
                PlayerPrefs.SetInt("CharacterLevel" + i, 5);

                // Only raises the stats, so a base value already above the five-star value is
                // kept.
                if(PlayerPrefs.GetInt("BaseHp" + i) < hpMax)
                {
                    PlayerPrefs.SetInt("BaseHp" + i, hpMax);
                }

                if (PlayerPrefs.GetInt("BaseMp" + i) < mpMax)
                {
                    PlayerPrefs.SetInt("BaseMp" + i, mpMax);
                }

                btnBuys[i].SetActive(false);
                objBtnUses[i].SetActive(true);
            }

            // The new hero becomes the one in use; the old hero's marker was turned off above.
            effectCharacters[numberCharacterCliked].SetActive(true);

            characterBuys[numberCharacterCliked].gameObject.SetActive(false);
            btnBuys[numberCharacterCliked].SetActive(false);
            PlayerPrefs.SetInt("CharacterUnlock" + numberCharacterCliked, 1);
            PlayerPrefs.SetInt("CurrentHeroUsing", numberCharacterCliked);
            PlayerPrefs.SetInt("NewestCharacterUnlock", numberCharacterCliked);
            GooglePlayServiceController.THIS.CheckAchievementOwnedCharacter(numberCharacterCliked);

            for (int j = 0; j < 3; j++)
            {
                int valueMission = PlayerPrefs.GetInt("Mission" + j);
                TopBgMenuController.THIS.CheckOwnedNewCharacter(valueMission, numberCharacterCliked); //Check Achievement Unlock New Character
            }

            // CharacterLevel is not written for the new hero here. A missing key reads as 0, so
            // the price shown would be coinsUpgrade[1].
            objBtnUses[numberCharacterCliked].SetActive(false);
            btnUpgrades[numberCharacterCliked].SetActive(true);
			txtCoinUpgrades [numberCharacterCliked].text = ManagerDatabase.THIS.upgradePlayers [numberCharacterCliked].coinsUpgrade [PlayerPrefs.GetInt ("CharacterLevel" + numberCharacterCliked) +1] .ToString ();
			int health = PlayerPrefs.GetInt ("BaseHp" + numberCharacterCliked);
			TopBgMenuController.THIS.txtHealth.text = health + "/" + health;			
            effectSkeletons.gameObject.SetActive(false);
            characterBuys[numberCharacterCliked].gameObject.SetActive(false);            
			objEffectStar.SetActive (false);
            // Closes whichever entry popup started the buy.
            if (popUpBuyCharacter.activeInHierarchy)
            {
                popUpBuyCharacter.SetActive(false);
            }
            if (popUpCharacterProfile.activeInHierarchy)
            {
                popUpCharacterProfile.SetActive(false);
            }
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Reopens the last tab, which is the character tab until the player picks another.
    /// </summary>
    public void ShowCharacterOrGemsShop()
    {
        ShowEffectShop(numberMapShopOpened);
        scrollRectShops[numberMapShopOpened].btnPreview.SetActive(false);
        scrollRectShops[numberMapShopOpened].btnNext.SetActive(true);
        characterGemHeartPanels[numberMapShopOpened].alpha = 1;
        characterGemHeartPanels[numberMapShopOpened].blocksRaycasts = true;
        animBtnShops[numberMapShopOpened].Play("BtnShopShow");
    }

    /// <summary>
    /// Rounds the aspect ratio to two decimals and sets the y scale to 1.5 / ratio. For example,
    /// 1920x1080 gives 1.78 and a scale of about 0.843, while 4:3 gives 1.33 and about 1.128. It
    /// then fills stars.
    /// </summary>
    void ScaleObjectFollowScreenSize()
    {
        float screenRatio = (float)Screen.width / Screen.height;
        float roundValue = Mathf.Round(screenRatio * 100f) / 100f;
        for (int i = 0; i < objsScale.Length; i++)
        {
            objsScale[i].transform.localScale = new Vector3(1, 1 / roundValue * 1.5f, 1);
        }
		
        // The order here maps star0..star8 to hero indexes 0..8.
        stars.Add(star0);
        stars.Add(star1);	
        stars.Add(star2);	
        stars.Add(star3);	
        stars.Add(star4);	        
        stars.Add(star5);	        
        stars.Add(star6);
        stars.Add(star7);	        
        stars.Add(star8);	
    }

    /// <summary>
    /// Switches tabs, ignoring a click on the tab already open. The old tab is hidden before
    /// numberMapShopOpened changes, and the new tab's scroll returns to page 1.
    /// </summary>
    public void ButtonCharacterGemHeartClicked(int number)
    {        
        if (numberMapShopOpened != number)
        {
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            // Called with the new index before numberMapShopOpened is updated.
            ShowEffectShop(number);
            animBtnShops[numberMapShopOpened].Play("BtnShopHide");
            characterGemHeartPanels[numberMapShopOpened].alpha = 0;
            characterGemHeartPanels[numberMapShopOpened].blocksRaycasts = false;
            numberMapShopOpened = number;
            animBtnShops[number].Play("BtnShopShow");
            scrollRectShops[number].btnPreview.SetActive(false);            
            scrollRectShops[number].btnNext.SetActive(true);
		    scrollRectShops [number].SetPage (1);
            characterGemHeartPanels[number].alpha = 1;
            characterGemHeartPanels[number].blocksRaycasts = true;
        }
    }

    /// <summary>
    /// Hides the open tab but keeps numberMapShopOpened, so ShowCharacterOrGemsShop reopens the
    /// same tab.
    /// </summary>
    public void ResetShopWhenBack()
    {
        animBtnShops[numberMapShopOpened].Play("BtnShopHide");
        characterGemHeartPanels[numberMapShopOpened].alpha = 0;
        characterGemHeartPanels[numberMapShopOpened].blocksRaycasts = false;
    }

    /// <summary>
    /// Stores the hero so later buy or use actions from the profile popup act on it.
    /// </summary>
    public void ClickInformationPlayer(int number)
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        numberCharacterCliked = number;
        popUpCharacterProfile.SetActive(true);
    }

    /// <summary>
    /// number must be 0–4. An exact balance passes, e.g. 60 gems can buy pack 0.
    /// </summary>
    public void BuyMoreHeart(int number)
    {        
        indexHeartClick = number;
        if (PlayerPrefs.GetInt("YourGems") - gemsBuyHeart[number] >= 0)
        { 
            popUpHeart.GetComponent<PopUpHearts>().SetInformationText("Do you want to use " + gemsBuyHeart[indexHeartClick] + " Gems to give " + numberHeartBuys[indexHeartClick] + " hearts?");
            popUpHeart.SetActive(true);            
        }
        else
        {
            popUpNotification.GetComponent<PopUpNotifications>().ShowFull("You do not have enough gems.Please buy or watch ads to get more gems!");
            isNotEnoughtGems = true;
            TopBgMenuController.THIS.animGems.Play("NotEnought");
        }
    }

    /// <summary>
    /// The balance was checked in BuyMoreHeart when the confirm opened. The new totals are shown,
    /// animated and then saved.
    /// </summary>
    public void AcceptBuyHeart()
    {
        GoogleAnalyticsManager.THIS.LogEventMoreParameter("Buy Heart", "Buy Heart", "Buy Heart", numberHeartBuys[indexHeartClick]);
        popUpHeart.SetActive(false);
        int tempGems = PlayerPrefs.GetInt("YourGems") - gemsBuyHeart[indexHeartClick];
        int tempHeart = PlayerPrefs.GetInt("YourHearts") + numberHeartBuys[indexHeartClick];
        TopBgMenuController.THIS.txtNumberHeart.text = tempHeart.ToString();
        TopBgMenuController.THIS.txtNumberGems.text = tempGems.ToString();
        TopBgMenuController.THIS.animHeart.Play("AddMore");
        TopBgMenuController.THIS.animGems.Play("Sub");
        PlayerPrefs.SetInt("YourGems", tempGems);  
        PlayerPrefs.SetInt("YourHearts", tempHeart);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Switches the tab-specific effects on or off: heart and gem skeletons, the character effects
    /// and the marker on the hero in use. Tab 0 also reruns SetUpShop and checks for an earned
    /// unlock.
    /// </summary>
    void ShowEffectShop(int number)
    {
        if(number == 0)
        {
            GoogleAnalyticsManager.THIS.LogEventMiniParameter("Shop Character", "Click Shop Character");
            SetUpShop();
            for (int i = 1; i < 9; i++)
            {
                // Finds the first hero, from 1 up, who is still locked, whose previous hero is
                // maxed and whose boss is beaten. For example, hero 3 qualifies when
                // CharacterUnlock3 is 0, MaxLevel2 is 1 and DefeatBoss3 is 1. The break limits
                // this to one notice per opening.
                if (PlayerPrefs.GetInt("CharacterUnlock" + i) == 0 && PlayerPrefs.GetInt("MaxLevel" + (i-1)) == 1 && PlayerPrefs.GetInt("DefeatBoss" + i) == 1)
                {                    
                    numberCharacterCliked = i;
                    isHaveCharacterUnlock = true;
                    txtOfNotification.text = ManagerDatabase.THIS.characterPlayers[numberCharacterCliked].name + " is unlocked!";
                    popUpNotification.SetActive(true);
                    break;
                }
            }
            for (int i = 0; i < 9; i++)
            {
                allEffectCharacters[i].SetActive(true);                
            }
            effectCharacters[PlayerPrefs.GetInt("CurrentHeroUsing")].SetActive(true);
            for (int i = 0; i < skeletonHearts.Length; i++)
            {
                skeletonHearts[i].SetActive(false);
            }

            for (int i = 0; i < skeletonGems.Length; i++)
            {
                skeletonGems[i].SetActive(false);
            }
        }
        else if(number == 1)
        {
            GoogleAnalyticsManager.THIS.LogEventMiniParameter("Shop Hearts", "Click Shop Hearts");
            for (int i = 0; i < skeletonHearts.Length; i++)
            {
                skeletonHearts[i].SetActive(true);
            }
            for (int i = 0; i < 9; i++)
            {
                allEffectCharacters[i].SetActive(false);
            }
            effectCharacters[PlayerPrefs.GetInt("CurrentHeroUsing")].SetActive(false);

            for (int i = 0; i < skeletonGems.Length; i++)
            {
                skeletonGems[i].SetActive(false);
            }
        }
        else if(number == 2)
        {
            GoogleAnalyticsManager.THIS.LogEventMiniParameter("Shop Gems", "Click Shop Gems");
            for (int i = 0; i < skeletonGems.Length; i++)
            {
                skeletonGems[i].SetActive(true);
            }
            for (int i = 0; i < 9; i++)
            {
                allEffectCharacters[i].SetActive(false);
            }
        
            effectCharacters[PlayerPrefs.GetInt("CurrentHeroUsing")].SetActive(false);

            for (int i = 0; i < skeletonHearts.Length; i++)
            {
                skeletonHearts[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns off every tab effect but leaves the marker on the hero in use untouched.
    /// </summary>
    public void DisableEffectShop()
    {
        for (int i = 0; i < skeletonGems.Length; i++)
        {
            skeletonGems[i].SetActive(false);
        }
        for (int i = 0; i < 9; i++)
        {
            allEffectCharacters[i].SetActive(false);
        }
        for (int i = 0; i < skeletonHearts.Length; i++)
        {
            skeletonHearts[i].SetActive(false);
        }
    }
}
