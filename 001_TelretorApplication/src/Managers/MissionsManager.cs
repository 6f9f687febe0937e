/*
 * Keeps a set of three daily missions, each counting one kind of gameplay event toward a random
 * target, and persists them through StorageManager. Initialize must run first: it subscribes
 * handlers to game events, loads or regenerates the set, pays out completed missions and saves.
 * Event handlers feed UpdateMission, which adds to every mission of the matching type, while
 * rewards are paid only by UpdateMissionsProgress, at startup and when play starts from the menu.
 * The shared lastUpdateTime stamps when the set was created, and any call to GetRemainingTime
 * after 24 hours replaces the whole set.
 */
using System;
using System.Collections.Generic;
using Telretor.Application.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{ 
    public static class MissionsManager
    { 
        /// <summary>
        /// Holds missionCount missions after Load or CreateMissions; a mission's list position is
        /// also the suffix of every storage key Save and Load use for it.
        /// </summary>
        private static List<Mission> missions = new List<Mission>(); 
        /// <summary>
        /// Seconds timestamp from Times.NowSeconds at which the current set was created; it reads
        /// as 0 when nothing is stored, which makes the set count as expired.
        /// </summary>
        private static int lastUpdateTime;
        /// <summary>
        /// Missions per set; CreateOneMission needs this to be no greater than the six selectable
        /// types, or its no-duplicate loop cannot end.
        /// </summary>
        private static int missionCount = 3;
        /// <summary>
        /// Mission set lifetime, 86400 seconds.
        /// </summary>
        private static int timeInSeconds = 24 * 60 * 60;
        
        /// <summary>
        /// UpdateMissionsProgress needs the list that Load fills, so it can pay rewards for
        /// missions completed in an earlier session.
        /// </summary>
        public static void Initialize()
        {
            Subscribe();
            Load();
            UpdateMissionsProgress();
            // Kept now: the first Reset reloads the wallet from storage.
            Save();
            // Saves CounterManager after ReceiveReward may have added currency through
            // CounterManager.AddCurrency.
            CounterManager.Save();
        }

        private static void Subscribe()
        {
            Events.PlayerCoinCollected += OnPlayerCoinCollected;
            Events.GameState += OnGameState;
            Events.FinishState += OnFinishState;
            Events.CharacterRingCollected += OnCharacterRingCollected;
            Events.CharacterEagleRingCollected += OnCharacterEagleRingCollected;
            Events.LevelCompleted += OnLevelCompleted;
            Events.LevelFinished += OnLevelFinished;
        }

        private static void OnCharacterEagleRingCollected(Character character)
        {
            if (character is Player)
                UpdateMission(MissionType.Eagles, 1);
        }

        private static void OnCharacterRingCollected(Character character)
        {
            if (character is Player)
                UpdateMission(MissionType.Rings, 1);
        }

        private static void OnLevelFinished()
        {
            // Distance is the player's z position when the level ends, cast to int, so 1234.8
            // counts as 1234.
            UpdateMission(MissionType.Meters, (int)PlayerManager.player.transform.position.z);

            if (PlayerManager.player.GetLoseReason() == Character.CharacterLoseReason.Lose)
                UpdateMission(MissionType.Finish, 1);
        }
        
        private static void OnLevelCompleted()
        {
            UpdateMission(MissionType.Finish, 1);
        }

        private static void OnGameState()
        {
            // Only a move from the menu counts as a new game; progress is settled before the Games
            // increment, so that increment shows up at the next settle.
            if (StatesManager.previousState == StatesManager.State.Menu)
            {
                UpdateMissionsProgress();
                UpdateMission(MissionType.Games, 1);
            }
        }

        private static void OnFinishState()
        {
            // Progress is written to storage each time the finish state is entered.
            Save();
        }

        private static void OnPlayerCoinCollected()
        {
            UpdateMission(MissionType.Coins, 1);
        }

        private static void UpdateMissionsProgress()
        { 
            // Marks the current values as seen and pays each completed, unpaid mission;
            // rewardReceived stops a second payout on later calls.
            for (int i = 0; i < missions.Count; i++)
            { 
                missions[i].lastShownValue = missions[i].currentValue; 
                 
                //if completed get award 
                if (missions[i].completed && !missions[i].rewardReceived)
                { 
                    missions[i].ReceiveReward(); 
                } 
            } 
        }

        private static void UpdateMission(MissionType missionType, int value)
        {
            // Every mission of the given type gets the value, and Mission.UpdateMission caps it at
            // the target; a type with no mission is ignored.
            foreach (Mission mission in missions)
                if (mission.missionType == missionType)
                    mission.UpdateMission(value);
        }

        public static void ResetMissions()
        {
            // Replaces all missions and raises the reset event whatever the current state, unlike
            // the timeout path in GetRemainingTime.
            CreateMissions();
            Events.OnMissionsReseted();
        }

        public static List<Mission> GetMissions()
        {
            // Called for its side effect: an expired set is regenerated before the list is
            // returned.
            GetRemainingTime();

            return missions;
        }

        public static int GetRemainingTime()
        {
            // Example: created at 1000, now 50000, so remaining = 86400 - 49000 = 37400 seconds.
            // At zero or below, the set is recreated and lastUpdateTime restamped, but the value
            // returned is still the old non-positive one.
            int remainingTime = timeInSeconds - (Times.NowSeconds() - lastUpdateTime);

            if (remainingTime <= 0)
            {
                CreateMissions();

                // The reset event is raised only while the missions screen is showing.
                if (StatesManager.currentState == StatesManager.State.Missions)
                    Events.OnMissionsReseted();
            }

            return remainingTime;
        }

        public static void Save()
        {
            // Each field goes under a key ending in the mission's list index, matching the keys
            // Load reads.
            for (int i = 0; i < missions.Count; i++)
            {
                StorageManager.SetInt("MissionType" + i, (int)missions[i].missionType);
                StorageManager.SetFloat("MissionReward" + i, missions[i].reward);
                StorageManager.SetFloat("MissionCurrentValue" + i, missions[i].currentValue);
                StorageManager.SetFloat("MissionLastShownValue" + i, missions[i].lastShownValue);
                StorageManager.SetFloat("MissionReachValue" + i, missions[i].reachValue);
                StorageManager.SetBool("MissionRewardReceived" + i, missions[i].rewardReceived);
                StorageManager.SetString("MissionDescription" + i, missions[i].description);
                StorageManager.SetBool("MissionCompleted" + i, missions[i].completed);
                StorageManager.Save();
            }

            // Written after the loop, and persisted with the missions.
            StorageManager.SetInt("LastMissionUpdateTime", lastUpdateTime);
            StorageManager.Save();
        }

        private static void Load()
        {
            // A missing timestamp reads as 0, so a first run counts as expired.
            lastUpdateTime = StorageManager.GetInt("LastMissionUpdateTime", 0);

            // A stored first type of None means no saved set exists; in either case fresh missions
            // are created, and CreateMissions saves them.
            if (GetRemainingTime() <= 0 || StorageManager.GetInt("MissionType0", (int)MissionType.None) == (int)MissionType.None)
            {
                CreateMissions();

                return;
            }

            missions.Clear();

            // Reads exactly missionCount entries; an absent key falls back to None, zero, false or
            // an empty description.
            for (int i = 0; i < missionCount; i++)
            {
                Mission mission = new Mission();
                mission.missionType =
                    (MissionType)StorageManager.GetInt("MissionType" + i, (int)MissionType.None);
                mission.reward = StorageManager.GetFloat("MissionReward" + i, 0f);
                mission.currentValue = StorageManager.GetFloat("MissionCurrentValue" + i, 0f);
                mission.lastShownValue =
                    StorageManager.GetFloat("MissionLastShownValue" + i, 0f);
                mission.reachValue = StorageManager.GetFloat("MissionReachValue" + i, 0f);
                mission.rewardReceived =
                    StorageManager.GetBool("MissionRewardReceived" + i, false);
                mission.description =
                    StorageManager.GetString("MissionDescription" + i, "");
                mission.completed =
                    StorageManager.GetBool("MissionCompleted" + i, false);

                missions.Add(mission);
            }
            
            Save();
        }

        public static void CreateMissions()
        {
            // Clearing first means CreateOneMission checks duplicates only against the new set;
            // the timestamp is restamped so the 24-hour window starts now.
            missions.Clear();

            for (int i = 0; i < missionCount; i++)
                CreateOneMission();

            lastUpdateTime = Times.NowSeconds();

            Save();
        }

        private static void CreateOneMission()
        {
            Mission mission = new Mission();

            //random type
            bool exist = false;
            // Draws random types, skipping None at index 0, until one differs from every mission
            // already in the list, so a set has distinct types.
            MissionType type;
            do
            {
                type = (MissionType)Math.Random(1, Enum.GetValues(typeof(MissionType)).Length - 1);

                foreach (Mission exMission in missions)
                {
                    // Reset for each mission so exist ends true only when a match triggers the
                    // break.
                    exist = false;

                    if (type == exMission.missionType)
                    {
                        exist = true;

                        break;
                    }
                }
            } while (exist);

            mission.missionType = type;            

            // Raw random value, reduced below to a step index.
            int randomIndex = Math.Random(0, 100);
            int minValue = 0, maxValue = 0, step = 0;
            string description = "{0}";

            switch (mission.missionType)
            {
                case MissionType.Coins:
                    minValue = 60;
                    maxValue = 500;
                    step = 20;
                    description = "Collect {0} coins";
                    break;
                case MissionType.Eagles:
                    minValue = 5;
                    maxValue = 20;
                    step = 5;
                    description = "Eagle ring {0} times";
                    break;
                case MissionType.Finish:
                    minValue = 5;
                    maxValue = 20;
                    step = 2;
                    description = "Reach finish {0} times";
                    break;
                case MissionType.Games:
                    minValue = 5;
                    maxValue = 25;
                    step = 5;
                    description = "Play {0} games";
                    break;
                case MissionType.Meters:
                    minValue = 500;
                    maxValue = 5000;
                    step = 250;
                    description = "Run {0}m";
                    break;
                case MissionType.Rings:
                    minValue = 5;
                    maxValue = 40;
                    step = 5;
                    description = "Boost ring {0} times";
                    break;
            }

            // Wraps the raw value into the range 0 up to (maxValue - minValue) / step, using
            // integer division and excluding the upper bound, so the target never reaches
            // maxValue. Example for Coins: (500 - 60) / 20 = 22, and a raw value of 50 gives index
            // 6.
            randomIndex = Mathf.RoundToInt(Mathf.Repeat(randomIndex, (maxValue - minValue) / step));

            // Continuing the Coins example: target 60 + 20 * 6 = 180 coins and reward 50 + 50 * 6
            // = 350; the reward depends only on the step index, not on the type.
            mission.reachValue = minValue + step * randomIndex;
            mission.reward = 50 + 50 * randomIndex;
            mission.description = description;
            // A new Mission still has currentValue 0 here, so startValue starts at 0.
            mission.startValue = mission.currentValue;
            mission.currentValue = 0;
            mission.lastShownValue = 0;
            mission.rewardReceived = false;

            missions.Add(mission);
        }

        public static bool IsAnyMissionActive()
        {
            // Returns false for an empty list; a completed mission still counts as active until
            // its reward is paid.
            foreach (Mission mission in missions)
                if (!mission.rewardReceived)
                    return true;

            return false;
        }

        /// <summary>
        /// Mutable progress record; Save and Load persist all its public fields except startValue.
        /// </summary>
        public class Mission
        {
            public MissionType missionType;
            public float reward;
            public float startValue;
            public float currentValue;
            public float reachValue;
            public string description;
            public float lastShownValue;
            public bool completed;
            public bool rewardReceived;

            public bool UpdateMission(float value)
            {
                // Example: target 15, current 12, adding 5 gives 17, which is capped to 15, so
                // completed becomes true; the cap is what lets the equality test succeed.
                currentValue += value;

                if (currentValue > reachValue)
                    currentValue = reachValue;

                completed = currentValue == reachValue;

                return completed;
            }

            public void Animate()
            {
                // Brings startValue up to the current progress.
                startValue = currentValue;
            }

            public float ReceiveReward()
            {
                // Flags the mission, then credits the reward rounded down to whole currency; it
                // does not check rewardReceived itself, so callers must.
                rewardReceived = true;

                CounterManager.AddCurrency(Mathf.FloorToInt(reward));

                return reward;
            }
        }

        public enum MissionType
        {
            /// <summary>
            /// None stays at index 0: it marks an empty storage slot, and random selection starts
            /// at 1.
            /// </summary>
            None,
            Games,
            Finish,
            Coins,
            Rings,
            Meters,
            Eagles
        }
    }
}
