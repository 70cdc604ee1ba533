/*
 * Runs the daily dice reward. The player taps one of three dice, and a coroutine animates the
 * roll, draws a random reward kind and amount and shows the gift. Closing the panel then banks the
 * reward and records the time of the claim. Roll and GetRewardClose share two flags: a second roll
 * is ignored until the reward is claimed, and claiming is ignored until the gift animation has
 * finished. After the claim, a saved run leads to either the special offer or the continue panel.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUpDailyReward : MonoBehaviour
{
    public GameObject panelContinuesGames;

    public SkeletonGraphic[] skeletonAnimations;
    public SkeletonGraphic skeletonShowGift;

    public GameObject panelShowGift, objDice, objSpecialOffer, objGift;
    public Sprite[] spriteGifts;
    public Image imgGift;

    public Text txtNumberGift;

    private bool isRoll;
    private bool isGetReward;

    private int kindOfBonus;
    private int numberOfBonus;

    private void OnEnable()
    {
        // Assumes at least three dice skeletons; each goes back to its looping idle animation
        // whenever the panel is shown.
        for(int i = 0; i < 3; i++)
        {
            skeletonAnimations[i].AnimationState.SetAnimation(0, "idle", true);
        }
    }

    public void Roll(int numberDice)
    {
        if (!isRoll)
        {
            StartCoroutine(WaitForRoll(numberDice));
        }
    }

    IEnumerator WaitForRoll(int numberDice)
    {
        isRoll = true;
        skeletonAnimations[numberDice].AnimationState.SetAnimation(0, "click", false);

        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.roll);
        yield return new WaitForSeconds(0.5f);
        // Integer Random.Range excludes the upper bound, so the face is 1 to 6; it replaces the
        // attachment in the dice/1 slot with the matching face image.
        int rd = Random.Range(1, 7);
        skeletonAnimations[numberDice].Skeleton.SetAttachment("dice/1", "dice/" + rd);
        yield return new WaitForSeconds(0.3f);

        objDice.SetActive(false);
        panelShowGift.SetActive(true);
        skeletonShowGift.AnimationState.SetAnimation(0, "eft_buy_char", false);

        // A missing NewGame key reads as 0, so on the first claim the kind is drawn from 1 or 2
        // and coins (kind 0) cannot come up; later claims draw from all three kinds.
        if (PlayerPrefs.GetInt("NewGame") == 0)
        {
            kindOfBonus = Random.Range(1, 3);
            PlayerPrefs.SetInt("NewGame", 1);
            PlayerPrefs.Save();
        }
        else
        {
            kindOfBonus = Random.Range(0, 3);
        }

        // Kind 0 gives 500 to 4999 coins, kind 1 gives 1 to 7 hearts and kind 2 gives 5 to 24
        // gems, since each upper bound is excluded.
        if(kindOfBonus == 0)
        {
            numberOfBonus = Random.Range(500, 5000);
        }
        else if(kindOfBonus == 1)
        {
            numberOfBonus = Random.Range(1, 8);
        }
        else
        {
            numberOfBonus = Random.Range(5, 25);
        }

        // spriteGifts is indexed by the kind, so its first three entries must match the coin,
        // heart and gem kinds used in GetRewardClose.
        imgGift.sprite = spriteGifts[kindOfBonus];
        imgGift.SetNativeSize();
        txtNumberGift.text = numberOfBonus.ToString();

        FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.effectBuy);
        yield return new WaitForSeconds(3.5f);
        skeletonShowGift.gameObject.SetActive(false);
        objGift.SetActive(true);
        yield return new WaitForSeconds(0.3f);

        // Claiming becomes possible only here, after the gift has been shown.
        isGetReward = true;
    }

    public void GetRewardClose()
    {
        if (isGetReward)
        {
            isGetReward = false;
            isRoll = false;

            // Rebuilds the current time without its fraction of a second and stores it as text in
            // the current culture's format; DailyBonus is reset at the same time.
            System.DateTime lastDay = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day,
                    System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
            PlayerPrefs.SetString("OpenLastDay", lastDay.ToString());
            PlayerPrefs.SetInt("DailyBonus", 0);
            PlayerPrefs.Save();

            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            gameObject.SetActive(false);
            // Restores the dice view and hides the gift parts, so the next opening starts from the
            // dice again.
            objDice.SetActive(true);
            panelShowGift.SetActive(false);
            skeletonShowGift.gameObject.SetActive(true);
            objGift.SetActive(false);

            switch (kindOfBonus)
            {
                case 0:
                    int numberCoins = PlayerPrefs.GetInt("YourCoins");
                    numberCoins += numberOfBonus;
                    PlayerPrefs.SetInt("YourCoins", numberCoins);
                    PlayerPrefs.Save();
                    TopBgMenuController.THIS.animCoins.Play("AddMore");
                    TopBgMenuController.THIS.txtNumberCoins.text = numberCoins.ToString();
                    break;
                case 1:
                    int numberHeart = PlayerPrefs.GetInt("YourHearts");
                    numberHeart += numberOfBonus;
                    PlayerPrefs.SetInt("YourHearts", numberHeart);
                    PlayerPrefs.Save();
                    TopBgMenuController.THIS.animHeart.Play("AddMore");
                    TopBgMenuController.THIS.txtNumberHeart.text = numberHeart.ToString();
                    break;

                case 2:
                    int numberGems = PlayerPrefs.GetInt("YourGems");
                    numberGems += numberOfBonus;
                    PlayerPrefs.SetInt("YourGems", numberGems);
                    PlayerPrefs.Save();
                    TopBgMenuController.THIS.animGems.Play("AddMore");
                    TopBgMenuController.THIS.txtNumberGems.text = numberGems.ToString();
                    break;
            }

            // With a saved run, a still-locked eighth character shows the special offer, but only
            // while the monster map is hidden; once that character is unlocked, the saved run is
            // loaded and the continue panel opens.
            if(PlayerPrefs.GetInt("SaveDataGame") == 1)
            {
                if (PlayerPrefs.GetInt("CharacterUnlock8") == 0)
                {
                    if (MonsterMapController.THIS.canvasGroupMonsterMap.alpha == 0)
                    {
                        objSpecialOffer.SetActive(true);
                    }
                }
                else
                {
                    MonsterMapController.THIS.dataGame = Serializer.Load<DataGameContinues>("FileData");
                    panelContinuesGames.SetActive(true);
                }
            }
        }
    }
}
