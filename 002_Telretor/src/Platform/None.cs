/*
 * Ad code can call any Provider method with no network behind it, and each call returns at once.
 */
namespace Telretor.Platform
{
    /// <summary>
    /// The provider when none is selected: nothing is available and every call does nothing.
    /// </summary>
    public class None : Provider
    {
        /// <summary>
        /// No show raises AdShowed or any other event, so a listener waiting for a result from this
        /// provider never gets one.
        /// </summary>
        public override void ShowMediations() { }
        public override void ShowPromotion() { }
        public override void ShowSquare(double x, double y) { }
        public override void ShowBanner() { }
        public override void ShowInterstitial() { }
        public override void ShowIncentivized() { }
        public override void ShowVideo() { }

        public override void HideMediations() { }
        public override void HidePromotion() { }
        public override void HideSquare() { }
        public override void HideBanner() { }
        public override void HideInterstitial() { }
        public override void HideIncentivized() { }
        public override void HideVideo() { }

        /// <summary>
        /// Fetch calls load nothing, so the availability checks below never turn true.
        /// </summary>
        public override void FetchPromotion() { }
        public override void FetchSquare() { }
        public override void FetchBanner() { }
        public override void FetchInterstitial() { }
        public override void FetchIncentivized() { }
        public override void FetchVideo() { }

        /// <summary>
        /// Every check is a constant false, which is what callers see while this provider is
        /// selected.
        /// </summary>
        public override bool IsMediationsAvailable() { return false; }
        public override bool IsPromotionAvailable() { return false; }
        public override bool IsSquareAvailable() { return false; }
        public override bool IsBannerAvailable() { return false; }
        public override bool IsInterstitialAvailable() { return false; }
        public override bool IsIncentivizedAvailable() { return false; }
        public override bool IsVideoAvailable() { return false; }
    }
}
