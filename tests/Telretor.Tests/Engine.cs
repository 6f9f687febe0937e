using System;
using System.IO;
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
            Launch();
        }

        public static void Launch()
        {
            new GameObject("application", typeof(Telretor.Events), typeof(Telretor.Application.Managers.ApplicationManager));
            EngineLoop.Run(3);
        }

        /// <summary>
        /// Quits as Unity does (the preferences are written) and starts again from the written file.
        /// </summary>
        public static void Restart()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            PlayerPrefs.StandInFile = file;
            PlayerPrefs.Save();
            Fresh();
            PlayerPrefs.StandInFile = file;
            File.Delete(file);
            Launch();
        }

        /// <summary>
        /// The daily reward's step time has passed, as a day later (or the first launch's minute).
        /// </summary>
        public static void RewardStepTimePassed() => Telretor.Managers.RewardsManager.SetNextRewardTime(Times.NowSeconds() - Telretor.Managers.RewardsManager.GetRewardsData().timeBetweenSteps);

        /// <summary>
        /// A finger down on the screen for a second, then up.
        /// </summary>
        public static void Tap()
        {
            Input.StandInPointer(true, new Vector2(540, 900));
            EngineLoop.Run(1);
            Input.StandInPointer(false, new Vector2(540, 900));
            EngineLoop.RunFrame();
        }
    }
}
