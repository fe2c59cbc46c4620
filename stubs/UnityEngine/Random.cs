// Stand-in for the engine's Random (UnityEngine API), computing for real; no engine code.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unity seeds randomly at startup and uses its own generator, but every run here starts
        /// from seed 1.
        /// </summary>
        private const int DefaultSeed = 1;
        private static System.Random generator = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // 0..1, both ends included.
        public static float value => generator.Next(0, 0x1000001) / (float)0x1000000;

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return t >= 1f ? maxInclusive : minInclusive + (maxInclusive - minInclusive) * t;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return minInclusive >= maxExclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        }
    }
}
