// Stand-in for Unity's UnityEngine.Time: game time that EngineLoop advances frame by frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float smoothDeltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        /// <summary>The unscaled game time of the frames run so far (the host's frames stand for real time here).</summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void BeginFrame(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
        }
    }
}
