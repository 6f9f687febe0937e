/*
 * A central hub of static events that lets parts of the app talk without referencing each other. A
 * producer calls the matching static On... raiser, which raises the event only if something is
 * subscribed. Every handler attached with += then runs synchronously, in subscription order, on
 * the caller's thread. A few instance methods take one pipe-separated string message, choose a
 * case by its first field and translate it into the typed static raisers; messages they do not
 * recognise are dropped. The nested Event and EventParameter types carry named analytics payloads
 * through AnalyticsRequest.
 */
using System;

namespace Telretor
{
    /// <summary>
    /// Only the string-message handlers are instance members and need a live Events object;
    /// everything else is static and works without one. Static events keep every subscribed
    /// handler's target reachable until it unsubscribes with -=.
    /// </summary>
    public class Events : Entities.Node
    {
        /// <summary>
        /// One named value inside an analytics Event; value is typed as object, so value types are
        /// boxed and callers must cast the result of GetParameter back.
        /// </summary>
        [System.Serializable]
        public class EventParameter
        {
            public string name;
            public string description;
            public System.Object value;
        }

        /// <summary>
        /// Analytics payload whose parameters are found by name, not by position in the array.
        /// </summary>
        [System.Serializable]
        public class Event
        {
            public string id;

            public string name;

            public string description;

            public EventParameter[] parameters;

            /// <summary>
            /// Linear scan in array order with case-sensitive ordinal comparison: the first
            /// matching name wins, so later duplicates are never read. A null parameters array
            /// throws NullReferenceException from the foreach, and an empty array or a missing name
            /// throws KeyNotFoundException.
            /// </summary>
            public System.Object GetParameter(string name)
            {
                foreach (EventParameter parameter in parameters)
                {
                    if (parameter.name == name)
                    {
                        return parameter.value;
                    }
                }

                throw new System.Collections.Generic.KeyNotFoundException("Event with name <b>" + name + "</b> did not found");
            }

            /// <summary>
            /// Uses the same lookup as GetParameter, overwriting only the first match; it cannot
            /// add a parameter, and an unknown name throws KeyNotFoundException with the array
            /// unchanged.
            /// </summary>
            public void SetParameter(string name, System.Object value)
            {
                foreach (EventParameter parameter in parameters)
                {
                    if (parameter.name == name)
                    {
                        // Assigning through the loop variable changes the array's element because
                        // EventParameter is a class, so parameter refers to the stored object.
                        parameter.value = value;

                        return;
                    }
                }

                throw new System.Collections.Generic.KeyNotFoundException("Event with name <b>" + name + "</b> did not found");
            }
        }

        /// <summary>
        /// Ad lifecycle events; all but AdEnabled and AdDisabled carry the ad format concerned, and
        /// AdRequestFinished also carries a Result.
        /// </summary>
        public static event Action AdEnabled;
        public static event Action AdDisabled;
        public static event Action<Platform.Ad.Type> AdShowed;
        public static event Action<Platform.Ad.Type> AdHidden;
        public static event Action<Platform.Ad.Type> AdSucceed;
        public static event Action<Platform.Ad.Type> AdFailed;
        public static event Action<Platform.Ad.Type> AdRequestStarted;
        public static event Action<Platform.Ad.Type, Platform.Ad.Result> AdRequestFinished;

        /// <summary>
        /// Every On... raiser in this class follows this pattern. The null-conditional Invoke makes
        /// raising with no subscribers a no-op. An exception thrown by one handler stops the
        /// remaining handlers and propagates back to whoever called the raiser.
        /// </summary>
        public static void OnAdEnabled()
        {
            AdEnabled?.Invoke();
        }

        public static void OnAdDisabled()
        {
            AdDisabled?.Invoke();
        }

        public static void OnAdShowed(Platform.Ad.Type type)
        {
            AdShowed?.Invoke(type);
        }

        public static void OnAdHidden(Platform.Ad.Type type)
        {
            AdHidden?.Invoke(type);
        }

