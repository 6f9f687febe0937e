// Stand-in for the platform's game services (sign-in and leaderboards): the player is never signed in.
using System;

namespace GameServices
{
    public static class Leaderboards
    {
        public static bool Show()
        {
            Console.WriteLine("Leaderboards: not signed in, nothing shown");
            return false;
        }

        // Not signed in: the score is not sent.
        public static void Report(int leaderboard, long score)
        {
        }
    }
}
