// Stand-in for Unity's data services: PlayerPrefs, Resources, TextAsset, JsonUtility and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        /// <summary>
        /// Prefs persist as an indented JSON file in persistentDataPath; Unity keeps them in a
        /// platform store such as the registry or a plist instead.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0;
        }

        public static string GetString(string key)
        {
            return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        }

        public static void SetInt(string key, int value) { values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetString(string key, string value) { values[key] = JsonSerializer.SerializeToElement(value); }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key) { values.Remove(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>Every key with its value, for the host's prefs command.</summary>
        public static IEnumerable<KeyValuePair<string, JsonElement>> All { get { return values; } }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object cached)) return cached;
            string file = Path.Combine(Root, path);
            Object asset = null;
            // Only .json, .xml and .txt files become TextAssets here; Unity also loads other text
            // extensions such as .csv and .bytes, plus many non-text asset types.
            foreach (string ext in new[] { ".json", ".xml", ".txt" })
                if (File.Exists(file + ext)) asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ext) };
            if (asset == null && File.Exists(file + ".prefab")) asset = Spine.Unity.SkeletonAnimation.LoadPrefab(path, File.ReadAllText(file + ".prefab"));
            if (asset != null) loaded[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        /// <summary>
        /// Does nothing here and returns void, whereas Unity unloads unreferenced assets and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    /// <summary>A real HTTP GET, finished before the first frame that waits on it. HTTP_PROXY applies.</summary>
    public class WWW : CustomYieldInstruction
    {
        public string error { get; private set; }

        public WWW(string url)
        {
            string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
            HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
            if (handler.UseProxy) handler.Proxy = new System.Net.WebProxy(proxy);
            try
            {
                using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
                using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
                    if (!response.IsSuccessStatusCode) error = ((int)response.StatusCode).ToString() + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }

        public override bool keepWaiting { get { return false; } }
    }
}
