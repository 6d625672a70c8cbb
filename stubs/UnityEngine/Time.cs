// Stand-in for Unity's UnityEngine.Time (the engine is not here); only what src/ calls.
// Game time advances by the step the stand-in's PlayerLoop.RunFrame is given; realtimeSinceStartup is the real clock.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static float s_TimeScale = 1f;
        const float MaximumDeltaTime = 1f / 3f;     // Unity's default: a longer frame counts as this long

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        internal static void BeginFrame(float step)
        {
            if (step > MaximumDeltaTime) step = MaximumDeltaTime;
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * s_TimeScale;
            time += deltaTime;
        }
    }
}
