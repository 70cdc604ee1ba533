/*
 * Offers the first locked character as a bundle with gems, hearts and coins, and grants it when
 * UnLockCharacter is called. OnEnable picks the character and fills the price, old price, portrait
 * and bonus texts from the tables below. The unlock coroutine saves the character, updates
 * missions and plays the reveal, and only then lets CloseAfterBuyCharacter pay out the bonuses and
 * restore stats. Closing without buying hands over to the continue panel when a saved run exists.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PopUpSpecialOffer : MonoBehaviour
{
    private bool isUnlockCharacter;
    public GameObject panelContinuesGames;
    /// <summary>
    /// One-based character number, 1 to 8; it keeps its previous value when every character is
    /// already unlocked.
    /// </summary>
    private int numberCharacterOffer = 1;
    /// <summary>
    /// These tables are indexed by the character number, so slot 0 is an unused 0; for example,
    /// character 4 gets 200 gems, 5 hearts, 200000 coins and an old price of 32.
    /// </summary>
    private int[] gemsBonus = { 0, 100, 200, 200, 200, 200, 200, 200, 300 };
    private int[] heartsBonus = { 0, 5, 5, 5, 5, 10, 20, 40, 50 };
    private int[] coinsBonus = { 0, 50000, 50000, 100000, 200000, 500000, 1500000, 4000000, 7000000 };

    private double[] oldPays = { 0, 9.00, 12.00, 15.00, 32.00, 85.00, 245.00, 650.00, 1438.00 };

    public SkeletonGraphic[] skeletons;
    public SkeletonGraphic skeletonEffect;

    public Image imgCharacter;

    public GameObject objGem, objHeart, objCoin, objBuyCharacter;

    public GameObject objOfferPanel, objRemoveAds;

    public Text txtGems, txtHearts, txtCoins, txtOldPays, txtCurrentPays;

    public GameObject objBtnBuy, objBtnBuy1;

    private void OnEnable()
    {
        objBuyCharacter.SetActive(false);
        skeletonEffect.gameObject.SetActive(true);
        // Hides the reveal skeleton left over from the previous offer before a new character is
        // chosen.
        skeletons[numberCharacterOffer].gameObject.SetActive(false);

        // Picks the lowest-numbered character whose CharacterUnlock key is 0 or missing.
        for(int i = 1; i < 9; i++)
        {
            if (PlayerPrefs.GetInt("CharacterUnlock" + i) == 0)
            {
                numberCharacterOffer = i;
                break;
            }
        }

        // Character 1 uses its own buy button and the 0.99$ price; the others use the 2.99$ button
        // and show the remove-ads extra until RemoveAds is set.
        if(numberCharacterOffer == 1)
        {
            txtCurrentPays.text = "0.99$";
            objBtnBuy.SetActive(false);
            objBtnBuy1.SetActive(true);
        }
        else
        {
            if (PlayerPrefs.GetInt("RemoveAds") == 0)
            {
                if (!objRemoveAds.activeInHierarchy)
                {
                    objRemoveAds.SetActive(true);
                }
            }
            else
            {
                if (objRemoveAds.activeInHierarchy)
                {
                    objRemoveAds.SetActive(false);
                }
            }
            txtCurrentPays.text = "2.99$";
            objBtnBuy.SetActive(true);
            objBtnBuy1.SetActive(false);
        }

        // A whole double prints without decimals, so 32.00 shows as 32$.
        txtOldPays.text = oldPays[numberCharacterOffer].ToString() + "$";
        imgCharacter.sprite = ManagerDatabase.THIS.spriteCharacters[numberCharacterOffer];
        imgCharacter.SetNativeSize();

        txtGems.text = gemsBonus[numberCharacterOffer].ToString();
        txtHearts.text = heartsBonus[numberCharacterOffer].ToString();
        txtCoins.text = coinsBonus[numberCharacterOffer].ToString();
        objOfferPanel.SetActive(true);

        
    }

    public void UnLockCharacter()
    {
        StartCoroutine(WaitUnlockCharacter());
    }

    IEnumerator WaitUnlockCharacter()
    {
        objOfferPanel.SetActive(false);

        GoogleAnalyticsManager.THIS.LogEventMiniParameter("Buy Special Offer", "Offer " + numberCharacterOffer.ToString());

        // MaxLevel and CharacterLevel use the zero-based index, while the unlock and current-hero
        // keys use the one-based number; offer 4 writes CharacterLevel3 = 5 and CharacterUnlock4 =
        // 1.
        PlayerPrefs.SetInt("MaxLevel" + (numberCharacterOffer - 1), 1);
        PlayerPrefs.SetInt("CharacterLevel" + (numberCharacterOffer - 1), 5);
        PlayerPrefs.SetInt("CharacterUnlock" + numberCharacterOffer, 1);
        PlayerPrefs.SetInt("CurrentHeroUsing", numberCharacterOffer);
        PlayerPrefs.SetInt("NewestCharacterUnlock", numberCharacterOffer);
        PlayerPrefs.Save();
        

        // Each of the three mission slots holds a mission id that TopBgMenuController checks
        // against the new character, its five-star state and the gem and coin bonuses; the coin
        // check is skipped when the bonus is 0.
        for (int i = 0; i < 3; i++)
        {
            int missionCollectGems = PlayerPrefs.GetInt("Mission" + i);
            TopBgMenuController.THIS.CheckOwnedNewCharacter(missionCollectGems, numberCharacterOffer);
            TopBgMenuController.THIS.CheckOwnedCharacter5Star(missionCollectGems, numberCharacterOffer - 1);
            TopBgMenuController.THIS.CheckMissionCollectGems(missionCollectGems, gemsBonus[numberCharacterOffer]);

            if (coinsBonus[numberCharacterOffer] != 0)
            {
                TopBgMenuController.THIS.CheckMissonCollectCoins(missionCollectGems, coinsBonus[numberCharacterOffer]);
            }
        }
        objBuyCharacter.SetActive(true);
        skeletonEffect.AnimationState.ClearTrack(0);
        skeletonEffect.AnimationState.SetAnimation(0, "eft_buy_char", false);
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.effectBuy);
        // isUnlockCharacter turns true only after both waits, 5.2 seconds in total, so
        // CloseAfterBuyCharacter does nothing until the reveal has played.
        yield return new WaitForSeconds(3.7f);
        skeletons[numberCharacterOffer].gameObject.SetActive(true);
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.levelUp);
        yield return new WaitForSeconds(1.5f);
        
        isUnlockCharacter = true;
    }

    public void Close()
    {
        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
        gameObject.SetActive(false);

		// Without a purchase, a saved run is loaded from FileData and the continue panel opens.
		if (PlayerPrefs.GetInt ("SaveDataGame") == 1) {
			MonsterMapController.THIS.dataGame = Serializer.Load<DataGameContinues> ("FileData");
			panelContinuesGames.SetActive (true);
		}
    }

    public void CloseAfterBuyCharacter()
    {
        if (isUnlockCharacter)
        {
            
            // Buying any character after the first also grants RemoveAds, which is stored by the
            // Save call at the end.
            if(numberCharacterOffer > 1 && PlayerPrefs.GetInt("RemoveAds") == 0)
            {
                PlayerPrefs.SetInt("RemoveAds", 1);
            }

                isUnlockCharacter = false;

            int setDataHp = PlayerPrefs.GetInt("BaseHp" + numberCharacterOffer);
            int setDataMp = PlayerPrefs.GetInt("BaseMp" + numberCharacterOffer);
            // The zero-based BaseHp and BaseMp keys are raised to that character's five-star
            // values when below them, while the top bar and map values come from the one-based
            // keys.
            if (PlayerPrefs.GetInt("BaseHp" + (numberCharacterOffer - 1)) < ManagerDatabase.THIS.characterPlayers[numberCharacterOffer - 1].hpFiveStar)
            {
                PlayerPrefs.SetInt("BaseHp" + (numberCharacterOffer - 1), ManagerDatabase.THIS.characterPlayers[numberCharacterOffer - 1].hpFiveStar);
            }

            if (PlayerPrefs.GetInt("BaseMp" + (numberCharacterOffer - 1)) < ManagerDatabase.THIS.characterPlayers[numberCharacterOffer - 1].mpFiveStar)
            {
                PlayerPrefs.SetInt("BaseMp" + (numberCharacterOffer - 1), ManagerDatabase.THIS.characterPlayers[numberCharacterOffer - 1].mpFiveStar);
            }

            TopBgMenuController.THIS.baseHp = setDataHp;
            TopBgMenuController.THIS.baseMp = setDataMp;
            MonsterMapController.THIS.currentHp = setDataHp;
            MonsterMapController.THIS.currentMp = setDataMp;
            TopBgMenuController.THIS.txtHealth.text = TopBgMenuController.THIS.baseHp + "/" + TopBgMenuController.THIS.baseHp;
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            TopBgMenuController.THIS.baseHp = PlayerPrefs.GetInt("BaseHp" + numberCharacterOffer);
            TopBgMenuController.THIS.baseMp = PlayerPrefs.GetInt("BaseMp" + numberCharacterOffer);
            TopBgMenuController.THIS.txtHealth.text = TopBgMenuController.THIS.baseHp + "/" + TopBgMenuController.THIS.baseHp;

            // Each currency total gains the table entry for the offered character, and the top bar
            // plays its AddMore animation and shows the new total.
            int numberGems = PlayerPrefs.GetInt("YourGems");
            numberGems += gemsBonus[numberCharacterOffer];
            PlayerPrefs.SetInt("YourGems", numberGems);

            TopBgMenuController.THIS.animGems.Play("AddMore");
            TopBgMenuController.THIS.txtNumberGems.text = numberGems.ToString();

            int numberCoins = PlayerPrefs.GetInt("YourCoins");
            numberCoins += coinsBonus[numberCharacterOffer];
            PlayerPrefs.SetInt("YourCoins", numberCoins);

            TopBgMenuController.THIS.animCoins.Play("AddMore");
            TopBgMenuController.THIS.txtNumberCoins.text = numberCoins.ToString();

            int numberHearts = PlayerPrefs.GetInt("YourHearts");
            numberHearts += heartsBonus[numberCharacterOffer];
            PlayerPrefs.SetInt("YourHearts", numberHearts);

            TopBgMenuController.THIS.animHeart.Play("AddMore");
            TopBgMenuController.THIS.txtNumberHeart.text = numberHearts.ToString();

            // Clears SaveDataGame, so no continue prompt follows this purchase, and one Save
            // persists every key written above.
            PlayerPrefs.SetInt("SaveDataGame", 0);
            PlayerPrefs.Save();

            gameObject.SetActive(false);
        }
    }
}
