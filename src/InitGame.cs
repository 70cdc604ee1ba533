/*
 * Seeds, restores and exports the game's saved progress, all kept as PlayerPrefs keys.
 * CreateDataInit writes starting values once, on a device where the "Lauched" key is absent.
 * OverrideDataFromCloudToInit writes the same keys from the dataGame object when "Login" is 0, and
 * OverrideDataFromInitToCloud copies them back into dataGame. Both write paths call
 * PlayerPrefs.Save and then set saved, and both set "Lauched", so either one stops the other's
 * defaults from being written later. Per-character data sits in nine slots, indexes 0 to 8, so
 * each array in dataGame needs at least nine entries.
 */
using UnityEngine;

public class InitGame : MonoBehaviour {
	/// <summary>
	/// Set in Awake with no check for an existing instance, so the last InitGame to wake is the one
	/// other code reaches.
	/// </summary>
	public static InitGame THIS;
	public DataSaveCloud dataGame;
	/// <summary>
	/// Set to true only after a write path has saved; nothing shown here resets it.
	/// </summary>
	public bool saved;
	public bool isShow;

	void Awake() {
		THIS = this;
		Application.targetFrameRate = 60;
	}

	public void CreateDataInit() {
		// The key is spelled "Lauched" here and at both places that set it, so any change must
		// match all three.
		if(!PlayerPrefs.HasKey("Lauched")) {
			for(int k = 0; k < 9; k++) {
				PlayerPrefs.SetInt ("DefeatBoss"+k, 0);
				PlayerPrefs.SetInt ("CharacterLevel"+k, 1);
				PlayerPrefs.SetInt ("Japan"+k, 0);
				PlayerPrefs.SetInt ("France"+k, 0);
				PlayerPrefs.SetInt ("UK"+k, 0);
				PlayerPrefs.SetInt ("Russia"+k, 0);
				PlayerPrefs.SetInt ("USA"+k, 0);
				PlayerPrefs.SetInt ("MaxLevel"+k, 0);
			}
			SetBaseHpMp ();

			// Only character 0 starts unlocked. The loop below begins at 1, so WinBoss0 and
			// CharacterUnlock0 come only from this line or from nowhere.
			PlayerPrefs.SetInt ("CharacterUnlock0", 1);
			for(int k = 1; k < 9; k++) {
				PlayerPrefs.SetInt ("WinBoss"+k, 0);
				PlayerPrefs.SetInt ("CharacterUnlock"+k, 0);
			}
			PlayerPrefs.SetInt ("CurrentHeroUsing", 0);
		
			PlayerPrefs.SetInt ("Lauched", 1);
			PlayerPrefs.SetInt ("YourGems", 5);
			PlayerPrefs.SetInt ("YourCoins", 500);
			PlayerPrefs.SetInt ("YourHearts", 1);
			// These unsuffixed country keys are separate values from the per-slot keys such as
			// "Japan0" to "Japan8".
			PlayerPrefs.SetInt ("Japan", 0);
			PlayerPrefs.SetInt ("France", 0);
			PlayerPrefs.SetInt ("UK", 0);
			PlayerPrefs.SetInt ("Russia", 0);
			PlayerPrefs.SetInt ("USA", 0);
			PlayerPrefs.SetInt ("Music", 1);
			PlayerPrefs.SetInt ("Sound", 1);
			PlayerPrefs.SetInt ("Notification", 1);
			PlayerPrefs.SetInt ("FirstPlay", 0);
			PlayerPrefs.SetInt ("NewGame", 0);
			PlayerPrefs.SetInt ("Push", 0);
			PlayerPrefs.SetString ("Quest", "");
			PlayerPrefs.SetInt ("Mission0", 0);
			PlayerPrefs.SetInt ("Mission1", 0);
			PlayerPrefs.SetInt ("Mission2", 0);
			PlayerPrefs.SetInt ("RemoveAds", 0);
			PlayerPrefs.SetInt ("NewestCharacterUnlock", 0);
			PlayerPrefs.SetInt ("DailyBonus", 1);
			PlayerPrefs.SetInt ("Tutorial", 0);
			PlayerPrefs.SetInt ("FirstClickShop", 0);
			// The text comes from DateTime.ToString, so its format follows the device's current
			// culture.
			PlayerPrefs.SetString ("OpenLastDay", System.DateTime.Now.ToString());

			PlayerPrefs.Save ();
			saved = true;


		}

	}

