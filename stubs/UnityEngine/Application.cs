// Stand-in for UnityEngine.Application on an Android player. persistentDataPath is Unity's
// folder on Linux (~/.config/unity3d/COMPANY/PRODUCT) unless the setting GAME_DATA_PATH (an
// environment variable) points elsewhere; tests set their own folder. Quit ends PlayerLoop.Run.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        /// <summary>
        /// Unity reads companyName and productName from the player settings as read-only
        /// properties; here they are fixed constants.
        /// </summary>
        public const string companyName = "DefaultCompany";
        public const string productName = "IdleMiner";
        private static string s_DataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Unity's platform, internetReachability and persistentDataPath cannot be set; this stub
        /// lets code set them.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0.0";
        public static string bundleIdentifier { get; set; } = "com.defaultcompany.idleminer";
        /// <summary>
        /// Fixed here, whereas Unity reports whether code runs in the editor and in play mode.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static bool QuitRequested { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string setting = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    s_DataPath = !string.IsNullOrEmpty(setting) ? setting
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", companyName, productName);
                    Directory.CreateDirectory(s_DataPath);
                }
                return s_DataPath;
            }
            set
            {
                s_DataPath = value;
                Directory.CreateDirectory(value);
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), companyName, productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            QuitRequested = true;
        }

        // Takes no picture: there is no renderer.
        public static void CaptureScreenshot(string filename)
        {
        }

        internal static void ResetQuit()
        {
            QuitRequested = false;
        }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
