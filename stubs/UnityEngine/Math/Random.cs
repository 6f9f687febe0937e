// Stand-in for UnityEngine.Random (the engine is absent): Range (int max exclusive, float inclusive) and value.
namespace UnityEngine
{
    /// <summary>
    /// All calls share one System.Random; value spans 0 to 1 inclusive in 2^-24 steps.
    /// </summary>
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static float value { get { return generator.Next(0, 16777217) / 16777216f; } }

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
            if (minInclusive < maxExclusive)
            {
                return generator.Next(minInclusive, maxExclusive);
            }
            return maxExclusive + 1 + generator.Next(0, minInclusive - maxExclusive);
        }
    }
}
