/*
 * Connects a network client, which has Show, Hide, Load and IsAvailable per format plus static
 * Shown, Rewarded and Hidden events, to the Provider calls. Requests go straight to the network by
 * format. Reports come back through ToType into the shared Telretor.Events, so any listener gets
 * them no matter which instance asked.
 */
using Network = global::AdNetwork.Network;
using Format = global::AdNetwork.Format;

namespace Telretor.Platform
{
    /// <summary>
    /// The ad network's banner, interstitial and rewarded formats (video is shown as rewarded);
    /// mediations, promotion and square are not offered. The network's shown, rewarded and hidden
    /// reports become AdShowed, AdSucceed and AdHidden.
    /// </summary>
    public class Ironsource : Provider
    {
        /// <summary>
        /// The handlers are static and are attached in this constructor, so forwarding starts with
        /// the first instance and stays on for later ones.
        /// </summary>
        public Ironsource()
        {
            // Static handlers, removed before adding, so several providers report each event once.
            Network.Shown -= OnShown;
            // Removing a handler that was never added does nothing in C#, so the first
            // construction acts like every later one.
            Network.Shown += OnShown;
            Network.Rewarded -= OnRewarded;
            Network.Rewarded += OnRewarded;
            Network.Hidden -= OnHidden;
            Network.Hidden += OnHidden;
        }

        /// <summary>
        /// Banner and Interstitial map one to one; every other format, Rewarded included, becomes
        /// Incentivized, so an ad started by ShowVideo is reported as Incentivized.
        /// </summary>
        private static Ad.Type ToType(Format format)
        {
            switch (format)
            {
                case Format.Banner: return Ad.Type.Banner;
                case Format.Interstitial: return Ad.Type.Interstitial;
                default: return Ad.Type.Incentivized;
            }
        }

        private static void OnShown(Format format)
        {
            Events.OnAdShowed(ToType(format));
        }

        private static void OnRewarded(Format format)
        {
            Events.OnAdSucceed(ToType(format));
        }

        private static void OnHidden(Format format)
        {
            Events.OnAdHidden(ToType(format));
        }

        /// <summary>
        /// Formats the network does not offer are empty calls, as in None.
        /// </summary>
        public override void ShowMediations() { }
        public override void ShowPromotion() { }
        public override void ShowSquare(double x, double y) { }
        public override void ShowBanner() { Network.Show(Format.Banner); }
        public override void ShowInterstitial() { Network.Show(Format.Interstitial); }
        /// <summary>
        /// Incentivized and video both use the Rewarded format, so showing, fetching or checking
        /// either one acts on the same network format.
        /// </summary>
        public override void ShowIncentivized() { Network.Show(Format.Rewarded); }
        public override void ShowVideo() { Network.Show(Format.Rewarded); }

        public override void HideMediations() { }
        public override void HidePromotion() { }
        public override void HideSquare() { }
        public override void HideBanner() { Network.Hide(Format.Banner); }
        /// <summary>
        /// Only banners can be hidden from here; the interstitial, incentivized and video hide
        /// calls do nothing.
        /// </summary>
        public override void HideInterstitial() { }
        public override void HideIncentivized() { }
        public override void HideVideo() { }

        public override void FetchPromotion() { }
        public override void FetchSquare() { }
        public override void FetchBanner() { Network.Load(Format.Banner); }
        public override void FetchInterstitial() { Network.Load(Format.Interstitial); }
        public override void FetchIncentivized() { Network.Load(Format.Rewarded); }
        public override void FetchVideo() { Network.Load(Format.Rewarded); }

        /// <summary>
        /// For offered formats, availability is whatever the network reports at the moment of the
        /// call; the video and incentivized checks always agree because both ask about Rewarded.
        /// </summary>
        public override bool IsMediationsAvailable() { return false; }
        public override bool IsPromotionAvailable() { return false; }
        public override bool IsSquareAvailable() { return false; }
        public override bool IsBannerAvailable() { return Network.IsAvailable(Format.Banner); }
        public override bool IsInterstitialAvailable() { return Network.IsAvailable(Format.Interstitial); }
        public override bool IsIncentivizedAvailable() { return Network.IsAvailable(Format.Rewarded); }
        public override bool IsVideoAvailable() { return Network.IsAvailable(Format.Rewarded); }
    }
}
