// Stand-in for the Play Games saved games (GooglePlayGames.BasicApi.SavedGame): each save is a file in the player's cloud folder.
using System;
using System.IO;
using System.Linq;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum DataSource { ReadCacheOrNetwork }

    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    /// <summary>
    /// Only two statuses exist in this stub; the plugin's enum also has error values such as
    /// timeout, internal and bad-input errors.
    /// </summary>
    public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3 }

    public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2 }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        internal string description;
        internal TimeSpan playedTime;

        public class Builder
        {
            SavedGameMetadataUpdate update;

            public Builder WithUpdatedDescription(string description)
            {
                update.description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                update.playedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build() { return update; }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
    }

    /// <summary>The signed-in player's saves: NAME.bin holds the data, NAME.txt the played time and description.
    /// A name never saved opens as a new, empty save. Callbacks run at once.</summary>
    internal class CloudSavedGameClient : ISavedGameClient
    {
        readonly string player;

        internal CloudSavedGameClient(string player) { this.player = player; }

        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; internal set; }
            public string Description { get; internal set; }
            public TimeSpan TotalTimePlayed { get; internal set; }
        }

        string Folder { get { return Path.Combine(PlayGamesPlatform.PlayerFolder(player), "saves"); } }

        Metadata Open(string filename)
        {
            string info = Path.Combine(Folder, filename + ".txt");
            string[] lines = File.Exists(info) ? File.ReadAllLines(info) : new[] { "0", "" };
            return new Metadata { Filename = filename, TotalTimePlayed = TimeSpan.FromTicks(long.Parse(lines[0])), Description = lines[1] };
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // source and resolutionStrategy are ignored here, since each name maps to one file;
            // the plugin resolves conflicts between cloud versions with the given strategy.
            if (player == null) callback(SavedGameRequestStatus.AuthenticationError, null);
            else callback(SavedGameRequestStatus.Success, Open(filename));
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (player == null)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Path.Combine(Folder, metadata.Filename + ".bin"), updatedBinaryData);
            // Fields the update leaves unset are written anyway, as zero played time and an empty
            // description, replacing the stored values; in Play Games unset fields keep their old
            // values.
            File.WriteAllLines(Path.Combine(Folder, metadata.Filename + ".txt"), new[] { updateForMetadata.playedTime.Ticks.ToString(), updateForMetadata.description });
            callback(SavedGameRequestStatus.Success, Open(metadata.Filename));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string file = Path.Combine(Folder, metadata.Filename + ".bin");
            if (player == null) completedCallback(SavedGameRequestStatus.AuthenticationError, null);
            else completedCallback(SavedGameRequestStatus.Success, File.Exists(file) ? File.ReadAllBytes(file) : new byte[0]);
        }

        /// <summary>No UI here: the player picks their latest save, or closes the UI when there is none.</summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            string latest = player != null && Directory.Exists(Folder)
                ? Directory.GetFiles(Folder, "*.bin").OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault() : null;
            if (latest == null) callback(SelectUIStatus.UserClosedUI, null);
            else callback(SelectUIStatus.SavedGameSelected, Open(Path.GetFileNameWithoutExtension(latest)));
        }
    }
}
