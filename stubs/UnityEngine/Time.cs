// Stand-in for the Unity engine's Time: a fixed step of 1/60 s a frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; } = Engine.FRAME_TIME;

        public static int frameCount { get; private set; }

        // Kept in double so that timers fall due on the expected frame.
        internal static double TimeExact { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            TimeExact += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = Engine.FRAME_TIME;
            TimeExact = 0;
            frameCount = 0;
        }
    }
}
