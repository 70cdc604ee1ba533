// Stand-in for the Play Games plugin's platform (GooglePlayGames.PlayGamesPlatform): sign-in from PLAYGAMES_PLAYER, achievements kept in the cloud folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.OurUtils;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>Environment variable naming the player signed in on this device; empty means signed out.</summary>
        public const string PlayerSetting = "PLAYGAMES_PLAYER";
        /// <summary>Environment variable naming the cloud folder.</summary>
        public const string CloudSetting = "PLAYGAMES_CLOUD";

        static PlayGamesPlatform instance;
        static string signedInPlayer;
        static List<string> achievementIds;

        readonly PlayGamesLocalUser user;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            Configuration = configuration;
            user = new PlayGamesLocalUser(this);
            SavedGame = new CloudSavedGameClient(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
                return instance;
            }
        }

        public static bool DebugLogEnabled
        {
            get { return Logger.DebugLogEnabled; }
            set { Logger.DebugLogEnabled = value; }
        }

        /// <summary>Makes a new instance when the configuration changes. The sign-in belongs to the device and is kept.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null || instance.Configuration.EnableSavedGames != configuration.EnableSavedGames)
                instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        /// <summary>The cloud: PLAYGAMES_CLOUD, or PlayGamesCloud under the system temp folder. Read on every use.</summary>
        public static string CloudFolder
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable(CloudSetting);
                return Path.GetFullPath(string.IsNullOrEmpty(setting) ? Path.Combine(Path.GetTempPath(), "PlayGamesCloud") : setting);
            }
        }

        /// <summary>One player's folder in the cloud. Characters other than letters, digits, '-' and '_' are escaped.</summary>
        public static string PlayerFolder(string playerId)
        {
            StringBuilder safe = new StringBuilder();
            foreach (char c in playerId)
                if (char.IsAsciiLetterOrDigit(c) || c == '-' || c == '_') safe.Append(c);
                else safe.Append('%').Append(((int)c).ToString("X4"));
            return Path.Combine(CloudFolder, safe.ToString());
        }

        public PlayGamesClientConfiguration Configuration { get; }

        public ILocalUser localUser { get { return user; } }

        public ISavedGameClient SavedGame { get; }

        /// <summary>Signs in as the player PLAYGAMES_PLAYER names, read now; when it names nobody, fails and leaves the
        /// device signed out. No UI either way, so the callback runs at once.</summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            string id = Environment.GetEnvironmentVariable(PlayerSetting);
            signedInPlayer = string.IsNullOrWhiteSpace(id) ? null : id;
            Logger.d(signedInPlayer != null ? "Signed in as " + signedInPlayer : "Sign-in failed: no player (" + PlayerSetting + " is empty)");
            callback?.Invoke(signedInPlayer != null);
        }

        public bool IsAuthenticated() { return signedInPlayer != null; }

        /// <summary>The signed-in player's id, or null when signed out.</summary>
        public string GetUserId() { return signedInPlayer; }

        public void SignOut()
        {
            Logger.d("Signed out");
            signedInPlayer = null;
        }

        /// <summary>The ids listed in GooglePlayGames/achievements.json next to the assembly.</summary>
        public static IReadOnlyList<string> AchievementIds
        {
            get
            {
                if (achievementIds == null)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "GooglePlayGames", "achievements.json");
                    JsonSerializerOptions options = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip };
                    achievementIds = File.Exists(file) ? JsonSerializer.Deserialize<List<string>>(File.ReadAllText(file), options) : new List<string>();
                    if (achievementIds.Count == 0) Logger.w("No achievements listed in " + file);
                }
                return achievementIds;
            }
        }

        /// <summary>Every listed achievement with the signed-in player's progress; none when signed out.</summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (!IsAuthenticated())
            {
                Logger.w("LoadAchievements needs a signed-in player");
                callback?.Invoke(new IAchievement[0]);
                return;
            }
            Dictionary<string, double> progress = ReadProgress();
            callback?.Invoke(AchievementIds.Select(id => (IAchievement)new Achievement(id, progress.GetValueOrDefault(id))).ToArray());
        }

        /// <summary>Raises the progress to the given percent; progress never goes down.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            UpdateProgress(achievementID, !double.IsNaN(progress), old => Math.Max(old, Math.Clamp(progress, 0, 100)), callback);
        }

        /// <summary>Adds steps, counted as percent points, up to 100.</summary>
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            UpdateProgress(achievementID, steps >= 0, old => Math.Min(100, old + steps), callback);
        }

        /// <summary>No UI here: prints the list with the progress.</summary>
        public void ShowAchievementsUI()
        {
            LoadAchievements(all =>
            {
                if (!IsAuthenticated()) return;
                StringBuilder text = new StringBuilder("Achievements of " + signedInPlayer + ":");
                foreach (IAchievement a in all) text.Append("\n  ").Append(a.id).Append("  ").Append(a.percentCompleted).Append('%');
                UnityEngine.Debug.Log(text.ToString());
            });
        }

        void UpdateProgress(string id, bool valid, Func<double, double> change, Action<bool> callback)
        {
            bool ok = IsAuthenticated() && valid && AchievementIds.Contains(id);
            if (ok)
            {
                Dictionary<string, double> progress = ReadProgress();
                progress[id] = change(progress.GetValueOrDefault(id));
                WriteProgress(progress);
            }
            else Logger.w("Achievement " + id + " not updated" + (IsAuthenticated() ? "" : ": not signed in"));
            callback?.Invoke(ok);
        }

        string ProgressFile { get { return Path.Combine(PlayerFolder(signedInPlayer), "achievements.json"); } }

        Dictionary<string, double> ReadProgress()
        {
            return File.Exists(ProgressFile)
                ? JsonSerializer.Deserialize<Dictionary<string, double>>(File.ReadAllText(ProgressFile))
                : new Dictionary<string, double>();
        }

        void WriteProgress(Dictionary<string, double> progress)
        {
            CloudFile.Write(ProgressFile, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(progress, new JsonSerializerOptions { WriteIndented = true })));
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        readonly PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform) { this.platform = platform; }

        public string id { get { return platform.GetUserId(); } }

        public bool authenticated { get { return platform.IsAuthenticated(); } }

        public void Authenticate(Action<bool> callback) { platform.Authenticate(callback, false); }
    }

    static class CloudFile
    {
        /// <summary>Writes the whole file or nothing: a temp file moved over the old one.</summary>
        internal static void Write(string path, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + ".tmp";
            File.WriteAllBytes(temp, bytes);
            File.Move(temp, path, true);
        }
    }
}
