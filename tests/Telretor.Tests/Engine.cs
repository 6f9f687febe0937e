using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in engine and the managers are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telretor.Tests
{
    /// <summary>
    /// A fresh start for each test: no objects, no event subscribers, empty storage in memory.
    /// </summary>
    public static class Engine
    {
        public static void Fresh()
        {
            EngineLoop.Reset();
            foreach (var events in new[] { typeof(Telretor.Events), typeof(Telretor.Application.Events) })
            {
                foreach (var field in events.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
                }
            }
            PlayerPrefs.StandInFile = null;
            PlayerPrefs.DeleteAll();

            // What a new process would read afresh: the states and switches kept in static fields.
            Platform.Settings.Initialize();
            Application.Managers.StatesManager.currentState = Application.Managers.StatesManager.previousState = Application.Managers.StatesManager.State.None;
            Music.state = Music.State.Enabled;
            Sound.state = Sound.State.Enabled;
            Vibration.state = Vibration.State.Enabled;
            Platform.Ad.state = Platform.Ad.State.Enabled;
            Platform.Ad.times = default;
            Billing.Store.paid = false;
            AdNetwork.Network.Hide(AdNetwork.Format.Banner);
        }

        /// <summary>
        /// Starts the game as the host does and runs until the preloader has gone.
        /// </summary>
        public static void StartGame()
        {
            Fresh();
            new GameObject("application").AddComponent<Telretor.Application.Managers.ApplicationManager>();
            EngineLoop.Run(3);
        }
    }
}
