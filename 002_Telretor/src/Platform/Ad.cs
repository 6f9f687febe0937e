/*
 * Routes every ad request in the game through one static facade to a provider picked at start-up.
 * Each request is gated on the saved enabled/disabled state, on each format's display setting and
 * on connectivity. Game flow calls OnMenu, OnGame and OnFinish, which use counters and timestamps
 * to decide which banner, square, promotion or interstitial to show. Show stores the caller's
 * callback in a shared field; provider outcomes come back as Events, OnAdRequestFinished turns
 * them into Result values for that callback, and tagged DOTween delays and repeats time out or
 * poll pending full-screen requests. Initialize must run first so the provider is set and handlers
 * are subscribed.
 */
using System;
using UnityEngine;
using DG.Tweening;

using Telretor.Managers;

namespace Telretor.Platform
{
    public static class Ad
    {
      /// <summary>
      /// One struct serves as both the counters and times fields; of times, only the interstitial
      /// field is ever written.
      /// </summary>
      public struct Counters
      {
        public int interstitial;
    		public int promotion;
        public int banner;
        public int square;
      }

      public enum State
      {
        Enabled,
        Disabled
      }

      public enum Type
      {
        None,
        Mediations,
        Promotion,
        Square,
        Banner,
        Interstitial,
        Incentivized,
        Video
      }

      public enum Result
      {
        None,
        Succeed,
        Failed,
        Showed,
        Hidden
      }

      /// <summary>
      /// Read once when the type initialises, from the int that SaveState writes under the same
      /// key. Enabled is 0, so with the default 0 ads start enabled, and reordering State would
      /// change what stored values mean.
      /// </summary>
      public static State state = (State)StorageManager.GetInt("states.ad", 0);

      /// <summary>
      /// times.interstitial holds the Times.NowSeconds value of the last interstitial or rewarded
      /// success; OnFinish measures its pacing gap from it.
      /// </summary>
      public static Counters times;
      /// <summary>
      /// interstitial and square count finished rounds toward their frequency. promotion and banner
      /// act as 0/1 flags, set to 1 once that ad has shown and reset only by Initialize (banner and
      /// promotion).
      /// </summary>
      public static Counters counters;

      /// <summary>
      /// Callback of the most recent Show call. Each Show overwrites it, and it is cleared after a
      /// Failed or Hidden promotion result or a Hidden full-screen result.
      /// </summary>
      private static Action<Result> action;
      /// <summary>
      /// Reset to Failed when a request starts and overwritten by Succeed or Failed. Because it is
      /// delivered before Hidden, a full-screen ad closed without a Succeed report reaches the
      /// callback as Failed.
      /// </summary>
      private static Result latestResult;

      /// <summary>
      /// This provider stays in use until Initialize replaces it; the Heyzap and Applovin settings
      /// leave it in place.
      /// </summary>
      private static Provider provider = new None ();

      /// <summary>
      /// Resets counters, selects the provider from settings and subscribes the handlers. A second
      /// call would subscribe each handler again, so every event would then run twice.
      /// </summary>
      public static void Initialize()
      {
        counters.interstitial = 0;
    		counters.promotion = 0;
        counters.banner = 0;

        switch (Settings.settings.provider)
        {
          case Provider.Type.Ironsource: provider = new Ironsource (); break;
          case Provider.Type.Heyzap: break;
          case Provider.Type.Applovin: break;
        }

        Subscribe();
      }

      private static void Subscribe()
      {
        Events.ApplicationStarted      += OnApplicationStarted;

        Events.AdShowed                += OnAdShowed;
        Events.AdHidden                += OnAdHidden;
        Events.AdSucceed               += OnAdSucceed;
        Events.AdFailed                += OnAdFailed;
        Events.AdEnabled               += OnAdEnabled;
        Events.AdDisabled              += OnAdDisabled;

        Events.PromotionShowed         += OnPromotionShowed;
        Events.PromotionHidden         += OnPromotionHidden;
        Events.PromotionFailed         += OnPromotionFailed;

        Events.AdRequestStarted        += OnAdRequestStarted;
        Events.AdRequestFinished       += OnAdRequestFinished;
    	}

      private static void Unsubscribe()
      {

      }

