// Stand-in for Unity's UnityEngine.Screen and SleepTimeout (the engine is not here); only what src/ calls.
// There is no display here: a 1920 x 1080 screen, which SetResolution changes.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        static int s_Width = 1920;
        static int s_Height = 1080;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
        }
    }
}
