// Stand-in for the engine's device services (UnityEngine): Random, PlayerPrefs saved in the data folder,
// SystemInfo, Screen, Input (no touches unless a test sets them), Handheld, the clipboard (GUIUtility), and the phone's Java side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        /// <summary>0 to 1, both ends included.</summary>
        public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }
        /// <summary>min to max, both included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
        /// <summary>min included, max excluded; min when they are equal; (max, min] when max is below min.</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return min < max ? rng.Next(min, max) : max + 1 + rng.Next(min - max);
        }
    }

    /// <summary>Saved in playerprefs.json in Application.persistentDataPath, written on every change; a new data folder brings its own prefs.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string folder;

        static Dictionary<string, object> Values
        {
            get
            {
                string now = Application.persistentDataPath;
                if (values != null && now == folder) return values;
                folder = now;
                values = new Dictionary<string, object>();
                string file = Path.Combine(folder, "playerprefs.json");
                if (File.Exists(file))
                {
                    var saved = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(file));
                    foreach (var kv in saved["i"]) values[kv.Key] = kv.Value.GetInt32();
                    foreach (var kv in saved["f"]) values[kv.Key] = kv.Value.GetSingle();
                    foreach (var kv in saved["s"]) values[kv.Key] = kv.Value.GetString();
                }
                return values;
            }
        }
        static T Get<T>(string key, T fallback) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
        static void Set(string key, object v) { Values[key] = v; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void Save()
        {
            var v = Values;
            var saved = new Dictionary<string, Dictionary<string, object>>
            {
                { "i", v.Where(kv => kv.Value is int).ToDictionary(kv => kv.Key, kv => kv.Value) },
                { "f", v.Where(kv => kv.Value is float).ToDictionary(kv => kv.Key, kv => kv.Value) },
                { "s", v.Where(kv => kv.Value is string).ToDictionary(kv => kv.Key, kv => kv.Value) },
            };
            File.WriteAllText(Path.Combine(folder, "playerprefs.json"), JsonSerializer.Serialize(saved));
        }
    }

    public static class SystemInfo
    {
        /// <summary>A GUID kept in the data folder (file device-id), so it is stable per folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 750;
        public static int height = 1334;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>The fingers on the screen: none, unless a test puts some here.</summary>
        public static readonly List<Touch> touchList = new List<Touch>();
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }

    /// <summary>The desktop clipboard, kept in memory.</summary>
    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }

    /// <summary>The phone's Java side is not here: each call is logged and answers its type's default.</summary>
    public class AndroidJavaObject
    {
        protected readonly string javaName;
        public AndroidJavaObject(string className, params object[] args) { javaName = className; }
        protected T Answer<T>(string member, object[] args)
        {
            Debug.Log("AndroidJava " + javaName + "." + member + "(" + string.Join(", ", args ?? new object[0]) + ")");
            // An object reference answers a Java-side stand-in, so a call on it is logged too.
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(javaName + "." + member);
            return default(T);
        }
        public void Call(string method, params object[] args) { Answer<object>(method, args); }
        public void CallStatic(string method, params object[] args) { Answer<object>(method, args); }
        public T CallStatic<T>(string method, params object[] args) { return Answer<T>(method, args); }
        public T GetStatic<T>(string field) { return Answer<T>(field, null); }
        public override string ToString() { return javaName; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
