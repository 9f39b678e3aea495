// Stand-in for the engine's Application (UnityEngine): the data folder comes from a setting
// (MINER_DATA, default a folder under the user's home), the platform is Android unless set.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static class Application
    {
        static string dataFolder;
        /// <summary>The writable data folder; set it (or MINER_DATA) before the game first reads it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null)
                {
                    dataFolder = Environment.GetEnvironmentVariable("MINER_DATA");
                    if (string.IsNullOrEmpty(dataFolder))
                        dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".idle-miner");
                }
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
            set { dataFolder = value; }
        }
        /// <summary>Where the package's own files lie: the folder of the built program.</summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version = "1.0";
        public static int targetFrameRate = -1;
        public static bool isPlaying { get { return true; } }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Logged(string text, string stack, LogType type) { logMessageReceived?.Invoke(text, stack, type); }

        /// <summary>No browser here: the address is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadSceneAsync(name); }
    }
}
