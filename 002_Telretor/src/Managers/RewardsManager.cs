/*
 * Runs a repeating chain of timed reward steps. The settings come from the structure.rewards JSON,
 * and progress lives in storage: the step index, the circle count of completed passes, whether the
 * current step was claimed, and the time the current wait began. Each frame, UpdateState checks
 * whether timeBetweenSteps has passed since that time. If so, it opens the next step, or starts
 * over at step 0 when shouldResetWhenStepMissed is set and the open step went unclaimed.
 * ReceiveReward marks the open step claimed, and every state change is reported through Events.
 */
using System;
using Telretor.Collections;
using Telretor.Entities;
using Telretor.Systems;
using Telretor.Managers;
using Telretor.Platform;
using UnityEngine;

namespace Telretor.Managers 
{
    public static class RewardsManager 
    { 
        [Serializable]
        public struct StepValue {
            public int stepRewardCurrency;
        }

        public enum State {
            None,
            Waiting,
            Available
        };

        [Serializable] 
        public struct RewardsData {
            public bool shouldResetWhenStepMissed;
            public int timeBetweenSteps;
            public int timeDelayWhenFirstLaunch;
            public StepValue[] stepValues;
        }

        const string rewardsDataJsonFileName = "structure.rewards";
        
        const string latestTimeStorageKey = "rewards.time";
        const string latestIndexStorageKey = "rewards.index";
        const string latestCircleStorageKey = "rewards.circle";
        const string latestRewardReceivedStorageKey = "rewards.received";

        private static RewardsData rewardsData;
        /// <summary>
        /// Value of the step at currentIndex, refreshed by ChangeState.
        /// </summary>
        private static StepValue currentStepValue;
        private static State currentState;
        private static int currentIndex;
        private static int currentCircle;

        /// <summary>
        /// LoadRewardsData must run first, since InitializeManagerData reads the JSON settings.
        /// </summary>
        public static void Initialize() {
            LoadRewardsData();
            InitializeManagerData();

            Subscribe();
        }

        private static void Subscribe() {
            Events.ApplicationUpdated += OnApplicationUpdated;
        }

        private static void Unsubscribe() {
            Events.ApplicationUpdated -= OnApplicationUpdated;
        }

        private static void OnApplicationUpdated() {
            UpdateState();
        }

        private static void OnWaiting() {
            Events.OnRewardStateWaiting();
        }

        private static void OnAvailable() {
            Events.OnRewardStateAvailable();
        }

        // MANAGER SERIALIZED DATA (OWN DATA) IS CONFIGURED IN INIT
        private static void LoadRewardsData() {
            rewardsData = Json.Get<RewardsData>(rewardsDataJsonFileName);
        }

        // INITIALIZE MANAGER SAVED/OR/NOT_SAVED DATA
        private static void InitializeManagerData() {
            // After a restart, the state follows only the claimed flag; if the wait has also run
            // out, the next frame's UpdateState moves on.
            if(IsPreviousSavesExists()) {
                currentIndex = StorageManager.GetInt(latestIndexStorageKey, 0);
                currentCircle = StorageManager.GetInt(latestCircleStorageKey, 0);

                if(IsCurrentStepRewardReceived()) {
                    ChangeState(State.Waiting);
                }
                else {
                    ChangeState(State.Available);
                }
            }
            else {
                var data = GetRewardsData();
                // With timeBetweenSteps 86400 and delay 60, the stored time is now minus 86340, so
                // the next step comes in 60 seconds.
                var delay = data.timeBetweenSteps - data.timeDelayWhenFirstLaunch;
                var time = Times.NowSeconds() - delay;

                SetCurrentIndex(-1);
                SetCurrentCircle(0);
                SetRewardsReceived(true);
                SetNextRewardTime(time);
                
                Save();

                // The first step waits for that delay, as it does after a restart within it.
                ChangeState(State.Waiting);
            }
        }

        // METHOD USED FROM OUTER RESOURCES, WHICH WILL ALLOW US TO RECEIVE REWARD AND RESET STATE IF IT IS POSSIBLE
        public static void ReceiveReward() {
            // Claiming leaves the stored time alone, so the next step opens timeBetweenSteps after
            // this one opened, not after the claim.
            if(currentState == State.Available) {
                SetRewardsReceived(true);
                ChangeState(State.Waiting);

                StorageManager.Save();
            }
            else {
                throw new Exception("Can't receive reward when state of RewardsManager is not State.Available 😓");
            }
        }
        
        private static void SetRewardsReceived(bool received) {
            StorageManager.SetBool(latestRewardReceivedStorageKey, received);
        }