        public static void OnAdSucceed(Platform.Ad.Type type)
        {
            AdSucceed?.Invoke(type);
        }

        public static void OnAdFailed(Platform.Ad.Type type)
        {
            AdFailed?.Invoke(type);
        }

        public static void OnAdRequestStarted(Platform.Ad.Type type)
        {
            AdRequestStarted?.Invoke(type);
        }

        public static void OnAdRequestFinished(Platform.Ad.Type type, Platform.Ad.Result result)
        {
            AdRequestFinished?.Invoke(type, result);
        }

        /// <summary>
        /// This class only forwards analytics requests and does nothing with the Event itself, so
        /// whatever records analytics must subscribe here.
        /// </summary>
        public static event Action<Event> AnalyticsRequest;
        public static event Action<string> AnalyticsScreenChangedRequest;

        public static void OnAnalyticsRequest(Event e)
        {
            AnalyticsRequest?.Invoke(e);
        }

        public static void OnAnalyticsScreenChangedRequest(string name)
        {
            AnalyticsScreenChangedRequest?.Invoke(name);
        }

        /// <summary>
        /// Application lifecycle notices; Pool subscribes to ApplicationPaused and
        /// ApplicationResumed to toggle hierarchy visibility of its elements.
        /// </summary>
        public static event Action ApplicationLoaded;
        public static event Action ApplicationStarted;
        public static event Action ApplicationFinished;
        public static event Action ApplicationResumed;
        public static event Action ApplicationUpdated;
        public static event Action<bool> ApplicationPaused;
        /// <summary>
        /// Carries a float step supplied by the producer; this class neither checks nor accumulates
        /// it.
        /// </summary>
        public static event Action<float> ApplicationLoadedStep;

        public static void OnApplicationLoaded()
        {
            ApplicationLoaded?.Invoke();
        }

        public static void OnApplicationStarted()
        {
            ApplicationStarted?.Invoke();
        }

        public static void OnApplicationFinished()
        {
            ApplicationFinished?.Invoke();
        }

        public static void OnApplicationResumed()
        {
            ApplicationResumed?.Invoke();
        }

        public static void OnApplicationUpdated()
        {
            ApplicationUpdated?.Invoke();
        }

        public static void OnApplicationPaused(bool sound)
        {
            ApplicationPaused?.Invoke(sound);
        }

        public static void OnApplicationLoadedStep(float step)
        {
            ApplicationLoadedStep?.Invoke(step);
        }

        /// <summary>
        /// Maps ad status strings to the typed ad raisers. Only the text before the first '|' is
        /// compared, exactly and case-sensitively. Anything after it is ignored, and an
        /// unrecognised message raises nothing. A null argument throws from Split.
        /// </summary>
        public void onAppLovinEventReceived(string parameters)
        {
            // Split always returns at least one element, so index 0 exists for any non-null
            // string: "HIDDENINTER|x" gives "HIDDENINTER", and an empty string gives one empty
            // field that matches no case.
            string message = parameters.Split('|')[0];

            switch (message)
            {
                case "DISPLAYEDBANNER":
                    {
                        OnAdShowed(Platform.Ad.Type.Banner);
                    }
                    break;

                case "DISPLAYEDINTER":
                    {
                        OnAdShowed(Platform.Ad.Type.Interstitial);
                    }
                    break;

                case "DISPLAYEDREWARDED":
                    {
                        OnAdShowed(Platform.Ad.Type.Incentivized);
                    }
                    break;

                case "HIDDENBANNER":
                    {
                        OnAdHidden(Platform.Ad.Type.Banner);
                    }
                    break;

                case "HIDDENINTER":
                    {
                        OnAdHidden(Platform.Ad.Type.Interstitial);
                    }
                    break;

                case "HIDDENREWARDED":
                    {
                        OnAdHidden(Platform.Ad.Type.Incentivized);
                    }
                    break;

                // This is the only message that raises AdSucceed, and only for the Incentivized
                // type.
                case "REWARDAPPROVED":
                    {
                        OnAdSucceed(Platform.Ad.Type.Incentivized);
                    }
                    break;

                // Four different rewarded outcomes collapse into one AdFailed(Incentivized) call,
                // so subscribers cannot tell them apart.
                case "REWARDREJECTED":
                case "REWARDTIMEOUT":
                case "USERCLOSEDEARLY":
                case "LOADREWARDEDFAILED":
                    {
                        OnAdFailed(Platform.Ad.Type.Incentivized);
                    }
                    break;

                // DISPLAYFAILED is reported as a Banner failure; no message in this switch raises
                // AdFailed for Interstitial.
                case "DISPLAYFAILED":
                case "LOADBANNERFAILED":
                    {
                        OnAdFailed(Platform.Ad.Type.Banner);
                    }
                    break;
            }
        }

