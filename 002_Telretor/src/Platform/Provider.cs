/*
 * Sets out what each ad network class must supply: Show and Hide for every ad kind, Fetch for
 * every kind but mediations, and an availability check. The void calls only start work. The
 * outcome of a show comes back later as an event, not as a return value.
 */
namespace Telretor.Platform
{
    /// <summary>
    /// An ad network behind `Ad`: shows, hides, fetches and reports availability per ad type.
    /// Results come back through `Telretor.Events` (AdShowed, AdSucceed, AdFailed, AdHidden).
    /// </summary>
    public abstract class Provider
    {
        /// <summary>
        /// With no explicit values, the members take the ints 0, 1 and 2 in the order written.
        /// </summary>
        public enum Type
        {
            Ironsource,
            Heyzap,
            Applovin
        }

        public abstract void ShowMediations();
        public abstract void ShowPromotion();
        /// <summary>
        /// ShowSquare is the only call that takes a position; the meaning of x and y is left to
        /// each implementation.
        /// </summary>
        public abstract void ShowSquare(double x, double y);
        public abstract void ShowBanner();
        public abstract void ShowInterstitial();
        public abstract void ShowIncentivized();
        public abstract void ShowVideo();

        public abstract void HideMediations();
        public abstract void HidePromotion();
        public abstract void HideSquare();
        public abstract void HideBanner();
        public abstract void HideInterstitial();
        public abstract void HideIncentivized();
        public abstract void HideVideo();

        /// <summary>
        /// There is no FetchMediations, so mediations can only be shown, hidden and checked.
        /// </summary>
        public abstract void FetchPromotion();
        public abstract void FetchSquare();
        public abstract void FetchBanner();
        public abstract void FetchInterstitial();
        public abstract void FetchIncentivized();
        public abstract void FetchVideo();

        /// <summary>
        /// Each check answers only for its own ad kind at the moment of the call.
        /// </summary>
        public abstract bool IsMediationsAvailable();
        public abstract bool IsPromotionAvailable();
        public abstract bool IsSquareAvailable();
        public abstract bool IsBannerAvailable();
        public abstract bool IsInterstitialAvailable();
        public abstract bool IsIncentivizedAvailable();
        public abstract bool IsVideoAvailable();
    }
}
