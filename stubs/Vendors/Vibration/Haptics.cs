// Stand-in for the phone's vibration motor plug-in (Internal.Vibration): prints each impulse and counts them.
using System;

namespace Internal.Vibration
{
    public static class Haptics
    {
        public enum Impact
        {
            Light,
            Medium,
            Heavy
        }

        public static bool available = true;
        public static int count;

        public static void Vibrate(Impact impact)
        {
            count++;
            Console.WriteLine("Vibration: " + impact.ToString().ToLowerInvariant());
        }
    }
}
