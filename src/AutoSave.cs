/*
 * Keeps the game's data in one Google Play Games saved-game slot. Start sets up the platform with
 * saved games enabled and tests the network in a coroutine. On the first run it signs in, and the
 * sign-in callback stores the player id in PlayerPrefs and opens the slot for reading. Reads go
 * through SavedGameOpenedForRead, SavedGameLoaded and ReadValuesFromBytes into
 * InitGame.THIS.dataGame. Writes go from Update through AutoSaveData, SavedGameOpenedForWrite and
 * SavedGameWritten. InitGame.THIS.saved gates autosaving, and the "Login" PlayerPrefs value
 * decides whether loaded cloud data replaces local data.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SceneManagement;
using System.Runtime;
using System;
using System.Collections;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization;

public class AutoSave : MonoBehaviour
{

    /// <summary>
    /// Holds whichever instance ran Awake most recently.
    /// </summary>
    public static AutoSave THIS;
    /// <summary>
    /// Seconds gathered from Time.deltaTime, reset to zero only when Update triggers a save.
    /// </summary>
    private float mTimeSinceLastSave = 0;
    private const string VERSION_MARKER = "V1";
    private const char DELIMITER = '|';
    /// <summary>
    /// Play time read from the cloud metadata on load. A save writes this plus the time since
    /// mStartTime, so 2 h loaded and 10 min since the load commits 2 h 10 min.
    /// </summary>
    private TimeSpan mTotalPlayingTime;
    private Texture2D mScreenImage;
    private string autoSaveFileName = "AutoSavData";
    /// <summary>
    /// Seconds that must pass between autosave attempts.
    /// </summary>
    private float mAutoSaveInterval = 30.0f;
    private string mMsg = string.Empty;
    PlayGamesClientConfiguration config;
    /// <summary>
    /// Reset at the end of ReadValuesFromBytes, so session time counts from the last load.
    /// </summary>
    DateTime mStartTime = DateTime.Now;
    private bool isInterNet = false;

    void Awake()
    {
        THIS = this;
    }

    /// <summary>
    /// Shared by the first-run sign-in in ConnectGooglePlayGame and by Login.
    /// </summary>
    public Action<bool> mAuthCallback;
    private bool isOldUser = false;
    private void Start()
    {
        // On success it compares the stored UserId with the current Play Games id. In BeginScene,
        // a different id loads Menu, stores the new id and reads the slot, while a matching id
        // does nothing more. In other scenes the id is refreshed and the slot is always read. A
        // failed sign-in falls back to CreateDataInit and enables saving.
        mAuthCallback = (bool success) =>
        {
            
            if (success)
            {
                string UserId = PlayerPrefs.GetString("UserId");
                string gameId = PlayGamesPlatform.Instance.GetUserId();
                if (SceneManager.GetActiveScene().name.Equals("BeginScene"))
                {
                    if (!UserId.Equals(string.Empty))
                    {
                        if (!UserId.Equals(gameId))
                        {
                            // LoadScene completes later in the frame, so the PlayerPrefs writes
                            // and the read below still run first.
                            SceneManager.LoadScene("Menu");
                            PlayerPrefs.SetString("UserId", gameId);
                            PlayerPrefs.Save();
                            LoadAutoSave();
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetString("UserId", gameId);
                        PlayerPrefs.Save();
                        LoadAutoSave();
                    }
                }
                else
                {
                    if (!UserId.Equals(string.Empty))
                    {
                        if (!UserId.Equals(gameId))
                        {
                            PlayerPrefs.SetString("UserId", gameId);
                            PlayerPrefs.Save();
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetString("UserId", gameId);
                        PlayerPrefs.Save();
                    }
                    LoadAutoSave();
                }
            }
            else
            {
                InitGame.THIS.CreateDataInit();
                InitGame.THIS.saved = true;
            }
        };
        // Saved games must be enabled here for the SavedGame calls in this class to work.
        config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.DebugLogEnabled = true;
        StartCoroutine(ConnectGooglePlayGame());
    }

    IEnumerator ConnectGooglePlayGame()
    {
        // The request only tests connectivity. Any error skips Play Games and starts from local
        // data.
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            InitGame.THIS.CreateDataInit();
            InitGame.THIS.saved = true;
        }
        else
        {
            {
                // The first connected run sets "Dkm" and signs in with the shared callback. Later
                // runs enable saving at once and, if not signed in while Login is 1, sign in
                // quietly with an empty callback, so no load happens.
                if (!PlayerPrefs.HasKey("Dkm"))
                {
                    PlayerPrefs.SetInt("Dkm", 1);
                    PlayerPrefs.Save();
                    PlayGamesPlatform.Instance.Authenticate(mAuthCallback, false);
                }
                else
                {
                    InitGame.THIS.saved = true;
                    if (!PlayGamesPlatform.Instance.IsAuthenticated() && PlayerPrefs.GetInt("Login") == 1)
                    {
                        Social.localUser.Authenticate((bool success) =>
                        {
                        });
                    }
                }
            }
        }
    }
    /// <summary>
    /// Setting Login to 0 makes the next nonempty read replace dataGame with the cloud copy.
    /// Setting saved to false pauses autosave until a load path sets it again.
    /// </summary>
    public void Login()
    {
        PlayerPrefs.SetInt("Login", 0);
        PlayerPrefs.Save();
        PlayGamesPlatform.Instance.Authenticate(mAuthCallback, false);
        InitGame.THIS.saved = false;
    }
    void Update()
    {
        // The timer keeps counting while the conditions fail, so a save fires on the first frame
        // they all hold after the interval.
        mTimeSinceLastSave += Time.deltaTime;

        // Requires sign-in through both Social.localUser and PlayGamesPlatform, the Tutorial key
        // equal to 1, the interval exceeded and saved set.
        if (Social.localUser.authenticated && PlayerPrefs.GetInt("Tutorial") == 1
                        && mTimeSinceLastSave > mAutoSaveInterval && InitGame.THIS.saved
                        && PlayGamesPlatform.Instance.IsAuthenticated())
        {
            AutoSaveData();
            mTimeSinceLastSave = 0;
        }
    }

    public void OnLoad()
    {
        LoadData();
    }

    /// <summary>
    /// Shows the platform picker with up to 10 slots, no create option and a delete option. The
    /// choice goes to SaveGameSelectedForRead.
    /// </summary>
    void LoadData()
    {
        // show the saved game UI
        ((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Select Saved Game to Load",
            10,
            false,
            true,
            SaveGameSelectedForRead);
    }

    /// <summary>
    /// UseLongestPlaytime keeps the conflicting version with more played time, which is why each
    /// commit updates played time.
    /// </summary>
    void AutoSaveData()
    {
        // save a game
        ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(autoSaveFileName,
        DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime,
            SavedGameOpenedForWrite);
    }

    void LoadAutoSave()
    {

        ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(autoSaveFileName,
            DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime,
            SavedGameOpenedForRead);

    }

    /// <summary>
    /// Any status other than success is dropped without retrying, and the next attempt comes from
    /// Update. When "Lauched" exists, OverrideDataFromInitToCloud runs before dataGame is
    /// serialized.
    /// </summary>
    public void SavedGameOpenedForWrite(SavedGameRequestStatus status,
    ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (PlayerPrefs.HasKey("Lauched"))
            {
                InitGame.THIS.OverrideDataFromInitToCloud();
            }

            // Serialize the bytes 
            byte[] savedData = WriteValuesToBytes(InitGame.THIS.dataGame);

            // create an update - note that we are leaving the cover image alone.

            TimeSpan playedTime = mTotalPlayingTime.Add(DateTime.Now.Subtract(mStartTime));

            // Update description to show when we saved this
            string desc;
            // The description tells the fixed autosave slot apart from slots with any other file
            // name.
            if (game.Filename.Equals(autoSaveFileName))
            {
                desc = "Autosaved game at " + DateTime.Now;
            }
            else
            {
                desc = "Saved Game at " + DateTime.Now;
            }
            SavedGameMetadataUpdate updatedMetadata =
                new SavedGameMetadataUpdate.Builder().WithUpdatedPlayedTime(playedTime).WithUpdatedDescription(desc)
                .Build();
            ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, savedData,
                                SavedGameWritten);
        }
    }

    /// <summary>
    /// Only an actual selection opens the slot. Any other status does nothing.
    /// </summary>
    public void SaveGameSelectedForRead(SelectUIStatus status, ISavedGameMetadata game)
    {
        if (status == SelectUIStatus.SavedGameSelected)
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(game.Filename,
            DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime,
            SavedGameOpenedForRead);
        }
    }

    public void SavedGameOpenedForRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // handle reading of saved game.
        if (status == SavedGameRequestStatus.Success)
        {
            // Stored so that later writes extend the cloud total instead of restarting it.
            mTotalPlayingTime = game.TotalTimePlayed;
            // handle reading of saved game.
            ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, SavedGameLoaded);
        }
        else
        {
            InitGame.THIS.CreateDataInit();
            InitGame.THIS.saved = true;
        }
    }

    public void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            mMsg = "Game " + game.Description + " written!";
            UnityEngine.Debug.Log(mMsg);
        }
        else
        {

            mMsg = "Error saving game: " + status;
            UnityEngine.Debug.LogWarning(mMsg);
        }
    }
    public void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // handle processing the byte array data
            mMsg = "SaveGameLoaded, success=" + status;
            UnityEngine.Debug.Log(mMsg);
            ReadValuesFromBytes(data);
        }
        else
        {
            mMsg = "Error reading game: " + status;
            UnityEngine.Debug.LogWarning(mMsg);
            InitGame.THIS.CreateDataInit();
            // handle error
            InitGame.THIS.saved = true;
        }
    }
    /// <summary>
    /// An empty payload means a new slot: "Lauched" is removed and local data is built. A nonempty
    /// payload replaces dataGame only when Login is 0. Otherwise the local data stays and saving is
    /// enabled. A SerializationException falls back to local data, while other exceptions skip the
    /// lines after the try.
    /// </summary>
    private void ReadValuesFromBytes(byte[] data)
    {
        if (data.Length == 0)
        {
            mMsg = "New saved file, no data";
            PlayerPrefs.DeleteKey("Lauched");
            UnityEngine.Debug.LogWarning(mMsg);

            InitGame.THIS.CreateDataInit();
            InitGame.THIS.saved = true;
        }
        else
        {
            try
            {

                if (PlayerPrefs.GetInt("Login") == 0)
                {
                   InitGame.THIS.dataGame = FromBytes(data);
                    InitGame.THIS.OverrideDataFromCloudToInit();
                }
                else
                {
                    InitGame.THIS.saved = true;
                }
            }
            catch (SerializationException)
            {
                InitGame.THIS.CreateDataInit();
                InitGame.THIS.saved = true;
            }
        }
        // Reached on every path that does not throw, so later reads keep local data until Login
        // resets this to 0.
        PlayerPrefs.SetInt("Login", 1);
        PlayerPrefs.Save();
        mStartTime = DateTime.Now;

    }

    /// <summary>
    /// Serializes the whole DataSaveCloud object graph, which needs its types to be serializable.
    /// ToArray returns the entire buffer whatever the stream position is.
    /// </summary>
    private byte[] WriteValuesToBytes(DataSaveCloud data)
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, data);
        ms.Flush();
        return ms.ToArray();
    }

    /// <summary>
    /// Write leaves the position at the end, so the Seek rewinds before Deserialize. SaveBinder
    /// controls type binding, and the cast throws InvalidCastException if the root is not
    /// DataSaveCloud.
    /// </summary>
    private DataSaveCloud FromBytes(byte[] data)
    {
        using (MemoryStream input = new MemoryStream())
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new Serializer.SaveBinder();
            input.Write(data, 0, data.Length);
            input.Seek(0, SeekOrigin.Begin);
            DataSaveCloud result = (DataSaveCloud)bf.Deserialize(input);
            return result;
        }
    }

}
