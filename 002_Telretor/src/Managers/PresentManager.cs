/*
 * Tracks a repeating present whose waiting times come from the structure.present JSON. index picks
 * the current entry of data.values, and present.time in storage holds when the current wait began.
 * GetState compares the elapsed time with that entry's wait and caches the result. Receiving the
 * present advances index, wrapping to the first entry, and restarts the wait.
 */
using System;
using Telretor.Collections;
using Telretor.Entities;
using Telretor.Systems;
using Telretor.Managers;

namespace Telretor.Managers 
{
    public static class PresentManager
    {
        public enum State {
            None,
            Waiting,
            Available
        };

        [Serializable]
        public class Value {
            public int time;
            public int currency;
        }

        [Serializable]
        public class Data {
            public Value[] values;
        }

        private static State state;
        public static int index = 0;
        public static Data data;
        
        public static void Initialize() {
            data = Json.Get<Data>("structure.present");

            Reset();
            GetState();

            Subscribe();
        }

        private static void Subscribe() {
            Events.PresentBecameAvailable += OnPresentBecameAvailable;
            Events.PresentReceived += OnPresentReceived;
            Events.ApplicationUpdated += OnApplicationUpdated;
        }

        private static void Unsubscribe() {
        }

        private static void OnPresentBecameAvailable() {
        }

        private static void OnPresentReceived() => Update();

        /// <summary>
        /// Only a cached Waiting state is rechecked each frame, so PresentBecameAvailable fires
        /// once per wait; otherwise the cache changes only when GetState is called.
        /// </summary>
        private static void OnApplicationUpdated() {
            var current = state;

            switch(current) {
            case State.Waiting:
                current = GetState();

                if(current == State.Available) {
                    Events.OnPresentBecameAvailable();
                }
                break;
            }
        }

        private static void Update() {
            // With three entries, index goes 0, 1, 2, then back to 0.
            if(++index == data.values.Length) {
                index = 0;
            }

            Save();
        }

        private static void Reset() {
            // A stored time of 0 means no earlier run, so the wait starts now at entry 0;
            // otherwise the saved entry is restored.
            if(StorageManager.GetInt("present.time") == 0) {
                StorageManager.SetInt("present.time", Times.NowSeconds());
                StorageManager.SetInt("present.index", 0);
                StorageManager.Save();
            }
            else {
                index = StorageManager.GetInt("present.index");
            }
        }

        private static void Save(int time = 0) {
            StorageManager.SetInt("present.index", index);
            StorageManager.SetInt("present.time", Times.NowSeconds() - time);

            StorageManager.Save();
        }

        public static State GetState() {
            var available = Times.IsSecondsElapsedSince("present.time", data.values[index].time);

            if(available) {
                return state = State.Available;
            }
            else {
                return state = State.Waiting;
            }
        }

        public static bool IsPresentAvailable() => GetState() == State.Available;
        /// <summary>
        /// Absolute second at which the current present becomes available: a wait started at 1000
        /// with an entry time of 3600 gives 4600.
        /// </summary>
        public static int GetTime() => StorageManager.GetInt("present.time") + data.values[index].time;
    }
}
