/*
 * Runs the panel where the player restores HP and MP by watching a rewarded ad, paying gems for a
 * full refill, or paying coins for a partial refill. Live values come from
 * MonsterMapController.THIS and TopBgMenuController.THIS. CaculatorHp and CaculatorMp turn the
 * missing amounts into prices and restore amounts, which they cache in private fields. BuyHpMp and
 * the SetUpUiWhenBuy methods read those cached fields. Each purchase changes the player's currency
 * in PlayerPrefs and writes the new value to both the live controller and dataGame. It then saves
 * dataGame through Serializer and recalculates the prices, so the next offer matches the new
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
public class RestorePanel : MonoBehaviour {
	public Image imgSliderMana;
	public Text txtMana;
	public Button rewardBtn;
	private bool click;
	public PopUpBuyInRestore popUpBuyInRestore;
	public PopUpNotifications popUpNotification;
	/// <summary>
	/// Indexed in the same order as BuyHpMp's number: 0 is the gem price for full HP, 1 the gem
	/// price for full MP, 2 the coin price for partial HP, 3 the coin price for partial MP.
	/// </summary>
	public Text[] txtCoinGems;
	public Text txtRestoreHp;
	public Text txtRestoreMp;
	/// <summary>
	/// Amount of HP that the coin purchase adds: the missing HP, but at most 30% of baseHp.
	/// </summary>
	private int numberHealthLoss;
	private int numberManaLoss;
	private int gemsBuyFullHp;
	private int gemsBuyFullMp;
	/// <summary>
	/// Despite the names, gemsBuyLostHp and gemsBuyLostMp hold coin prices, since they are checked
	/// and charged against "YourCoins".
	/// </summary>
	private int gemsBuyLostHp;
	private int gemsBuyLostMp;
	public GoogleMobileAdsDemoScript googleAds;
	void OnEnable(){
		rewardBtn.interactable = googleAds.IsRequestVideoReward ();
		// The float casts keep the integer division from truncating the fill to 0 or 1.
		imgSliderMana.fillAmount = (float)MonsterMapController.THIS.currentMp / (float)TopBgMenuController.THIS.baseMp;
		txtMana.text = MonsterMapController.THIS.currentMp.ToString () + "/" + TopBgMenuController.THIS.baseMp.ToString ();
		CaculatorHp ();
		CaculatorMp ();
	}
	/// <summary>
	/// Example with baseMp 100 and currentMp 50: loss 50 is above 30, so full costs 50/5+1 = 11
	/// gems, and the coin option restores 30 MP for 30*20 = 600 coins. With currentMp 80, the loss
	/// of 20 gives 5 gems, 20 MP and 400 coins.
	/// </summary>
	void CaculatorMp(){
		int mpLoss = TopBgMenuController.THIS.baseMp - MonsterMapController.THIS.currentMp;
		if (mpLoss > 0.3f * TopBgMenuController.THIS.baseMp) {
			gemsBuyFullMp = mpLoss / 5 + 1;
			txtCoinGems [1].text = gemsBuyFullMp.ToString ();
			gemsBuyLostMp = (int)(0.3f * TopBgMenuController.THIS.baseMp * 20);
			numberManaLoss = (int)(0.3f * TopBgMenuController.THIS.baseMp);
			txtCoinGems [3].text = gemsBuyLostMp.ToString ();
			txtRestoreMp.text = numberManaLoss.ToString ();
		} else if (mpLoss == 0) {
			gemsBuyFullMp = 0;
			txtCoinGems [1].text = "0";
			gemsBuyLostMp = 0;
			numberManaLoss = 0;
			txtCoinGems [3].text = "0";
			txtRestoreMp.text = "0";
		} else {
			// The +1 means any positive loss costs at least one gem.
			gemsBuyFullMp = mpLoss / 5 + 1;
			txtCoinGems [1].text = gemsBuyFullMp.ToString ();
			gemsBuyLostMp = mpLoss * 20;
			numberManaLoss = mpLoss;
			txtCoinGems [3].text = gemsBuyLostMp.ToString ();
			txtRestoreMp.text = numberManaLoss.ToString ();
		}
	}
	/// <summary>
	/// Same structure as CaculatorMp with HP rates. With baseHp 1000 and currentHp 500, loss 500 is
	/// above 300, so full costs 500/150+1 = 4 gems, and the coin option restores 300 HP for
	/// (int)(300*0.7) = 210 coins. With currentHp 900, the loss of 100 gives 1 gem, 100 HP and 70
	/// coins.
	/// </summary>
	void CaculatorHp(){
		int hpLoss = TopBgMenuController.THIS.baseHp - MonsterMapController.THIS.currentHp;
		if (hpLoss > 0.3f*TopBgMenuController.THIS.baseHp) {
			gemsBuyFullHp = hpLoss / 150 + 1;
			txtCoinGems [0].text = gemsBuyFullHp.ToString ();
			gemsBuyLostHp = (int)(0.3f * TopBgMenuController.THIS.baseHp * 0.7f);
			numberHealthLoss = (int)(0.3f * TopBgMenuController.THIS.baseHp);
			txtCoinGems [2].text = gemsBuyLostHp.ToString ();
			txtRestoreHp.text = numberHealthLoss.ToString ();
		} else if (hpLoss == 0) {
			gemsBuyFullHp = 0;
			txtCoinGems [0].text = "0";
			gemsBuyLostHp = 0;
			numberHealthLoss = 0;
			txtCoinGems [2].text = "0";
			txtRestoreHp.text = "0";
		} else {
			gemsBuyFullHp = hpLoss / 150 + 1;
			txtCoinGems [0].text = gemsBuyFullHp.ToString ();
			gemsBuyLostHp = (int)(hpLoss * 0.7f);
			numberHealthLoss = hpLoss;
			txtCoinGems [2].text = gemsBuyLostHp.ToString ();
			txtRestoreHp.text = numberHealthLoss.ToString ();
		}
	}
	/// <summary>
	/// Ad reward: adds 30% of baseHp and 20% of baseMp, each clamped to its base. For example,
	/// baseHp 1000 with currentHp 800 gives 1100, clamped to 1000.
	/// </summary>
	public void GetRewardHealth(){
		GoogleAnalyticsManager.THIS.LogEventMiniParameter ("Watch Ads Restore", "Get Restore");
		int healthCurrent = (int)(MonsterMapController.THIS.currentHp + 0.3f* TopBgMenuController.THIS.baseHp);
		if (healthCurrent > TopBgMenuController.THIS.baseHp) {
			healthCurrent = TopBgMenuController.THIS.baseHp;
		}
		int mpCurrent = (int)(MonsterMapController.THIS.currentMp + 0.2f*TopBgMenuController.THIS.baseMp);

		if (mpCurrent > TopBgMenuController.THIS.baseMp)
			mpCurrent = TopBgMenuController.THIS.baseMp;

		// Both the live value and dataGame are set, because only dataGame is written by
		// Serializer.Save.
		MonsterMapController.THIS.currentHp = healthCurrent;
		MonsterMapController.THIS.dataGame.currentHp = healthCurrent;
		TopBgMenuController.THIS.imgSildeHealth.fillAmount = (float)healthCurrent / (float)TopBgMenuController.THIS.baseHp;
		TopBgMenuController.THIS.txtHealth.text = healthCurrent.ToString () + "/" + TopBgMenuController.THIS.baseHp.ToString ();

		MonsterMapController.THIS.currentMp = mpCurrent;
		MonsterMapController.THIS.dataGame.currentMp = mpCurrent;
		txtMana.text = MonsterMapController.THIS.currentMp.ToString () + "/" + TopBgMenuController.THIS.baseMp.ToString ();
		imgSliderMana.fillAmount = (float)MonsterMapController.THIS.currentMp / (float)TopBgMenuController.THIS.baseMp;
		Serializer.Save ("FileData",MonsterMapController.THIS.dataGame);
		// The flag is raised to 1 after the first save and then left at 1.
		if (PlayerPrefs.GetInt ("SaveDataGame") == 0) {
			PlayerPrefs.SetInt ("SaveDataGame", 1);
			PlayerPrefs.Save ();
		}
		// Recalculating refreshes the cached prices, so the shop does not still offer restoring HP
		// or MP that the ad just refilled.
		CaculatorHp ();
		CaculatorMp ();
	}
	/// <summary>
	/// Charges the cached gem price without checking the balance here; BuyHpMp checks the balance
	/// before it shows the confirmation.
	/// </summary>
	public void SetUpUiWhenBuyFullHp(){
		GoogleAnalyticsManager.THIS.LogEventMoreParameter ("Gems Restore", "Restore Hp by Gems", "Restore Hp by Gems", gemsBuyFullHp);
		int yourGems = PlayerPrefs.GetInt ("YourGems");
		int yourGemsAfter = yourGems - gemsBuyFullHp;
		PlayerPrefs.SetInt ("YourGems", yourGemsAfter);
		MonsterMapController.THIS.currentHp = TopBgMenuController.THIS.baseHp;
		MonsterMapController.THIS.dataGame.currentHp = TopBgMenuController.THIS.baseHp;
		TopBgMenuController.THIS.imgSildeHealth.fillAmount = 1;
		TopBgMenuController.THIS.txtHealth.text = MonsterMapController.THIS.currentHp.ToString () + "/" + TopBgMenuController.THIS.baseHp.ToString ();
		TopBgMenuController.THIS.txtNumberGems.text = PlayerPrefs.GetInt ("YourGems").ToString();
		TopBgMenuController.THIS.animGems.Play ("Sub");
		Serializer.Save ("FileData",MonsterMapController.THIS.dataGame);
		if (PlayerPrefs.GetInt ("SaveDataGame") == 0) {
			PlayerPrefs.SetInt ("SaveDataGame", 1);
		}
		// After the refill the loss is 0, so the price drops to 0 and a repeat tap shows "Full
		// HP!". PlayerPrefs.Save runs last so the gem change and the flag are stored together.
		CaculatorHp ();
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// Mirror of SetUpUiWhenBuyFullHp for MP; the MP bar lives on this panel, so imgSliderMana and
	/// txtMana are updated here.
	/// </summary>
	public void SetUpUiWhenBuyFullMp(){
		GoogleAnalyticsManager.THIS.LogEventMoreParameter ("Gems Restore", "Restore Mp by Gems", "Restore Mp by Gems", gemsBuyFullMp);
		int yourGems = PlayerPrefs.GetInt ("YourGems");
		int yourGemsAfter = yourGems - gemsBuyFullMp;
		PlayerPrefs.SetInt ("YourGems", yourGemsAfter);
		MonsterMapController.THIS.currentMp = TopBgMenuController.THIS.baseMp;
		MonsterMapController.THIS.dataGame.currentMp = TopBgMenuController.THIS.baseMp;
		imgSliderMana.fillAmount = 1;
		txtMana.text = MonsterMapController.THIS.currentMp.ToString () + "/" + TopBgMenuController.THIS.baseMp.ToString ();
		TopBgMenuController.THIS.txtNumberGems.text = PlayerPrefs.GetInt ("YourGems").ToString();
		TopBgMenuController.THIS.animGems.Play ("Sub");
		Serializer.Save ("FileData",MonsterMapController.THIS.dataGame);
		if (PlayerPrefs.GetInt ("SaveDataGame") == 0) {
			PlayerPrefs.SetInt ("SaveDataGame", 1);
			PlayerPrefs.Save ();
		}
		CaculatorMp ();
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// Adds the cached numberHealthLoss. As computed, that amount never exceeds the HP that was
	/// missing, so the result stays at or below baseHp.
	/// </summary>
	public void SetUpUiWhenBuy30PercentHp(){
		GoogleAnalyticsManager.THIS.LogEventMoreParameter ("Coins Restore", "Restore Hp by Coins", "Restore Hp by Coins", gemsBuyLostHp);
		int yourCoins = PlayerPrefs.GetInt ("YourCoins");
		PlayerPrefs.SetInt ("YourCoins", yourCoins - gemsBuyLostHp);
		PlayerPrefs.Save();
		int healthCurrent = MonsterMapController.THIS.currentHp + numberHealthLoss;
		MonsterMapController.THIS.currentHp = healthCurrent;
		MonsterMapController.THIS.dataGame.currentHp = healthCurrent;
		TopBgMenuController.THIS.imgSildeHealth.fillAmount = (float)healthCurrent / (float)TopBgMenuController.THIS.baseHp;
		TopBgMenuController.THIS.txtHealth.text = healthCurrent.ToString () + "/" + TopBgMenuController.THIS.baseHp.ToString ();
		TopBgMenuController.THIS.txtNumberCoins.text = PlayerPrefs.GetInt ("YourCoins").ToString();
		TopBgMenuController.THIS.animCoins.Play ("Sub");
		Serializer.Save ("FileData",MonsterMapController.THIS.dataGame);
		if (PlayerPrefs.GetInt ("SaveDataGame") == 0) {
			PlayerPrefs.SetInt ("SaveDataGame", 1);
			PlayerPrefs.Save ();
		}
		CaculatorHp ();
	}
	/// <summary>
	/// Mirror of SetUpUiWhenBuy30PercentHp for MP, charging gemsBuyLostMp coins and adding
	/// numberManaLoss.
	/// </summary>
	public void SetUpUiWhenBuy30PercentMp(){
		GoogleAnalyticsManager.THIS.LogEventMoreParameter ("Coins Restore", "Restore Mp by Coins", "Restore Mp by Coins", gemsBuyLostMp);
		int yourCoins = PlayerPrefs.GetInt ("YourCoins");
		int yourCoinsAfter = yourCoins - gemsBuyLostMp;
		PlayerPrefs.SetInt ("YourCoins", yourCoinsAfter);
		PlayerPrefs.Save();
		int manaCurrent = MonsterMapController.THIS.currentMp + numberManaLoss;
		MonsterMapController.THIS.currentMp = manaCurrent;
		MonsterMapController.THIS.dataGame.currentMp = manaCurrent;
		imgSliderMana.fillAmount = (float)manaCurrent / (float)TopBgMenuController.THIS.baseMp;
		txtMana.text = manaCurrent + "/" + TopBgMenuController.THIS.baseMp.ToString ();
		TopBgMenuController.THIS.txtNumberCoins.text = PlayerPrefs.GetInt ("YourCoins").ToString();
		TopBgMenuController.THIS.animCoins.Play ("Sub");
		Serializer.Save ("FileData",MonsterMapController.THIS.dataGame);
		if (PlayerPrefs.GetInt ("SaveDataGame") == 0) {
			PlayerPrefs.SetInt ("SaveDataGame", 1);
			PlayerPrefs.Save ();
		}
		CaculatorMp ();
	}
	/// <summary>
	/// The number picks the option: 0 is full HP by gems, 1 full MP by gems, 2 partial HP by coins,
	/// 3 partial MP by coins. The balance check runs first, and a zero price then shows the "Full"
	/// notice instead of the confirmation popup. Any other number does nothing beyond the click
	/// sound.
	/// </summary>
	public void BuyHpMp(int number){
		FxSounds.THIS. fxSound.PlayOneShot (FxSounds.THIS.btnClick1);
		if (number == 0) {
			if (PlayerPrefs.GetInt ("YourGems") >= gemsBuyFullHp) {
				if (gemsBuyFullHp > 0) {
					popUpBuyInRestore.BuyMoreHp (0, "Do you want to use " + gemsBuyFullHp.ToString () + " gems to restore full HP?");
				} else {
					popUpNotification.ShowFull ("Full HP!");
				}
			} else {
				popUpNotification.ShowNotEnoughtGems ();
			}
		} else if (number == 1) {
			if (PlayerPrefs.GetInt ("YourGems") >= gemsBuyFullMp) {
				if (gemsBuyFullMp > 0) {
					popUpBuyInRestore.BuyMoreMp (1, "Do you want to use " + gemsBuyFullMp.ToString () + " gems to restore full MP?");
				} else {
					popUpNotification.ShowFull ("Full MP!");
				}
			} else {
				popUpNotification.ShowNotEnoughtGems ();
			}
		} else if (number == 2) {
			if (PlayerPrefs.GetInt ("YourCoins") >= gemsBuyLostHp) {
				if (gemsBuyLostHp > 0) {
					popUpBuyInRestore.BuyMoreHp (2, "Do you want to use " + gemsBuyLostHp.ToString () + " coins to restore " + numberHealthLoss.ToString () + " HP?");
				} else {
					popUpNotification.ShowFull ("Full HP!");
				}
			} else {
				popUpNotification.ShowNotEnoughtCoins ();
			}
		} else if (number == 3) {
			if (PlayerPrefs.GetInt ("YourCoins") >= gemsBuyLostMp) {
				if (gemsBuyLostMp > 0) {
					popUpBuyInRestore.BuyMoreMp (3, "Do you want to use " + gemsBuyLostMp.ToString () + " coins to restore " + numberManaLoss.ToString () + " MP?");
				} else {
					popUpNotification.ShowFull ("Full MP!");
				}
			} else {
				popUpNotification.ShowNotEnoughtCoins ();
			}
		}
	}
	/// <summary>
	/// Refreshes the top bar's health from currentHp before the panel is hidden.
	/// </summary>
	public void ClosePanel(){
		FxSounds.THIS. fxSound.PlayOneShot (FxSounds.THIS.btnClick1);
		TopBgMenuController.THIS.imgSildeHealth.fillAmount = (float)MonsterMapController.THIS.currentHp / (float)TopBgMenuController.THIS.baseHp;
		TopBgMenuController.THIS.txtHealth.text = MonsterMapController.THIS.currentHp.ToString () + "/" + TopBgMenuController.THIS.baseHp.ToString ();
		gameObject.SetActive (false);
	}
}
