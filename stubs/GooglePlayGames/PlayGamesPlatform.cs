// Stand-in for the Play Games platform (GooglePlayGames.PlayGamesPlatform): sign-in from PLAYGAMES_PLAYER, achievements kept in the cloud folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;
        string player;

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        /// <summary>
        /// Setting it changes nothing in this stub; in the Play Games plugin it turns the plugin's
        /// debug logging on or off.
        /// </summary>
        public static bool DebugLogEnabled { get; set; }

        /// <summary>A new start of the plugin: nobody is signed in yet.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        /// <summary>The cloud: PLAYGAMES_CLOUD, or PlayGamesCloud in the system temp folder.</summary>
        public static string PlayerFolder(string playerId)
        {
            string cloud = Environment.GetEnvironmentVariable("PLAYGAMES_CLOUD");
            return Path.Combine(string.IsNullOrEmpty(cloud) ? Path.Combine(Path.GetTempPath(), "PlayGamesCloud") : cloud, playerId);
        }

        public ISavedGameClient SavedGame { get { return new CloudSavedGameClient(player); } }

        public ILocalUser localUser { get { return this; } }

        public bool authenticated { get { return IsAuthenticated(); } }

        public void Authenticate(Action<bool> callback) { Authenticate(callback, false); }

        /// <summary>Signs in as the player PLAYGAMES_PLAYER names; fails when it names nobody. It answers on the next frame.</summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            // silent is ignored here, so a silent sign-in acts like any other; in the plugin a
            // silent attempt shows no sign-in UI.
            string id = Environment.GetEnvironmentVariable("PLAYGAMES_PLAYER");
            UnityEngine.EngineLoop.OnNextFrame(() =>
            {
                player = string.IsNullOrEmpty(id) ? null : id;
                UnityEngine.Debug.Log(player != null ? "Play Games: signed in as " + player : "Play Games: sign-in failed");
                callback(player != null);
            });
        }

        public bool IsAuthenticated() { return player != null; }

        public string GetUserId() { return player; }

        /// <summary>The achievement ids, from GooglePlayGames/achievements.json beside the program.</summary>
        static List<string> Ids()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "GooglePlayGames", "achievements.json");
            return JsonSerializer.Deserialize<List<string>>(File.ReadAllText(file), new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip });
        }

        string ProgressFile { get { return Path.Combine(PlayerFolder(player), "achievements.json"); } }

        Dictionary<string, double> Progress()
        {
            return File.Exists(ProgressFile) ? JsonSerializer.Deserialize<Dictionary<string, double>>(File.ReadAllText(ProgressFile)) : new Dictionary<string, double>();
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            Dictionary<string, double> progress = IsAuthenticated() ? Progress() : null;
            callback(progress == null ? new IAchievement[0] : Ids().Select(id => (IAchievement)new Achievement { id = id, percentCompleted = progress.GetValueOrDefault(id) }).ToArray());
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Update(achievementID, old => Math.Max(old, progress), callback); }

        /// <summary>Steps count as percent points, up to 100.</summary>
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) { Update(achievementID, old => Math.Min(100, old + steps), callback); }

        void Update(string id, Func<double, double> change, Action<bool> callback)
        {
            bool ok = IsAuthenticated() && Ids().Contains(id);
            if (ok)
            {
                Dictionary<string, double> progress = Progress();
                progress[id] = change(progress.GetValueOrDefault(id));
                Directory.CreateDirectory(PlayerFolder(player));
                File.WriteAllText(ProgressFile, JsonSerializer.Serialize(progress));
            }
            callback(ok);
        }

        /// <summary>No UI here: prints each achievement with its progress.</summary>
        public void ShowAchievementsUI()
        {
            LoadAchievements(all => { foreach (IAchievement a in all) UnityEngine.Debug.Log("Achievement " + a.id + ": " + a.percentCompleted + "%"); });
        }
    }
}
