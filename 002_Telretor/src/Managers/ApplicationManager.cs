using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using Telretor.Screens;
using Telretor.Entities;
using System.Collections.Generic;
using Telretor.Platform;
using Telretor.Presentations;

namespace Telretor.Managers 
{
    /// <summary>
    /// Entry point in the project
    /// This is manager which initializes link between all managers and their initialization order
    /// </summary>
    public class ApplicationManager : Node 
    {
        /// <summary>
        /// Set by the ApplicationLoaded handler, which is only subscribed after every initializer
        /// has run, so it stays false for the whole loading loop.
        /// </summary>
        public static bool isApplicationLoaded = false;
        public static bool isApplicationStarted = false;

        /// <summary>
        /// Order matters: each type's static Initialize runs in list order, so a manager that reads
        /// another's data in Initialize must come after it (StorageManager before RewardsManager
        /// and PresentManager, PrefabsManager before PoolsManager).
        /// </summary>
        protected List<Type> initializeElements = new List<Type>
        {
            // Information
            typeof(Platform.Settings),

            // Services
            typeof(Platform.Facebook),
            typeof(Platform.Firebase),
            typeof(Platform.GameAnalytics),
            typeof(Platform.Purchases),
            typeof(Platform.Tenjin),
            typeof(Platform.Ad),

            // Managers
            typeof(AudioManager),
            typeof(TimesManager),
            typeof(NotificationsManager),
            typeof(PrefabsManager),
            typeof(StorageManager),
            typeof(RewardsManager),
            typeof(PresentManager),
            typeof(MeshesManager),
            typeof(PoolsManager),
            typeof(TweensManager),
            typeof(ScenesManager),
            typeof(CameraManager),
            typeof(CanvasManager),
            typeof(LogsManager),
            typeof(MaterialsManager),
            typeof(ShadersManager),
            typeof(PerformanceManager),
        };

        /// <summary>
        /// The preloader is loaded and shown before the coroutine starts so it is visible during
        /// the frames the async initialization yields.
        /// </summary>
        protected virtual void Awake() {
            if(IsUsingAsyncInitialization()) { // Showing preloader if there is need to use async initialization
                Screens.Screen preloader = Instantiate<Screens.Screen>(Resources.Load<Screens.Screen>("Prefabs/UI/Screens/screen.preloader"));
                preloader.SetParent(this, false);
                preloader.Show();
            }

            // Hiding in hierarchy for better looking 😊
            HideInHierarchy();

            // Starting initialization as soon as application awake
            StartCoroutine(Initialize());
        }

        public override void Subscribe() {
            base.Subscribe();

            // Subscribing to application state events
            Events.ApplicationLoaded += OnApplicationLoaded;
            // ApplicationLoaded handlers run before ApplicationStarted, so scene objects created
            // on load exist when started handlers read them.
            Events.ApplicationStarted += OnApplicationStarted;
            Events.ApplicationFinished += OnApplicationFinished;
        }

        protected virtual void OnApplicationLoaded() => isApplicationLoaded = true;
        protected virtual void OnApplicationStarted() => isApplicationStarted = true;
        protected virtual void OnApplicationFinished() { }

        /// <summary>
        /// Focus and pause both map to the same paused/resumed events, so handlers may receive them
        /// twice in a row and must tolerate repeats.
        /// </summary>
        protected virtual void OnApplicationFocus(bool focus) {
            if(focus) Events.OnApplicationResumed();
            else Events.OnApplicationPaused(false);
        }

        protected virtual void OnApplicationPause(bool state) {
            if(state) Events.OnApplicationPaused(false);
            else Events.OnApplicationResumed();
        }

        /// <summary>
        /// Derived managers must override this; the base version throws, which stops Initialize
        /// before any element is initialized.
        /// </summary>
        protected virtual List<Type> GetInitializers() {
            throw new Exception("GetInitializers meethod should be overridden");
        }

        protected virtual bool IsUsingAsyncInitialization() => false;

        /// <summary>
        /// The 0% step is reported before any initializer runs, and each element then reports its
        /// share, so the last element reports exactly 100%.
        /// </summary>
        private IEnumerator Initialize() {
            Events.OnApplicationLoadedStep(0.0f);

            // Link in initializable elements
            initializeElements = initializeElements.Concat(GetInitializers()).ToList();

            // Saving number of elements and counter for change application loaded percent
            var count = (float)initializeElements.Count;
            // Starts at 1 so the first finished element reports a non-zero share; for 30 elements
            // the steps are 3.3%, 6.7% … 100%.
            var counter = 1.0f;

            // Iterating over all initializable elements and calling Initialize static method
            foreach(var type in initializeElements) {
                try {
                    // GetMethod returns null when the type has no public static Initialize, which
                    // makes Invoke throw the NullReferenceException caught below.
                    type.GetMethod("Initialize").Invoke(null, null);
                }
                catch(NullReferenceException) {
                    throw new NullReferenceException("Static manager " + type + " does not has Initialize method");
                }

                // Saving current step for change application loaded percent
                var step = counter;
                counter++;

                // Change application loading percent
                Events.OnApplicationLoadedStep(step / count * 100.0f);

                // Using yield to pass current frame if there is need to use async initialization
                if(IsUsingAsyncInitialization()) {
                    // Three end-of-frame waits per element give the preloader frames to redraw
                    // between initializers.
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame();
                }
            }

            // Subscription to all events
            Subscribe();

            // Call event loaded
            Events.OnApplicationLoaded();
            // Loaded always precedes Started, so started handlers can rely on loaded-time setup
            // such as the camera and canvas.
            Events.OnApplicationStarted();
        }

        protected virtual void Update() {
            Events.OnApplicationUpdated();
        }
    }
}