        /// <summary>
        /// Parameterless button notices; nothing identifies which button was involved.
        /// </summary>
        public static event Action ButtonDown;
        public static event Action ButtonUp;
        public static event Action ButtonClicked;

        public static void OnButtonDown()
        {
            ButtonDown?.Invoke();
        }

        public static void OnButtonUp()
        {
            ButtonUp?.Invoke();
        }

        public static void OnButtonClicked()
        {
            ButtonClicked?.Invoke();
        }

        /// <summary>
        /// Both events forward a ScriptableObject and a System.Type unchanged; nothing here checks
        /// that value is actually of that type.
        /// </summary>
        public static event Action<UnityEngine.ScriptableObject, Type> FirebaseResetRequest;
        public static event Action<UnityEngine.ScriptableObject, Type> FirebaseUpdateRequest;

        public static void OnFirebaseResetRequest(UnityEngine.ScriptableObject value, Type type)
        {
            FirebaseResetRequest?.Invoke(value, type);
        }

        public static void OnFirebaseUpdateRequest(UnityEngine.ScriptableObject value, Type type)
        {
            FirebaseUpdateRequest?.Invoke(value, type);
        }

        public static event Action GyroscopeEnabled;
        public static event Action GyroscopeDisabled;

        public static void OnGyroscopeEnabled()
        {
            GyroscopeEnabled?.Invoke();
        }

        public static void OnGyroscopeDisabled()
        {
            GyroscopeDisabled?.Invoke();
        }

        public static event Action InternetEnabled;
        public static event Action InternetDisabled;

        public static void OnInternetEnabled()
        {
            InternetEnabled?.Invoke();
        }

        public static void OnInternetDisabled()
        {
            InternetDisabled?.Invoke();
        }

        /// <summary>
        /// Loading events hand a callback to subscribers, and this class never calls it; with no
        /// subscribers the callback is silently never run.
        /// </summary>
        public static event Action<Action> LoadingShowed;
        public static event Action<Action> LoadingHidden;

        public static void OnLoadingShowed(Action action)
        {
            LoadingShowed?.Invoke(action);
        }

        public static void OnLoadingHidden(Action action)
        {
            LoadingHidden?.Invoke(action);
        }

        /// <summary>
        /// Parameterless notices, one per destination, raised only when a producer calls the
        /// matching raiser.
        /// </summary>
        public static event Action TwitterOpened;
        public static event Action InstagramOpened;
        public static event Action FacebookOpened;
        public static event Action YoutubeOpened;
        public static event Action ReviewOpened;

        public static void OnTwitterOpened()
        {
            TwitterOpened?.Invoke();
        }

        public static void OnInstagramOpened()
        {
            InstagramOpened?.Invoke();
        }

        public static void OnFacebookOpened()
        {
            FacebookOpened?.Invoke();
        }

        public static void OnYoutubeOpened()
        {
            YoutubeOpened?.Invoke();
        }

        public static void OnReviewOpened()
        {
            ReviewOpened?.Invoke();
        }

