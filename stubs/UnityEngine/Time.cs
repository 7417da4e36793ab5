// Stand-in for UnityEngine.Time: game time advanced by the player loop, one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_TimeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Only changes when Advance runs, one frame step at a time; in Unity it reads a real clock
        /// that also moves within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * s_TimeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
