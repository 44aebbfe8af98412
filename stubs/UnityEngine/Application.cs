// Stand-in for UnityEngine.Application, RuntimePlatform, SystemInfo, QualitySettings, SleepTimeout,
// Network and NetworkPlayer (Unity engine). The player is a desktop (Linux) build; its version,
// identifier and folders can be set by the driver (PlayerLoop).
using System;
using System.Collections.Generic;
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

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static bool s_IsDebugBuild;
        internal static string s_Version = "1.0";
        internal static string s_BundleIdentifier = "com.dorlezo.game";
        internal static string s_PersistentDataPath;
        internal static readonly List<string> s_OpenedUrls = new List<string>();

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Fixed to LinuxPlayer in this stub, whereas Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        public static string version { get { return s_Version; } }
        public static string bundleIdentifier { get { return s_BundleIdentifier; } }
        // The game data's folder, as the Assets folder is in the editor.
        public static string dataPath { get { return Serializer.DataFolder; } }

        public static string persistentDataPath
        {
            get
            {
                // This stub uses a Dorlezo folder under the system temp folder and creates it on
                // every read; Unity gives a path that depends on the platform and the project's
                // company and product names.
                if (s_PersistentDataPath == null)
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "Dorlezo");
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }

        // No browser: the URL is printed and kept for the driver.
        public static void OpenURL(string url)
        {
            s_OpenedUrls.Add(url);
            Console.WriteLine("[OpenURL] " + url);
        }

        public static void Quit() { PlayerLoop.Quit(); }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            PlayerLoop.AddLog(type, condition, stackTrace);
            var handler = logMessageReceived;
            if (handler == null)
                return;
            try
            {
                handler(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception in a log handler: " + e);
            }
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed "Desktop" here, where Unity reports the device's model.
        /// </summary>
        public static string deviceModel { get { return "Desktop"; } }
        public static string deviceName { get { return Environment.MachineName; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct NetworkPlayer
    {
        /// <summary>
        /// Always the loopback address here; Unity's legacy networking reports the machine's own
        /// address.
        /// </summary>
        public string ipAddress { get { return "127.0.0.1"; } }
    }

    public class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }
}
