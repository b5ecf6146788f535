// Stand-in for the Unity engine's Random: random numbers for the scripts.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static float value
        {
            get { return (float)_random.NextDouble(); }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = (float)(_random.NextDouble() * 2 - 1);
                float angle = (float)(_random.NextDouble() * 2 * System.Math.PI);
                float r = System.MathF.Sqrt(1 - z * z);
                return new Vector3(r * System.MathF.Cos(angle), r * System.MathF.Sin(angle), z);
            }
        }

        // The maximum is excluded; an empty range gives the minimum, as in Unity.
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }
    }
}
