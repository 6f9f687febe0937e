/*
 * Schedules local notifications when the application is paused, using settings read from the
 * structure.notifications JSON, and calls Reset again on resume. On each pause it can schedule a
 * present reminder, a rewards reminder and any number of fixed-delay messages. Present and rewards
 * are only announced while their state is None or Waiting.
 */
using System;
using Telretor.Entities;
using Telretor.Platform;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Managers 
{
    public static class NotificationsManager
    {
        [Serializable]
        public class CategoryData {
            public bool active;
            public string text;
            public int time;
        }

        [Serializable]
        public class Data {
            public bool start;
            public CategoryData present;
            public CategoryData rewards;
            public CategoryData[] notifications;
        }

        private static Data data;
        
        /// <summary>
        /// Every handler reads data, so it is loaded before Subscribe connects them.
        /// </summary>
        public static void Initialize() {
            data = Json.Get<Data>("structure.notifications");

            Subscribe();
        }

        private static void Subscribe() {
            Events.ApplicationStarted += OnApplicationStarted;
            Events.ApplicationPaused += OnApplicationPaused;
            Events.ApplicationResumed += OnApplicationResumed;
        }
        private static void Unsubscribe() {
        }

        private static void OnApplicationStarted() {
            if(data.start) {
                Platform.Notifications.Connect();
            }
        }

        /// <summary>
        /// Create takes an absolute time in the seconds of Times.NowSeconds. The present and reward
        /// times are already absolute, while each category adds its relative delay to now, so a
        /// category with time 3600 fires 3600 seconds after the pause.
        /// </summary>
        private static void OnApplicationPaused(bool audio) {
            Platform.Notifications.Reset();

            // An Available present is not announced, since it can already be collected.
            if(data.present.active) {
                var state = PresentManager.GetState();

                switch(state) {
                case PresentManager.State.None:
                case PresentManager.State.Waiting:
                    Platform.Notifications.Create(data.present.text, PresentManager.GetTime());
                    break;
                }
            }

            // An Available reward gets no reminder, for the same reason.
            if(data.rewards.active) {
                var state = RewardsManager.GetState();

                switch(state) {
                case RewardsManager.State.None:
                case RewardsManager.State.Waiting:
                    Platform.Notifications.Create(data.rewards.text, RewardsManager.GetNextStepTime());
                    break;
                }
            }

            foreach(var category in data.notifications) {
                if(category.active) {
                    Platform.Notifications.Create(category.text, category.time + Times.NowSeconds());
                }
            }
        }

        private static void OnApplicationResumed() {
            Platform.Notifications.Reset();
        }
    }
}
