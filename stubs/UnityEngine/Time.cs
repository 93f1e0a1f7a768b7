// Stand-in for Unity's UnityEngine.Time, advanced by the Host: each frame is 0.02 s of real time, scaled by timeScale for game time.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        internal static double fixedTimeD;
        internal static double unscaledTimeD;
        internal static double levelLoadTime;
        internal static bool inFixedStep;
        static float frameDelta;
        static float unscaledDelta;

        public static float time
        {
            get { return (float)(inFixedStep ? fixedTimeD : timeD); }
        }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        public static float fixedTime
        {
            get { return (float)fixedTimeD; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float unscaledDeltaTime
        {
            get { return unscaledDelta; }
        }

        public static float realtimeSinceStartup
        {
            // Only the sum of the Host's steps, unlike Unity, which reads the real clock since
            // startup.
            get { return (float)unscaledTimeD; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)((inFixedStep ? fixedTimeD : timeD) - levelLoadTime); }
        }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        // Called by the scene loader when a scene has loaded.
        internal static void LevelLoaded()
        {
            levelLoadTime = timeD;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDelta = step;
            unscaledTimeD += step;
            // No maximumDeltaTime limit here: a long step advances game time in full, and every
            // fixed step it covers becomes due, where Unity caps both.
            frameDelta = step * timeScale;
            timeD += frameDelta;
        }

        // The next fixed step if game time has reached it.
        internal static bool NextFixedStep()
        {
            if (fixedTimeD + fixedDeltaTime > timeD + 1e-7)
            {
                return false;
            }
            fixedTimeD += fixedDeltaTime;
            return true;
        }

        internal static void Reset()
        {
            timeD = fixedTimeD = unscaledTimeD = levelLoadTime = 0;
            inFixedStep = false;
            frameDelta = unscaledDelta = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