        /// <summary>
        /// Raised by the Music class as it changes state; switching music off raises MusicDisabled
        /// and then MusicStopped, in that order.
        /// </summary>
        public static event Action MusicEnabled;
        public static event Action MusicDisabled;
        public static event Action MusicPaused;
        public static event Action MusicResumed;
        public static event Action MusicStopped;

        public static void OnMusicEnabled()
        {
            MusicEnabled?.Invoke();
        }

        public static void OnMusicDisabled()
        {
            MusicDisabled?.Invoke();
        }

        public static void OnMusicPaused()
        {
            MusicPaused?.Invoke();
        }

        public static void OnMusicResumed()
        {
            MusicResumed?.Invoke();
        }

        public static void OnMusicStopped()
        {
            MusicStopped?.Invoke();
        }

        /// <summary>
        /// Carries an int whose meaning is defined by the producer; it is forwarded unchanged.
        /// </summary>
        public static event Action<int> PipelineChanged;

        public static void OnPipelineChanged(int pipeline)
        {
            PipelineChanged?.Invoke(pipeline);
        }

        /// <summary>
        /// Two parallel families: PopupShowed and PopupHidden carry only a name, while the
        /// Start/Finish events carry the Popup object. Raising one family never raises the other,
        /// so a producer that wants both must call both.
        /// </summary>
        public static event Action<string> PopupShowed;
        public static event Action<string> PopupHidden;
        public static event Action<Popups.Popup> PopupStartShowing;
        public static event Action<Popups.Popup> PopupFinishShowing;
        public static event Action<Popups.Popup> PopupStartHiding;
        public static event Action<Popups.Popup> PopupFinishHiding;

        public static void OnPopupShowed(string name)
        {
            PopupShowed?.Invoke(name);
        }

        public static void OnPopupHidden(string name)
        {
            PopupHidden?.Invoke(name);
        }

        public static void OnPopupStartShowing(Popups.Popup popup)
        {
            PopupStartShowing?.Invoke(popup);
        }

        public static void OnPopupFinishShowing(Popups.Popup popup)
        {
            PopupFinishShowing?.Invoke(popup);
        }

        public static void OnPopupStartHiding(Popups.Popup popup)
        {
            PopupStartHiding?.Invoke(popup);
        }

        public static void OnPopupFinishHiding(Popups.Popup popup)
        {
            PopupFinishHiding?.Invoke(popup);
        }

        public static event Action PresentBecameAvailable;
        public static event Action PresentReceived;

        public static void OnPresentBecameAvailable()
        {
            PresentBecameAvailable?.Invoke();
        }

        public static void OnPresentReceived()
        {
            PresentReceived?.Invoke();
        }

        /// <summary>
        /// Privacy consent results, raised directly or through OnPrivacy.
        /// </summary>
        public static event Action PrivacyAccepted;
        public static event Action PrivacyRejected;

        public static void OnPrivacyAccepted()
        {
            PrivacyAccepted?.Invoke();
        }

        public static void OnPrivacyRejected()
        {
            PrivacyRejected?.Invoke();
        }

        /// <summary>
        /// Turns "Accepted" or "Rejected", taken from the first '|' field with exact case, into the
        /// static privacy raisers; any other message is ignored and a null argument throws from
        /// Split.
        /// </summary>
        public void OnPrivacy(string parameters)
        {
            string message = parameters.Split('|')[0];

            switch (message)
            {
                case "Accepted":
                    {
                        OnPrivacyAccepted();
                    }
                    break;

                case "Rejected":
                    {
                        OnPrivacyRejected();
                    }
                    break;
            }
        }

        /// <summary>
        /// PromotionShowed carries a bool that OnPromotion parses from the message's second field.
        /// </summary>
        public static event Action<bool> PromotionShowed;
        public static event Action PromotionHidden;
        public static event Action PromotionFailed;

        public static void OnPromotionShowed(bool audio)
        {
            PromotionShowed?.Invoke(audio);
        }