      /// <summary>
      /// At start this shows a promotion if promotions are enabled and prefetches the banner unless
      /// banners are off. A Static banner is shown at once if none has shown yet. Show and Fetch
      /// apply the ad state themselves, so this handler does not check it.
      /// </summary>
      private static void OnApplicationStarted ()
      {
        var promotion = Settings.settings.promotion.display;

        if (promotion == Settings.Settings.DisplaySettings.Display)
				{
          Show(Ad.Type.Promotion);
        }

				var banner = Settings.settings.banner.display;

        if (banner != Settings.Settings.BannerDisplaySettings.Disable)
				{
					Fetch(Ad.Type.Banner);
				}

				if (banner == Settings.Settings.BannerDisplaySettings.Static && counters.banner == 0)
				{
					Show(Ad.Type.Banner);
				}
      }

      /// <summary>
      /// The callback gets None immediately in both states, so menu flow never waits on an ad. In
      /// StaticMenu or Dynamic mode the banner is shown if it has not shown before.
      /// </summary>
      public static void OnMenu (Action<Result> action)
      {
        switch (state)
        {
          case State.Enabled:
            action (Ad.Result.None);
            var banner = Settings.settings.banner.display;

            if ((banner == Settings.Settings.BannerDisplaySettings.StaticMenu || banner == Settings.Settings.BannerDisplaySettings.Dynamic) && counters.banner == 0)
            {
              Show(Ad.Type.Banner);
            }

            return;

          case State.Disabled:
            action (Ad.Result.None);
            return;
        }
      }

      /// <summary>
      /// Same immediate None callback as OnMenu. StaticGame shows the banner if it has not shown
      /// yet, while Dynamic hides it during play.
      /// </summary>
      public static void OnGame (Action<Result> action)
      {
        switch (state)
        {
          case State.Enabled:
            action (Ad.Result.None);
            var banner = Settings.settings.banner.display;

            if (banner == Settings.Settings.BannerDisplaySettings.StaticGame && counters.banner == 0)
            {
              Show(Ad.Type.Banner);
            }
            else
              if (banner == Settings.Settings.BannerDisplaySettings.Dynamic)
              {
                Hide(Ad.Type.Banner);
              }
            
            return;

          case State.Disabled:
            action (Ad.Result.None);
            return;
        }
      }

      /// <summary>
      /// After a static-mode banner check, this picks at most one blocking ad per finished round,
      /// in priority order: square, then a once-only promotion, then a paced interstitial. The
      /// callback gets None when nothing blocking is shown; otherwise it is handed to Show and
      /// receives that ad's results.
      /// </summary>
      public static void OnFinish (Action<Result> action)
      {
        switch (state)
        {
          case State.Enabled:
            var banner = Settings.settings.banner.display;

            if ((banner == Settings.Settings.BannerDisplaySettings.StaticMenu || banner == Settings.Settings.BannerDisplaySettings.StaticGame) && counters.banner == 0)
            {
              Show(Ad.Type.Banner);
            }

						var square = Settings.settings.square.display;

            if (square == Settings.Settings.DisplaySettings.Display)
            {
              // Trace with frequency 3: round 1 makes the count 1. Round 2 makes it 2, which
              // equals 3 - 1, so the square is prefetched. Round 3 reaches 3 and shows it if
              // loaded, and OnAdShowed then resets the count to 0. If it is not loaded, later
              // rounds keep retrying without another fetch.
              counters.square++;

              if (counters.square == Settings.settings.square.frequency - 1)
              {
                Fetch(Ad.Type.Square);
              }

              if (counters.square >= Settings.settings.square.frequency && Available (Ad.Type.Square))
              {
                // Uses the positioned overload at fixed coordinates 3 and 2.8, and releases the
                // callback at once with None instead of waiting for the square.
                Show (Ad.Type.Square, 3d, 2.8d);
                action (Ad.Result.None);
                return;
              }
            }

						var promotion = Settings.settings.promotion.display;

            // Because counters.promotion becomes 1 once a promotion shows, this branch can fire
            // only once per session. The loading screen is shown before the promotion request.
            if (promotion == Settings.Settings.DisplaySettings.Display && counters.promotion == 0 && IsPromotionAvailable ())
            {
              Events.OnLoadingShowed (() => Show (Ad.Type.Promotion, action));
              return;
            }

						var interstitial = Settings.settings.interstitial.display;

						if (interstitial != Settings.Settings.DisplaySettings.Disable && interstitial == Settings.Settings.DisplaySettings.Display)
            {
              // Both conditions must hold. Trace with frequency 3 and time 30: the count reaches 3
              // on the third round; if NowSeconds is 140 and the last interstitial was at 100,
              // then 40 > 30 and it shows. At 120 the gap is only 20, so nothing shows and the
              // next round checks again. A shown interstitial resets the count and stamps the time
              // in OnAdShowed.
              counters.interstitial++;

              if (counters.interstitial >= Settings.settings.interstitial.frequency && Times.NowSeconds () - times.interstitial > Settings.settings.interstitial.time)
              {
                Show (Ad.Type.Interstitial, action);
                return;
              }
            }

            action (Ad.Result.None);
            return;

          case State.Disabled:
            action (Ad.Result.None);
            return;
        }
      }

