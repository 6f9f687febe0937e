namespace Telretor.Mathematics
{
    /// <summary>
    /// Random draws by step and sign, beside Telretor.Math.
    /// </summary>
    public static class Math
    {
        public static float Random(float min, float max) => Telretor.Math.Random(min, max);

        /// <summary>
        /// A multiple of step between min and max, both included: (0, 180, 30) gives 0, 30 ... 180.
        /// </summary>
        public static int Random(int min, int max, int step) => min + Telretor.Math.Random(0, (max - min) / step) * step;

        public static int Chance(int percent) => Telretor.Math.Chance(percent);
    }
}
