// Part of the stand-in for the Unity engine: fixed-step time (1/60 s a frame, physics steps of 0.02 s of scaled time, as Unity's default), never the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Epsilon = 1e-4f;
        static float scale = 1f;

        static float frameDelta;
        static float fixedTime;
        internal static bool inFixedStep;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get { return 0.02f; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = EngineHost.FrameStep;
            frameDelta = EngineHost.FrameStep * scale;
            time += frameDelta;
            realtimeSinceStartup = frameCount * EngineHost.FrameStep;
        }

        /// <summary>Whether another physics step is due: fixed steps follow the scaled time.</summary>
        internal static bool NextFixedStep()
        {
            if (fixedTime + fixedDeltaTime > time + Epsilon)
            {
                return false;
            }
            fixedTime += fixedDeltaTime;
            return true;
        }

        internal static void Reset()
        {
            scale = 1f;
            frameDelta = 0f;
            fixedTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
