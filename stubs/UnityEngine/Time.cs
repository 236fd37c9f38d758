// Stand-in for UnityEngine.Time: scaled and unscaled clocks advanced by the host's frame loop.
namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1f;
        public static float unscaledTime;
        public static float unscaledDeltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 1f / 3f;
        public static int frameCount;

        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        internal static void Advance(float realDelta)
        {
            unscaledDeltaTime = realDelta;
            unscaledTime += realDelta;
            deltaTime = Mathf.Min(realDelta, maximumDeltaTime) * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }
}
