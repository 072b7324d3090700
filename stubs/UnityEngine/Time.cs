// Stand-in for UnityEngine.Time (Unity engine): advanced by the stand-in's frames, not by the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f, s_deltaTime;
        internal static bool s_inFixed;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
        public static float fixedDeltaTime { get; set; }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = Mathf.Max(0f, value); } }

        static Time() { Reset(); }
        internal static void Reset()
        {
            time = unscaledTime = realtimeSinceStartup = unscaledDeltaTime = s_deltaTime = 0f;
            s_timeScale = 1f; fixedDeltaTime = 0.02f; s_inFixed = false;
        }
        /// <summary>
        /// deltaTime is never capped here; Unity limits it to Time.maximumDeltaTime, a third of a
        /// second by default, on long frames.
        /// </summary>
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            s_deltaTime = dt * s_timeScale;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            time += s_deltaTime;
        }
    }
}
