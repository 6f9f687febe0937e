/*
 * Hooks Firebase into the game's event hub. Initialize limits SDK logging to errors and subscribes
 * the handlers. Privacy acceptance or rejection turns analytics collection on or off, and
 * analytics requests are logged as Firebase events. Parameters fills ScriptableObject fields from
 * Remote Config on request: it fetches, activates, then copies values by field name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase.RemoteConfig;
using System.Reflection;
using System.Threading.Tasks;

namespace Telretor.Platform
{
  public static class Firebase
	{
    public static void Initialize()
    {
			#region FirebaseAnalytics.Initialize

			global::Firebase.FirebaseApp.LogLevel = global::Firebase.LogLevel.Error;

			#endregion

			Parameters.Initialize();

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

    }

    private static void OnApplicationPaused(bool audio)
    {

    }

    private static void OnPrivacyAccepted()
    {
      #region FirebaseAnalytics.SetAnalyticsCollectionEnabled

      global::Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

			#endregion
    }

    private static void OnPrivacyRejected()
    {
      #region FirebaseAnalytics.SetAnalyticsCollectionEnabled

      global::Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(false);

      #endregion
    }

    private static void OnAnalyticsRequest(Telretor.Events.Event e)
    {
      Firebase.Events.Send (e);
    }

    public static class Events
		{
			public static void Send (Telretor.Events.Event e)
			{
				#region FirebaseAnalytics.LogEvent

				var parameters = new List<global::Firebase.Analytics.Parameter> ();

				foreach (var item in e.parameters)
				{
					// Every value is sent as its ToString text, so numbers arrive as string
					// parameters.
					parameters.Add (new global::Firebase.Analytics.Parameter (item.name, item.value.ToString()));
				}

				// Spaces become underscores, so "level complete" is logged as "level_complete";
				// other characters pass unchanged.
				global::Firebase.Analytics.FirebaseAnalytics.LogEvent (e.name.Replace (" ", "_"), parameters.ToArray());

				#endregion
			}

			public static void Screen (string name)
			{
				#region FirebaseAnalytics.SetCurrentScreen

				global::Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen (name, null);

				#endregion
			}
		}

    public static class Parameters
		{
			public static void Initialize()
			{
				Subscribe();
			}

			private static void Subscribe()
			{
				Telretor.Events.FirebaseUpdateRequest += OnUpdateRequest;
			}

			private static void Unsubscribe()
			{

			}

			/// <summary>
			/// After an update, walks the object's public fields. Each field's name is its Remote
			/// Config key, and its type code picks the getter. Each assignment has its own try, so
			/// a failed read, conversion or set leaves that field as it was while the others still
			/// update. Fields of unlisted types, such as strings, are skipped.
			/// </summary>
			private static void OnUpdateRequest(ScriptableObject value, Type type)
			{
				Update (() =>
				{
					#region FirebaseRemoteConfig.GetProperty

					foreach (var field in value.GetType().GetFields())
					{
						switch (Type.GetTypeCode (field.FieldType))
						{
							case TypeCode.Boolean: try { field.SetValue (value, GetValueBoolean (field.Name)); } catch { } break;

							// Convert.ToInt16 throws OverflowException outside -32768 to 32767;
							// that exception is swallowed and the field keeps its value.
							case TypeCode.Int16: try { field.SetValue (value, Convert.ToInt16 (GetValueInteger (field.Name))); } catch { } break;
							case TypeCode.Int32:
							case TypeCode.Int64: try { field.SetValue (value, GetValueInteger (field.Name)); } catch { } break;

							case TypeCode.Single: try { field.SetValue (value, (float)GetValueDouble (field.Name)); } catch { } break;
							case TypeCode.Double: try { field.SetValue (value, GetValueDouble (field.Name)); } catch { } break;
							case TypeCode.Decimal: try { field.SetValue (value, (decimal)GetValueDouble (field.Name)); } catch { } break;
						}
					}

					#endregion
				});
			}

			public static bool GetValueBoolean (string key)
			{
				return FirebaseRemoteConfig.GetValue (key).BooleanValue;
			}

			public static int GetValueInteger (string key)
			{
				// Reads the value as a double and truncates toward zero, so 2.9 gives 2 and -2.9
				// gives -2.
				return (int)FirebaseRemoteConfig.GetValue (key).DoubleValue;
			}

			public static double GetValueDouble (string key)
			{
				return FirebaseRemoteConfig.GetValue (key).DoubleValue;
			}

			public static void Update (Action action = null)
			{
				#region FirebaseRemoteConfig.FetchAsync

				// A zero TimeSpan asks for fresh values instead of cached ones. IsCompleted is
				// also true for faulted or cancelled tasks, so activation and the callback run
				// whenever the fetch ends.
				FirebaseRemoteConfig.FetchAsync (new TimeSpan(0)).ContinueWith((Task state) =>
				{
					if (state.IsCompleted)
					{
						#region FirebaseRemoteConfig.ActivateFetched

						FirebaseRemoteConfig.ActivateFetched();

						#endregion

						if (action != null) action();
					}
				});

				#endregion
			}
		}
    }
}