	void SetBaseHpMp() {
		PlayerPrefs.SetInt ("BaseHp0", 70);
		PlayerPrefs.SetInt ("BaseHp1", 200);
		PlayerPrefs.SetInt ("BaseHp2", 500);
		PlayerPrefs.SetInt ("BaseHp3", 1600);
		PlayerPrefs.SetInt ("BaseHp4", 3500);
		PlayerPrefs.SetInt ("BaseHp5", 5000);
		PlayerPrefs.SetInt ("BaseHp6", 8000);
		PlayerPrefs.SetInt ("BaseHp7", 11200);
		PlayerPrefs.SetInt ("BaseHp8", 16500);
		// Enemy entries start at 1, so BaseHpEnemy0 has no stored key and reads back as GetInt's
		// default 0 when exported.
		PlayerPrefs.SetInt ("BaseHpEnemy1", 200);
		PlayerPrefs.SetInt ("BaseHpEnemy2", 500);
		PlayerPrefs.SetInt ("BaseHpEnemy3", 1600);
		PlayerPrefs.SetInt ("BaseHpEnemy4", 3500);
		PlayerPrefs.SetInt ("BaseHpEnemy5", 5000);
		PlayerPrefs.SetInt ("BaseHpEnemy6", 8000);
		PlayerPrefs.SetInt ("BaseHpEnemy7", 11200);
		PlayerPrefs.SetInt ("BaseHpEnemy8", 16500);
		PlayerPrefs.SetInt ("BaseMp0", 16);
		PlayerPrefs.SetInt ("BaseMp1", 24);
		PlayerPrefs.SetInt ("BaseMp2", 36);
		PlayerPrefs.SetInt ("BaseMp3", 42);
		PlayerPrefs.SetInt ("BaseMp4", 50);
		PlayerPrefs.SetInt ("BaseMp5", 62);
		PlayerPrefs.SetInt ("BaseMp6", 70);
		PlayerPrefs.SetInt ("BaseMp7", 84);
		PlayerPrefs.SetInt ("BaseMp8", 98);
	}

