// Stand-in for the privacy-consent SDK: its settings are not available unless a test sets `available`.
using System;

namespace Privacy
{
    public static class Consent
    {
        // Only tests set this.
        public static bool available;

        public static void ShowSettings()
        {
            Console.WriteLine(available ? "Privacy: settings shown" : "Privacy: settings not available");
        }
    }
}
