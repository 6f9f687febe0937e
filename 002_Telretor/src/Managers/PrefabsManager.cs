/*
 * Loads prefabs from under the Resources folder Prefabs and instantiates them, tracking every
 * instance it creates. Each instance is renamed without Unity's (Clone) suffix and subscribed
 * before use. When the development setting hides elements, instances are hidden in the hierarchy
 * while running and shown while paused.
 */
using Telretor.Entities;
using Telretor.Managers;
using Telretor.Platform;
using System.Collections.Generic;
using UnityEngine;

namespace Telretor.Managers {
    /// <summary>
    /// Support class of PrefabsManager
    /// MANAGING ALL PREFABS OF THE PROJECT
    /// </summary>
    public static class PrefabsManager
    {
        /// <summary>
        /// Instantiate only ever adds to this list; nothing in the class removes from it.
        /// </summary>
        private static List<Node> instances = new List<Node>();

        public static void Initialize() {
            Subscribe();
        }

        private static void Subscribe() {
            Events.ApplicationLoaded += OnApplicationLoaded;
            Events.ApplicationPaused += OnApplicationPaused;
            Events.ApplicationResumed += OnApplicationResumed;
        }

        /// <summary>
        /// Makes the hidden instances visible while paused; resuming hides them again.
        /// </summary>
        private static void OnApplicationPaused(bool sound) {
            if(Settings.development.hideElementsInHierarchy) {
                foreach(var instance in instances) {
                    instance.ShowInHierarchy();
                }
            }
        }

        private static void OnApplicationResumed() {
            if(Settings.development.hideElementsInHierarchy) {
                foreach(var instance in instances) {
                    instance.HideInHierarchy();
                }
            }
        }

        private static void OnApplicationLoaded() {
        }

        /// <summary>
        /// Method which is Instantiating prefab and assign Subscribe method
        /// </summary>
        public static T Instantiate<T>(T reference) where T : Node {
            var instance = Object.Instantiate(reference);
            instance.SetName(instance.GetName().Replace("(Clone)", ""));
            // Subscribe runs before the instance is returned, so callers get an object that is
            // already connected to events.
            instance.Subscribe();

            instances.Add(instance);

            // Hiding in hierarchy for easy debugging
            if(Settings.development.hideElementsInHierarchy) {
                instance.HideInHierarchy();
            }

            return instance;
        }

        /// <summary>
        /// Takes the first T found under Prefabs; if there is none, indexing the empty array
        /// throws.
        /// </summary>
        public static T Instantiate<T>() where T : Node => Instantiate(Resources.LoadAll<T>("Prefabs/")[0]);

        /// <summary>
        /// A path with no matching prefab gives null from Resources.Load, which Object.Instantiate
        /// rejects.
        /// </summary>
        public static T Instantiate<T>(string path) where T : Node => Instantiate(Resources.Load<T>("Prefabs/" + path));
        /// <summary>
        /// Lazy: each path is loaded only as the caller enumerates, and an empty path means the
        /// Prefabs folder itself.
        /// </summary>
        public static IEnumerable<T> GetPrefabs<T>(params string[] paths) where T: Node {
            foreach(var path in paths) {
                foreach(var p in Resources.LoadAll<T>("Prefabs/" + path)) {
                    yield return p;
                }
            }
        }

        public static IEnumerable<Node> GetPrefabs(params string[] paths) => GetPrefabs<Node>(paths);
        public static IEnumerable<T> GetPrefabs<T>() where T : Node => GetPrefabs<T>("");
        public static IEnumerable<Node> GetPrefabs() => GetPrefabs<Node>("");
    }
}