      /// <summary>
      /// For full-screen types, this cancels the "ad.pause" watchdog armed by OnAdRequestStarted.
      /// Setting the promotion and banner flags stops them from re-showing. Square and interstitial
      /// counts restart, and an interstitial stamps its time. A rewarded ad resets only the
      /// interstitial count; its time is stamped in OnAdSucceed.
      /// </summary>
      private static void OnAdShowed (Type type)
      {
        if (type == Type.Promotion || type == Type.Interstitial || type == Type.Incentivized || type == Type.Video)
        {
          Events.OnApplicationPaused (false);
          DOTween.Kill ("ad.pause");
        }

				switch (type)
        {
          case Type.Promotion: counters.promotion = 1; break;
          case Type.Banner: counters.banner = 1; break;
          case Type.Square: counters.square = 0; break;
          case Type.Interstitial: counters.interstitial = 0; times.interstitial = Times.NowSeconds (); break;
          case Type.Incentivized: counters.interstitial = 0; break;
        }

        // Reported as Showed, so OnAdRequestFinished can forward it to the stored callback.
        Events.OnAdRequestFinished (type, Result.Showed);
			}

      /// <summary>
      /// Reports Hidden and then, for full-screen types, raises OnApplicationResumed.
      /// </summary>
      private static void OnAdHidden (Type type)
      {
        Events.OnAdRequestFinished (type, Result.Hidden);

        if (type == Type.Promotion || type == Type.Interstitial || type == Type.Incentivized || type == Type.Video)
        {
          Events.OnApplicationResumed ();
        }
      }

      /// <summary>
      /// A rewarded success counts as an interstitial for pacing. Resetting both count and time
      /// means the next interstitial needs the full frequency and the full time gap again.
      /// </summary>
      private static void OnAdSucceed (Type type)
      {
        Events.OnAdRequestFinished (type, Result.Succeed);

        if (type == Type.Incentivized)
        {
          counters.interstitial = 0;
          times.interstitial = Times.NowSeconds ();
        }
      }

      private static void OnAdEnabled ()
      {

      }

      /// <summary>
      /// Disabling ads also removes a visible banner.
      /// </summary>
      private static void OnAdDisabled ()
      {
        Hide (Type.Banner);
      }

      private static void OnAdFailed (Type type)
      {
        Events.OnAdRequestFinished (type, Result.Failed);
      }

      /// <summary>
      /// Promotion events from the provider reuse the generic handlers with the Promotion type and
      /// then adjust pause and resume.
      /// </summary>
      private static void OnPromotionShowed (bool audio)
      {
        OnAdShowed (Ad.Type.Promotion);
        Events.OnApplicationPaused (audio);
      }

      private static void OnPromotionHidden ()
      {
        OnAdHidden (Ad.Type.Promotion);
        Events.OnApplicationResumed ();
      }

      private static void OnPromotionFailed ()
      {
        OnAdFailed (Ad.Type.Promotion);
      }

      /// <summary>
      /// Each request starts with latestResult set to Failed. Full-screen types also arm a delay of
      /// 15 tagged "ad.pause"; if OnAdShowed does not kill it first, the request is closed by
      /// raising AdFailed and AdHidden, which releases the callback.
      /// </summary>
      private static void OnAdRequestStarted (Type type)
      {
        latestResult = Result.Failed;

        if (type == Type.Promotion || type == Type.Interstitial || type == Type.Incentivized || type == Type.Video)
        {
          Pause.Delay (15, "ad.pause", () =>
          {
            Events.OnAdFailed (type);
            Events.OnAdHidden (type);
          });
        }
      }

