/*
 * Bridges the GameAnalytics SDK to the game's event hub. The SDK is initialised on
 * ApplicationStarted, and the initialized flag gates forwarding, so analytics requests before then
 * are dropped. Command-center updates can overwrite the interstitial pacing time.
 */
using System;
using UnityEngine;
using GameAnalyticsSDK;

namespace Telretor.Platform
{
  public static class GameAnalytics
	{
		private static bool initialized;

    public static void Initialize()
    {
      Subscribe();
    }

    private static void Subscribe()
    {
      Telretor.Events.ApplicationLoaded       += OnApplicationLoaded;
      Telretor.Events.ApplicationStarted      += OnApplicationStarted;
      Telretor.Events.ApplicationFinished     += OnApplicationFinished;
      Telretor.Events.ApplicationPaused       += OnApplicationPaused;
      Telretor.Events.ApplicationResumed      += OnApplicationResumed;

      Telretor.Events.PrivacyAccepted         += OnPrivacyAccepted;
      Telretor.Events.PrivacyRejected         += OnPrivacyRejected;

      Telretor.Events.AnalyticsRequest        += OnAnalyticsRequest;
      Telretor.Events.AnalyticsScreenChangedRequest += OnAnalyticsScreenChangedRequest;

			GameAnalyticsSDK.GameAnalytics.OnCommandCenterUpdatedEvent += OnCommandCenterUpdateFunction;
    }

    private static void Unsubscribe()
    {

    }

    private static void OnApplicationLoaded()
    {
    }

		private static void OnApplicationStarted()
    {
			GameAnalyticsSDK.GameAnalytics.Initialize();
			initialized = true;
    }

    private static void OnApplicationFinished()
    {

    }

    private static void OnApplicationResumed()
    {

    }

    private static void OnApplicationPaused(bool audio)
    {

    }

    private static void OnPrivacyAccepted()
    {
    }

    private static void OnPrivacyRejected()
    {

    }

    private static void OnAnalyticsRequest(Telretor.Events.Event e)
    {
      if (initialized)
			{
				GameAnalytics.Events.Send (e);
			}
    }

  	private static void OnAnalyticsScreenChangedRequest (string name)
    {
      if (initialized)
			{
				GameAnalytics.Events.Screen (name);
			}
    }

		/// <summary>
		/// For one publisher type, reads "inter_timer" with a default of "30" into
		/// interstitial.time, the gap Ad.OnFinish requires between interstitials. int.Parse throws
		/// FormatException if the value is not an integer.
		/// </summary>
		private static void OnCommandCenterUpdateFunction()
		{
			switch (Settings.settings.publisher)
			{
				case Settings.Publisher.Type.Telbetor:
					var interTime = GameAnalyticsSDK.GameAnalytics.GetCommandCenterValueAsString ("inter_timer", "30");
					Settings.settings.interstitial.time = int.Parse (interTime);
					break;
			}
		}

    public static class Events
		{
			public static void Send (Telretor.Events.Event e)
			{
				// Sends only the event name as a design event; parameters and description are not
				// forwarded.
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent (e.name);
			}

			public static void Screen (string name)
			{

			}
		}
    }
}
