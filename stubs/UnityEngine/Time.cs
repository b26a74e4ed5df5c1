// Stand-in for Unity's Time: a fixed step per frame, so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Step * timeScale;
        public static float unscaledDeltaTime => Step;
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = Step;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float time { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static float fixedTime => time;
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Unity's realtimeSinceStartup reads a real clock; here it is unscaledTime, which grows by
        /// 0.02 each frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static double timeAsDouble => time;
        public static int frameCount { get; private set; }
        static float levelLoadTime;

        internal static void BeginFrame()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += Step;
        }

        internal static void LevelLoaded() => levelLoadTime = time;

        internal static void Reset()
        {
            time = unscaledTime = levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = Step;
        }
    }
}
