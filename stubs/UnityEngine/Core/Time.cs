// Stand-in for the Unity engine (UnityEngine.Time): game time advanced by the host's frames, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static float s_Time, s_Real, s_Delta, s_Unscaled, s_TimeScale = 1f;
        internal static float s_LevelLoadTime;
        internal static bool s_InFixed;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledDeltaTime { get { return s_Unscaled; } }
        /// <summary>
        /// This stub's realtimeSinceStartup is only the sum of the frame times passed to Advance,
        /// whereas Unity reports real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_Real; } }
        public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            s_Unscaled = dt;
            s_Real += dt;
            s_Delta = System.Math.Min(dt, 1f / 3f) * s_TimeScale;
            s_Time += s_Delta;
        }
        internal static void Reset() { s_Time = s_Real = s_Delta = s_Unscaled = s_LevelLoadTime = 0f; s_TimeScale = 1f; frameCount = 0; fixedDeltaTime = 0.02f; }
    }
}
