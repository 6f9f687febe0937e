using System;
using Leaderboards = global::GameServices.Leaderboards;

namespace Telretor.Platform
{
    /// <summary>
    /// The platform's game services: leaderboards, shown and reported while the player is signed in.
    /// </summary>
    public static class Services
    {
        /// <summary>
        /// The callback gets whether the leaderboards were shown.
        /// </summary>
        public static void ShowLeaderboards(Action<bool> action)
        {
            var shown = Leaderboards.Show();
            if (action != null) action(shown);
        }

        public static void UpdateLeaderboard(int index, long value)
        {
            Leaderboards.Report(index, value);
        }
    }
}
