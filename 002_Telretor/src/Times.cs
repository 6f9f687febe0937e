using System;
using Telretor.Managers;

namespace Telretor
{
    /// <summary>
    /// Wall-clock time in whole seconds (Unix time), and countdowns to such a time.
    /// </summary>
    public static class Times
    {
        public static int NowSeconds() => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        public static long NowMilliseconds() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        /// <summary>
        /// True when the time stored under the key is at least that many seconds ago.
        /// </summary>
        public static bool IsSecondsElapsedSince(string key, int seconds) => NowSeconds() - StorageManager.GetInt(key) >= seconds;

        private static int Left(int time) => System.Math.Max(0, time - NowSeconds());
        public static int HoursLeft(int time) => Left(time) / 3600;
        public static int MinutesLeft(int time) => Left(time) / 60 % 60;
        public static int SecondsLeft(int time) => Left(time) % 60;

        /// <summary>
        /// Two digits at least: 5 gives "05".
        /// </summary>
        public static string Decorate(int value) => value.ToString("00");
    }
}
