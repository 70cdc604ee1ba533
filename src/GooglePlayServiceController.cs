/*
 * Reports achievement progress to Google Play Games and pays an in-game reward when an incremental
 * achievement completes. Awake stores the instance in the static THIS so other scripts can reach
 * it. Each CheckAchievement method maps a game index or amount to a fixed achievement id, a step
 * count and a bonus, and passes them to IncrementAchievement. IncrementAchievement loads the
 * player's achievements, increments the matching one and, once it completes, adds the bonus to
 * coins or gems in PlayerPrefs and refreshes the counters in TopBgMenuController. ShowAchievement
 * opens the achievements screen, or the login pop-up when no user is signed in.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;
using System;

public class GooglePlayServiceController: MonoBehaviour
{	
	/// <summary>
	/// Assigned in Awake, so it is null until an instance has woken, and the last instance to wake
	/// replaces any earlier one.
	/// </summary>
	public static GooglePlayServiceController THIS;
	/// <summary>
	/// Activated by ShowAchievement when the local user is not authenticated.
	/// </summary>
	public GameObject popUpLoginGoogle;

	void Awake()
	{
		THIS = this;
	}
	//achievement
	public void UnlockAchievement(string id)
	{
		// Reports 100 percent through Unity's Social API and ignores the callback result, so this
		// path pays no bonus.
		Social.ReportProgress (id, 100, (bool success) => {
		});
	}
	/// <summary>
	/// stepsToIncrement goes to the platform as steps, and bonus both chooses the currency and is
	/// the amount added. Nothing happens when the player is not authenticated, when no loaded
	/// achievement has the id, or when it is already at 100 percent.
	/// </summary>
	public void IncrementAchievement(string id, int stepsToIncrement, int bonus)
	{
		if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated()) {
			// Loading is asynchronous, so the increment and any reward run later in this callback,
			// after the method has returned.
			Social.LoadAchievements ((achievements) => {
				foreach (IAchievement ia in achievements) {
					if (ia.id.Equals (id)) {
						if (ia.percentCompleted < 100) {
							GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement (id, stepsToIncrement, (bool success) => {
								// ia is the snapshot from before the increment, and the test adds
								// the steps to its percentage. For example, 0 plus 100 steps gives
								// 100 and pays; 50 plus 10 steps gives 60 and pays nothing.
								if (success && ia.percentCompleted + stepsToIncrement >= 100) {
									// A bonus above 30 pays coins and anything else pays gems. So
									// 5000 from CheckAchievementOwnedCharacter goes to coins,
									// while 20, 3 and exactly 30 go to gems.
									if (bonus > 30) {
										// Reads the saved total, adds the bonus and writes it
										// back, then Save flushes PlayerPrefs to disk at once.
										int numberCoins = PlayerPrefs.GetInt("YourCoins");
										numberCoins += bonus;
										TopBgMenuController.THIS.txtNumberCoins.text = numberCoins.ToString();
										TopBgMenuController.THIS.animCoins.Play("AddMore");
										PlayerPrefs.SetInt("YourCoins", numberCoins);
										PlayerPrefs.Save();
									}else{
										int numberGems = PlayerPrefs.GetInt("YourGems");
										numberGems += bonus;
										TopBgMenuController.THIS.txtNumberGems.text = numberGems.ToString();
										TopBgMenuController.THIS.animGems.Play("AddMore");
										PlayerPrefs.SetInt("YourGems", numberGems);
										PlayerPrefs.Save();
									}
								}
							});
						}
					}
				}
			});
		}
	}
	public void ShowAchievement()
	{
		// The analytics event and click sound fire only when the achievements UI actually opens.
		if (Social.localUser.authenticated) {
			GoogleAnalyticsManager.THIS.LogEventMiniParameter ("Achievements Map", "Click Achievements Map");
			FxSounds.THIS.fxSound.PlayOneShot (FxSounds.THIS.btnClick1);
			Social.ShowAchievementsUI ();
		} else {
			popUpLoginGoogle.SetActive (true);
		}
	}
	/// Zone achievement
	public void CheckAchievementOwned5Star(int numberCharacter)
	{
		// Indexes 0 through 8 each have one achievement; any other value does nothing. Every case
		// sends 100 steps with a 20 gem bonus.
		switch(numberCharacter)
		{
		case 0:
			IncrementAchievement ("CgkI_5HukqYQEAIQPQ", 100, 20);
			break;
		case 1:
			IncrementAchievement ("CgkI_5HukqYQEAIQPg", 100, 20);
			break;
		case 2:
			IncrementAchievement ("CgkI_5HukqYQEAIQPw", 100, 20);
			break;
		case 3:
			IncrementAchievement ("CgkI_5HukqYQEAIQQA", 100, 20);
			break;
		case 4:
			IncrementAchievement ("CgkI_5HukqYQEAIQQQ", 100, 20);
			break;
		case 5:
			IncrementAchievement ("CgkI_5HukqYQEAIQQg", 100, 20);
			break;
		case 6:
			IncrementAchievement ("CgkI_5HukqYQEAIQQw", 100, 20);
			break;
		case 7:
			IncrementAchievement ("CgkI_5HukqYQEAIQRA", 100, 20);
			break;
		case 8:
			IncrementAchievement ("CgkI_5HukqYQEAIQRQ", 100, 20);
			break;
		}
	}
	public void CheckAchievementOwnedCharacter(int numberCharacter)
	{
		// Only 1 through 8 have cases, so 0 does nothing. Bonuses rise with the index from 5000 to
		// 130000, and all are above 30, so they are paid in coins.
		switch(numberCharacter)
		{
		case 1:
			IncrementAchievement ("CgkI_5HukqYQEAIQNQ", 100, 5000);
			break;
		case 2:
			IncrementAchievement ("CgkI_5HukqYQEAIQNg", 100, 10000);
			break;
		case 3:
			IncrementAchievement ("CgkI_5HukqYQEAIQNw", 100, 20000);
			break;
		case 4:
			IncrementAchievement ("CgkI_5HukqYQEAIQOA", 100, 40000);
			break;
		case 5:
			IncrementAchievement ("CgkI_5HukqYQEAIQOQ", 100, 60000);
			break;
		case 6:
			IncrementAchievement ("CgkI_5HukqYQEAIQOg", 100, 80000);
			break;
		case 7:
			IncrementAchievement ("CgkI_5HukqYQEAIQOw", 100, 100000);
			break;
		case 8:
			IncrementAchievement ("CgkI_5HukqYQEAIQPA", 100, 130000);
			break;
		}
	}
	public void CheckAchievementOwnedGems(float numberGems)
	{
		// Each achievement receives the amount scaled to its own step size, truncated by the int
		// cast. For example, 220 gems sends 440, 220, 44, 4 and 2 steps. Any amount below 50 sends
		// 0 steps to the last two.
		IncrementAchievement("CgkI_5HukqYQEAIQMA", (int)(2 *numberGems), 5000);
		IncrementAchievement("CgkI_5HukqYQEAIQMQ", (int)(numberGems), 10000);
		IncrementAchievement("CgkI_5HukqYQEAIQMg", (int)(numberGems/5), 50000);
		IncrementAchievement("CgkI_5HukqYQEAIQMw", (int)(numberGems/50), 500000);
		IncrementAchievement("CgkI_5HukqYQEAIQNA", (int)(numberGems/100), 1000000);
	}
	public void CheckAchievementClearMap(int numberMap)
	{
		// Only map indexes 0 through 4 have cases. Each sends 100 steps with a 20 gem bonus.
		switch (numberMap) {
		case 0:
			IncrementAchievement ("CgkI_5HukqYQEAIQCw", 100, 20);
			break;
		case 1:
			IncrementAchievement ("CgkI_5HukqYQEAIQDA", 100, 20);
			break;
		case 2:
			IncrementAchievement ("CgkI_5HukqYQEAIQDQ", 100, 20);
			break;
		case 3:
			IncrementAchievement ("CgkI_5HukqYQEAIQDg", 100, 20);
			break;
		case 4:
			IncrementAchievement ("CgkI_5HukqYQEAIQDw", 100, 20);
			break;
		}
	}
	public void CheckAchivementDefeat(int numberMonster)
	{
		// Each monster index from 0 to 20 advances two achievements: one by 10 steps with a 3 gem
		// bonus and one by 1 step with a 30 gem bonus.
		switch (numberMonster) {
		case 0:
			IncrementAchievement ("CgkI_5HukqYQEAIQAQ", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQAg", 1, 30);
			break;
		case 1:
			IncrementAchievement ("CgkI_5HukqYQEAIQAw", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQBA", 1, 30);
			break;
		case 2:
			IncrementAchievement ("CgkI_5HukqYQEAIQBQ", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQBg", 1, 30);
			break;
		case 3:
			IncrementAchievement ("CgkI_5HukqYQEAIQBw", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQCA", 1, 30);
			break;
		case 4:
			IncrementAchievement ("CgkI_5HukqYQEAIQCQ", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQCg", 1, 30);
			break;
		case 5:
			IncrementAchievement ("CgkI_5HukqYQEAIQEA", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQEQ", 1, 30);
			break;
		case 6:
			IncrementAchievement ("CgkI_5HukqYQEAIQEg", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQEw", 1, 30);
			break;
		case 7:
			IncrementAchievement ("CgkI_5HukqYQEAIQFA", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQFQ", 1, 30);
			break;
		case 8:
			IncrementAchievement ("CgkI_5HukqYQEAIQFg", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQFw", 1, 30);
			break;
		case 9:
			IncrementAchievement ("CgkI_5HukqYQEAIQGA", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQGQ", 1, 30);
			break;
		case 10:
			IncrementAchievement ("CgkI_5HukqYQEAIQGg", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQGw", 1, 30);
			break;
		case 11:
			IncrementAchievement ("CgkI_5HukqYQEAIQHA", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQHQ", 1, 30);
			break;
		case 12:
			IncrementAchievement ("CgkI_5HukqYQEAIQHg", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQHw", 1, 30);
			break;
		case 13:
			IncrementAchievement ("CgkI_5HukqYQEAIQIA", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQIQ", 1, 30);
			break;
		case 14:
			IncrementAchievement ("CgkI_5HukqYQEAIQIg", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQIw", 1, 30);
			break;
		case 15:
			IncrementAchievement ("CgkI_5HukqYQEAIQJA", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQJQ", 1, 30);
			break;
		case 16:
			IncrementAchievement ("CgkI_5HukqYQEAIQJg", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQJw", 1, 30);
			break;
		case 17:
			IncrementAchievement ("CgkI_5HukqYQEAIQKA", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQKQ", 1, 30);
			break;
		case 18:
			IncrementAchievement ("CgkI_5HukqYQEAIQKg", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQKw", 1, 30);
			break;
		case 19:
			IncrementAchievement ("CgkI_5HukqYQEAIQLA", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQLQ", 1, 30);
			break;
		case 20:
			IncrementAchievement ("CgkI_5HukqYQEAIQLg", 10, 3);
			IncrementAchievement ("CgkI_5HukqYQEAIQLw", 1, 30);
			break;
		}
	}
}
