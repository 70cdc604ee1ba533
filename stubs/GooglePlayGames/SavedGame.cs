// Stand-in for the Play Games saved-games API (GooglePlayGames.BasicApi.SavedGame): each save is a file in the player's cloud folder.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    /// <summary>Only one device writes here, so no conflict ever needs resolving.</summary>
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged, UseMostRecentlySaved }

    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

    public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2, InternalError = -1, TimeoutError = -2, AuthenticationError = -3, BadInputError = -4 }

    public interface ISavedGameMetadata
    {
        /// <summary>Open metadata (from Open...) may be read and committed; a commit closes it.</summary>
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public bool IsDescriptionUpdated { get; private set; }
        public string UpdatedDescription { get; private set; }
        public bool IsPlayedTimeUpdated { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public class Builder
        {
            SavedGameMetadataUpdate update;

            public Builder WithUpdatedDescription(string description)
            {
                update.IsDescriptionUpdated = true;
                update.UpdatedDescription = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                update.IsPlayedTimeUpdated = true;
                update.UpdatedPlayedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build() { return update; }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
    }

    /// <summary>Saves live in CloudFolder/player/saves: NAME.bin holds the data, NAME.json the description, played time
    /// and time of the last commit. A name never committed opens as a new, empty save. Callbacks run at once.</summary>
    internal sealed class CloudSavedGameClient : ISavedGameClient
    {
        // Play Games snapshot names: 1 to 100 of letters, digits, '-', '.', '_' and '~'.
        static readonly Regex ValidName = new Regex("^[A-Za-z0-9._~-]{1,100}$");

        readonly PlayGamesPlatform platform;

        internal CloudSavedGameClient(PlayGamesPlatform platform) { this.platform = platform; }

        sealed class Stored
        {
            public string Description { get; set; } = "";
            public long PlayedMilliseconds { get; set; }
            public DateTime LastModified { get; set; }
        }

        sealed class Metadata : ISavedGameMetadata
        {
            internal string player;
            public bool IsOpen { get; internal set; }
            public string Filename { get; internal set; }
            public string Description { get; internal set; }
            public TimeSpan TotalTimePlayed { get; internal set; }
            public DateTime LastModifiedTimestamp { get; internal set; }
            public override string ToString() { return Filename + " (" + Description + ")"; }
        }

        SavedGameRequestStatus Check(out string player)
        {
            player = platform.GetUserId();
            if (!platform.Configuration.EnableSavedGames)
            {
                Logger.w("Saved games are not enabled in the client configuration");
                return SavedGameRequestStatus.InternalError;
            }
            return player == null ? SavedGameRequestStatus.AuthenticationError : SavedGameRequestStatus.Success;
        }

        /// <summary>The status for using metadata that Open... handed out: open and of the signed-in player.</summary>
        SavedGameRequestStatus CheckOpen(ISavedGameMetadata metadata, out Metadata game)
        {
            SavedGameRequestStatus status = Check(out string player);
            game = metadata as Metadata;
            if (status != SavedGameRequestStatus.Success) return status;
            if (game == null || !game.IsOpen) return SavedGameRequestStatus.BadInputError;
            return game.player == player ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError;
        }

        static string SavesFolder(string player) { return Path.Combine(PlayGamesPlatform.PlayerFolder(player), "saves"); }

        static Metadata Load(string player, string filename, bool open)
        {
            string file = Path.Combine(SavesFolder(player), filename + ".json");
            Stored stored = File.Exists(file) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(file)) : new Stored();
            return new Metadata
            {
                player = player,
                IsOpen = open,
                Filename = filename,
                Description = stored.Description,
                TotalTimePlayed = TimeSpan.FromMilliseconds(stored.PlayedMilliseconds),
                LastModifiedTimestamp = stored.LastModified,
            };
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameRequestStatus status = Check(out string player);
            if (status == SavedGameRequestStatus.Success && (filename == null || !ValidName.IsMatch(filename)))
                status = SavedGameRequestStatus.BadInputError;
            Logger.d("Open saved game " + filename + ": " + status);
            callback(status, status == SavedGameRequestStatus.Success ? Load(player, filename, true) : null);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameRequestStatus status = CheckOpen(metadata, out Metadata game);
            if (status == SavedGameRequestStatus.Success && updatedBinaryData == null) status = SavedGameRequestStatus.BadInputError;
            if (status != SavedGameRequestStatus.Success)
            {
                callback(status, null);
                return;
            }
            Stored stored = new Stored
            {
                Description = updateForMetadata.IsDescriptionUpdated ? updateForMetadata.UpdatedDescription ?? "" : game.Description,
                PlayedMilliseconds = (long)(updateForMetadata.IsPlayedTimeUpdated ? updateForMetadata.UpdatedPlayedTime.Value : game.TotalTimePlayed).TotalMilliseconds,
                LastModified = DateTime.UtcNow,
            };
            string basePath = Path.Combine(SavesFolder(game.player), game.Filename);
            CloudFile.Write(basePath + ".bin", updatedBinaryData);
            CloudFile.Write(basePath + ".json", Encoding.UTF8.GetBytes(JsonSerializer.Serialize(stored)));
            game.IsOpen = false;
            Logger.d("Committed saved game " + game.Filename + " (" + updatedBinaryData.Length + " bytes)");
            callback(SavedGameRequestStatus.Success, Load(game.player, game.Filename, false));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedGameRequestStatus status = CheckOpen(metadata, out Metadata game);
            if (status != SavedGameRequestStatus.Success)
            {
                completedCallback(status, null);
                return;
            }
            string file = Path.Combine(SavesFolder(game.player), game.Filename + ".bin");
            completedCallback(status, File.Exists(file) ? File.ReadAllBytes(file) : new byte[0]);
        }

        /// <summary>No UI here: the player picks their most recently committed save, or closes the UI when there is none.</summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            SavedGameRequestStatus status = Check(out string player);
            if (status != SavedGameRequestStatus.Success)
            {
                callback(status == SavedGameRequestStatus.AuthenticationError ? SelectUIStatus.AuthenticationError : SelectUIStatus.InternalError, null);
                return;
            }
            if (maxDisplayedSavedGames == 0)
            {
                callback(SelectUIStatus.BadInputError, null);
                return;
            }
            string folder = SavesFolder(player);
            Metadata latest = Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.json")
                    .Select(f => Load(player, Path.GetFileNameWithoutExtension(f), false))
                    .OrderByDescending(m => m.LastModifiedTimestamp)
                    .FirstOrDefault()
                : null;
            UnityEngine.Debug.Log("Saved game picker \"" + uiTitle + "\": " + (latest != null ? "selected " + latest.Filename : "no saves, closed"));
            callback(latest != null ? SelectUIStatus.SavedGameSelected : SelectUIStatus.UserClosedUI, latest);
        }
    }
}
