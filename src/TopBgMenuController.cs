/*
 * Runs the top menu bar that sits over the world map, the monster map and the shop. It switches
 * between them by setting CanvasGroup alpha and blocksRaycasts and by activating GameObjects,
 * swaps music clips, and refreshes the HP, heart, gem and coin readouts from PlayerPrefs for the
 * hero in use. It also keeps three active quest slots. Each slot holds an index into
 * questList.listQuest, and the slots are mirrored in PlayerPrefs keys "Mission0" to "Mission2".
 * Other scripts reach the class through the static THIS and call the Check* hooks, which add
 * progress, save the quest list, redraw the quest UI and reveal a slot's receive button. Receiving
 * a reward or giving a quest up refills that slot through RandomNewQuest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class TopBgMenuController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. If more than one instance awakens, the last one wins.
	/// </summary>
	public static TopBgMenuController THIS;
	/// <summary>
	/// ClickBack and Update treat an alpha of exactly 1 as "shop open", so every path that shows or
	/// hides the shop sets alpha to exactly 1 or 0.
	/// </summary>
	public CanvasGroup canvasShopGroup;
	/// <summary>
	/// Alpha 1 means the monster map is on screen. blocksRaycasts still being true while the shop
	/// covers it is how ClickBack knows to return to the monster map rather than the world map.
	/// </summary>
	public CanvasGroup canvasMonsterGroup;
	/// <summary>
	/// Update scans the direct children of this transform, and any active child blocks the Escape
	/// key.
	/// </summary>
	public Transform canvasAllPopUp;
	public GameObject canvasWorldMap, objMainGamePlay, objAllCanvas;
	private WorldMapsController worlMapController;
	public GameObject canvasMonsterMap;
	public GameObject canvasShop;
	public GameObject canvasSetting;
	public GameObject canvanShowConversation;
	public GameObject btnShop;
	public GameObject btnQuest;
	public GameObject btnAchievement;
	public GameObject questPanel;
	public GameObject panelLockQuest;
	public ShopController shopController;
	private Animation animQuest;
	/// <summary>
	/// Set when either shop entry opens the shop and cleared on every shop close. Only
	/// ClickedBuyMoreHeart checks it, so repeated taps there do nothing while the shop is open.
	/// </summary>
	private bool isShopClicked = false;
	public CharacterPlayer characterPlayer;
	public Image imgSildeHealth;
	public Text txtHealth;
	public Text txtNumberHeart;
	public Text txtNumberGems;
	public Text txtNumberCoins;
	public Animation animHeart;
	public Animation animGems;
	public Animation animCoins;
	public int baseHp;
	public int baseMp;
	public GameObject popUpWarning;
	public QuestList questList;
	/// <summary>
	/// Quest indices for slots 0 to 2. A slot's position matches the per-slot UI arrays below and
	/// the PlayerPrefs key "Mission"+position, so entries are replaced in place and never
	/// reordered.
	/// </summary>
	[HideInInspector]public List<int> listNumberQuest;
	/// <summary>
	/// Exclusive upper bound for random quest indices. It is computed once in Start from MaxQuest,
	/// so it does not follow region unlocks made later in the same session.
	/// </summary>
	private int maxQuest;
	/// <summary>
	/// This and the following per-slot arrays are indexed by slot position 0 to 2, not by quest
	/// index.
	/// </summary>
	public Text[] txtInformationMissions;
	public Button[] btnGiveUps;
	public Button[] btnRecieves;
	public GameObject[] objImageCoins;
	public GameObject[] objImageGems;
	public Image[] imgProgress;
	public Text[] txtNumberRewards;
	public GameObject pushHaveRecieveMission;
	public GameObject pushQuest;
	/// <summary>
	/// Slot chosen in ShowPopUpGiveUp, stored together with the prompt text in txtGiveUp.
	/// </summary>
	public int positionGiveUp;
	public GameObject popUpGiveup;
	public GameObject popUpExitGame;
	public string txtGiveUp;
	public GoogleMobileAdsDemoScript googleAds;
	/// <summary>
	/// When true, the next time the shop closes over the monster map the character and monster map
	/// state are rebuilt once, and the flag is cleared.
	/// </summary>
	public bool isFirstShowReset = false;
	/// <summary>
	/// The eight lists below split the quest indices 0 to 81 so that each index belongs to exactly
	/// one of them. Each Check* method acts only on indices in its own list, and its switch labels
	/// mirror that list.
	/// </summary>
	private List<int> missionCheckDefeat = new List<int>{ 0, 1, 2, 3, 4, 12, 13, 14, 15, 16, 17, 26, 27, 28, 29, 30, 31, 44, 45, 46, 47, 48, 49, 62, 63, 64, 65, 66, 67 };
	private List<int> missionCheckDefeatBoss = new List<int>{ 6, 9, 20, 21, 34, 35, 39, 40, 52, 53, 57, 58, 71, 72, 76, 77};
	private List<int> missionCheckClearMap = new List<int>{ 5, 18, 32, 50, 68 };
	private List<int> missionCheckOwnedNewCharacter = new List<int>{ 8, 23, 37, 41, 55, 59, 74, 78 };
	private List<int> missionCheckOwnedCharacter5Star = new List<int>{ 7, 22, 36, 38, 54, 56, 73, 75, 79};
	private List<int> missionCheckUserCharacterDefeatBoss = new List<int>{ 19, 33, 51, 69, 70 };
	private List<int> missionCheckCoins = new List<int>{ 10, 24, 42, 60, 80 };
	private List<int> missionCheckGems = new List<int>{ 11, 25, 43, 61, 81 };

	/// <summary>
	/// Assigns THIS before any Start runs, so other scripts can use it from their own Start.
	/// </summary>
	void Awake ()
	{
		THIS = this;
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// Order matters here. The quest list must be loaded and maxQuest computed before any slot is
	/// filled, and SetUpDefaultCharacter needs the ManagerDatabase and MonsterMapController
	/// singletons to exist already.
	/// </summary>
	void Start ()
	{
		animQuest = questPanel.GetComponent<Animation> ();
		worlMapController = canvasWorldMap.GetComponent<WorldMapsController> ();
		questList = ManagerDatabaseXML.THIS.LoadData<QuestList> (ManagerDatabaseXML.THIS.readPathQuest, "Quest");
		SetUpDefaultCharacter ();
		maxQuest = MaxQuest ();
		// On the first launch, three distinct quests are drawn from the unlocked range. On later
		// launches the saved slots are read back.
		if (PlayerPrefs.GetInt ("FirstPlay") == 0) {
			pushQuest.SetActive (true);
			// Random.Range with int arguments excludes the upper bound. With maxQuest = 12 it
			// yields 0 to 11, and redraws continue until all three values differ.
			int mission1 = Random.Range (0, maxQuest);
			int mission2 = Random.Range (0, maxQuest);
			while (mission2 == mission1) {
				mission2 = Random.Range (0, maxQuest);
			}
			int mission3 = Random.Range (0, maxQuest);
			while (mission3 == mission1 || mission3 == mission2) {
				mission3 = Random.Range (0, maxQuest);
			}
			listNumberQuest.Add (mission1);
			listNumberQuest.Add (mission2);
			listNumberQuest.Add (mission3);

			PlayerPrefs.SetInt ("Mission0", mission1);
			PlayerPrefs.SetInt ("Mission1", mission2);
			PlayerPrefs.SetInt ("Mission2", mission3);
			// Marks the slots as saved so later launches take the else branch.
			PlayerPrefs.SetInt ("FirstPlay", 1);
			PlayerPrefs.Save ();
		} else {
			// A missing "Mission" key reads as 0, which makes that slot quest 0.
			for (var i = 0; i < 3; i++) {
				listNumberQuest.Add (PlayerPrefs.GetInt ("Mission" + i));
			}
		}
	}

	void Update ()
	{
		// Escape acts as Back only when no popup child is active, the "Tutorial" key is set, and
		// the first shop visit is not in progress (FirstClickShop still 0 while the shop is
		// visible).
		if (Input.GetKeyDown (KeyCode.Escape)) {
			foreach (Transform t in canvasAllPopUp) {
				if (t.gameObject.activeInHierarchy) {
					return;
				}
			}
			if (PlayerPrefs.GetInt ("Tutorial") == 0 || (PlayerPrefs.GetInt ("FirstClickShop") == 0 && canvasShopGroup.alpha == 1)) {
				return;
			}
			ClickBack ();
		}
	}

	/// <summary>
	/// Reloads the hero chosen by "CurrentHeroUsing" (0 when unset) and resets health to full. For
	/// example, hero 2 with BaseHp2 = 150 shows "150/150". The same base HP and MP are also pushed
	/// into MonsterMapController as its current values.
	/// </summary>
	public void SetUpDefaultCharacter ()
	{
		int number = PlayerPrefs.GetInt ("CurrentHeroUsing");
		characterPlayer = ManagerDatabase.THIS.characterPlayers [number];
		imgSildeHealth.fillAmount = 1;
		baseHp = PlayerPrefs.GetInt ("BaseHp" + number);
		baseMp = PlayerPrefs.GetInt ("BaseMp" + number);
		txtHealth.text = baseHp.ToString () + "/" + baseHp.ToString ();
		txtNumberHeart.text = PlayerPrefs.GetInt ("YourHearts").ToString ();
		txtNumberGems.text = PlayerPrefs.GetInt ("YourGems").ToString ();
		txtNumberCoins.text = PlayerPrefs.GetInt ("YourCoins").ToString ();
		MonsterMapController.THIS.currentHp = baseHp;
		MonsterMapController.THIS.currentMp = baseMp;
	}

	/// <summary>
	/// Handles layers in priority order. An open shop closes back to whatever lies beneath it. A
	/// visible monster map either warns or leaves. Otherwise the main gameplay object is shown and
	/// every canvas is hidden.
	/// </summary>
	public void ClickBack ()
	{
		FxSounds.THIS.fxSound.PlayOneShot (FxSounds.THIS.btnClick1);
		// The quest panel slides out with an animation instead of being deactivated directly. Its
		// lock panel is hidden at once.
		if (questPanel.activeInHierarchy) {
			animQuest.Play ("QuestAnimOut");
			panelLockQuest.SetActive (false);
		}
		if (canvasShopGroup.alpha == 1) {
			shopController.ResetShopWhenBack ();
			shopController.DisableEffectShop ();
			Musics.THIS.musicAudioSource.Stop ();
			Musics.THIS.musicAudioSource.clip = Musics.THIS.mainGameMusics;
			Musics.THIS.musicAudioSource.Play ();
			btnQuest.SetActive (true);
			btnShop.SetActive (true);
			btnAchievement.SetActive (true);
			isShopClicked = false;
			canvasShopGroup.alpha = 0;
			canvasShopGroup.blocksRaycasts = false;
			// When a GameManager exists, the result depends on whether the run was lost. A run
			// still in progress returns to the monster map with world-map music, or to the world
			// map if the monster map was not underneath.
			if (GameManager.THIS != null) {
				if (GameManager.THIS._gameState != GameState.Lose) {
					if (canvasMonsterGroup.blocksRaycasts) {
						Musics.THIS.musicAudioSource.Stop ();
						Musics.THIS.musicAudioSource.clip = Musics.THIS.worldMap;
						Musics.THIS.musicAudioSource.Play ();
						// Rebuilds the character and monster map once when a reset is pending,
						// then shows the map either way.
						if (isFirstShowReset) {
							isFirstShowReset = false;
							SetUpDefaultCharacter ();
							MonsterMapController.THIS.ResetStateGame ();
							MonsterMapController.THIS.OpenMonsterMapWhenClearProgress ();
							canvasMonsterGroup.alpha = 1;
						} else {
							canvasMonsterGroup.alpha = 1;
						}
					} else {
						canvasWorldMap.SetActive (true);
						SetUpDefaultCharacter ();
					}
				} else {
					// A continue costs numberUserHeart hearts, and the cost rises by one after
					// each continue. For example, 5 hearts at cost 2 leaves 3 and the next
					// continue costs 3. 1 heart at cost 2 gives -1, so the run ends through
					// NotEnoughtHeartRePlay.
					int heartAfterSub = PlayerPrefs.GetInt ("YourHearts") - MonsterMapController.THIS.numberUserHeart;
					if (heartAfterSub >= 0) {
						GameManager.THIS._gameState = GameState.Prepare;
						GameManager.THIS.isLoseGame = false;
						MonsterMapController.THIS.numberUserHeart++;
						// Refills the saved run to base HP and MP, and writes it to "FileData"
						// before the heart balance is stored. "SaveDataGame" = 1 marks that a
						// saved run exists, and ClearProgessMonsterMap clears it.
						MonsterMapController.THIS.dataGame.currentHp = TopBgMenuController.THIS.baseHp;
						MonsterMapController.THIS.dataGame.currentMp = TopBgMenuController.THIS.baseMp;
						Serializer.Save<DataGameContinues> ("FileData", MonsterMapController.THIS.dataGame);
						if (PlayerPrefs.GetInt ("SaveDataGame") == 0) {
							PlayerPrefs.SetInt ("SaveDataGame", 1);
						}

						//save data
						PlayerPrefs.SetInt ("YourHearts", heartAfterSub);
						PlayerPrefs.Save ();
						UseHeartRePlay ();
					} else {
						NotEnoughtHeartRePlay ();
					}
				}
			} else {
				// Without a GameManager this follows the same return logic as the branch above,
				// but without the music swap or the lose handling.
				if (canvasMonsterGroup.blocksRaycasts) {
					if (isFirstShowReset) {
						isFirstShowReset = false;
						SetUpDefaultCharacter ();
						MonsterMapController.THIS.ResetStateGame ();
						MonsterMapController.THIS.OpenMonsterMapWhenClearProgress ();
						canvasMonsterGroup.alpha = 1;
					} else {
						canvasMonsterGroup.alpha = 1;
					}
				} else {
					canvasWorldMap.SetActive (true);
					SetUpDefaultCharacter ();
				}
			}
		} else if (canvasMonsterGroup.alpha == 1) {
			// While monster-map progress exists and the hero is alive, leaving is not immediate.
			// The shop is closed and a warning popup is shown, whose confirm path is
			// ClearProgessMonsterMap. Otherwise the map is left, possibly after an ad.
			if (MonsterMapController.THIS.numberInstanceCurrent > 0 && MonsterMapController.THIS.currentHp > 0) {
				shopController.ResetShopWhenBack ();
				shopController.DisableEffectShop ();
				btnQuest.SetActive (true);
				btnShop.SetActive (true);
				btnAchievement.SetActive (true);
				isShopClicked = false;
				canvasShopGroup.alpha = 0;
				canvasShopGroup.blocksRaycasts = false;
				if (!popUpWarning.activeInHierarchy) {
					popUpWarning.SetActive (true);
				}
			} else {
				StartCoroutine (WaitShowAds1 ());
			}
		} else {
			// Neither the shop nor the monster map is visible, so control goes back to the main
			// gameplay object and all canvases are hidden.
			objMainGamePlay.SetActive (true);
			objAllCanvas.SetActive (false);
		}
	}

	/// <summary>
	/// Shows an interstitial only when one is loaded and "RemoveAds" is 0. It then polls
	/// InitGame.THIS.isShow every fixed update until other code sets it true. The flag is cleared
	/// first so a stale true cannot skip the wait. Both branches then close the shop, reset and
	/// hide the monster map, and show the world map.
	/// </summary>
	IEnumerator WaitShowAds1 ()
	{
		if (googleAds.interstitial.IsLoaded () && PlayerPrefs.GetInt ("RemoveAds") == 0) {
			InitGame.THIS.isShow = false;
			googleAds.ShowInterstitial ();
			while (InitGame.THIS.isShow == false) {
				yield return new WaitForFixedUpdate();
			}

			InitGame.THIS.isShow = false;
			shopController.ResetShopWhenBack ();
			shopController.DisableEffectShop ();
			btnQuest.SetActive (true);
			btnShop.SetActive (true);
			btnAchievement.SetActive (true);
			isShopClicked = false;
			canvasShopGroup.alpha = 0;
			canvasShopGroup.blocksRaycasts = false;
			MonsterMapController.THIS.ResetStateGame ();
			canvasMonsterGroup.alpha = 0;
			canvasMonsterGroup.blocksRaycasts = false;
			SetUpDefaultCharacter ();
			canvasWorldMap.SetActive (true);
		} else {
			shopController.ResetShopWhenBack ();
			shopController.DisableEffectShop ();
			btnQuest.SetActive (true);
			btnShop.SetActive (true);
			btnAchievement.SetActive (true);
			isShopClicked = false;
			canvasShopGroup.alpha = 0;
			canvasShopGroup.blocksRaycasts = false;
			MonsterMapController.THIS.ResetStateGame ();
			canvasMonsterGroup.alpha = 0;
			canvasMonsterGroup.blocksRaycasts = false;
			SetUpDefaultCharacter ();
			canvasWorldMap.SetActive (true);
		}
	}

	/// <summary>
	/// Follows the same ad gate and polling as WaitShowAds1, but only closes the shop and shows the
	/// world map. The monster map state is left untouched.
	/// </summary>
	IEnumerator WaitShowAds2 ()
	{
		if (googleAds.interstitial.IsLoaded () && PlayerPrefs.GetInt ("RemoveAds") == 0) {
			InitGame.THIS.isShow = false;
			googleAds.ShowInterstitial ();
			while (InitGame.THIS.isShow == false) {
				yield return new WaitForFixedUpdate();
			}
			InitGame.THIS.isShow = false;
			shopController.ResetShopWhenBack ();
			shopController.DisableEffectShop ();
			btnQuest.SetActive (true);
			btnShop.SetActive (true);
			btnAchievement.SetActive (true);
			isShopClicked = false;
			canvasShopGroup.alpha = 0;
			canvasShopGroup.blocksRaycasts = false;
			canvasWorldMap.SetActive (true);
			SetUpDefaultCharacter ();
		} else {
			shopController.ResetShopWhenBack ();
			shopController.DisableEffectShop ();
			btnQuest.SetActive (true);
			btnShop.SetActive (true);
			btnAchievement.SetActive (true);
			isShopClicked = false;
			canvasShopGroup.alpha = 0;
			canvasShopGroup.blocksRaycasts = false;
			canvasWorldMap.SetActive (true);
			SetUpDefaultCharacter ();
		}
	}

	/// <summary>
	/// Abandons the monster-map run. "SaveDataGame" goes to 0, the map state is reset, the world
	/// map is shown and the warning is hidden. GameManager.ClearState runs only when the gameplay
	/// object is active.
	/// </summary>
	public void ClearProgessMonsterMap ()
	{
		FxSounds.THIS.fxSound.PlayOneShot (FxSounds.THIS.btnClick1);
		PlayerPrefs.SetInt ("SaveDataGame", 0);
		PlayerPrefs.Save ();
		if (GameManager.THIS != null) {
			if (!GameManager.THIS.objMainGamePlay.activeInHierarchy) {
				MonsterMapController.THIS.ResetStateGame ();
				canvasMonsterGroup.alpha = 0;
				canvasMonsterGroup.blocksRaycasts = false;
				canvasWorldMap.SetActive (true);
				SetUpDefaultCharacter ();
				popUpWarning.SetActive (false);
			} else {
				MonsterMapController.THIS.ResetStateGame ();
				canvasMonsterGroup.alpha = 0;
				canvasMonsterGroup.blocksRaycasts = false;
				canvasWorldMap.SetActive (true);
				SetUpDefaultCharacter ();
				popUpWarning.SetActive (false);
				GameManager.THIS.ClearState ();
			}
		} else {
			MonsterMapController.THIS.ResetStateGame ();
			canvasMonsterGroup.alpha = 0;
			canvasMonsterGroup.blocksRaycasts = false;
			canvasWorldMap.SetActive (true);
			SetUpDefaultCharacter ();
			popUpWarning.SetActive (false);
		}
	}

	public void ClickedShop ()
	{
		int numberShop = 0;
		// Shop mode 0 covers the very first shop visit (which also opens the intro conversation)
		// and entry from the world map. Mode 2 covers entry from anywhere else. The world map
		// check happens before the world map is hidden at the end of this method.
		if (PlayerPrefs.GetInt ("FirstClickShop") == 0) {
			numberShop = 0;
			canvanShowConversation.SetActive (true);

		} else if (canvasWorldMap.activeInHierarchy) {
			numberShop = 0;
		} else {
			numberShop = 2;
		}
		FxSounds.THIS.fxSound.PlayOneShot (FxSounds.THIS.btnClick1);
		isShopClicked = true;
		// The analytics event name follows the shop mode chosen above.
		if (numberShop == 0)
			GoogleAnalyticsManager.THIS.LogEventMiniParameter ("Character", "Click Character");
		else if (numberShop == 2)
			GoogleAnalyticsManager.THIS.LogEventMiniParameter ("Shop button Map", "Click Shop button Map");
		Musics.THIS.musicAudioSource.Stop ();
		Musics.THIS.musicAudioSource.clip = Musics.THIS.shopMusic;
		Musics.THIS.musicAudioSource.Play ();
		// The mode must be set before ShowCharacterOrGemsShop, which is given no arguments.
		shopController.numberMapShopOpened = numberShop;
		shopController.ShowCharacterOrGemsShop ();
		// The quest panel is deactivated outright, not animated out, because the shop covers the
		// screen at once.
		if (questPanel.activeInHierarchy) {
			questPanel.SetActive (false);
			panelLockQuest.SetActive (false);
		}
		btnQuest.SetActive (false);
		btnShop.SetActive (false);
		btnAchievement.SetActive (false);
		canvasShopGroup.alpha = 1;
		canvasShopGroup.blocksRaycasts = true;
		if (canvasWorldMap.activeInHierarchy)
			canvasWorldMap.SetActive (false);
	}

	/// <summary>
	/// Opens the shop in mode 1. Unlike ClickedShop, it does nothing while isShopClicked is already
	/// true.
	/// </summary>
	public void ClickedBuyMoreHeart ()
	{
		if (!isShopClicked) {
			FxSounds.THIS.fxSound.PlayOneShot (FxSounds.THIS.btnClick1);
			isShopClicked = true;
			Musics.THIS.musicAudioSource.Stop ();
			Musics.THIS.musicAudioSource.clip = Musics.THIS.shopMusic;
			Musics.THIS.musicAudioSource.Play ();
			shopController.numberMapShopOpened = 1;
			shopController.ShowCharacterOrGemsShop ();
			if (questPanel.activeInHierarchy) {
				questPanel.SetActive (false);
				panelLockQuest.SetActive (false);
			}
			btnQuest.SetActive (false);
			btnShop.SetActive (false);
			btnAchievement.SetActive (false);
			canvasShopGroup.alpha = 1;
			canvasShopGroup.blocksRaycasts = true;
			if (canvasWorldMap.activeInHierarchy)
				canvasWorldMap.SetActive (false);
		}
	}

	public void ClickedSetting ()
	{
		FxSounds.THIS.fxSound.PlayOneShot (FxSounds.THIS.btnClick1);
		// Slides the quest panel out first so it does not stay open behind the settings canvas.
		if (questPanel.activeInHierarchy) {
			animQuest.Play ("QuestAnimOut");
			panelLockQuest.SetActive (false);
		}
		canvasSetting.SetActive (true);
	}

	/// <summary>
	/// Toggles the quest panel and clears the quest badge. The slot UI is refreshed before the
	/// panel is shown, so it reflects the latest progress.
	/// </summary>
	public void ShowQuestPanel ()
	{
		FxSounds.THIS.fxSound.PlayOneShot (FxSounds.THIS.btnClick1);
		if (pushQuest.activeInHierarchy) {
			pushQuest.SetActive (false);
		}
		if (!questPanel.activeInHierarchy) {
			GoogleAnalyticsManager.THIS.LogEventMiniParameter ("Quest Map", "Click Quest Map");
			SetUpQuestUI ();
			questPanel.SetActive (true);
			animQuest.Play ("QuestAnim");
			panelLockQuest.SetActive (true);
		} else {
			animQuest.Play ("QuestAnimOut");
			panelLockQuest.SetActive (false);
		}
	}

	/// <summary>
	/// Picks the exit path after a boss win. Both paths reset and hide the monster map. Only
	/// unlockNewMap also tells the world map which map number opened.
	/// </summary>
	public void WinBoss (bool unlockNewMap, int numberMap)
	{
		if (unlockNewMap) {
			CorountineWinBoss(numberMap);
		} else {
			WinBossNotOpenNewWorldMap ();
		}
	}

	/// <summary>
	/// Runs immediately, not as a coroutine.
	/// </summary>
	void CorountineWinBoss (int number)
	{
		canvasMonsterGroup.alpha = 0;
		canvasMonsterGroup.blocksRaycasts = false;
		MonsterMapController.THIS.ResetStateGame ();
		canvasWorldMap.SetActive (true);
		// Called after the world map is activated, so the world map is active when the unlock is
		// announced.
		worlMapController.NewWorldMapUnlocked (number);
		SetUpDefaultCharacter ();
	}

	void WinBossNotOpenNewWorldMap ()
	{
		canvasMonsterGroup.alpha = 0;
		canvasMonsterGroup.blocksRaycasts = false;
		MonsterMapController.THIS.ResetStateGame ();
		SetUpDefaultCharacter ();
		canvasWorldMap.SetActive (true);
	}

	/// <summary>
	/// Refreshes the display after a paid continue, using the current baseHp and baseMp without
	/// re-reading them from PlayerPrefs.
	/// </summary>
	public void UseHeartRePlay ()
	{
		imgSildeHealth.fillAmount = 1;
		txtHealth.text = baseHp.ToString () + "/" + baseHp.ToString ();
		txtNumberHeart.text = PlayerPrefs.GetInt ("YourHearts").ToString ();
		txtNumberGems.text = PlayerPrefs.GetInt ("YourGems").ToString ();
		txtNumberCoins.text = PlayerPrefs.GetInt ("YourCoins").ToString ();
		MonsterMapController.THIS.currentHp = baseHp;
		MonsterMapController.THIS.currentMp = baseMp;
	}

	/// <summary>
	/// Ends a lost run that cannot be paid for. GameManager.THIS must exist, as it does on the only
	/// path in this class that reaches here.
	/// </summary>
	public void NotEnoughtHeartRePlay ()
	{
		canvasMonsterGroup.alpha = 0;
		canvasMonsterGroup.blocksRaycasts = false;
		MonsterMapController.THIS.ResetStateGame ();
		SetUpDefaultCharacter ();
		canvasWorldMap.SetActive (true);
		GameManager.THIS._gameState = GameState.Prepare;
	}

	public void ClickBackMainGame ()
	{
		MonsterMapController.THIS.ResetStateGame ();
		canvasMonsterGroup.alpha = 0;
		canvasMonsterGroup.blocksRaycasts = false;
		SetUpDefaultCharacter ();
		canvasWorldMap.SetActive (true);
	}

	/// <summary>
	/// The first region key still at 0 sets how many quests can be drawn. Japan 0 gives 12 (indices
	/// 0 to 11); Japan 1 with France 0 gives 26; UK 0 gives 44; Russia 0 gives 62; and 82
	/// otherwise. The value is an exclusive bound.
	/// </summary>
	public int MaxQuest ()
	{
		int number = 0;
		if (PlayerPrefs.GetInt ("Japan") == 0) {
			number = 12;//12 is number mission currently
		} else if (PlayerPrefs.GetInt ("France") == 0) {
			number = 26;
		} else if (PlayerPrefs.GetInt ("UK") == 0) {
			number = 44;
		} else if (PlayerPrefs.GetInt ("Russia") == 0) {
			number = 62;
		} else {
			number = 82;
		}
		return number;
	}

	//check mission defeat boss mons
	/**
	 * number: number mission
	 * monster: number monster
	 **/
	public void CheckDefeatBoss(int number, int monster){
		// number must be the quest index in one of the three active slots, because its receive
		// button is found with listNumberQuest.IndexOf. The list is saved and redrawn even when
		// the boss does not match.
		if (missionCheckDefeatBoss.Contains(number)) {
			// Quests come in pairs that share a boss id: 6 and 9 need boss 1, 20 and 21 need boss
			// 2, and so on up to 76 and 77 with boss 8. For example, quest 20 with monster 1 gains
			// nothing.
			switch (number) {
			case 6:
				if (monster == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 9:
				if (monster == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 20:
				if (monster == 2) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 21:
				if (monster == 2) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 34:
				if (monster == 3) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 35:
				if (monster == 3) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 39:
				if (monster == 4) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 40:
				if (monster == 4) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 52:
				if (monster == 5) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 53:
				if (monster == 5) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 57:
				if (monster == 6) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 58:
				if (monster == 6) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 71:
				if (monster == 7) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 72:
				if (monster == 7) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 76:
				if (monster == 8) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 77:
				if (monster == 8) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			}
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			// Completion is checked after saving. It shows the global badge and the receive button
			// of the slot that holds this quest.
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//check mission defeat mons
	/**
	 * number: number mission
	 * monster: number monster
	 **/
	public void CheckMissionDefeat (int number, int monster)
	{
		// Counts one kill toward a defeat quest when the monster id matches. The id is not always
		// the same as the quest offset: for example, quest 29 needs monster 12 and quest 45 needs
		// monster 11. number must be one of the active slot quests, for the IndexOf lookup below.
		if (missionCheckDefeat.Contains (number)) {
			switch (number) {
			case 0:
				if (monster == 0) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 1:
				if (monster == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 2:
				if (monster == 2) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 3:
				if (monster == 3) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 4:
				if (monster == 4) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 12:
				if (monster == 0) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 13:
				if (monster == 2) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 14:
				if (monster == 5) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 15:
				if (monster == 6) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 16:
				if (monster == 7) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 17:
				if (monster == 8) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 26:
				if (monster == 5) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 27:
				if (monster == 9) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 28:
				if (monster == 10) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 29:
				if (monster == 12) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 30:
				if (monster == 13) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 31:
				if (monster == 14) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 44:
				if (monster == 14) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 45:
				if (monster == 11) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 46:
				if (monster == 15) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 47:
				if (monster == 16) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 48:
				if (monster == 17) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 49:
				if (monster == 18) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 62:
				if (monster == 10) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 63:
				if (monster == 13) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 64:
				if (monster == 17) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 65:
				if (monster == 18) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 66:
				if (monster == 19) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 67:
				if (monster == 20) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			}
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//check mission clear map
	/**
	 * number: number mission
	 * mapUnlock: number map
	 **/
	public void CheckClearMap (int number,int mapUnlock)
	{
		// Counts a cleared map toward its quest. mapUnlock values 0 to 4 match quests 5, 18, 32,
		// 50 and 68 in turn. Any other map number still triggers the save and redraw.
		if (missionCheckClearMap.Contains (number)) {
			switch (number) {
			case 5:
				if (mapUnlock == 0) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 18:
				if (mapUnlock == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 32:
				if (mapUnlock == 2) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;	
			case 50:
				if (mapUnlock == 3) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 68:
				if (mapUnlock == 4) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			}
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//first check mission clear map
	/**
	 * number: number mission
	 **/
	public void FirstCheckClearMap (int number)
	{
		// Runs when a clear-map quest is newly drawn, so a region already cleared ("Japan" through
		// "USA" equal to 1) completes it at once. It adds 1 to whatever progress the quest already
		// holds.
		if (missionCheckClearMap.Contains (number)) {
			switch (number) {
			case 5:
				if (PlayerPrefs.GetInt ("Japan") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 18:
				if (PlayerPrefs.GetInt ("France") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 32:
				if (PlayerPrefs.GetInt ("UK") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;	
			case 50:
				if (PlayerPrefs.GetInt ("Russia") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 68:
				if (PlayerPrefs.GetInt ("USA") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			}
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//check mission owned new character
	/**
	 * number: number mission
	 * numberCharacter: number character
	 */
	public void CheckOwnedNewCharacter (int number, int numberCharacter)
	{
		// Credits a newly owned character to its quest. Characters 1 to 8 match quests 8, 23, 37,
		// 41, 55, 59, 74 and 78.
		if (missionCheckOwnedNewCharacter.Contains (number)) {
			switch (number) {
			case 8:
				if (numberCharacter == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 23:
				if (numberCharacter == 2) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 37:
				if (numberCharacter == 3) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 41:
				if (numberCharacter == 4) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 55:
				if (numberCharacter == 5) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 59:
				if (numberCharacter == 6) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 74:
				if (numberCharacter == 7) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 78:
				if (numberCharacter == 8) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			}
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//first check mission owned new character
	/**
	 * number: number mission
	 **/
	public void FirstCheckOwnedNewCharacter (int number)
	{
		// Checks the saved "CharacterUnlock" flags for a newly drawn quest, so characters unlocked
		// before the draw still count.
		if (missionCheckOwnedNewCharacter.Contains (number)) {
			switch (number) {
			case 8:
				if (PlayerPrefs.GetInt ("CharacterUnlock1") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 23:
				if (PlayerPrefs.GetInt ("CharacterUnlock2") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 37:
				if (PlayerPrefs.GetInt ("CharacterUnlock3") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 41:
				if (PlayerPrefs.GetInt ("CharacterUnlock4") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 55:
				if (PlayerPrefs.GetInt ("CharacterUnlock5") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 59:
				if (PlayerPrefs.GetInt ("CharacterUnlock6") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 74:
				if (PlayerPrefs.GetInt ("CharacterUnlock7") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 78:
				if (PlayerPrefs.GetInt ("CharacterUnlock8") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			}
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//check mission owned character 5 star
	/**
	 * number: number mission
	 * numberCharacter: number character
	 **/
	public void CheckOwnedCharacter5Star (int number, int numberCharacter)
	{
		// Credits a character reaching 5 stars. Characters 0 to 8 match quests 7, 22, 36, 38, 54,
		// 56, 73, 75 and 79.
		if (missionCheckOwnedCharacter5Star.Contains (number)) {
			switch (number) {
			case 7:
				if (numberCharacter == 0) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 22:
				if (numberCharacter == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 36:
				if (numberCharacter == 2) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 38:
				if (numberCharacter == 3) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 54:
				if (numberCharacter == 4) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 56:
				if (numberCharacter == 5) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 73:
				if (numberCharacter == 6) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 75:
				if (numberCharacter == 7) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 79:
				if (numberCharacter == 8) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			}
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//first check mission owned character 5 star
	/**
	 * number: number mission
	 **/
	public void FirstCheckOwnedCharacter5Star (int number)
	{
		// Checks the saved "MaxLevel" flags for a newly drawn quest, so characters already at 5
		// stars still count.
		if (missionCheckOwnedCharacter5Star.Contains (number)) {
			switch (number) {
			case 7:
				if (PlayerPrefs.GetInt ("MaxLevel0") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 22:
				if (PlayerPrefs.GetInt ("MaxLevel1") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 36:
				if (PlayerPrefs.GetInt ("MaxLevel2") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 38:
				if (PlayerPrefs.GetInt ("MaxLevel3") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 54:
				if (PlayerPrefs.GetInt ("MaxLevel4") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 56:
				if (PlayerPrefs.GetInt ("MaxLevel5") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 73:
				if (PlayerPrefs.GetInt ("MaxLevel6") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 75:
				if (PlayerPrefs.GetInt ("MaxLevel7") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 79:
				if (PlayerPrefs.GetInt ("MaxLevel8") == 1) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			}
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//check mission character defeat boss
	/**
	 * number: number mission
	 * numberCharacter: number character
	 * numberBoss; number boss
	 **/
	public void CheckCharacterDefeatBoss (int number, int numberCharacter, int numberBoss)
	{
		// Both ids must match. For example, quest 69 needs character 4 against boss 8, and quest
		// 70 needs character 5 against the same boss.
		if (missionCheckUserCharacterDefeatBoss.Contains (number)) {
			switch (number) {
			case 19:
				if (numberCharacter == 0 && numberBoss == 2) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 33:
				if (numberCharacter == 1 && numberBoss == 3) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 51:
				if (numberCharacter == 3 && numberBoss == 6) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 69:
				if (numberCharacter == 4 && numberBoss == 8) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			case 70:
				if (numberCharacter == 5 && numberBoss == 8) {
					questList.listQuest [number].currentProgess += 1;
				}
				break;
			}
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//check mission collect coins
	/**
	 * number: number mission
	 * numberCoinsCollect: number coins collect
	 **/
	public void CheckMissonCollectCoins (int number, int numberCoinsCollect)
	{
		// Adds the collected amount, not 1. For example, progress 300 plus 200 coins reaches 500
		// and completes a quest whose numberMustComplete is 500.
		if (missionCheckCoins.Contains (number)) {
			questList.listQuest [number].currentProgess += numberCoinsCollect;
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//check mission collect gems
	/**
	 * number: number mission
	 * numberGemsCollect: number gems collect
	 **/
	public void CheckMissionCollectGems (int number, int numberGemsCollect)
	{
		// Works like the coin version: the gem amount is added directly to progress.
		if (missionCheckGems.Contains (number)) {
			questList.listQuest [number].currentProgess += numberGemsCollect;
			ManagerDatabaseXML.THIS.SaveData<QuestList> (questList, "Quest");
			SetUpQuestUI ();
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [listNumberQuest.IndexOf (number)].gameObject.SetActive (true);
			}
		}
	}

	//set up quest ui
	public void SetUpQuestUI ()
	{
		// Redraws each slot from its quest. This only ever turns the badge and receive buttons on;
		// RecieveQuest is where they are turned off again.
		for (var i = 0; i < 3; i++) {
			int numberQuest = listNumberQuest [i];
			txtInformationMissions [i].text = questList.listQuest [numberQuest].description;
			if (questList.listQuest [numberQuest].typeReward == 0) {
				objImageCoins [i].SetActive (true);
				objImageGems [i].SetActive (false);
			} else {
				objImageCoins [i].SetActive (false);
				objImageGems [i].SetActive (true);
			}
			txtNumberRewards [i].text = questList.listQuest [numberQuest].numberReward.ToString ();
			if (questList.listQuest [numberQuest].currentProgess >= questList.listQuest [numberQuest].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				btnRecieves [i].gameObject.SetActive (true);
			}
			// Int progress is cast to float before dividing, so 3 of 5 gives 0.6 rather than 0.
			// Image.fillAmount clamps values above 1.
			imgProgress [i].fillAmount = (float)questList.listQuest [numberQuest].currentProgess / (float)questList.listQuest [numberQuest].numberMustComplete;
		}
	}

	//method for quest reward button. Recieve get reward from play mission complete. Then random new mission
	public void RecieveQuest (int position)
	{
		// Before the balance changes, the reward amount counts toward every active collect-coins
		// or collect-gems quest. Slots are read from PlayerPrefs, which mirror listNumberQuest.
		if (questList.listQuest [listNumberQuest [position]].typeReward == 0) {
			int numberCoin = questList.listQuest [listNumberQuest [position]].numberReward;
			for (int i = 0; i < 3; i++) {
				int number = PlayerPrefs.GetInt ("Mission" + i);
				CheckMissonCollectCoins (number, numberCoin);
			}
			// The new balance is the reward plus the stored balance. For example, 50 plus 120
			// saves and shows 170.
			numberCoin += PlayerPrefs.GetInt ("YourCoins");
			PlayerPrefs.SetInt ("YourCoins", numberCoin);
			PlayerPrefs.Save ();
			txtNumberCoins.text = numberCoin.ToString ();
			animCoins.Play ("AddMore");
		} else {
			int numberGems = questList.listQuest [listNumberQuest [position]].numberReward;
			for (int i = 0; i < 3; i++) {
				int number = PlayerPrefs.GetInt ("Mission" + i);
				CheckMissionCollectGems (number, numberGems);
			}
			// The gem achievement is given only the reward amount, not the new total.
			GooglePlayServiceController.THIS.CheckAchievementOwnedGems(numberGems);
			numberGems += PlayerPrefs.GetInt ("YourGems");
			PlayerPrefs.SetInt ("YourGems", numberGems);
			PlayerPrefs.Save ();
			txtNumberGems.text = numberGems.ToString ();
			animGems.Play ("AddMore");
		}
		// The button is hidden before the slot is refilled, because SetUpQuestUI never hides it.
		btnRecieves [position].gameObject.SetActive (false);
		RandomNewQuest (position);
		// Recomputes the badge over all three slots. The first complete slot leaves it on and
		// stops the loop. Otherwise each pass turns it off, so it ends off only when no slot is
		// complete.
		for (var i = 0; i < 3; i++) {
			int number = PlayerPrefs.GetInt ("Mission" + i);
			if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
				pushHaveRecieveMission.SetActive (true);
				break;
			}
			pushHaveRecieveMission.SetActive (false);
		}
	}

	public void ShowPopUpGiveUp (int number)
	{
		positionGiveUp = number;
		// The prompt shows the skipGems cost of the quest in that slot. GiveUpQuest takes the slot
		// position again as its argument.
		txtGiveUp = "Do you want to use " + questList.listQuest [listNumberQuest [number]].skipGems + " gems to give up this quest?";
		popUpGiveup.SetActive (true);
	}

	public void GiveUpQuest (int position)
	{
		GoogleAnalyticsManager.THIS.LogEventMiniParameter ("Skip Mission", "Skip Mission Quest");
		//check user have enough gems
		int numberGems = PlayerPrefs.GetInt ("YourGems");
		// Skipping is allowed when the balance covers the cost. For example, 30 gems with a cost
		// of 20 leaves 10. A short balance only plays the "NotEnought" animation and changes
		// nothing.
		if (numberGems >= questList.listQuest [listNumberQuest [position]].skipGems) {
			//has enough gems
			numberGems -= questList.listQuest [listNumberQuest [position]].skipGems;
			PlayerPrefs.SetInt ("YourGems", numberGems);
			PlayerPrefs.Save ();
			txtNumberGems.text = numberGems.ToString ();
			animGems.Play ("Sub");
			RandomNewQuest (position);
		} else {
			//not enough
			animGems.Play ("NotEnought");
		}
	}

	//method for random new quest if user skip current mission
	public void RandomNewQuest (int positionRandom)
	{
		// Progress of the outgoing quest is always reset when typeMission is 1, and otherwise only
		// if the quest is incomplete. A completed typeMission 0 quest keeps its progress, so the
		// draw below never picks it again.
		if (questList.listQuest [listNumberQuest [positionRandom]].typeMission == 1) {
			questList.listQuest [listNumberQuest [positionRandom]].currentProgess = 0;
		} else if (questList.listQuest [listNumberQuest [positionRandom]].currentProgess < questList.listQuest [listNumberQuest [positionRandom]].numberMustComplete) {
			questList.listQuest [listNumberQuest [positionRandom]].currentProgess = 0;
		}
		// The slot is removed before drawing, so the outgoing quest itself can be drawn again if
		// it passes the checks.
		listNumberQuest.RemoveAt (positionRandom);
		int number;
		bool isContinue = false;
		// Redraws until the index is not held by the other two slots and is either a non-zero
		// typeMission or an unfinished typeMission 0 quest. The loop exits only once such an index
		// is found.
		do {
			number = Random.Range (0, maxQuest);
			if (!listNumberQuest.Contains (number)) {
				if (questList.listQuest [number].typeMission == 0) {
					if (questList.listQuest [number].currentProgess >= questList.listQuest [number].numberMustComplete) {
						isContinue = false;
					} else {
						isContinue = true;
					}
				} else {
					isContinue = true;
				}
			}
		} while(isContinue == false);
		// Inserting at the same position keeps the slot aligned with the UI arrays and its
		// "Mission" key.
		listNumberQuest.Insert (positionRandom, number);
		PlayerPrefs.SetInt ("Mission" + positionRandom, number);
		PlayerPrefs.Save ();
		// These run after the insert because their completion step finds the slot with IndexOf.
		// Each one credits conditions already met before the draw, but only for indices in its own
		// list.
		FirstCheckClearMap (number);
		FirstCheckOwnedNewCharacter (number);
		FirstCheckOwnedCharacter5Star (number);
		SetUpQuestUI ();
	}
}
