// Stand-in for UnityEngine.Time (Unity engine): advanced by the player loop by a fixed frame step
// (PlayerLoop.FrameStep), so runs are repeatable; timeScale scales deltaTime and time.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time;
        internal static float s_RealTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static int s_FrameCount;

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float realtimeSinceStartup { get { return s_RealTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float step)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = step;
            s_RealTime += step;
            s_DeltaTime = step * timeScale;
            s_Time += s_DeltaTime;
        }
    }
}
