// Part of the stand-in of the Unity engine: Debug (to standard output), Application, PlayerPrefs (a JSON file), Screen, SystemInfo.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Debug
    {
        static void Write(string prefix, object message) => Console.Out.WriteLine(prefix + (message ?? "Null"));
        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context object is ignored, and every level goes to standard output, told apart only
        /// by its prefix; Unity's console links the message to that object.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogException(Exception exception) => Write("Error: ", exception);
        public static void LogException(Exception exception, Object context) => Write("Error: ", exception);
    }

    public static class Application
    {
        /// <summary>The folder named by PERSISTENT_DATA_PATH, else PersistentData under the working directory (created), as an
        /// absolute path like Unity's (the image cache makes file:// addresses of it).</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(p);
                return Path.GetFullPath(p);
            }
        }
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        /// <summary>
        /// A fixed version; Unity reports the one set in the player settings.
        /// </summary>
        public static string version => "1.0.0";
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        /// <summary>
        /// Settable here, and Reset sets it back; Unity's property is read-only and reflects the
        /// device.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Sends OnApplicationQuit to the active behaviours and ends the frame loop.</summary>
        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }
        internal static void Reset() => internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    /// <summary>Kept in PlayerPrefs.json in persistentDataPath, written on every change; reloaded when that path changes.</summary>
    public static class PlayerPrefs
    {
        static JObject data;
        static string file;

        static JObject Data
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (f != file || data == null) Load(f);
                return data;
            }
        }
        static void Load(string f)
        {
            file = f;
            try { data = File.Exists(f) ? JObject.Parse(File.ReadAllText(f)) : new JObject(); }
            catch (Exception e) { Debug.LogException(e); data = new JObject(); }
        }
        internal static void Reload() { file = null; data = null; }

        static T Get<T>(string key, T defaultValue, JTokenType type)
            => Data.TryGetValue(key, out var v) && (v.Type == type || (type == JTokenType.Float && v.Type == JTokenType.Integer)) ? v.ToObject<T>() : defaultValue;
        static void Set(string key, JToken value) { Data[key] = value; Save(); }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue, JTokenType.Integer);
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue, JTokenType.Float);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue, JTokenType.String);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void Save() { var d = Data; File.WriteAllText(file, d.ToString()); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait sizes that any code may set; in Unity width and height are read-only and
        /// give the real window.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 440;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always false here; Unity reports whether the device supports image effects.
        /// </summary>
        public static bool supportsImageEffects => false;
    }
}
