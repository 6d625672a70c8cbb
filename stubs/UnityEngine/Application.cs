// Stand-in for Unity's UnityEngine.Application (the engine is not here); only what src/ calls.
// persistentDataPath is a real folder of this machine: $UNITY_PERSISTENT_DATA_PATH, else <local app data>/Assembly-CSharp.
using System;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public static class Application
    {
        static string s_Persistent, s_Cache;

        public static string persistentDataPath
        {
            get
            {
                if (s_Persistent == null)
                {
                    string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(p))
                        p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Assembly-CSharp");
                    Directory.CreateDirectory(p);
                    s_Persistent = p;
                }
                return s_Persistent;
            }
        }
        public static string temporaryCachePath
        {
            get
            {
                if (s_Cache == null)
                {
                    s_Cache = Path.Combine(Path.GetTempPath(), "Assembly-CSharp");
                    Directory.CreateDirectory(s_Cache);
                }
                return s_Cache;
            }
        }
        // The player's own folder (where the start runs from).
        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>
        /// Fixed false here; Unity gives true inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Settable here, with a default of "1.0"; Unity's version is read-only and comes from the
        /// project's settings.
        /// </summary>
        public static string version { get; set; } = "1.0";

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                while (c.Parent != null && c.Parent != CultureInfo.InvariantCulture && c.Parent != c) c = c.Parent;
                SystemLanguage lang;
                string n = c.EnglishName.Split(' ')[0];
                return Enum.TryParse(n, out lang) ? lang : SystemLanguage.Unknown;
            }
        }

        public static NetworkReachability internetReachability
        {
            // Reports a local network whenever any interface is up; Unity can also report
            // ReachableViaCarrierDataNetwork, which this stub never gives.
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        // There is no browser here: the address is logged.
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        // Asks the player to close; the start reads PlayerLoop.quitRequested.
        public static void Quit() { PlayerLoop.quitRequested = true; }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }
}
