// Stand-in for Unity's UnityEngine.SystemInfo, QualitySettings, Caching and CrashReport (the engine is not here); only what src/ calls.
// Values describe this machine.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceModel { get { return Environment.MachineName; } }
        public static string deviceName { get { return Environment.MachineName; } }
        // Megabytes of memory: MemTotal from /proc/meminfo, else the process's working set.
        public static int systemMemorySize
        {
            get
            {
                try
                {
                    foreach (string line in File.ReadAllLines("/proc/meminfo"))
                        if (line.StartsWith("MemTotal:"))
                            return (int)(long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) / 1024);
                }
                catch (Exception) { }
                return (int)(Environment.WorkingSet / (1024 * 1024));
            }
        }
        // Kept in PlayerPrefs so that it stays the same on this machine, as a device id does.
        public static string deviceUniqueIdentifier
        {
            get
            {
                const string key = "__deviceUniqueIdentifier";
                if (!PlayerPrefs.HasKey(key)) { PlayerPrefs.SetString(key, Guid.NewGuid().ToString("N")); PlayerPrefs.Save(); }
                return PlayerPrefs.GetString(key);
            }
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    // The asset bundle cache: a folder under Application.temporaryCachePath.
    public static class Caching
    {
        internal static string Folder { get { string p = Path.Combine(Application.temporaryCachePath, "Bundles"); Directory.CreateDirectory(p); return p; } }
        public static bool ready { get { return true; } }
        public static long spaceFree { get { try { return new DriveInfo(Folder).AvailableFreeSpace; } catch (Exception) { return 0; } } }
        public static bool CleanCache()
        {
            foreach (string f in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories)) File.Delete(f);
            return true;
        }
    }

    // No crash reports are gathered here: the list is empty.
    public sealed class CrashReport
    {
        static readonly CrashReport[] s_None = new CrashReport[0];
        public DateTime time { get; private set; }
        public string text { get; private set; }
        public static CrashReport[] reports { get { return s_None; } }
        public static CrashReport lastReport { get { return null; } }
        public static void RemoveAll() { }
    }
}
