/*
 * Builds and runs a map of stops for one of five regions. Each stop holds a drawn enemy number, a
 * fixed boss value or a restore point, areas are revealed one at a time, and a hero marker moves
 * between stops. ChangeStateMonsterMap assigns a region to an EventMonsterMapClick whose
 * OnStateChange is handled by MonsterMapClicked, which starts OpenMonsterMap.
 * OpenMonsterMapWhenClearProgress builds the same layout without delays, and
 * OpenMonstermapContinues rebuilds it from the saved DataGameContinues instead of drawing again.
 * Choosing a stop runs EffectChooseMap or MeetaBossIenum, which animate the marker, set
 * numberEnemyChoosed, show scenePlaying and deactivate this hierarchy; OnEnable later reads
 * GameManager's state to record a win or roll back a loss. The PlayerPrefs key SaveDataGame is set
 * to 0 when a battle starts, and this class sets it back to 1 only after a win has been written
 * with Serializer.Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MonsterMapController : MonoBehaviour
{
	/// <summary>
	/// Singleton reference assigned in Awake; SetTickRestore saves through it rather than through
	/// the instance field directly.
	/// </summary>
	public static MonsterMapController THIS;

	public PopUpShowConversation popUpShowConverSation;

	/// <summary>
	/// Set by MeetABoss when a boss stop is chosen; this class never sets it back to false.
	/// </summary>
	public bool isMeetBoss;

	/// <summary>
	/// Set by MeetABoss only for boss numbers 1, 2, 4, 6 and 8, which are the last boss placed in
	/// each region by the opening code below.
	/// </summary>
	public bool isFinishBoss;

	/// <summary>
	/// For an ordinary stop this is the value stored in dictContainMonsterRandom for that position;
	/// for a boss started through StartMeetABoss it is the raw boss number 1 to 8, without the 21
	/// added when boss icons are placed.
	/// </summary>
	public int numberEnemyChoosed;

	/// <summary>
	/// Reset to 1 by MonsterMapClicked, and copied from dataGame.numberHeart when Start or the
	/// continue path finds saved data.
	/// </summary>
	public int numberUserHeart = 1;

	public DataGameContinues dataGame;

	public GameObject canvasWorldMap;

	public GameObject canvasTutorial;

	public GameObject canvasTopBg;

	public GameObject canvasShowConversation;

	public GameObject[] canvasMonsterMaps;

	public CanvasGroup canvasGroupMonsterMap;

	/// <summary>
	/// Position in skeletonMaps where the hero marker is currently drawn; both move animations
	/// start from it, and a lost battle restores currentIndexMap to it.
	/// </summary>
	private int oldPositionOfPlayer;

	public GameObject allPopUpInGames;

	public RectTransform[] rectBackgrounds;

	public RectTransform[] rectScrollViewPorts;

	private int isWinBossOfMap;

	/// <summary>
	/// Area number used to build the names "map"+n and "ImgLock"+n; opening sets it to 0 so the
	/// reveal loops match area 1, and later it holds the area passed to ChooseMonsterMapGetIndex or
	/// ChooseRestore.
	/// </summary>
	public int currentRegionMap;

	/// <summary>
	/// Stop position the player is moving to or standing on; it indexes skeletonMaps and both
	/// button lists, so it must stay within their length.
	/// </summary>
	private int currentIndexMap;

	private int powerIndicator;

	/// <summary>
	/// The five lists below point at one region's lists once a region is opened. Every one is
	/// indexed by stop position, so code that reads them needs one of the opening methods to have
	/// run first.
	/// </summary>
	private List<SkeletonAnimation> skeletonMaps;

	private List<GameObject> objSelectMaps;

	private List<GameObject> objLockMaps;

	private List<Button> btnSelectMonsters;

	private List<Button> btnSelectRestores;

	private List<int> randomRestorePositions;

	/// <summary>
	/// Enemy numbers still available to draw, paired by index with totalNumberRandomEnemy;
	/// RandomNumberHero removes an entry from both lists when its quota reaches zero.
	/// </summary>
	public List<int> listCategoryEnemy;

	public List<int> listCategoryRestore;

	public List<int> listRestoreUsed;

	/// <summary>
	/// Remaining draws for the enemy at the same index in listCategoryEnemy.
	/// </summary>
	public List<int> totalNumberRandomEnemy;

	/// <summary>
	/// Cap on draws. In every opening branch it equals the sum of the quotas, for example 5×3 = 15
	/// for Japan and 6+5×4 = 26 for Russia, so the quota lists run out exactly when the cap is
	/// reached if counting starts from 0.
	/// </summary>
	private int maxNumber;

	/// <summary>
	/// Number of enemy draws made so far; RandomNumberHero compares it with maxNumber.
	/// </summary>
	public int numberInstanceCurrent;

	/// <summary>
	/// Index into listCategoryEnemy chosen by the last draw.
	/// </summary>
	public int numberEnemyRandomCurrent;

	/// <summary>
	/// Maps a stop position to the enemy number drawn for it or to a boss value; restore positions
	/// never get an entry.
	/// </summary>
	private Dictionary<int, int> dictContainMonsterRandom;

	/// <summary>
	/// Keyed by the same enemy numbers as the region's listCategoryEnemy, with every value starting
	/// at 0.
	/// </summary>
	public Dictionary<int, int> caculatorDameOfEnemy;

	public List<GameObject> objSelectMapsJapan;

	public List<GameObject> objLockMapsJapan;

	public List<SkeletonAnimation> skeletonJapans;

	[HideInInspector]
	public List<Button> btnSelectMonstersJapan;

	[HideInInspector]
	public List<Button> btnSelectRestoresJapan;

	[HideInInspector]
	public List<GameObject> objSelectMapsFrance;

	[HideInInspector]
	public List<GameObject> objLockMapsFrance;

	public List<SkeletonAnimation> skeletonFrances;

	[HideInInspector]
	public List<Button> btnSelectMonstersFrance;

	[HideInInspector]
	public List<Button> btnSelectRestoresFrance;

	[HideInInspector]
	public List<GameObject> objSelectMapsUK;

	[HideInInspector]
	public List<GameObject> objLockMapsUK;

	public List<SkeletonAnimation> skeletonUKs;

	[HideInInspector]
	public List<Button> btnSelectMonstersUK;

	[HideInInspector]
	public List<Button> btnSelectRestoresUK;

	[HideInInspector]
	public List<GameObject> objSelectMapsRussia;

	[HideInInspector]
	public List<GameObject> objLockMapsRussia;

	public List<SkeletonAnimation> skeletonRussias;

	[HideInInspector]
	public List<Button> btnSelectMonstersRussia;

	[HideInInspector]
	public List<Button> btnSelectRestoresRussia;

	[HideInInspector]
	public List<GameObject> objSelectMapsUSA;

	[HideInInspector]
	public List<GameObject> objLockMapsUSA;

	public List<SkeletonAnimation> skeletonUSAs;

	[HideInInspector]
	public List<Button> btnSelectMonstersUSA;

	[HideInInspector]
	public List<Button> btnSelectRestoresUSA;

	public int currentHp;

	public int currentMp;

	/// <summary>
	/// Positions of stops won so far; OnEnable appends to it, and the continue path uses it to hide
	/// finished stops.
	/// </summary>
	public List<int> numberMapComplete;

	public GameObject scenePlaying;

	private EventMonsterMapClick eventMonsterMap;

	public int _monsterMap;

	public string worlMapString;

	/// <summary>
	/// Blocks a second stop choice while a move animation runs; set by ChooseMonsterMapGetName and
	/// StartMeetABoss, and cleared at the end of either coroutine.
	/// </summary>
	private bool isClickMap;

	/// <summary>
	/// Latch for ChooseMonsterMapGetIndex: only the first call after a coroutine clears it changes
	/// currentRegionMap.
	/// </summary>
	private bool isRegionMap;

	public GameObject unlocKScreen;

	public GameObject effectMove;

	/// <summary>
	/// Three-point path of start, arc apex and destination, reused by both move coroutines.
	/// </summary>
	private Vector3[] paths = new Vector3[3];

	private int numberBoss;

	/// <summary>
	/// Highest area number unlocked so far; it starts at 1, and winning or taking a restore in that
	/// area raises it by one.
	/// </summary>
	private int currentRegionMapMax;

	/// <summary>
	/// Ensures the tutorial's fixed first enemy is handed out once; this class only ever sets it to
	/// true.
	/// </summary>
	private bool isCreateMonsterFirst;

	/// <summary>
	/// True while OpenMonsterMap is running, so MonsterMapClicked ignores further region clicks
	/// until the fill and its waits finish.
	/// </summary>
	private bool isCanClickMonsterMap;

	private void Awake()
	{
		// Assigned in Awake so other scripts can use THIS from their Start, since Unity runs Awake
		// on loaded objects before any Start.
		THIS = this;
	}

	/// <summary>
	/// Deactivates every region canvas and then activates the one at number, which must be a valid
	/// index into canvasMonsterMaps.
	/// </summary>
	public void ShowMonsterMapChildrenChoosed(int number)
	{
		for (int i = 0; i < canvasMonsterMaps.Length; i++)
		{
			canvasMonsterMaps[i].SetActive(value: false);
		}
		canvasMonsterMaps[number].SetActive(value: true);
	}

	private void Start()
	{
		// Fetches skeleton data for every marker of every region once at startup, so each asset is
		// read before any region opens.
		for (int i = 0; i < skeletonJapans.Count; i++)
		{
			skeletonJapans[i].skeletonDataAsset.GetSkeletonData(overrideExisting: false);
		}
		for (int j = 0; j < skeletonFrances.Count; j++)
		{
			skeletonFrances[j].skeletonDataAsset.GetSkeletonData(overrideExisting: false);
		}
		for (int k = 0; k < skeletonUKs.Count; k++)
		{
			skeletonUKs[k].skeletonDataAsset.GetSkeletonData(overrideExisting: false);
		}
		for (int l = 0; l < skeletonRussias.Count; l++)
		{
			skeletonRussias[l].skeletonDataAsset.GetSkeletonData(overrideExisting: false);
		}
		for (int m = 0; m < skeletonUSAs.Count; m++)
		{
			skeletonUSAs[m].skeletonDataAsset.GetSkeletonData(overrideExisting: false);
		}
		// MonsterMapClicked receives the same enum values that ChangeStateMonsterMap assigns to
		// MyState on this object.
		eventMonsterMap = new EventMonsterMapClick();
		eventMonsterMap.OnStateChange += MonsterMapClicked;
		// Start position 0 and area 1 are the first-run defaults; the continue path overwrites
		// both from saved data.
		currentIndexMap = 0;
		currentRegionMapMax = 1;
		// A SaveDataGame value of 0 means no continuable save, so the stored heart count is reset
		// to 1; otherwise the saved count is used for this session.
		if (PlayerPrefs.GetInt("SaveDataGame") == 0)
		{
			dataGame.numberHeart = 1;
		}
		else
		{
			numberUserHeart = dataGame.numberHeart;
		}
	}

	/// <summary>
	/// Sets up the chosen region in three phases: build state and draw enemies, wait 0.6 seconds,
	/// then reveal area 1 and the hero at position 0. Each case differs only in its enemy list,
	/// quotas, restore count and boss positions, and isCanClickMonsterMap is cleared only after the
	/// switch has finished.
	/// </summary>
	private IEnumerator OpenMonsterMap(MonsterMapClick monsterMapClick)
	{
		// The move-blocking screen is hidden while the region is set up, and the main music is
		// restarted from the beginning.
		unlocKScreen.SetActive(value: false);
		Musics.THIS.musicAudioSource.Stop();
		Musics.THIS.musicAudioSource.clip = Musics.THIS.mainGameMusics;
		Musics.THIS.musicAudioSource.Play();
		switch (monsterMapClick)
		{
		case MonsterMapClick.Japan:
		{
			GoogleAnalyticsManager.THIS.LogScreen("Japan");
			// In the tutorial, opening Japan advances the tutorial to step 2.
			if (PlayerPrefs.GetInt("Tutorial") == 0)
			{
				TutorialController.THIS.stepTutorial = 2;
				TutorialController.THIS.CompleteTutorialStep1();
			}
			// Area 0 here makes the reveal loops below match "map1" and "ImgLock1".
			currentRegionMap = 0;
			_monsterMap = 0;
			// New dictionaries replace any from an earlier run, so stops from a previous region
			// cannot leak into this one.
			dictContainMonsterRandom = new Dictionary<int, int>();
			dictContainMonsterRandom.Clear();
			caculatorDameOfEnemy = new Dictionary<int, int>();
			caculatorDameOfEnemy.Clear();
			// One zero entry for each enemy number in this region's listCategoryEnemy (0 to 4).
			caculatorDameOfEnemy.Add(0, 0);
			caculatorDameOfEnemy.Add(1, 0);
			caculatorDameOfEnemy.Add(2, 0);
			caculatorDameOfEnemy.Add(3, 0);
			caculatorDameOfEnemy.Add(4, 0);
			// Width the viewport must shrink by: background width minus the screen width scaled to
			// a height of 640. For example, a 3000-wide background on a 1920×1080 screen gives
			// 3000 − 1920/1080×640 ≈ 3000 − 1137.8 = 1862.2.
			float right = rectBackgrounds[0].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[0].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[0].offsetMax = new Vector2(right, 0f);
			// A normalized position of (0, 0.5) scrolls to the left edge and vertical middle, so
			// the map opens at the start position.
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			// These assignments must come before CreateRegionRestoreList and the fill loop,
			// because both index btnSelectRestores, btnSelectMonsters and skeletonMaps.
			objLockMaps = objLockMapsJapan;
			objSelectMaps = objSelectMapsJapan;
			btnSelectMonsters = btnSelectMonstersJapan;
			btnSelectRestores = btnSelectRestoresJapan;
			skeletonMaps = skeletonJapans;
			// Five enemy numbers with three draws each; 15 draws in all, matching maxNumber.
			listCategoryEnemy = new List<int>
			{
				0,
				1,
				2,
				3,
				4
			};
			totalNumberRandomEnemy = new List<int>
			{
				3,
				3,
				3,
				3,
				3
			};
			maxNumber = 15;
			// The stop at position 17 always holds the boss, stored as 1+21 = 22, and is never
			// drawn.
			int positionOfBoss = 17;
			int numberBoss = 1;
			listCategoryRestore = new List<int>();
			// Picks one restore position below 14 (from 5 to 13 during the tutorial) and swaps
			// that stop's monster button for its restore button.
			CreateRegionRestoreList(1, 14, listCategoryRestore);
			dataGame._monsterMap = 0;
			dataGame.dictContainMonsterRandom = dictContainMonsterRandom;
			dataGame.caculatorDameOfEnemy = caculatorDameOfEnemy;
			dataGame.listCategoryRestore = listCategoryRestore;
			// Each stop object's first child is named with its position, and int.Parse throws
			// FormatException if that name is not numeric. Restore positions are skipped, the boss
			// position gets its fixed value, and every other stop draws an enemy. Dictionary.Add
			// throws if two stop objects share a position.
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (objSelectMap != null)
				{
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					if (!listCategoryRestore.Contains(position))
					{
						if (positionOfBoss == position)
						{
							dictContainMonsterRandom.Add(position, numberBoss + 21);
							continue;
						}
						int numberHero = RandomNumberHero();
						dictContainMonsterRandom.Add(position, numberHero);
					}
				}
			}
			// The short wait runs before anything is shown, and isCanClickMonsterMap keeps the
			// region from being reopened during it.
			yield return new WaitForSeconds(0.6f);
			skeletonMaps[0].gameObject.SetActive(value: true);
			// The hero marker's icon attachment is named by CurrentHeroUsing plus 21; hero 2, for
			// example, uses attachment "23".
			skeletonMaps[0].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			// Only stops belonging to area 1 are revealed now; the other areas appear as
			// currentRegionMapMax grows.
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + (currentRegionMap + 1)))
				{
					continue;
				}
				int position = int.Parse(objSelectMap.transform.GetChild(0).name);
				objSelectMap.SetActive(value: true);
				if (dictContainMonsterRandom.ContainsKey(position))
				{
					int numberEnemy = dictContainMonsterRandom[position];
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
				}
				else if (listCategoryRestore.Contains(position))
				{
					// Random.Range on ints excludes the upper bound, so the icon is "restore_0" or
					// "restore_1".
					int numberRestore = UnityEngine.Random.Range(0, 2);
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
				}
			}
			// Removes the lock image over area 1.
			foreach (GameObject objLockMap in objLockMaps)
			{
				if (objLockMap != null && objLockMap.name.Equals("ImgLock" + (currentRegionMap + 1)))
				{
					objLockMap.SetActive(value: false);
				}
			}
			// Japan alone shows the tutorial conversation, after a further 0.1 seconds.
			yield return new WaitForSeconds(0.1f);
			if (PlayerPrefs.GetInt("Tutorial") == 0)
			{
				canvasShowConversation.SetActive(value: true);
			}
			// Reset after the fill, so the next fill starts counting draws from 0 unless another
			// method changes the count first.
			numberInstanceCurrent = 0;
			break;
		}
		// Same as Japan with six enemy numbers of three draws each (18), one restore below 17, and
		// the boss at position 20 stored as 2+21 = 23. There is no tutorial step and no
		// conversation.
		case MonsterMapClick.France:
		{
			GoogleAnalyticsManager.THIS.LogScreen("France");
			currentRegionMap = 0;
			_monsterMap = 1;
			dictContainMonsterRandom = new Dictionary<int, int>();
			dictContainMonsterRandom.Clear();
			caculatorDameOfEnemy = new Dictionary<int, int>();
			caculatorDameOfEnemy.Clear();
			// Keys match this region's listCategoryEnemy: 0, 2, 5, 6, 7 and 8.
			caculatorDameOfEnemy.Add(0, 0);
			caculatorDameOfEnemy.Add(2, 0);
			caculatorDameOfEnemy.Add(5, 0);
			caculatorDameOfEnemy.Add(6, 0);
			caculatorDameOfEnemy.Add(7, 0);
			caculatorDameOfEnemy.Add(8, 0);
			float right = rectBackgrounds[1].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[1].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[1].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsFrance;
			objSelectMaps = objSelectMapsFrance;
			btnSelectMonsters = btnSelectMonstersFrance;
			btnSelectRestores = btnSelectRestoresFrance;
			skeletonMaps = skeletonFrances;
			listCategoryEnemy = new List<int>
			{
				0,
				2,
				5,
				6,
				7,
				8
			};
			totalNumberRandomEnemy = new List<int>
			{
				3,
				3,
				3,
				3,
				3,
				3
			};
			// 6×3 = 18, equal to the sum of the quotas above.
			maxNumber = 18;
			listCategoryRestore = new List<int>();
			CreateRegionRestoreList(1, 17, listCategoryRestore);
			dataGame._monsterMap = 1;
			dataGame.dictContainMonsterRandom = dictContainMonsterRandom;
			dataGame.caculatorDameOfEnemy = caculatorDameOfEnemy;
			dataGame.listCategoryRestore = listCategoryRestore;
			// The boss constants are declared after the restore list here, but the restore list
			// only needs to exist before the fill loop.
			int positionOfBoss = 20;
			int numberBoss = 2;
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (objSelectMap != null)
				{
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					if (!listCategoryRestore.Contains(position))
					{
						if (positionOfBoss == position)
						{
							dictContainMonsterRandom.Add(position, numberBoss + 21);
						}
						else
						{
							int numberHero = RandomNumberHero();
							dictContainMonsterRandom.Add(position, numberHero);
						}
					}
				}
			}
			// The layout is built before this wait and revealed after it, as in Japan.
			yield return new WaitForSeconds(0.6f);
			skeletonMaps[0].gameObject.SetActive(value: true);
			skeletonMaps[0].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + (currentRegionMap + 1)))
				{
					continue;
				}
				int position = int.Parse(objSelectMap.transform.GetChild(0).name);
				objSelectMap.SetActive(value: true);
				if (dictContainMonsterRandom.ContainsKey(position))
				{
					int numberEnemy = dictContainMonsterRandom[position];
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
				}
				else if (listCategoryRestore.Contains(position))
				{
					int numberRestore = UnityEngine.Random.Range(0, 2);
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
				}
			}
			foreach (GameObject objLockMap in objLockMaps)
			{
				if (objLockMap != null && objLockMap.name.Equals("ImgLock" + (currentRegionMap + 1)))
				{
					objLockMap.SetActive(value: false);
				}
			}
			numberInstanceCurrent = 0;
			break;
		}
		// Six enemy numbers with four draws each (24), two restore positions below 23, and two
		// bosses. positionOfBoss and numberBoss are paired by index.
		case MonsterMapClick.UK:
		{
			GoogleAnalyticsManager.THIS.LogScreen("UK");
			currentRegionMap = 0;
			_monsterMap = 2;
			dictContainMonsterRandom = new Dictionary<int, int>();
			dictContainMonsterRandom.Clear();
			caculatorDameOfEnemy = new Dictionary<int, int>();
			caculatorDameOfEnemy.Clear();
			caculatorDameOfEnemy.Add(5, 0);
			caculatorDameOfEnemy.Add(9, 0);
			caculatorDameOfEnemy.Add(10, 0);
			caculatorDameOfEnemy.Add(12, 0);
			caculatorDameOfEnemy.Add(13, 0);
			caculatorDameOfEnemy.Add(14, 0);
			float right = rectBackgrounds[2].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[2].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[2].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsUK;
			objSelectMaps = objSelectMapsUK;
			btnSelectMonsters = btnSelectMonstersUK;
			btnSelectRestores = btnSelectRestoresUK;
			skeletonMaps = skeletonUKs;
			listCategoryEnemy = new List<int>
			{
				5,
				9,
				10,
				12,
				13,
				14
			};
			totalNumberRandomEnemy = new List<int>
			{
				4,
				4,
				4,
				4,
				4,
				4
			};
			// 6×4 = 24, equal to the sum of the quotas.
			maxNumber = 24;
			listCategoryRestore = new List<int>();
			CreateRegionRestoreList(2, 23, listCategoryRestore);
			dataGame._monsterMap = 2;
			dataGame.dictContainMonsterRandom = dictContainMonsterRandom;
			dataGame.caculatorDameOfEnemy = caculatorDameOfEnemy;
			dataGame.listCategoryRestore = listCategoryRestore;
			// Position 28 is at index 1, so it stores numberBoss[1]+21 = 4+21 = 25; position 14
			// stores 3+21 = 24.
			List<int> positionOfBoss = new List<int>
			{
				14,
				28
			};
			List<int> numberBoss = new List<int>
			{
				3,
				4
			};
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (objSelectMap != null)
				{
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					if (listCategoryRestore.Contains(position))
					{
						continue;
					}
					if (positionOfBoss.Contains(position))
					{
						dictContainMonsterRandom.Add(position, numberBoss[positionOfBoss.IndexOf(position)] + 21);
						continue;
					}
					int numberHero = RandomNumberHero();
					dictContainMonsterRandom.Add(position, numberHero);
				}
			}
			// The wait, hero placement and area 1 reveal follow the same pattern as the other
			// regions.
			yield return new WaitForSeconds(0.6f);
			skeletonMaps[0].gameObject.SetActive(value: true);
			skeletonMaps[0].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + (currentRegionMap + 1)))
				{
					continue;
				}
				int position = int.Parse(objSelectMap.transform.GetChild(0).name);
				objSelectMap.SetActive(value: true);
				if (dictContainMonsterRandom.ContainsKey(position))
				{
					int numberEnemy = dictContainMonsterRandom[position];
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
				}
				else if (listCategoryRestore.Contains(position))
				{
					int numberRestore = UnityEngine.Random.Range(0, 2);
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
				}
			}
			foreach (GameObject objLockMap in objLockMaps)
			{
				if (objLockMap != null && objLockMap.name.Equals("ImgLock" + (currentRegionMap + 1)))
				{
					objLockMap.SetActive(value: false);
				}
			}
			numberInstanceCurrent = 0;
			break;
		}
		// Russia gives enemy 11 six draws and the others four each: 6+4×5 = 26, matching
		// maxNumber. It places two restores below 25, and its bosses are at 15 (5+21 = 26) and 30
		// (6+21 = 27).
		case MonsterMapClick.Russia:
		{
			GoogleAnalyticsManager.THIS.LogScreen("Rusia");
			currentRegionMap = 0;
			_monsterMap = 3;
			dictContainMonsterRandom = new Dictionary<int, int>();
			dictContainMonsterRandom.Clear();
			caculatorDameOfEnemy = new Dictionary<int, int>();
			caculatorDameOfEnemy.Clear();
			caculatorDameOfEnemy.Add(11, 0);
			caculatorDameOfEnemy.Add(14, 0);
			caculatorDameOfEnemy.Add(15, 0);
			caculatorDameOfEnemy.Add(16, 0);
			caculatorDameOfEnemy.Add(17, 0);
			caculatorDameOfEnemy.Add(18, 0);
			float right = rectBackgrounds[3].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[3].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[3].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsRussia;
			objSelectMaps = objSelectMapsRussia;
			btnSelectMonsters = btnSelectMonstersRussia;
			btnSelectRestores = btnSelectRestoresRussia;
			skeletonMaps = skeletonRussias;
			listCategoryEnemy = new List<int>
			{
				11,
				14,
				15,
				16,
				17,
				18
			};
			totalNumberRandomEnemy = new List<int>
			{
				6,
				4,
				4,
				4,
				4,
				4
			};
			// The cap must match the quota total so that the lists are used up exactly at the cap.
			maxNumber = 26;
			listCategoryRestore = new List<int>();
			CreateRegionRestoreList(2, 25, listCategoryRestore);
			dataGame._monsterMap = 3;
			dataGame.dictContainMonsterRandom = dictContainMonsterRandom;
			dataGame.caculatorDameOfEnemy = caculatorDameOfEnemy;
			dataGame.listCategoryRestore = listCategoryRestore;
			// Positions 15 and 30 hold bosses 5 and 6, the same positions MeetABoss uses for those
			// numbers.
			List<int> positionOfBoss = new List<int>
			{
				15,
				30
			};
			List<int> numberBoss = new List<int>
			{
				5,
				6
			};
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (objSelectMap != null)
				{
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					if (listCategoryRestore.Contains(position))
					{
						continue;
					}
					if (positionOfBoss.Contains(position))
					{
						dictContainMonsterRandom.Add(position, numberBoss[positionOfBoss.IndexOf(position)] + 21);
						continue;
					}
					int numberHero = RandomNumberHero();
					dictContainMonsterRandom.Add(position, numberHero);
				}
			}
			// Same wait and reveal sequence as the other regions.
			yield return new WaitForSeconds(0.6f);
			skeletonMaps[0].gameObject.SetActive(value: true);
			skeletonMaps[0].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + (currentRegionMap + 1)))
				{
					continue;
				}
				int position = int.Parse(objSelectMap.transform.GetChild(0).name);
				objSelectMap.SetActive(value: true);
				if (dictContainMonsterRandom.ContainsKey(position))
				{
					int numberEnemy = dictContainMonsterRandom[position];
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
				}
				else if (listCategoryRestore.Contains(position))
				{
					int numberRestore = UnityEngine.Random.Range(0, 2);
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
				}
			}
			foreach (GameObject objLockMap in objLockMaps)
			{
				if (objLockMap != null && objLockMap.name.Equals("ImgLock" + (currentRegionMap + 1)))
				{
					objLockMap.SetActive(value: false);
				}
			}
			numberInstanceCurrent = 0;
			break;
		}
		// USA uses six enemy numbers with five draws each (30), two restores below 29, and bosses
		// at 15 (7+21 = 28) and 32 (8+21 = 29).
		case MonsterMapClick.USA:
		{
			GoogleAnalyticsManager.THIS.LogScreen("USA");
			currentRegionMap = 0;
			_monsterMap = 4;
			dictContainMonsterRandom = new Dictionary<int, int>();
			dictContainMonsterRandom.Clear();
			caculatorDameOfEnemy = new Dictionary<int, int>();
			caculatorDameOfEnemy.Clear();
			caculatorDameOfEnemy.Add(10, 0);
			caculatorDameOfEnemy.Add(13, 0);
			caculatorDameOfEnemy.Add(17, 0);
			caculatorDameOfEnemy.Add(18, 0);
			caculatorDameOfEnemy.Add(19, 0);
			caculatorDameOfEnemy.Add(20, 0);
			float right = rectBackgrounds[4].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[4].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[4].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsUSA;
			objSelectMaps = objSelectMapsUSA;
			btnSelectMonsters = btnSelectMonstersUSA;
			btnSelectRestores = btnSelectRestoresUSA;
			skeletonMaps = skeletonUSAs;
			listCategoryEnemy = new List<int>
			{
				10,
				13,
				17,
				18,
				19,
				20
			};
			totalNumberRandomEnemy = new List<int>
			{
				5,
				5,
				5,
				5,
				5,
				5
			};
			// 6×5 = 30, equal to the quota total.
			maxNumber = 30;
			listCategoryRestore = new List<int>();
			CreateRegionRestoreList(2, 29, listCategoryRestore);
			dataGame._monsterMap = 4;
			dataGame.dictContainMonsterRandom = dictContainMonsterRandom;
			dataGame.caculatorDameOfEnemy = caculatorDameOfEnemy;
			dataGame.listCategoryRestore = listCategoryRestore;
			// Paired by index with numberBoss; MeetABoss moves to these same positions for bosses
			// 7 and 8.
			List<int> positionOfBoss = new List<int>
			{
				15,
				32
			};
			List<int> numberBoss = new List<int>
			{
				7,
				8
			};
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (objSelectMap != null)
				{
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					if (!listCategoryRestore.Contains(position) && objSelectMap != null)
					{
						if (positionOfBoss.Contains(position))
						{
							dictContainMonsterRandom.Add(position, numberBoss[positionOfBoss.IndexOf(position)] + 21);
							continue;
						}
						int numberHero = RandomNumberHero();
						dictContainMonsterRandom.Add(position, numberHero);
					}
				}
			}
			// Same wait and reveal sequence as the other regions.
			yield return new WaitForSeconds(0.6f);
			skeletonMaps[0].gameObject.SetActive(value: true);
			skeletonMaps[0].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + (currentRegionMap + 1)))
				{
					continue;
				}
				int position = int.Parse(objSelectMap.transform.GetChild(0).name);
				objSelectMap.SetActive(value: true);
				if (dictContainMonsterRandom.ContainsKey(position))
				{
					int numberEnemy = dictContainMonsterRandom[position];
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
				}
				else if (listCategoryRestore.Contains(position))
				{
					int numberRestore = UnityEngine.Random.Range(0, 2);
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
				}
			}
			foreach (GameObject objLockMap in objLockMaps)
			{
				if (objLockMap != null && objLockMap.name.Equals("ImgLock" + (currentRegionMap + 1)))
				{
					objLockMap.SetActive(value: false);
				}
			}
			numberInstanceCurrent = 0;
			break;
		}
		}
		// Re-enables region clicks only now, after both waits and all reveals, so two fills cannot
		// overlap.
		isCanClickMonsterMap = false;
	}

	/// <summary>
	/// Handles a region selection. While a previous OpenMonsterMap is still running the click is
	/// ignored. Otherwise it plays the click sound, resets hearts to 1 and the marker position to
	/// 0, and starts the coroutine.
	/// </summary>
	private void MonsterMapClicked(MonsterMapClick monsterMapClick)
	{
		if (!isCanClickMonsterMap)
		{
			isCanClickMonsterMap = true;
			FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
			numberUserHeart = 1;
			oldPositionOfPlayer = 0;
			StartCoroutine(OpenMonsterMap(monsterMapClick));
		}
	}

	/// <summary>
	/// Runs when this object becomes active again, for example when the parent deactivated at the
	/// end of a move coroutine is shown after a battle. A win moves the marker, records the stop,
	/// may unlock the next area and saves; a loss rolls the destination back. Nothing runs if no
	/// GameManager exists yet.
	/// </summary>
	private void OnEnable()
	{
		if (GameManager.THIS != null)
		{
			if (GameManager.THIS._gameState == GameState.Win)
			{
				if (PlayerPrefs.GetInt("Tutorial") == 0)
				{
					// During the tutorial the conversation canvas comes back after each win.
					canvasShowConversation.SetActive(value: true);
				}
				// The marker at the old position is hidden. The skeleton at the won stop, which
				// was showing the enemy icon, is flipped and given the hero's icon instead.
				skeletonMaps[oldPositionOfPlayer].gameObject.SetActive(value: false);
				skeletonMaps[currentIndexMap].skeleton.FlipX = true;
				skeletonMaps[currentIndexMap].skeleton.SetAttachment("icon", (21 + PlayerPrefs.GetInt("CurrentHeroUsing")).ToString());
				oldPositionOfPlayer = currentIndexMap;
				// The won stop is recorded, and the position, hp, mp and base stats are copied
				// into dataGame before it is saved below.
				numberMapComplete.Add(currentIndexMap);
				dataGame.numberMapComplete = numberMapComplete;
				dataGame.currentIndexMap = currentIndexMap;
				dataGame.currentHp = currentHp;
				dataGame.currentMp = currentMp;
				dataGame.baseHp = TopBgMenuController.THIS.baseHp;
				dataGame.baseMp = TopBgMenuController.THIS.baseMp;
				// Disables the won stop's button so it cannot be chosen again.
				btnSelectMonsters[currentIndexMap].interactable = false;
				// Returning the state to Prepare stops a later OnEnable from counting the same win
				// twice.
				GameManager.THIS._gameState = GameState.Prepare;
				// Winning in the frontier area unlocks the next one. For example, with
				// currentRegionMapMax 1 and a win in area 1, the max becomes 2 and "ImgLock2" and
				// every "map2" stop are revealed; a later win in area 1 leaves the max at 2.
				if (currentRegionMap == currentRegionMapMax)
				{
					currentRegionMapMax++;
					dataGame.currentRegionMapMax = currentRegionMapMax;
					foreach (GameObject objLockMap in objLockMaps)
					{
						if (objLockMap != null && objLockMap.name.Equals("ImgLock" + currentRegionMapMax))
						{
							objLockMap.SetActive(value: false);
						}
					}
					foreach (GameObject objSelectMap in objSelectMaps)
					{
						if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + currentRegionMapMax))
						{
							continue;
						}
						int position = int.Parse(objSelectMap.transform.GetChild(0).name);
						objSelectMap.SetActive(value: true);
						if (dictContainMonsterRandom.ContainsKey(position))
						{
							int numberEnemy = dictContainMonsterRandom[position];
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
						}
						else if (listCategoryRestore.Contains(position))
						{
							int numberRestore = UnityEngine.Random.Range(0, 2);
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
						}
					}
				}
				// The save is written first; only then is SaveDataGame set to 1, so the flag is
				// set only once a saved file exists.
				Serializer.Save("FileData", dataGame);
				if (PlayerPrefs.GetInt("SaveDataGame") == 0)
				{
					PlayerPrefs.SetInt("SaveDataGame", 1);
				}
			}
			else if (GameManager.THIS._gameState == GameState.Lose)
			{
				// A loss moves the destination back to where the marker stands and clears the
				// continue flag, so Start treats the save as absent.
				currentIndexMap = oldPositionOfPlayer;
				PlayerPrefs.SetInt("SaveDataGame", 0);
			}
			// Flushes PlayerPrefs for both the win and the loss branch.
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Reads the stop position from the pressed button's name, which must parse as an int.
	/// isClickMap ignores further taps until EffectChooseMap finishes, and the blocking screen
	/// covers the map during the move.
	/// </summary>
	public void ChooseMonsterMapGetName(Button button)
	{
		if (!isClickMap)
		{
			isClickMap = true;
			unlocKScreen.SetActive(value: true);
			int indexMap = int.Parse(button.name);
			StartCoroutine(EffectChooseMap(indexMap));
		}
	}

	/// <summary>
	/// Animates a move from the marker's position to the chosen stop, then hands over to the
	/// battle. It shows scenePlaying, hides the top bar and this hierarchy, and clears the continue
	/// flag. The flag stays at 0 until OnEnable saves a win.
	/// </summary>
	private IEnumerator EffectChooseMap(int indexMap)
	{
		FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
		numberInstanceCurrent = 1;
		currentIndexMap = indexMap;
		paths[0] = skeletonMaps[oldPositionOfPlayer].transform.position;
		paths[2] = skeletonMaps[currentIndexMap].transform.position;
		// The middle point sits halfway between start and end in x, at a random y between -4 and
		// 0. For example, a start at x 2 and an end at x 6 give an apex x of 4.
		paths[1] = new Vector3((paths[0].x + paths[2].x) / 2f, UnityEngine.Random.Range(-4f, 0f), 0f);
		effectMove.transform.position = paths[0];
		effectMove.SetActive(value: true);
		// iTween runs the move for 0.8 seconds, and the 1.1-second wait below lets it finish
		// before the effect is hidden.
		iTween.MoveTo(effectMove, iTween.Hash("path", paths, "time", 0.8f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(1.1f);
		// In the tutorial, choosing a stop advances the tutorial to step 3.
		if (PlayerPrefs.GetInt("Tutorial") == 0)
		{
			TutorialController.THIS.stepTutorial = 3;
			TutorialController.THIS.CompleteTutorialStep2();
		}
		unlocKScreen.SetActive(value: false);
		effectMove.SetActive(value: false);
		scenePlaying.SetActive(value: true);
		// Reading the dictionary throws KeyNotFoundException for a position without an entry, such
		// as a restore position.
		numberEnemyChoosed = dictContainMonsterRandom[indexMap];
		Musics.THIS.musicAudioSource.Stop();
		isClickMap = false;
		isRegionMap = false;
		// The continue flag is cleared before the battle starts, so a session that ends mid-battle
		// does not resume from the save.
		PlayerPrefs.SetInt("SaveDataGame", 0);
		PlayerPrefs.Save();
		canvasTopBg.SetActive(value: false);
		// Screen label combines the region name with the stop, for example "Japan:7".
		GoogleAnalyticsManager.THIS.LogScreen(worlMapString + ":" + indexMap);
		// Deactivating the parent hides the whole map, and reactivating it later triggers OnEnable
		// to apply the battle result.
		transform.parent.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Only the first call takes effect; later calls are ignored until EffectChooseMap or
	/// MeetaBossIenum sets isRegionMap back to false.
	/// </summary>
	public void ChooseMonsterMapGetIndex(int regionMap)
	{
		if (!isRegionMap)
		{
			isRegionMap = true;
			currentRegionMap = regionMap;
		}
	}

	/// <summary>
	/// Maps a boss number to its stop position and conversation index. A boss whose WinBoss pref is
	/// still 0 shows the conversation popup; otherwise its battle starts at once. The positions set
	/// here match those used when opening: for example, boss 4 goes to 28, which holds 4+21 = 25 in
	/// UK. A number outside 1 to 8 leaves currentIndexMap unchanged.
	/// </summary>
	public void MeetABoss(int numberBoss)
	{
		isMeetBoss = true;
		popUpShowConverSation.numberBoss = numberBoss;
		// These are the single boss of Japan and France and the second boss of UK, Russia and USA.
		if (numberBoss == 1 || numberBoss == 2 || numberBoss == 4 || numberBoss == 6 || numberBoss == 8)
		{
			isFinishBoss = true;
		}
		switch (numberBoss)
		{
		case 1:
			currentIndexMap = 17;
			popUpShowConverSation.stringIndex = 0;
			GoogleAnalyticsManager.THIS.LogScreen("Japan boss 1");
			break;
		case 2:
			popUpShowConverSation.stringIndex = 1;
			GoogleAnalyticsManager.THIS.LogScreen("France boss 1");
			currentIndexMap = 20;
			break;
		case 3:
			popUpShowConverSation.stringIndex = 2;
			GoogleAnalyticsManager.THIS.LogScreen("UK boss 1");
			currentIndexMap = 14;
			break;
		case 4:
			popUpShowConverSation.stringIndex = 3;
			GoogleAnalyticsManager.THIS.LogScreen("UK boss 2");
			currentIndexMap = 28;
			break;
		case 5:
			popUpShowConverSation.stringIndex = 5;
			GoogleAnalyticsManager.THIS.LogScreen("Russia boss 1");
			currentIndexMap = 15;
			break;
		case 6:
			popUpShowConverSation.stringIndex = 7;
			GoogleAnalyticsManager.THIS.LogScreen("Russia boss 2");
			currentIndexMap = 30;
			break;
		case 7:
			popUpShowConverSation.stringIndex = 9;
			GoogleAnalyticsManager.THIS.LogScreen("USA boss 1");
			currentIndexMap = 15;
			break;
		case 8:
			popUpShowConverSation.stringIndex = 11;
			GoogleAnalyticsManager.THIS.LogScreen("USA boss 2");
			currentIndexMap = 32;
			break;
		}
		// The pref is read per boss number, so each boss shows its conversation until its own
		// WinBoss pref becomes non-zero.
		if (PlayerPrefs.GetInt("WinBoss" + numberBoss) == 0)
		{
			popUpShowConverSation.gameObject.SetActive(value: true);
		}
		else
		{
			StartMeetABoss(numberBoss);
		}
	}

	/// <summary>
	/// Guarded by isClickMap like an ordinary stop choice. It clears and flushes the continue flag
	/// before the move, just as EffectChooseMap does after its move.
	/// </summary>
	public void StartMeetABoss(int numberBoss)
	{
		if (!isClickMap)
		{
			isClickMap = true;
			PlayerPrefs.SetInt("SaveDataGame", 0);
			PlayerPrefs.Save();
			unlocKScreen.SetActive(value: true);
			StartCoroutine(MeetaBossIenum(numberBoss));
		}
	}

	/// <summary>
	/// Uses the same arc and timing as EffectChooseMap, with currentIndexMap set earlier by
	/// MeetABoss as the destination. It passes the raw boss number to the battle and leaves the
	/// continue flag and analytics to other methods.
	/// </summary>
	private IEnumerator MeetaBossIenum(int numberBoss)
	{
		FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
		paths[0] = skeletonMaps[oldPositionOfPlayer].transform.position;
		paths[2] = skeletonMaps[currentIndexMap].transform.position;
		paths[1] = new Vector3((paths[0].x + paths[2].x) / 2f, UnityEngine.Random.Range(-4f, 0f), 0f);
		effectMove.transform.position = paths[0];
		effectMove.SetActive(value: true);
		iTween.MoveTo(effectMove, iTween.Hash("path", paths, "time", 0.8f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(1.1f);
		unlocKScreen.SetActive(value: false);
		effectMove.SetActive(value: false);
		numberEnemyChoosed = numberBoss;
		scenePlaying.SetActive(value: true);
		Musics.THIS.musicAudioSource.Stop();
		isClickMap = false;
		isRegionMap = false;
		canvasTopBg.SetActive(value: false);
		transform.parent.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Opens the third child of allPopUpInGames for the chosen area. Choosing a restore in the
	/// frontier area unlocks the next area immediately, in the same way a win does in OnEnable; in
	/// any other area the method returns after opening the popup.
	/// </summary>
	public void ChooseRestore(int regionMap)
	{
		FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
		currentRegionMap = regionMap;
		allPopUpInGames.transform.GetChild(2).gameObject.SetActive(value: true);
		if (currentRegionMap != currentRegionMapMax)
		{
			return;
		}
		currentRegionMapMax++;
		dataGame.currentRegionMapMax = currentRegionMapMax;
		foreach (GameObject objLockMap in objLockMaps)
		{
			if (objLockMap != null && objLockMap.name.Equals("ImgLock" + currentRegionMapMax))
			{
				objLockMap.SetActive(value: false);
			}
		}
		foreach (GameObject objSelectMap in objSelectMaps)
		{
			if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + currentRegionMapMax))
			{
				continue;
			}
			int position = int.Parse(objSelectMap.transform.GetChild(0).name);
			objSelectMap.SetActive(value: true);
			if (dictContainMonsterRandom.ContainsKey(position))
			{
				int numberEnemy = dictContainMonsterRandom[position];
				skeletonMaps[position].gameObject.SetActive(value: true);
				skeletonMaps[position].skeleton.FlipX = false;
				skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
			}
			else if (listCategoryRestore.Contains(position))
			{
				int numberRestore = UnityEngine.Random.Range(0, 2);
				skeletonMaps[position].gameObject.SetActive(value: true);
				skeletonMaps[position].skeleton.FlipX = false;
				skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
			}
		}
	}

	/// <summary>
	/// Marks the restore at position i as used in both the local and the saved list, and moves the
	/// hero marker onto it. It disables both the restore and the monster button at i and writes the
	/// save, without changing the SaveDataGame flag.
	/// </summary>
	public void SetTickRestore(int i)
	{
		currentIndexMap = i;
		dataGame.currentIndexMap = i;
		dataGame.listRestoreUsed.Add(i);
		listRestoreUsed.Add(i);
		btnSelectRestores[i].interactable = false;
		// The old marker is hidden before the new one is shown, so a restore at the marker's own
		// position ends with the marker visible.
		skeletonMaps[oldPositionOfPlayer].gameObject.SetActive(value: false);
		skeletonMaps[currentIndexMap].gameObject.SetActive(value: true);
		skeletonMaps[currentIndexMap].skeleton.FlipX = true;
		skeletonMaps[currentIndexMap].skeleton.SetAttachment("icon", (21 + PlayerPrefs.GetInt("CurrentHeroUsing")).ToString());
		currentIndexMap = i;
		oldPositionOfPlayer = currentIndexMap;
		btnSelectMonsters[currentIndexMap].interactable = false;
		Serializer.Save("FileData", THIS.dataGame);
	}

	/// <summary>
	/// Maps 0 to 4 onto the regions and records the name later used as the analytics prefix in
	/// EffectChooseMap; any other value changes nothing.
	/// </summary>
	public void ChangeStateMonsterMap(int number)
	{
		if (number == 0)
		{
			worlMapString = "Japan";
			eventMonsterMap.MyState = MonsterMapClick.Japan;
		}
		else if (number == 1)
		{
			worlMapString = "France";
			eventMonsterMap.MyState = MonsterMapClick.France;
		}
		else if (number == 2)
		{
			worlMapString = "UK";
			eventMonsterMap.MyState = MonsterMapClick.UK;
		}
		else if (number == 3)
		{
			worlMapString = "Russia";
			eventMonsterMap.MyState = MonsterMapClick.Russia;
		}
		else if (number == 4)
		{
			worlMapString = "USA";
			eventMonsterMap.MyState = MonsterMapClick.USA;
		}
	}

	/// <summary>
	/// Draws an enemy number for one stop. Outside the tutorial, it picks a random index among the
	/// remaining enemy numbers, uses up one of its draws and drops the pair when the quota reaches
	/// zero. For example, Japan starts with {0,1,2,3,4} and quotas {3,3,3,3,3}. Drawing index 2
	/// three times removes enemy 2, leaving {0,1,3,4}. Once numberInstanceCurrent reaches maxNumber
	/// it returns 7 without drawing.
	/// </summary>
	public int RandomNumberHero()
	{
		// The tutorial's first draw is always enemy 0, and it uses up the quota at index 0 like a
		// normal draw.
		if (PlayerPrefs.GetInt("Tutorial") == 0 && !isCreateMonsterFirst)
		{
			isCreateMonsterFirst = true;
			numberEnemyRandomCurrent = 0;
			numberInstanceCurrent++;
			totalNumberRandomEnemy[numberEnemyRandomCurrent]--;
			return 0;
		}
		if (numberInstanceCurrent < maxNumber)
		{
			// The upper bound is exclusive, so any remaining index can be chosen.
			numberEnemyRandomCurrent = UnityEngine.Random.Range(0, listCategoryEnemy.Count);
			int result = listCategoryEnemy[numberEnemyRandomCurrent];
			numberInstanceCurrent++;
			totalNumberRandomEnemy[numberEnemyRandomCurrent]--;
			// Removing at the same index from both lists keeps enemy numbers and quotas paired.
			if (totalNumberRandomEnemy[numberEnemyRandomCurrent] == 0)
			{
				totalNumberRandomEnemy.RemoveAt(numberEnemyRandomCurrent);
				listCategoryEnemy.RemoveAt(numberEnemyRandomCurrent);
			}
			return result;
		}
		return 7;
	}

	/// <summary>
	/// Puts the current region's stops back in their unopened state: stops and markers hidden,
	/// locks shown, monster buttons enabled and shown, restore buttons enabled and hidden. It also
	/// clears progress counters. The loop indexes every list by the same i, so each list must be at
	/// least as long as objSelectMaps.
	/// </summary>
	public void ResetStateGame()
	{
		for (int i = 0; i < objSelectMaps.Count; i++)
		{
			if (objSelectMaps[i] != null)
			{
				objSelectMaps[i].SetActive(value: false);
			}
			skeletonMaps[i].gameObject.SetActive(value: false);
			if (objLockMaps[i] != null)
			{
				objLockMaps[i].SetActive(value: true);
			}
			if (btnSelectMonsters[i] != null)
			{
				btnSelectMonsters[i].interactable = true;
				btnSelectMonsters[i].gameObject.SetActive(value: true);
			}
			if (btnSelectRestores[i] != null)
			{
				btnSelectRestores[i].interactable = true;
				btnSelectRestores[i].gameObject.SetActive(value: false);
			}
		}
		// GameManager may not exist yet, so its state is only reset when present.
		if (GameManager.THIS != null)
		{
			GameManager.THIS._gameState = GameState.Prepare;
		}
		numberMapComplete.Clear();
		currentRegionMapMax = 1;
		currentIndexMap = 0;
		numberInstanceCurrent = 0;
		listRestoreUsed.Clear();
	}

	/// <summary>
	/// Draws random positions below maxPosition until numberRestore distinct ones are collected
	/// whose restore button slot is filled. During the tutorial the range starts at 5, so the first
	/// five positions never hold a restore. Each chosen position then shows its restore button and
	/// hides its monster button. It relies on btnSelectRestores and btnSelectMonsters already
	/// pointing at the region being built.
	/// </summary>
	private void CreateRegionRestoreList(int numberRestore, int maxPosition, List<int> listCatogeryRestore)
	{
		while (numberRestore > 0)
		{
			int position = 0;
			// Random.Range on ints excludes maxPosition; for Japan's call, positions are 0 to 13,
			// or 5 to 13 in the tutorial.
			position = ((PlayerPrefs.GetInt("Tutorial") != 0) ? UnityEngine.Random.Range(0, maxPosition) : UnityEngine.Random.Range(5, maxPosition));
			if (!listCatogeryRestore.Contains(position) && btnSelectRestores[position] != null)
			{
				listCatogeryRestore.Add(position);
				numberRestore--;
			}
		}
		foreach (int item in listCatogeryRestore)
		{
			btnSelectRestores[item].gameObject.SetActive(value: true);
			btnSelectMonsters[item].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Rebuilds the region stored in dataGame._monsterMap from the save instead of drawing again.
	/// It restores progress, stats and stop contents, reveals every area up to the saved frontier,
	/// hides finished stops and used restores, and puts the hero at the saved position. It then
	/// hides the world map canvas, which happens even if the saved region number matches no case.
	/// </summary>
	public void OpenMonstermapContinues()
	{
		numberInstanceCurrent = 1;
		switch (dataGame._monsterMap)
		{
		case 0:
		{
			GoogleAnalyticsManager.THIS.LogScreen("Japan");
			worlMapString = "Japan";
			_monsterMap = 0;
			canvasMonsterMaps[0].SetActive(value: true);
			canvasGroupMonsterMap.alpha = 1f;
			canvasGroupMonsterMap.blocksRaycasts = true;
			// Setting the current area to the saved frontier lets the loops below reveal every
			// area from 1 up to it.
			currentRegionMap = dataGame.currentRegionMapMax;
			currentRegionMapMax = dataGame.currentRegionMapMax;
			currentIndexMap = dataGame.currentIndexMap;
			oldPositionOfPlayer = currentIndexMap;
			numberUserHeart = dataGame.numberHeart;
			currentHp = dataGame.currentHp;
			currentMp = dataGame.currentMp;
			TopBgMenuController.THIS.baseHp = dataGame.baseHp;
			TopBgMenuController.THIS.baseMp = dataGame.baseMp;
			// Shows health as "current/base", and the bar fills by the ratio; for example 30 and
			// 120 give "30/120" and 0.25. The division is in floats, so a base of 0 yields
			// Infinity or NaN rather than an exception.
			TopBgMenuController.THIS.txtHealth.text = currentHp + "/" + TopBgMenuController.THIS.baseHp;
			TopBgMenuController.THIS.imgSildeHealth.fillAmount = (float)currentHp / (float)TopBgMenuController.THIS.baseHp;
			dictContainMonsterRandom = dataGame.dictContainMonsterRandom;
			caculatorDameOfEnemy = dataGame.caculatorDameOfEnemy;
			numberMapComplete = dataGame.numberMapComplete;
			float right = rectBackgrounds[0].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[0].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[0].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsJapan;
			objSelectMaps = objSelectMapsJapan;
			btnSelectMonsters = btnSelectMonstersJapan;
			btnSelectRestores = btnSelectRestoresJapan;
			skeletonMaps = skeletonJapans;
			listCategoryRestore = dataGame.listCategoryRestore;
			listRestoreUsed = dataGame.listRestoreUsed;
			// The start marker is hidden first; if the saved position is 0 it is shown again at
			// the end of this case.
			skeletonMaps[0].gameObject.SetActive(value: false);
			// Reapplies the swap of monster button for restore button that CreateRegionRestoreList
			// made when the region was first built.
			foreach (int restorePosition in listCategoryRestore)
			{
				btnSelectRestores[restorePosition].gameObject.SetActive(value: true);
				btnSelectMonsters[restorePosition].gameObject.SetActive(value: false);
			}
			// Stops whose position is in numberMapComplete or listRestoreUsed stay hidden with
			// their button disabled; every other revealed stop shows its icon again.
			for (int i = 1; i <= currentRegionMap; i++)
			{
				foreach (GameObject objSelectMap in objSelectMaps)
				{
					if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + i))
					{
						continue;
					}
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					objSelectMap.SetActive(value: true);
					if (dictContainMonsterRandom.ContainsKey(position))
					{
						if (!numberMapComplete.Contains(position))
						{
							int numberEnemy = dictContainMonsterRandom[position];
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
						}
						else
						{
							skeletonMaps[position].gameObject.SetActive(value: false);
							btnSelectMonsters[position].interactable = false;
						}
					}
					else if (listCategoryRestore.Contains(position))
					{
						if (!listRestoreUsed.Contains(position))
						{
							// The restore icon variant is not saved, so it is picked at random
							// again and may differ from the one shown before.
							int numberRestore = UnityEngine.Random.Range(0, 2);
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
						}
						else
						{
							skeletonMaps[position].gameObject.SetActive(value: false);
							btnSelectRestores[position].interactable = false;
						}
					}
				}
			}
			// Removes the lock image of every area from 1 to the saved frontier.
			for (int j = 1; j <= currentRegionMap; j++)
			{
				foreach (GameObject objLockMap in objLockMaps)
				{
					if (objLockMap != null && objLockMap.name.Equals("ImgLock" + j))
					{
						objLockMap.SetActive(value: false);
					}
				}
			}
			// The hero marker is drawn flipped at the saved position, as OnEnable and
			// SetTickRestore draw it after a move.
			skeletonMaps[currentIndexMap].gameObject.SetActive(value: true);
			skeletonMaps[currentIndexMap].skeleton.FlipX = true;
			skeletonMaps[currentIndexMap].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			break;
		}
		// Same restore sequence for France, using the second background, viewport and canvas.
		case 1:
		{
			GoogleAnalyticsManager.THIS.LogScreen("France");
			worlMapString = "France";
			_monsterMap = 1;
			canvasMonsterMaps[1].SetActive(value: true);
			canvasGroupMonsterMap.alpha = 1f;
			canvasGroupMonsterMap.blocksRaycasts = true;
			currentRegionMap = dataGame.currentRegionMapMax;
			currentRegionMapMax = dataGame.currentRegionMapMax;
			currentIndexMap = dataGame.currentIndexMap;
			oldPositionOfPlayer = currentIndexMap;
			numberUserHeart = dataGame.numberHeart;
			currentHp = dataGame.currentHp;
			currentMp = dataGame.currentMp;
			TopBgMenuController.THIS.baseHp = dataGame.baseHp;
			TopBgMenuController.THIS.baseMp = dataGame.baseMp;
			TopBgMenuController.THIS.txtHealth.text = currentHp + "/" + TopBgMenuController.THIS.baseHp;
			TopBgMenuController.THIS.imgSildeHealth.fillAmount = (float)currentHp / (float)TopBgMenuController.THIS.baseHp;
			dictContainMonsterRandom = dataGame.dictContainMonsterRandom;
			caculatorDameOfEnemy = dataGame.caculatorDameOfEnemy;
			numberMapComplete = dataGame.numberMapComplete;
			float right = rectBackgrounds[1].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[1].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[1].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsFrance;
			objSelectMaps = objSelectMapsFrance;
			btnSelectMonsters = btnSelectMonstersFrance;
			btnSelectRestores = btnSelectRestoresFrance;
			skeletonMaps = skeletonFrances;
			listCategoryRestore = dataGame.listCategoryRestore;
			listRestoreUsed = dataGame.listRestoreUsed;
			skeletonMaps[0].gameObject.SetActive(value: false);
			foreach (int restorePosition in listCategoryRestore)
			{
				btnSelectRestores[restorePosition].gameObject.SetActive(value: true);
				btnSelectMonsters[restorePosition].gameObject.SetActive(value: false);
			}
			// Reveals areas 1 to the saved frontier, skipping finished stops and used restores.
			for (int i = 1; i <= currentRegionMap; i++)
			{
				foreach (GameObject objSelectMap in objSelectMaps)
				{
					if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + i))
					{
						continue;
					}
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					objSelectMap.SetActive(value: true);
					if (dictContainMonsterRandom.ContainsKey(position))
					{
						if (!numberMapComplete.Contains(position))
						{
							int numberEnemy = dictContainMonsterRandom[position];
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
						}
						else
						{
							skeletonMaps[position].gameObject.SetActive(value: false);
							btnSelectMonsters[position].interactable = false;
						}
					}
					else if (listCategoryRestore.Contains(position))
					{
						if (!listRestoreUsed.Contains(position))
						{
							int numberRestore = UnityEngine.Random.Range(0, 2);
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
						}
						else
						{
							skeletonMaps[position].gameObject.SetActive(value: false);
							btnSelectRestores[position].interactable = false;
						}
					}
				}
			}
			for (int j = 1; j <= currentRegionMap; j++)
			{
				foreach (GameObject objLockMap in objLockMaps)
				{
					if (objLockMap != null && objLockMap.name.Equals("ImgLock" + j))
					{
						objLockMap.SetActive(value: false);
					}
				}
			}
			// The hero marker is placed last so it overrides any icon set on that position by the
			// loops.
			skeletonMaps[currentIndexMap].gameObject.SetActive(value: true);
			skeletonMaps[currentIndexMap].skeleton.FlipX = true;
			skeletonMaps[currentIndexMap].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			break;
		}
		// Same restore sequence for UK, using index 2 throughout.
		case 2:
		{
			GoogleAnalyticsManager.THIS.LogScreen("UK");
			worlMapString = "UK";
			_monsterMap = 2;
			canvasMonsterMaps[2].SetActive(value: true);
			canvasGroupMonsterMap.alpha = 1f;
			canvasGroupMonsterMap.blocksRaycasts = true;
			currentRegionMap = dataGame.currentRegionMapMax;
			currentRegionMapMax = dataGame.currentRegionMapMax;
			currentIndexMap = dataGame.currentIndexMap;
			oldPositionOfPlayer = currentIndexMap;
			numberUserHeart = dataGame.numberHeart;
			currentHp = dataGame.currentHp;
			currentMp = dataGame.currentMp;
			TopBgMenuController.THIS.baseHp = dataGame.baseHp;
			TopBgMenuController.THIS.baseMp = dataGame.baseMp;
			TopBgMenuController.THIS.txtHealth.text = currentHp + "/" + TopBgMenuController.THIS.baseHp;
			TopBgMenuController.THIS.imgSildeHealth.fillAmount = (float)currentHp / (float)TopBgMenuController.THIS.baseHp;
			dictContainMonsterRandom = dataGame.dictContainMonsterRandom;
			caculatorDameOfEnemy = dataGame.caculatorDameOfEnemy;
			numberMapComplete = dataGame.numberMapComplete;
			float right = rectBackgrounds[2].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[2].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[2].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsUK;
			objSelectMaps = objSelectMapsUK;
			btnSelectMonsters = btnSelectMonstersUK;
			btnSelectRestores = btnSelectRestoresUK;
			skeletonMaps = skeletonUKs;
			listCategoryRestore = dataGame.listCategoryRestore;
			listRestoreUsed = dataGame.listRestoreUsed;
			skeletonMaps[0].gameObject.SetActive(value: false);
			foreach (int restorePosition in listCategoryRestore)
			{
				btnSelectRestores[restorePosition].gameObject.SetActive(value: true);
				btnSelectMonsters[restorePosition].gameObject.SetActive(value: false);
			}
			// Reveals areas 1 to the saved frontier as in the other cases.
			for (int i = 1; i <= currentRegionMap; i++)
			{
				foreach (GameObject objSelectMap in objSelectMaps)
				{
					if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + i))
					{
						continue;
					}
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					objSelectMap.SetActive(value: true);
					if (dictContainMonsterRandom.ContainsKey(position))
					{
						if (!numberMapComplete.Contains(position))
						{
							int numberEnemy = dictContainMonsterRandom[position];
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
						}
						else
						{
							skeletonMaps[position].gameObject.SetActive(value: false);
							btnSelectMonsters[position].interactable = false;
						}
					}
					else if (listCategoryRestore.Contains(position))
					{
						if (!listRestoreUsed.Contains(position))
						{
							int numberRestore = UnityEngine.Random.Range(0, 2);
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
						}
						else
						{
							skeletonMaps[position].gameObject.SetActive(value: false);
							btnSelectRestores[position].interactable = false;
						}
					}
				}
			}
			for (int j = 1; j <= currentRegionMap; j++)
			{
				foreach (GameObject objLockMap in objLockMaps)
				{
					if (objLockMap != null && objLockMap.name.Equals("ImgLock" + j))
					{
						objLockMap.SetActive(value: false);
					}
				}
			}
			skeletonMaps[currentIndexMap].gameObject.SetActive(value: true);
			skeletonMaps[currentIndexMap].skeleton.FlipX = true;
			skeletonMaps[currentIndexMap].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			break;
		}
		// Same restore sequence for Russia, using index 3 throughout.
		case 3:
		{
			GoogleAnalyticsManager.THIS.LogScreen("Rusia");
			worlMapString = "Russia";
			_monsterMap = 3;
			canvasMonsterMaps[3].SetActive(value: true);
			canvasGroupMonsterMap.alpha = 1f;
			canvasGroupMonsterMap.blocksRaycasts = true;
			currentRegionMap = dataGame.currentRegionMapMax;
			currentRegionMapMax = dataGame.currentRegionMapMax;
			currentIndexMap = dataGame.currentIndexMap;
			oldPositionOfPlayer = currentIndexMap;
			numberUserHeart = dataGame.numberHeart;
			currentHp = dataGame.currentHp;
			currentMp = dataGame.currentMp;
			TopBgMenuController.THIS.baseHp = dataGame.baseHp;
			TopBgMenuController.THIS.baseMp = dataGame.baseMp;
			TopBgMenuController.THIS.txtHealth.text = currentHp + "/" + TopBgMenuController.THIS.baseHp;
			TopBgMenuController.THIS.imgSildeHealth.fillAmount = (float)currentHp / (float)TopBgMenuController.THIS.baseHp;
			dictContainMonsterRandom = dataGame.dictContainMonsterRandom;
			caculatorDameOfEnemy = dataGame.caculatorDameOfEnemy;
			numberMapComplete = dataGame.numberMapComplete;
			float right = rectBackgrounds[3].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[3].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[3].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsRussia;
			objSelectMaps = objSelectMapsRussia;
			btnSelectMonsters = btnSelectMonstersRussia;
			btnSelectRestores = btnSelectRestoresRussia;
			skeletonMaps = skeletonRussias;
			listCategoryRestore = dataGame.listCategoryRestore;
			listRestoreUsed = dataGame.listRestoreUsed;
			skeletonMaps[0].gameObject.SetActive(value: false);
			foreach (int restorePosition in listCategoryRestore)
			{
				btnSelectRestores[restorePosition].gameObject.SetActive(value: true);
				btnSelectMonsters[restorePosition].gameObject.SetActive(value: false);
			}
			// Reveals areas 1 to the saved frontier as in the other cases.
			for (int i = 1; i <= currentRegionMap; i++)
			{
				foreach (GameObject objSelectMap in objSelectMaps)
				{
					if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + i))
					{
						continue;
					}
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					objSelectMap.SetActive(value: true);
					if (dictContainMonsterRandom.ContainsKey(position))
					{
						if (!numberMapComplete.Contains(position))
						{
							int numberEnemy = dictContainMonsterRandom[position];
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
						}
						else
						{
							skeletonMaps[position].gameObject.SetActive(value: false);
							btnSelectMonsters[position].interactable = false;
						}
					}
					else if (listCategoryRestore.Contains(position))
					{
						if (!listRestoreUsed.Contains(position))
						{
							int numberRestore = UnityEngine.Random.Range(0, 2);
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
						}
						else
						{
							skeletonMaps[position].gameObject.SetActive(value: false);
							btnSelectRestores[position].interactable = false;
						}
					}
				}
			}
			for (int j = 1; j <= currentRegionMap; j++)
			{
				foreach (GameObject objLockMap in objLockMaps)
				{
					if (objLockMap != null && objLockMap.name.Equals("ImgLock" + j))
					{
						objLockMap.SetActive(value: false);
					}
				}
			}
			skeletonMaps[currentIndexMap].gameObject.SetActive(value: true);
			skeletonMaps[currentIndexMap].skeleton.FlipX = true;
			skeletonMaps[currentIndexMap].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			break;
		}
		// Same restore sequence for USA, using index 4 throughout.
		case 4:
		{
			GoogleAnalyticsManager.THIS.LogScreen("USA");
			worlMapString = "USA";
			_monsterMap = 4;
			canvasMonsterMaps[4].SetActive(value: true);
			canvasGroupMonsterMap.alpha = 1f;
			canvasGroupMonsterMap.blocksRaycasts = true;
			currentRegionMap = dataGame.currentRegionMapMax;
			currentRegionMapMax = dataGame.currentRegionMapMax;
			currentIndexMap = dataGame.currentIndexMap;
			oldPositionOfPlayer = currentIndexMap;
			numberUserHeart = dataGame.numberHeart;
			currentHp = dataGame.currentHp;
			currentMp = dataGame.currentMp;
			TopBgMenuController.THIS.baseHp = dataGame.baseHp;
			TopBgMenuController.THIS.baseMp = dataGame.baseMp;
			TopBgMenuController.THIS.txtHealth.text = currentHp + "/" + TopBgMenuController.THIS.baseHp;
			TopBgMenuController.THIS.imgSildeHealth.fillAmount = (float)currentHp / (float)TopBgMenuController.THIS.baseHp;
			dictContainMonsterRandom = dataGame.dictContainMonsterRandom;
			caculatorDameOfEnemy = dataGame.caculatorDameOfEnemy;
			numberMapComplete = dataGame.numberMapComplete;
			float right = rectBackgrounds[4].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[4].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[4].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsUSA;
			objSelectMaps = objSelectMapsUSA;
			btnSelectMonsters = btnSelectMonstersUSA;
			btnSelectRestores = btnSelectRestoresUSA;
			skeletonMaps = skeletonUSAs;
			listCategoryRestore = dataGame.listCategoryRestore;
			listRestoreUsed = dataGame.listRestoreUsed;
			skeletonMaps[0].gameObject.SetActive(value: false);
			foreach (int restorePosition in listCategoryRestore)
			{
				btnSelectRestores[restorePosition].gameObject.SetActive(value: true);
				btnSelectMonsters[restorePosition].gameObject.SetActive(value: false);
			}
			// Reveals areas 1 to the saved frontier as in the other cases.
			for (int i = 1; i <= currentRegionMap; i++)
			{
				foreach (GameObject objSelectMap in objSelectMaps)
				{
					if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + i))
					{
						continue;
					}
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					objSelectMap.SetActive(value: true);
					if (dictContainMonsterRandom.ContainsKey(position))
					{
						if (!numberMapComplete.Contains(position))
						{
							int numberEnemy = dictContainMonsterRandom[position];
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
						}
						else
						{
							skeletonMaps[position].gameObject.SetActive(value: false);
							btnSelectMonsters[position].interactable = false;
						}
					}
					else if (listCategoryRestore.Contains(position))
					{
						if (!listRestoreUsed.Contains(position))
						{
							int numberRestore = UnityEngine.Random.Range(0, 2);
							skeletonMaps[position].gameObject.SetActive(value: true);
							skeletonMaps[position].skeleton.FlipX = false;
							skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
						}
						else
						{
							skeletonMaps[position].gameObject.SetActive(value: false);
							btnSelectRestores[position].interactable = false;
						}
					}
				}
			}
			for (int j = 1; j <= currentRegionMap; j++)
			{
				foreach (GameObject objLockMap in objLockMaps)
				{
					if (objLockMap != null && objLockMap.name.Equals("ImgLock" + j))
					{
						objLockMap.SetActive(value: false);
					}
				}
			}
			skeletonMaps[currentIndexMap].gameObject.SetActive(value: true);
			skeletonMaps[currentIndexMap].skeleton.FlipX = true;
			skeletonMaps[currentIndexMap].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			break;
		}
		}
		// Runs after the switch, so the world map canvas is hidden whichever region was restored.
		canvasWorldMap.SetActive(value: false);
	}

	/// <summary>
	/// Builds the region held in _monsterMap again from new draws, with the same per-region data as
	/// OpenMonsterMap. It does this at once, without the waits, music, analytics, tutorial steps or
	/// click guard. The hero position and area frontier are reset first, and the heart count
	/// follows the same SaveDataGame rule as Start.
	/// </summary>
	public void OpenMonsterMapWhenClearProgress()
	{
		currentIndexMap = 0;
		currentRegionMapMax = 1;
		oldPositionOfPlayer = 0;
		if (PlayerPrefs.GetInt("SaveDataGame") == 0)
		{
			dataGame.numberHeart = 1;
		}
		else
		{
			numberUserHeart = dataGame.numberHeart;
		}
		switch (_monsterMap)
		{
		case 0:
		{
			// Japan rebuild: five enemy numbers with three draws each, one restore below 14, and
			// the boss at 17 stored as 22.
			currentRegionMap = 0;
			dictContainMonsterRandom = new Dictionary<int, int>();
			dictContainMonsterRandom.Clear();
			caculatorDameOfEnemy = new Dictionary<int, int>();
			caculatorDameOfEnemy.Clear();
			caculatorDameOfEnemy.Add(0, 0);
			caculatorDameOfEnemy.Add(1, 0);
			caculatorDameOfEnemy.Add(2, 0);
			caculatorDameOfEnemy.Add(3, 0);
			caculatorDameOfEnemy.Add(4, 0);
			float right = rectBackgrounds[0].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[0].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[0].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			// The region's lists are assigned before CreateRegionRestoreList and the fill loop,
			// which index them by position.
			objLockMaps = objLockMapsJapan;
			objSelectMaps = objSelectMapsJapan;
			btnSelectMonsters = btnSelectMonstersJapan;
			btnSelectRestores = btnSelectRestoresJapan;
			skeletonMaps = skeletonJapans;
			listCategoryEnemy = new List<int>
			{
				0,
				1,
				2,
				3,
				4
			};
			totalNumberRandomEnemy = new List<int>
			{
				3,
				3,
				3,
				3,
				3
			};
			maxNumber = 15;
			int positionOfBoss = 17;
			int numberBoss = 1;
			listCategoryRestore = new List<int>();
			CreateRegionRestoreList(1, 14, listCategoryRestore);
			dataGame._monsterMap = 0;
			dataGame.dictContainMonsterRandom = dictContainMonsterRandom;
			dataGame.caculatorDameOfEnemy = caculatorDameOfEnemy;
			dataGame.listCategoryRestore = listCategoryRestore;
			// Fills stops in the same way as OpenMonsterMap; the count of draws still depends on
			// numberInstanceCurrent when the loop begins.
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (objSelectMap != null)
				{
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					if (!listCategoryRestore.Contains(position))
					{
						if (positionOfBoss == position)
						{
							dictContainMonsterRandom.Add(position, numberBoss + 21);
							continue;
						}
						int numberHero = RandomNumberHero();
						dictContainMonsterRandom.Add(position, numberHero);
					}
				}
			}
			// The hero and area 1 are shown immediately, with no wait before them.
			skeletonMaps[0].gameObject.SetActive(value: true);
			skeletonMaps[0].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + (currentRegionMap + 1)))
				{
					continue;
				}
				int position = int.Parse(objSelectMap.transform.GetChild(0).name);
				objSelectMap.SetActive(value: true);
				if (dictContainMonsterRandom.ContainsKey(position))
				{
					int numberEnemy = dictContainMonsterRandom[position];
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
				}
				else if (listCategoryRestore.Contains(position))
				{
					int numberRestore = UnityEngine.Random.Range(0, 2);
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
				}
			}
			foreach (GameObject objLockMap in objLockMaps)
			{
				if (objLockMap != null && objLockMap.name.Equals("ImgLock" + (currentRegionMap + 1)))
				{
					objLockMap.SetActive(value: false);
				}
			}
			numberInstanceCurrent = 0;
			break;
		}
		// France rebuild: six enemy numbers with three draws each (18), one restore below 17, and
		// the boss at 20 stored as 23.
		case 1:
		{
			currentRegionMap = 0;
			dictContainMonsterRandom = new Dictionary<int, int>();
			dictContainMonsterRandom.Clear();
			caculatorDameOfEnemy = new Dictionary<int, int>();
			caculatorDameOfEnemy.Clear();
			caculatorDameOfEnemy.Add(0, 0);
			caculatorDameOfEnemy.Add(2, 0);
			caculatorDameOfEnemy.Add(5, 0);
			caculatorDameOfEnemy.Add(6, 0);
			caculatorDameOfEnemy.Add(7, 0);
			caculatorDameOfEnemy.Add(8, 0);
			float right = rectBackgrounds[1].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[1].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[1].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsFrance;
			objSelectMaps = objSelectMapsFrance;
			btnSelectMonsters = btnSelectMonstersFrance;
			btnSelectRestores = btnSelectRestoresFrance;
			skeletonMaps = skeletonFrances;
			listCategoryEnemy = new List<int>
			{
				0,
				2,
				5,
				6,
				7,
				8
			};
			totalNumberRandomEnemy = new List<int>
			{
				3,
				3,
				3,
				3,
				3,
				3
			};
			maxNumber = 18;
			listCategoryRestore = new List<int>();
			CreateRegionRestoreList(1, 17, listCategoryRestore);
			dataGame._monsterMap = 1;
			dataGame.dictContainMonsterRandom = dictContainMonsterRandom;
			dataGame.caculatorDameOfEnemy = caculatorDameOfEnemy;
			dataGame.listCategoryRestore = listCategoryRestore;
			int positionOfBoss = 20;
			int numberBoss = 2;
			// Restore positions are skipped, the boss position is fixed, and every other stop
			// draws an enemy.
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (objSelectMap != null)
				{
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					if (!listCategoryRestore.Contains(position))
					{
						if (positionOfBoss == position)
						{
							dictContainMonsterRandom.Add(position, numberBoss + 21);
							continue;
						}
						int numberHero = RandomNumberHero();
						dictContainMonsterRandom.Add(position, numberHero);
					}
				}
			}
			// Shows the hero at position 0 and reveals area 1 straight away.
			skeletonMaps[0].gameObject.SetActive(value: true);
			skeletonMaps[0].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + (currentRegionMap + 1)))
				{
					continue;
				}
				int position = int.Parse(objSelectMap.transform.GetChild(0).name);
				objSelectMap.SetActive(value: true);
				if (dictContainMonsterRandom.ContainsKey(position))
				{
					int numberEnemy = dictContainMonsterRandom[position];
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
				}
				else if (listCategoryRestore.Contains(position))
				{
					int numberRestore = UnityEngine.Random.Range(0, 2);
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
				}
			}
			foreach (GameObject objLockMap in objLockMaps)
			{
				if (objLockMap != null && objLockMap.name.Equals("ImgLock" + (currentRegionMap + 1)))
				{
					objLockMap.SetActive(value: false);
				}
			}
			numberInstanceCurrent = 0;
			break;
		}
		// UK rebuild: four draws for each of six enemy numbers (24), two restores below 23, and
		// bosses at 14 (24) and 28 (25).
		case 2:
		{
			currentRegionMap = 0;
			dictContainMonsterRandom = new Dictionary<int, int>();
			dictContainMonsterRandom.Clear();
			caculatorDameOfEnemy = new Dictionary<int, int>();
			caculatorDameOfEnemy.Clear();
			caculatorDameOfEnemy.Add(5, 0);
			caculatorDameOfEnemy.Add(9, 0);
			caculatorDameOfEnemy.Add(10, 0);
			caculatorDameOfEnemy.Add(12, 0);
			caculatorDameOfEnemy.Add(13, 0);
			caculatorDameOfEnemy.Add(14, 0);
			float right = rectBackgrounds[2].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[2].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[2].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsUK;
			objSelectMaps = objSelectMapsUK;
			btnSelectMonsters = btnSelectMonstersUK;
			btnSelectRestores = btnSelectRestoresUK;
			skeletonMaps = skeletonUKs;
			listCategoryEnemy = new List<int>
			{
				5,
				9,
				10,
				12,
				13,
				14
			};
			totalNumberRandomEnemy = new List<int>
			{
				4,
				4,
				4,
				4,
				4,
				4
			};
			maxNumber = 24;
			listCategoryRestore = new List<int>();
			CreateRegionRestoreList(2, 23, listCategoryRestore);
			dataGame._monsterMap = 2;
			dataGame.dictContainMonsterRandom = dictContainMonsterRandom;
			dataGame.caculatorDameOfEnemy = caculatorDameOfEnemy;
			dataGame.listCategoryRestore = listCategoryRestore;
			List<int> positionOfBoss = new List<int>
			{
				14,
				28
			};
			List<int> numberBoss = new List<int>
			{
				3,
				4
			};
			// Boss values come from the numberBoss entry at the same index as the matching
			// position.
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (objSelectMap != null)
				{
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					if (listCategoryRestore.Contains(position))
					{
						continue;
					}
					if (positionOfBoss.Contains(position))
					{
						dictContainMonsterRandom.Add(position, numberBoss[positionOfBoss.IndexOf(position)] + 21);
						continue;
					}
					int numberHero = RandomNumberHero();
					dictContainMonsterRandom.Add(position, numberHero);
				}
			}
			// Shows the hero at position 0 and reveals area 1 straight away.
			skeletonMaps[0].gameObject.SetActive(value: true);
			skeletonMaps[0].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + (currentRegionMap + 1)))
				{
					continue;
				}
				int position = int.Parse(objSelectMap.transform.GetChild(0).name);
				objSelectMap.SetActive(value: true);
				if (dictContainMonsterRandom.ContainsKey(position))
				{
					int numberEnemy = dictContainMonsterRandom[position];
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
				}
				else if (listCategoryRestore.Contains(position))
				{
					int numberRestore = UnityEngine.Random.Range(0, 2);
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
				}
			}
			foreach (GameObject objLockMap in objLockMaps)
			{
				if (objLockMap != null && objLockMap.name.Equals("ImgLock" + (currentRegionMap + 1)))
				{
					objLockMap.SetActive(value: false);
				}
			}
			numberInstanceCurrent = 0;
			break;
		}
		// Russia rebuild: quotas 6+4×5 = 26, two restores below 25, and bosses at 15 (26) and 30
		// (27).
		case 3:
		{
			currentRegionMap = 0;
			dictContainMonsterRandom = new Dictionary<int, int>();
			dictContainMonsterRandom.Clear();
			caculatorDameOfEnemy = new Dictionary<int, int>();
			caculatorDameOfEnemy.Clear();
			caculatorDameOfEnemy.Add(11, 0);
			caculatorDameOfEnemy.Add(14, 0);
			caculatorDameOfEnemy.Add(15, 0);
			caculatorDameOfEnemy.Add(16, 0);
			caculatorDameOfEnemy.Add(17, 0);
			caculatorDameOfEnemy.Add(18, 0);
			float right = rectBackgrounds[3].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[3].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[3].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsRussia;
			objSelectMaps = objSelectMapsRussia;
			btnSelectMonsters = btnSelectMonstersRussia;
			btnSelectRestores = btnSelectRestoresRussia;
			skeletonMaps = skeletonRussias;
			listCategoryEnemy = new List<int>
			{
				11,
				14,
				15,
				16,
				17,
				18
			};
			totalNumberRandomEnemy = new List<int>
			{
				6,
				4,
				4,
				4,
				4,
				4
			};
			maxNumber = 26;
			listCategoryRestore = new List<int>();
			CreateRegionRestoreList(2, 25, listCategoryRestore);
			dataGame._monsterMap = 3;
			dataGame.dictContainMonsterRandom = dictContainMonsterRandom;
			dataGame.caculatorDameOfEnemy = caculatorDameOfEnemy;
			dataGame.listCategoryRestore = listCategoryRestore;
			List<int> positionOfBoss = new List<int>
			{
				15,
				30
			};
			List<int> numberBoss = new List<int>
			{
				5,
				6
			};
			// Restore positions are skipped, boss positions are fixed, and every other stop draws
			// an enemy.
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (objSelectMap != null)
				{
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					if (listCategoryRestore.Contains(position))
					{
						continue;
					}
					if (positionOfBoss.Contains(position))
					{
						dictContainMonsterRandom.Add(position, numberBoss[positionOfBoss.IndexOf(position)] + 21);
						continue;
					}
					int numberHero = RandomNumberHero();
					dictContainMonsterRandom.Add(position, numberHero);
				}
			}
			// Shows the hero at position 0 and reveals area 1 straight away.
			skeletonMaps[0].gameObject.SetActive(value: true);
			skeletonMaps[0].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + (currentRegionMap + 1)))
				{
					continue;
				}
				int position = int.Parse(objSelectMap.transform.GetChild(0).name);
				objSelectMap.SetActive(value: true);
				if (dictContainMonsterRandom.ContainsKey(position))
				{
					int numberEnemy = dictContainMonsterRandom[position];
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
				}
				else if (listCategoryRestore.Contains(position))
				{
					int numberRestore = UnityEngine.Random.Range(0, 2);
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
				}
			}
			foreach (GameObject objLockMap in objLockMaps)
			{
				if (objLockMap != null && objLockMap.name.Equals("ImgLock" + (currentRegionMap + 1)))
				{
					objLockMap.SetActive(value: false);
				}
			}
			numberInstanceCurrent = 0;
			break;
		}
		// USA rebuild: five draws for each of six enemy numbers (30), two restores below 29, and
		// bosses at 15 (28) and 32 (29).
		case 4:
		{
			currentRegionMap = 0;
			_monsterMap = 4;
			dictContainMonsterRandom = new Dictionary<int, int>();
			dictContainMonsterRandom.Clear();
			caculatorDameOfEnemy = new Dictionary<int, int>();
			caculatorDameOfEnemy.Clear();
			caculatorDameOfEnemy.Add(10, 0);
			caculatorDameOfEnemy.Add(13, 0);
			caculatorDameOfEnemy.Add(17, 0);
			caculatorDameOfEnemy.Add(18, 0);
			caculatorDameOfEnemy.Add(19, 0);
			caculatorDameOfEnemy.Add(20, 0);
			float right = rectBackgrounds[4].rect.width - (float)Camera.main.pixelWidth / (float)Camera.main.pixelHeight * 640f;
			rectScrollViewPorts[4].offsetMin = new Vector2(0f, 0f);
			rectScrollViewPorts[4].offsetMax = new Vector2(right, 0f);
			transform.GetChild(0).GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0f, 0.5f);
			objLockMaps = objLockMapsUSA;
			objSelectMaps = objSelectMapsUSA;
			btnSelectMonsters = btnSelectMonstersUSA;
			btnSelectRestores = btnSelectRestoresUSA;
			skeletonMaps = skeletonUSAs;
			listCategoryEnemy = new List<int>
			{
				10,
				13,
				17,
				18,
				19,
				20
			};
			totalNumberRandomEnemy = new List<int>
			{
				5,
				5,
				5,
				5,
				5,
				5
			};
			maxNumber = 30;
			listCategoryRestore = new List<int>();
			CreateRegionRestoreList(2, 29, listCategoryRestore);
			dataGame._monsterMap = 4;
			dataGame.dictContainMonsterRandom = dictContainMonsterRandom;
			dataGame.caculatorDameOfEnemy = caculatorDameOfEnemy;
			dataGame.listCategoryRestore = listCategoryRestore;
			List<int> positionOfBoss = new List<int>
			{
				15,
				32
			};
			List<int> numberBoss = new List<int>
			{
				7,
				8
			};
			// Restore positions are skipped, boss positions are fixed, and every other stop draws
			// an enemy.
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (objSelectMap != null)
				{
					int position = int.Parse(objSelectMap.transform.GetChild(0).name);
					if (!listCategoryRestore.Contains(position) && objSelectMap != null)
					{
						if (positionOfBoss.Contains(position))
						{
							dictContainMonsterRandom.Add(position, numberBoss[positionOfBoss.IndexOf(position)] + 21);
							continue;
						}
						int numberHero = RandomNumberHero();
						dictContainMonsterRandom.Add(position, numberHero);
					}
				}
			}
			// Shows the hero at position 0 and reveals area 1 straight away.
			skeletonMaps[0].gameObject.SetActive(value: true);
			skeletonMaps[0].skeleton.SetAttachment("icon", (PlayerPrefs.GetInt("CurrentHeroUsing") + 21).ToString());
			foreach (GameObject objSelectMap in objSelectMaps)
			{
				if (!(objSelectMap != null) || !objSelectMap.name.Equals("map" + (currentRegionMap + 1)))
				{
					continue;
				}
				int position = int.Parse(objSelectMap.transform.GetChild(0).name);
				objSelectMap.SetActive(value: true);
				if (dictContainMonsterRandom.ContainsKey(position))
				{
					int numberEnemy = dictContainMonsterRandom[position];
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", numberEnemy.ToString());
				}
				else if (listCategoryRestore.Contains(position))
				{
					int numberRestore = UnityEngine.Random.Range(0, 2);
					skeletonMaps[position].gameObject.SetActive(value: true);
					skeletonMaps[position].skeleton.FlipX = false;
					skeletonMaps[position].skeleton.SetAttachment("icon", "restore_" + numberRestore);
				}
			}
			foreach (GameObject objLockMap in objLockMaps)
			{
				if (objLockMap != null && objLockMap.name.Equals("ImgLock" + (currentRegionMap + 1)))
				{
					objLockMap.SetActive(value: false);
				}
			}
			// Reset after the fill, as in every other branch, so the next fill counts draws from
			// 0.
			numberInstanceCurrent = 0;
			break;
		}
		}
	}
}
