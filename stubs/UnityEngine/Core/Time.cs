// Stand-in for Unity's UnityEngine.Time: game time that EngineLoop advances frame by frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        /// <summary>There is no time scale here, so the unscaled time is the game time.</summary>
        public static float unscaledTime { get { return time; } }

        public static float smoothDeltaTime { get; private set; }

        /// <summary>The game time of the frames run so far (the host's frames stand for real time here).</summary>
        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void BeginFrame(float seconds)
        {
            frameCount++;
            deltaTime = seconds;
            time += seconds;
            realtimeSinceStartup += seconds;
            smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
        }
    }
}