      private static void OnAdRequestFinished (Type type, Result result)
      {
        // For a promotion, Failed or Hidden ends the request: once the loading screen is hidden,
        // the callback gets the result and is cleared. Showed and other results are forwarded at
        // once.
        if (type == Type.Promotion)
        {
          switch (result)
          {
            case Result.Failed:
            case Result.Hidden:
              Events.OnLoadingHidden (() =>
              {
                if (action != null) action (result);

                if (result == Result.Failed || result == Result.Hidden)
                {
                  action = null;
                }
              });
              break;

            default:
              if (action != null) action (result);
              break;
          }
        }
      else
			if (type == Type.Interstitial || type == Type.Video || type == Type.Incentivized)
      {
				// For full-screen ads, Succeed and Failed are buffered and Hidden delivers the
				// buffered value first. A fully watched rewarded ad yields Showed, then Succeed,
				// then Hidden; one closed early yields Showed, then Failed, then Hidden. The
				// callback is cleared afterwards.
				switch (result)
        {
          case Result.Succeed:
          case Result.Failed:
            latestResult = result;
            break;

          case Result.Showed:
            if (action != null) action (result);
            break;

          case Result.Hidden:
            Events.OnLoadingHidden (() =>
            {
              if (action != null) action (latestResult);
              if (action != null) action (result);
              action = null;
            });
            break;
        }
      }

        // Any full-screen result stops every availability poll, so a late poll cannot open an ad
        // after the request has finished or timed out.
        if (type == Type.Promotion || type == Type.Interstitial || type == Type.Video || type == Type.Incentivized)
        {
          DOTween.Kill ("ad.promotion.pause");
          DOTween.Kill ("ad.interstitial.pause");
          DOTween.Kill ("ad.video.pause");
          DOTween.Kill ("ad.incentivized.pause");
        }
      }

      /// <summary>
      /// Acts only when ads are enabled, and only Square is displayed. It does not replace the
      /// stored callback.
      /// </summary>
      public static void Show (Type type, double x, double y)
      {
        switch (state)
        {
          case State.Enabled:
            Events.OnAdRequestStarted (type);
            break;

          case State.Disabled:
            break;
        }

        switch (state)
        {
          case State.Enabled:
    				switch (type)
    				{
              case Type.Square: ShowSquare (x, y); break;
    				}
            break;
        }
      }

      /// <summary>
      /// The callback is stored before any check. Offline, it gets Failed then Hidden and the
      /// method returns. When disabled, Promotion, Interstitial and Video callbacks get None, but
      /// processing continues: the Enabled switch is skipped, while the last switch still runs
      /// Mediations and Incentivized, so rewarded ads work in both states.
      /// </summary>
      public static void Show (Type type, Action<Result> action = null)
      {
        Ad.action = action;

        if (Internet.Status() == Internet.Type.None)
        {
          if (action != null) action (Ad.Result.Failed);
          if (action != null) action (Ad.Result.Hidden);
          return;
        } else
      if (state == Ad.State.Disabled)
      {
        switch (type)
        {
          case Ad.Type.Promotion:
          case Ad.Type.Interstitial:
          case Ad.Type.Video:
            if (action != null) action (Ad.Result.None);
            break;
        }
      }

      switch (state)
      {
        case State.Enabled:
          switch (type)
          {
            case Type.Promotion:
              // The promotion path raises no request-started event, so no watchdog is armed. If
              // the promotion is not loaded, it is fetched and availability is polled every 15
              // until it can be shown. The poll stops when the promotion shows, when HidePromotion
              // runs, or when a promotion result arrives.
              if (IsPromotionAvailable ())
              {
                ShowPromotion ();
              }
              else
              {
                FetchPromotion ();
                Pause.Repeat (15, "ad.promotion.pause", () =>
                {
                  if (IsPromotionAvailable ())
                  {
                    DOTween.Kill ("ad.promotion.pause");
                    ShowPromotion ();
                  }
                });
              }

              break;

            case Type.Square: ShowSquare (); break;
            case Type.Banner: ShowBanner (); break;

            case Type.Interstitial:
              // Waits for the loading screen, then starts the request, which arms the watchdog,
              // and either shows the ad or fetches and polls. If the ad never shows, the
              // watchdog's Failed/Hidden results end the request and kill the poll.
              Events.OnLoadingShowed (() =>
              {
                Events.OnAdRequestStarted (type);

                if (IsInterstitialAvailable ())
                {
                  ShowInterstitial ();
                }
                else
                {
                  FetchInterstitial ();
                  Pause.Repeat (15, "ad.interstitial.pause", () =>
                  {
                    if (IsInterstitialAvailable ())
                    {
                      DOTween.Kill ("ad.interstitial.pause");
                      ShowInterstitial ();
                    }
                  });
                }
              });
              break;

            case Type.Video:
              Events.OnLoadingShowed (() =>
              {
                Events.OnAdRequestStarted (type);

                if (IsVideoAvailable ())
                {
                  ShowVideo ();
                }
                else
                {
                  FetchVideo ();
                  Pause.Repeat (15, "ad.video.pause", () =>
                  {
                    if (IsVideoAvailable ())
                    {
                      DOTween.Kill ("ad.video.pause");
                      ShowVideo ();
                    }
                  });
                }
              });

              break;
          }

          break;
      }

      // Sits outside the state switch, so Mediations and Incentivized run whether ads are enabled
      // or disabled.
      switch (type)
      {
        case Type.Mediations:
          ShowMediations ();
          break;

        case Type.Incentivized:
          Events.OnLoadingShowed (() =>
          {
            Events.OnAdRequestStarted (type);

            if (IsIncentivizedAvailable ())
            {
              ShowIncentivized ();
            }
            else
            {
              FetchIncentivized ();
              Pause.Repeat (15, "ad.incentivized.pause", () =>
              {
                if (IsIncentivizedAvailable ())
                {
                  DOTween.Kill ("ad.incentivized.pause");
                  ShowIncentivized ();
                }
              });
            }
          });
          break;
      }
    }