	public void OverrideDataFromCloudToInit() {
		// GetInt returns 0 for a missing key, so the restore also runs on a device where "Login"
		// was never set.
		if (PlayerPrefs.GetInt ("Login") == 0) {
			for (int k = 0; k < 9; k++) {
				// If any dataGame array has fewer than nine entries, this throws partway through,
				// leaving some keys changed and Save never called.
				PlayerPrefs.SetInt ("DefeatBoss" + k, dataGame.defeatBoss [k]);
				PlayerPrefs.SetInt ("CharacterLevel" + k, dataGame.characterLevel [k]);
				PlayerPrefs.SetInt ("Japan" + k, dataGame.japan [k]);
				PlayerPrefs.SetInt ("France" + k, dataGame.france [k]);
				PlayerPrefs.SetInt ("UK" + k, dataGame.uK [k]);
				PlayerPrefs.SetInt ("Russia" + k, dataGame.russia [k]);
				PlayerPrefs.SetInt ("USA" + k, dataGame.uSA [k]);
				PlayerPrefs.SetInt ("MaxLevel" + k, dataGame.maxLevel [k]);
				PlayerPrefs.SetInt ("BaseHp" + k, dataGame.BaseHp [k]);
				PlayerPrefs.SetInt ("BaseHpEnemy" + k, dataGame.BaseHpEnemy [k]);
				PlayerPrefs.SetInt ("BaseMp" + k, dataGame.BaseMp [k]);
			}
			// Rebuilds the current time from its parts, which drops the fraction of a second.
			System.DateTime getCurrentTime = new System.DateTime (System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
			PlayerPrefs.SetString ("OpenLastDay", getCurrentTime.ToString());
			PlayerPrefs.SetInt("CharacterUnlock0", 1);
			for (int k = 1; k < 9; k++) {
				PlayerPrefs.SetInt ("WinBoss" + k, dataGame.winBoss [k]);
				PlayerPrefs.SetInt ("CharacterUnlock" + k, dataGame.characterUnlock [k]);
			}
			PlayerPrefs.SetInt ("CurrentHeroUsing", dataGame.currentHeroUsing);

			PlayerPrefs.SetInt ("YourGems", dataGame.yourGems);
			PlayerPrefs.SetInt ("YourCoins", dataGame.YourCoins);
			PlayerPrefs.SetInt ("YourHearts", dataGame.YourHearts);
			PlayerPrefs.SetInt ("Japan", dataGame.JapanUnlock);
			PlayerPrefs.SetInt ("France", dataGame.FranceUnlock);
			PlayerPrefs.SetInt ("UK", dataGame.UKUnlock);
			PlayerPrefs.SetInt ("Russia", dataGame.RussiaUnlock);
			PlayerPrefs.SetInt ("USA", dataGame.USAUnlock);
			// Settings are turned back on, and the tutorial and first-shop flags are marked done
			// instead of being restored. NewGame becomes 1 here, while CreateDataInit sets it to
			// 0.
			PlayerPrefs.SetInt ("Music", 1);
			PlayerPrefs.SetInt ("Sound", 1);
			PlayerPrefs.SetInt ("Notification", 1);
			PlayerPrefs.SetInt ("FirstPlay", 0);
			PlayerPrefs.SetInt ("NewGame", 1);
			PlayerPrefs.SetInt ("Push", 0);
			PlayerPrefs.SetString ("Quest", "");
			PlayerPrefs.SetInt ("RemoveAds", dataGame.RemoveAds);
			PlayerPrefs.SetInt ("NewestCharacterUnlock", dataGame.NewestCharacterUnlock);
			PlayerPrefs.SetInt ("Tutorial", 1);
			PlayerPrefs.SetInt ("FirstClickShop", 1);

			PlayerPrefs.SetInt ("Lauched", 1);
			PlayerPrefs.Save ();

			saved = true;
		}
	}

	/// <summary>
	/// Runs without the Login check and without Save, and only fills dataGame in memory. Quest,
	/// Mission, DailyBonus and sound keys are not copied. Slot 0 of winBoss and characterUnlock is
	/// left as it was.
	/// </summary>
	public void OverrideDataFromInitToCloud() {
		for (int k = 0; k < 9; k++) {
			dataGame.defeatBoss [k] = PlayerPrefs.GetInt ("DefeatBoss" + k);
			dataGame.characterLevel [k] = PlayerPrefs.GetInt ("CharacterLevel" + k);
			dataGame.japan [k] = PlayerPrefs.GetInt ("Japan" + k);
			dataGame.france [k] = PlayerPrefs.GetInt ("France" + k);
			dataGame.uK [k] = PlayerPrefs.GetInt ("UK" + k);
			dataGame.russia [k] = PlayerPrefs.GetInt ("Russia" + k);
			dataGame.uSA [k] = PlayerPrefs.GetInt ("USA" + k);
			dataGame.maxLevel [k] = PlayerPrefs.GetInt ("MaxLevel" + k);
		}

		for (int k = 0; k < 9; k++) {
			dataGame.BaseHp [k] = PlayerPrefs.GetInt ("BaseHp"+k.ToString());
			dataGame.BaseHpEnemy [k] = PlayerPrefs.GetInt ("BaseHpEnemy"+k.ToString());
			dataGame.BaseMp [k] = PlayerPrefs.GetInt ("BaseMp"+k.ToString());
		}

		for (int k = 1; k < 9; k++) {
			dataGame.winBoss [k] = PlayerPrefs.GetInt ("WinBoss" + k);
			dataGame.characterUnlock [k] = PlayerPrefs.GetInt ("CharacterUnlock" + k);
		}
		dataGame.currentHeroUsing = PlayerPrefs.GetInt ("CurrentHeroUsing");

		dataGame.yourGems = PlayerPrefs.GetInt ("YourGems");
		dataGame.YourCoins = PlayerPrefs.GetInt ("YourCoins");
		dataGame.YourHearts = PlayerPrefs.GetInt ("YourHearts");
		// The unsuffixed country keys fill the *Unlock fields, mirroring the restore so that a
		// round trip keeps them.
		dataGame.JapanUnlock = PlayerPrefs.GetInt ("Japan");
		dataGame.FranceUnlock = PlayerPrefs.GetInt ("France");
		dataGame.UKUnlock = PlayerPrefs.GetInt ("UK");
		dataGame.RussiaUnlock = PlayerPrefs.GetInt ("Russia");
		dataGame.USAUnlock = PlayerPrefs.GetInt ("USA");
		dataGame.RemoveAds = PlayerPrefs.GetInt ("RemoveAds");
		dataGame.NewestCharacterUnlock = PlayerPrefs.GetInt ("NewestCharacterUnlock");
	}
}
