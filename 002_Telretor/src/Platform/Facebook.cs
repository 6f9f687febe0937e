/*
 * Connects the Facebook SDK to the game's event hub. Initialize starts the SDK and marks the app
 * active once it is ready, OnApplicationResumed marks it active again, and analytics requests
 * become Facebook app events. Handlers check FB.IsInitialized because initialisation finishes in a
 * callback; requests before then are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telretor.Platform
{
  public static class Facebook
	{
    public static void Initialize()
    {
      #region SDK.Initialize

      // Runs when SDK initialisation ends, and activates the app only if initialisation succeeded.
      global::Facebook.Unity.FB.Init (delegate ()
      {
        if (global::Facebook.Unity.FB.IsInitialized)
  			{
          global::Facebook.Unity.FB.ActivateApp();
        }
      });

      #endregion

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
    }

    private static void Unsubscribe()
    {

    }

    private static void OnApplicationLoaded()
    {
    }

    private static void OnApplicationStarted()
    {

    }

    private static void OnApplicationFinished()
    {

    }

    private static void OnApplicationResumed()
    {
      if (global::Facebook.Unity.FB.IsInitialized)
			{
        global::Facebook.Unity.FB.ActivateApp();
      }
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
      if (global::Facebook.Unity.FB.IsInitialized)
			{
        Platform.Facebook.Events.Send (e);
      }
    }

  	private static void OnAnalyticsScreenChangedRequest(string name)
    {
      if (global::Facebook.Unity.FB.IsInitialized)
			{
        Platform.Facebook.Events.Screen (name);
      }
    }

    public static class Events
		{
			/// <summary>
			/// Copies each parameter into a dictionary keyed by name; Dictionary.Add throws on a
			/// repeated name. fb_description is written last through the indexer, so it replaces
			/// any parameter with that name.
			/// </summary>
			public static void Send (Telretor.Events.Event e)
			{
				var parameters = new Dictionary <string, object> ();

				foreach (var item in e.parameters)
				{
					parameters.Add (item.name, item.value);
				}

        parameters ["fb_description"] = e.description;
				global::Facebook.Unity.FB.LogAppEvent (e.name, parameters: parameters);
			}

			public static void Screen (string name)
			{

			}
		}
    }
}
