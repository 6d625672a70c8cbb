// Stand-in for Unity's UnityEngine.Screen and SleepTimeout (the engine is not here); only what src/ calls.
// There is no display here: a 1920 x 1080 screen.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