        public static void OnPromotionHidden()
        {
            PromotionHidden?.Invoke();
        }

        public static void OnPromotionFailed()
        {
            PromotionFailed?.Invoke();
        }

        /// <summary>
        /// Only "Showed" reads a field beyond the first; "Hidden" and "Failed" ignore anything that
        /// follows.
        /// </summary>
        public void OnPromotion(string parameters)
        {
            string[] parts = parameters.Split('|');

            string message = parts[0];

            switch (message)
            {
                case "Showed":
                    {
                        // "Showed|true" raises PromotionShowed(true), and Boolean.Parse ignores
                        // letter case. "Showed" on its own throws IndexOutOfRangeException, and
                        // "Showed|1" throws FormatException, before anything is raised.
                        OnPromotionShowed(Boolean.Parse(parts[1]));
                    }
                    break;

                case "Hidden":
                    {
                        OnPromotionHidden();
                    }
                    break;

                case "Failed":
                    {
                        OnPromotionFailed();
                    }
                    break;
            }
        }

        /// <summary>
        /// Purchase and restore results; PurchaseAvailable carries id, title and price as strings,
        /// and RestoreSucceed carries the product id.
        /// </summary>
        public static event Action PurchaseSucceed;
        public static event Action PurchaseFailed;
        public static event Action PurchaseCancelled;
        public static event Action<string, string, string> PurchaseAvailable;
        public static event Action<string> RestoreSucceed;
        public static event Action RestoreFailed;

        public static void OnPurchaseSucceed()
        {
            PurchaseSucceed?.Invoke();
        }

        public static void OnPurchaseFailed()
        {
            PurchaseFailed?.Invoke();
        }

        public static void OnPurchaseCancelled()
        {
            PurchaseCancelled?.Invoke();
        }

        public static void OnPurchaseAvailable(string id, string title, string price)
        {
            PurchaseAvailable?.Invoke(id, title, price);
        }

        public static void OnRestoreSucceed(string id)
        {
            RestoreSucceed?.Invoke(id);
        }

        public static void OnRestoreFailed()
        {
            RestoreFailed?.Invoke();
        }

        /// <summary>
        /// Dispatches on the first '|' field; "Succeed", "Failed" and "Cancelled" ignore any
        /// further fields, while "Available" needs three more.
        /// </summary>
        public void OnPurchase(string parameters)
        {
            string[] parts = parameters.Split('|');

            string message = parts[0];

            switch (message)
            {
                case "Succeed":
                    {
                        OnPurchaseSucceed();
                    }
                    break;

                case "Failed":
                    {
                        OnPurchaseFailed();
                    }
                    break;

                case "Cancelled":
                    {
                        OnPurchaseCancelled();
                    }
                    break;

                case "Available":
                    {
                        // Expects "Available|productId|title|price"; fewer than four fields throws
                        // IndexOutOfRangeException before anything is raised.
                        string title = parts[2];
                        string price = parts[3];

                        // Strips the application bundle plus a dot from the product id, so with
                        // bundle "B" the id "B.coins" becomes "coins". Replace removes every
                        // occurrence, not only a leading one, and an id without that text passes
                        // through unchanged.
                        OnPurchaseAvailable(parts[1].Replace(Telretor.Platform.Settings.GetApplicationBundle() + ".", ""), title, price);
                    }
                    break;
            }
        }

        /// <summary>
        /// "Succeed" needs a product id in the second field, cleaned the same way as in OnPurchase,
        /// and throws IndexOutOfRangeException without it; "Failed" ignores extra fields.
        /// </summary>
        public void OnRestore(string parameters)
        {
            string[] parts = parameters.Split('|');

            string message = parts[0];

            switch (message)
            {
                case "Succeed":
                    {
                        OnRestoreSucceed(parts[1].Replace(Telretor.Platform.Settings.GetApplicationBundle() + ".", ""));
                    }
                    break;

                case "Failed":
                    {
                        OnRestoreFailed();
                    }
                    break;
            }
        }

