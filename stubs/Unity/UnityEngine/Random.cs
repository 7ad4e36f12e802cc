// Stand-in for the Unity engine: random numbers, from a seed the host can reset.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Starts from the fixed seed 0, so each run gives the same sequence until InitState is
        /// called.
        /// </summary>
        private static System.Random s_Random = new System.Random(0);

        public static float value => (float)s_Random.NextDouble();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (maxExclusive < minInclusive)
            {
                return s_Random.Next(maxExclusive + 1, minInclusive + 1);
            }
            return s_Random.Next(minInclusive, maxExclusive);
        }

        public static float RandomRange(float min, float max)
        {
            return Range(min, max);
        }

        /// <summary>
        /// Internal here, while Unity's Random.InitState is public.
        /// </summary>
        internal static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }
    }
}
