// Stand-in for the ad network's SDK (behind the framework's Ironsource provider): every format is always
// loaded; showing one succeeds at once and reports shown, then rewarded (rewarded format), then hidden.
using System;

namespace AdNetwork
{
    public enum Format
    {
        Banner,
        Interstitial,
        Rewarded
    }

    public static class Network
    {
        public static event Action<Format> Shown;
        public static event Action<Format> Rewarded;
        public static event Action<Format> Hidden;

        private static bool bannerShown;

        public static bool IsAvailable(Format format)
        {
            return true;
        }

        public static void Load(Format format)
        {
        }

        // A banner stays on screen until Hide; full-screen formats close at once.
        public static void Show(Format format)
        {
            if (format == Format.Banner && bannerShown) return;

            Console.WriteLine("Ad network: show " + format.ToString().ToLowerInvariant());
            if (format == Format.Banner) bannerShown = true;
            Shown?.Invoke(format);
            if (format == Format.Rewarded) Rewarded?.Invoke(format);
            if (format != Format.Banner) Hidden?.Invoke(format);
        }

        public static void Hide(Format format)
        {
            if (format != Format.Banner || !bannerShown) return;

            Console.WriteLine("Ad network: hide banner");
            bannerShown = false;
            Hidden?.Invoke(format);
        }
    }
}
