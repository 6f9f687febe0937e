namespace Telretor
{
    /// <summary>
    /// Random draws and small helpers in the project's terms; both ends of a range are included.
    /// </summary>
    public static class Math
    {
        private static readonly System.Random random = new System.Random();

        public static int Random(int min, int max) => random.Next(min, max + 1);
        public static float Random(float min, float max) => (float)Random((double)min, max);
        public static double Random(double min, double max) => min + random.NextDouble() * (max - min);

        public static T Range<T>(T value, T min, T max) where T : System.IComparable<T> => value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value;

        /// <summary>
        /// +1 or -1, each half the time, or +1 with the given percent.
        /// </summary>
        public static int Chance() => Chance(50);
        public static int Chance(int percent) => Probably(percent) ? 1 : -1;

        public static bool Probably(double percent) => random.NextDouble() * 100 < percent;

        /// <summary>
        /// The ordinal suffix of a place: 1 gives "st", 2 "nd", 3 "rd", 11 "th", 22 "nd".
        /// </summary>
        public static string Position(int place) => (place % 100) / 10 == 1 ? "th" : (place % 10) switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" };

        public static double Lerp(double from, double to, double t) => from + (to - from) * System.Math.Clamp(t, 0, 1);
        public static int Abs(int value) => System.Math.Abs(value);
        public static float Abs(float value) => System.Math.Abs(value);
        public static double Abs(double value) => System.Math.Abs(value);
        public static int Min(int a, int b) => System.Math.Min(a, b);
        public static float Min(float a, float b) => System.Math.Min(a, b);
        public static double Min(double a, double b) => System.Math.Min(a, b);
        public static int Max(int a, int b) => System.Math.Max(a, b);
        public static float Max(float a, float b) => System.Math.Max(a, b);
        public static double Max(double a, double b) => System.Math.Max(a, b);
    }
}
