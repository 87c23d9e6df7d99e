// Part of the stand-in for the Unity engine: fixed-step time (1/60 s a frame), never the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Epsilon = 1e-4f;
        static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get { return EngineHost.FrameStep; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = EngineHost.FrameStep;
            deltaTime = EngineHost.FrameStep * scale;
            time += deltaTime;
            unscaledTime = frameCount * EngineHost.FrameStep;
            realtimeSinceStartup = unscaledTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
