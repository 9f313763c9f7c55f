// Stand-in of the game engine (UnityEngine): Time, a frame clock advanced by EngineHost.Frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static float fixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        static double t, ft;
        internal static void Advance(float step)
        {
            deltaTime = step;
            t += deltaTime;
            time = (float)t;
        }
        // One more FixedUpdate step due before this frame's time? (deltaTime is the fixed step meanwhile; the frame loop restores it)
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0 || ft + fixedDeltaTime > t + 1e-6) return false;
            ft += fixedDeltaTime; fixedTime = (float)ft; deltaTime = fixedDeltaTime;
            return true;
        }
        internal static void Reset() { time = deltaTime = fixedTime = 0; t = ft = 0; frameCount = 0; fixedDeltaTime = 0.02f; }
    }
}