    /// <summary>
    /// Ignores the ad state and the callback argument.
    /// </summary>
    public static void Hide (Type type, Action<Result> action = null)
    {
      switch (type)
      {
        case Type.Mediations: HideMediations (); break;
        case Type.Promotion: HidePromotion (); break;
        case Type.Square: HideSquare (); break;
        case Type.Banner: HideBanner (); break;
        case Type.Interstitial: HideInterstitial (); break;
        case Type.Incentivized: HideIncentivized (); break;
        case Type.Video: HideVideo (); break;
      }
    }

    /// <summary>
    /// Offline requests are dropped. Promotion and Incentivized are fetched in either state,
    /// matching how Show treats them.
    /// </summary>
    public static void Fetch (Type type)
    {
      if (Internet.Status() == Internet.Type.None) return;

      switch (state)
      {
        case State.Enabled:
          switch (type)
          {
            case Type.Square: FetchSquare (); break;
            case Type.Banner: FetchBanner (); break;
            case Type.Interstitial: FetchInterstitial (); break;
            case Type.Video: FetchVideo (); break;
          }

					break;
      }

			switch (type)
      {
        case Type.Promotion: FetchPromotion (); break;
    		case Type.Incentivized: FetchIncentivized (); break;
      }
    }

    /// <summary>
    /// Asks the provider directly without checking display settings, unlike the private
    /// availability helpers for incentivized and video. Type.None returns false.
    /// </summary>
    public static bool Available (Type type)
    {
      switch (type)
      {
        case Type.Mediations: return provider.IsMediationsAvailable();
        case Type.Promotion: return provider.IsPromotionAvailable();
        case Type.Square: return provider.IsSquareAvailable();
        case Type.Banner: return provider.IsBannerAvailable();
        case Type.Interstitial: return provider.IsInterstitialAvailable();
        case Type.Incentivized: return provider.IsIncentivizedAvailable();
        case Type.Video: return provider.IsVideoAvailable();
      }

      return false;
    }

    #region Methods

    private static void ShowMediations ()
    {
      provider.ShowMediations ();
    }

    /// <summary>
    /// Each private Show helper checks its format's display setting before calling the provider.
    /// </summary>
    private static void ShowPromotion ()
    {
      var promotion = Settings.settings.promotion.display;

      if (promotion != Settings.Settings.DisplaySettings.Disable && promotion == Settings.Settings.DisplaySettings.Display)
      {
        provider.ShowPromotion();
      }
    }

    private static void ShowSquare (double x = 0, double y = 0)
    {
      var square = Settings.settings.square.display;

      if (square != Settings.Settings.DisplaySettings.Disable && square == Settings.Settings.DisplaySettings.Display)
      {
        provider.ShowSquare (x, y);
      }
    }

    /// <summary>
    /// Any banner mode other than Disable allows display, because the modes only decide when the
    /// banner appears.
    /// </summary>
    private static void ShowBanner ()
    {
      var banner = Settings.settings.banner.display;

      if (banner != Settings.Settings.BannerDisplaySettings.Disable)
      {
        provider.ShowBanner ();
      }
    }