        /// <summary>
        /// Parameterless reward-state notices; subscribers must query the current state elsewhere,
        /// since none is passed.
        /// </summary>
        public static event Action RewardStateWaiting;
        public static event Action RewardStateAvailable;
        public static event Action RewardStateChanged;

        public static void OnRewardStateWaiting()
        {
            RewardStateWaiting?.Invoke();
        }

        public static void OnRewardStateAvailable()
        {
            RewardStateAvailable?.Invoke();
        }

        public static void OnRewardStateChanged()
        {
            RewardStateChanged?.Invoke();
        }

        /// <summary>
        /// Same split as the popup events: name-only events and Screen-object events are separate,
        /// and each is raised only when called directly.
        /// </summary>
        public static event Action<string> ScreenShowed;
        public static event Action<string> ScreenHidden;
        public static event Action<Screens.Screen> ScreenStartShowing;
        public static event Action<Screens.Screen> ScreenFinishShowing;
        public static event Action<Screens.Screen> ScreenStartHiding;
        public static event Action<Screens.Screen> ScreenFinishHiding;

        public static void OnScreenShowed(string name)
        {
            ScreenShowed?.Invoke(name);
        }

        public static void OnScreenHidden(string name)
        {
            ScreenHidden?.Invoke(name);
        }

        public static void OnScreenStartShowing(Screens.Screen screen)
        {
            ScreenStartShowing?.Invoke(screen);
        }

        public static void OnScreenFinishShowing(Screens.Screen screen)
        {
            ScreenFinishShowing?.Invoke(screen);
        }

        public static void OnScreenStartHiding(Screens.Screen screen)
        {
            ScreenStartHiding?.Invoke(screen);
        }

        public static void OnScreenFinishHiding(Screens.Screen screen)
        {
            ScreenFinishHiding?.Invoke(screen);
        }

        /// <summary>
        /// Parameterless notices for connection changes; no reason or detail is passed.
        /// </summary>
        public static event Action ServicesConnected;
        public static event Action ServicesDisconnected;

        public static void OnServicesConnected()
        {
            ServicesConnected?.Invoke();
        }

        public static void OnServicesDisconnected()
        {
            ServicesDisconnected?.Invoke();
        }

        /// <summary>
        /// ShareSucceed and ShareFailed can be raised only through OnShare, because their raisers
        /// are private.
        /// </summary>
        public static event Action ShareSucceed;
        public static event Action ShareFailed;

        private static void OnShareSucceed()
        {
            ShareSucceed?.Invoke();
        }

        private static void OnShareFailed()
        {
            ShareFailed?.Invoke();
        }

        /// <summary>
        /// Unlike the other message handlers, this compares the whole argument rather than the
        /// first '|' field, so "Succeed|x" raises nothing.
        /// </summary>
        public void OnShare(string parameter)
        {
            switch (parameter)
            {
                case "Succeed":
                    {
                        OnShareSucceed();
                    }
                    break;

                case "Failed":
                    {
                        OnShareFailed();
                    }
                    break;
            }
        }

        public static event Action SoundEnabled;
        public static event Action SoundDisabled;

        public static void OnSoundEnabled()
        {
            SoundEnabled?.Invoke();
        }

        public static void OnSoundDisabled()
        {
            SoundDisabled?.Invoke();
        }

        /// <summary>
        /// Forwards an event name string unchanged to subscribers.
        /// </summary>
        public static event Action<string> SpineEvent;

        public static void OnSpineEvent(string name)
        {
            SpineEvent?.Invoke(name);
        }

        /// <summary>
        /// Vibration setting notices, raised only through the two static raisers below.
        /// </summary>
        public static event Action VibrationEnabled;
        public static event Action VibrationDisabled;

        public static void OnVibrationEnabled()
        {
            VibrationEnabled?.Invoke();
        }

        public static void OnVibrationDisabled()
        {
            VibrationDisabled?.Invoke();
        }
    }
}
