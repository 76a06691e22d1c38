// Stands in for the Unity engine: Time, game time that advances once per frame.
namespace UnityEngine
{
    public static class Time
    {
        private static float _timeScale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return _timeScale; } set { _timeScale = value < 0f ? 0f : value; } }

        /// <summary>Wall-clock seconds since the host started or was last reset.</summary>
        public static float realtimeSinceStartup { get { return (float)UnityHost.Clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float unscaledDelta)
        {
            frameCount++;
            unscaledDeltaTime = unscaledDelta;
            unscaledTime += unscaledDelta;
            deltaTime = unscaledDelta * _timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            _timeScale = 1f;
        }
    }
}