        /// <summary>
        /// The public setters write to storage but do not save; StorageManager.Save must follow for
        /// the values to be kept.
        /// </summary>
        public static void SetCurrentIndex(int index) {
            currentIndex = index;
            StorageManager.SetInt(latestIndexStorageKey, index);
        }

        public static void SetCurrentCircle(int circle) {
            currentCircle = circle;
            StorageManager.SetInt(latestCircleStorageKey, circle);
        }

        public static void SetNextRewardTime(int time) {
            StorageManager.SetInt(latestTimeStorageKey, time);
        }

        public static int GetCurrentIndex() { return currentIndex; }
        public static int GetCurrentCircle() { return currentCircle; }

        public static RewardsData GetRewardsData() { return rewardsData; }
        public static StepValue GetCurrentStepValue() { return currentStepValue; }
        public static StepValue GetStepValues(int stepIndex) { return GetRewardsData().stepValues[stepIndex]; }

        private static bool IsCurrentStepRewardReceived() { return StorageManager.GetBool(latestRewardReceivedStorageKey, false); }

        /// <summary>
        /// Any nonzero stored time counts as an earlier run.
        /// </summary>
        private static bool IsPreviousSavesExists() { return StorageManager.GetInt(latestTimeStorageKey) != 0; }
        public static State GetState() { return currentState; }
        /// <summary>
        /// Absolute second at which the next step opens; NotificationsManager uses it for the
        /// rewards reminder.
        /// </summary>
        public static int GetNextStepTime() {
            var time = StorageManager.GetInt(latestTimeStorageKey);
            var delay = GetRewardsData().timeBetweenSteps;
            return time + delay;
        }

        // RESET MANAGER STATE FROM BEGINNING (INDEX=0 AND CIRCLE=0)
        private static void ResetStepsState() {
            SetRewardsReceived(false);
            SetCurrentIndex(0);
            SetCurrentCircle(0);
            
            UpdateTime();
            
            Save();
            
            ChangeState(State.Available);
        }

        // RESET CURRENT STEP STATE, UPDATE INDEX, PLUS, UPDATE CIRCLE IF CURRENT INDEX IS LAST_INDEX
        private static void ResetCurrentStepState() {
            // An unclaimed step is not skipped: the index stays the same and only the timer
            // restarts. From first launch, index -1 with the claimed flag set becomes step 0 here.
            if(IsCurrentStepRewardReceived()) {
                UpdateIndex();
            }
            SetRewardsReceived(false);
            UpdateTime();
            
            Save();
            
            ChangeState(State.Available);
        }

        // PRIVATE STATE CHANGER
        private static void ChangeState(State state) {
            currentState = state;
            // Index -1, before the first step, has no value.
            if(currentIndex >= 0) currentStepValue = GetStepValues(currentIndex);

            // State.None has no event of its own; every change still raises OnRewardStateChanged.
            switch(state) {
            case State.Waiting: OnWaiting(); break;
            case State.Available: OnAvailable(); break;
            }

            Events.OnRewardStateChanged();
        }

        private static void Save() {
            StorageManager.Save();
        }

        private static void UpdateIndex() {
            SetCurrentIndex(GetCurrentIndex() + 1);

            // With seven steps, index 6 becomes 7, which equals the length, so it wraps to 0 and
            // the circle count goes up by one.
            if(GetCurrentIndex() == GetRewardsData().stepValues.Length) {
                SetCurrentIndex(0);
                SetCurrentCircle(GetCurrentCircle() + 1);
            }

            Save();
        }

        /// <summary>
        /// Restarts the wait from now without saving.
        /// </summary>
        private static void UpdateTime() {
            StorageManager.SetInt(latestTimeStorageKey, Times.NowSeconds());
        }
        
        // UPDATE STATE OF THIS MANAGER BY SOME RULES (FIRST, SECOND AND LAST)
        private static void UpdateState() {
            var data = GetRewardsData();

            // The wait is measured from when the current step opened. An open step therefore has
            // timeBetweenSteps seconds to be claimed before, with shouldResetWhenStepMissed set,
            // progress drops back to step 0 and circle 0.
            if(Times.IsSecondsElapsedSince(latestTimeStorageKey, data.timeBetweenSteps)) {
                if(data.shouldResetWhenStepMissed) {
                    if(!IsCurrentStepRewardReceived()) {
                        ResetStepsState();
                    }
                    else {
                        ResetCurrentStepState();
                    }
                }
                else {
                    ResetCurrentStepState();
                }
            }
        }
    }
}