    private static void ShowInterstitial ()
    {
      var interstitial = Settings.settings.interstitial.display;

      if (interstitial != Settings.Settings.DisplaySettings.Disable && interstitial == Settings.Settings.DisplaySettings.Display)
      {
        provider.ShowInterstitial ();
      }
    }

    private static void ShowIncentivized ()
    {
      var incentivized = Settings.settings.incentivized.display;

      if (incentivized != Settings.Settings.DisplaySettings.Disable && incentivized == Settings.Settings.DisplaySettings.Display)
      {
        provider.ShowIncentivized ();
      }
    }

    private static void ShowVideo ()
    {
      var incentivized = Settings.settings.incentivized.display;

      if (incentivized != Settings.Settings.DisplaySettings.Disable && incentivized == Settings.Settings.DisplaySettings.Display)
      {
        provider.ShowVideo ();
      }
    }

    private static void HideMediations ()
    {
      provider.HideMediations ();
    }

    /// <summary>
    /// Also stops the promotion poll, so a hidden promotion is not reopened when it finishes
    /// loading.
    /// </summary>
    private static void HidePromotion ()
    {
      provider.HidePromotion ();
      DOTween.Kill ("ad.promotion.pause");
    }

    private static void HideSquare ()
    {
      provider.HideSquare ();
    }

    private static void HideBanner ()
    {
      provider.HideBanner ();
    }

    private static void HideInterstitial ()
    {
      provider.HideInterstitial ();
    }

    private static void HideIncentivized ()
    {
      provider.HideIncentivized ();
    }

    private static void HideVideo ()
    {
      provider.HideVideo ();
    }

    private static void FetchPromotion ()
    {
      provider.FetchPromotion ();
    }

    private static void FetchSquare ()
    {
      provider.FetchSquare ();
    }

    private static void FetchBanner ()
    {
      provider.FetchBanner ();
    }

    private static void FetchInterstitial ()
    {
      provider.FetchInterstitial ();
    }

    private static void FetchIncentivized ()
    {
      provider.FetchIncentivized ();
    }

    private static void FetchVideo ()
    {
      provider.FetchVideo ();
    }

    private static bool IsPromotionAvailable ()
    {
      return provider.IsPromotionAvailable();
    }

    private static bool IsSquareAvailable ()
    {
      return provider.IsSquareAvailable ();
    }

    private static bool IsBannerAvailable ()
    {
      return provider.IsBannerAvailable ();
    }

    private static bool IsInterstitialAvailable ()
    {
      return provider.IsInterstitialAvailable ();
    }

    /// <summary>
    /// Requires the incentivized display setting to be Display as well as provider readiness; while
    /// this is false, the Show poll keeps waiting.
    /// </summary>
    private static bool IsIncentivizedAvailable ()
    {
      var incentivized = Settings.settings.incentivized.display;
      return incentivized == Settings.Settings.DisplaySettings.Display && provider.IsIncentivizedAvailable ();
    }

    private static bool IsVideoAvailable ()
    {
      var incentivized = Settings.settings.incentivized.display;
      return incentivized == Settings.Settings.DisplaySettings.Display && provider.IsVideoAvailable ();
    }

    #endregion

    /// <summary>
    /// Only a real change fires AdEnabled or AdDisabled and saves. The resulting state is returned
    /// either way.
    /// </summary>
    public static State ChangeState (State state)
    {
      if (Ad.state != state)
		  {
		      Ad.state = state;

		      switch (state)
		      {
		        case State.Enabled: Events.OnAdEnabled (); break;
		        case State.Disabled: Events.OnAdDisabled (); break;
		      }

		      SaveState ();
      }

		  return Ad.state;
    }

    /// <summary>
    /// Always flips the state, fires the matching event and saves, with no change check.
    /// </summary>
    public static State ToggleState ()
    {
      switch (state)
      {
        case State.Enabled: state = State.Disabled; Events.OnAdDisabled (); break;
        case State.Disabled: state = State.Enabled; Events.OnAdEnabled (); break;
  		}

  		SaveState ();
  		return state;
    }

    /// <summary>
    /// Writes under the key read by the state initialiser and saves at once, so the choice survives
    /// a restart.
    /// </summary>
    private static void SaveState ()
		{
			StorageManager.SetInt ("states.ad", (int)state);
			StorageManager.Save ();
		}
    }
}
