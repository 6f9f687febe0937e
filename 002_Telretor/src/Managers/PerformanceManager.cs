/*
 * Watches the frame rate once the application has started and switches the render pipeline asset,
 * loaded from Resources/Pipelines, by index. Every 300 frames it averages the rate. A low rate
 * moves to the next index and turns further moves back off, while repeated high rates move to the
 * previous index. Each chosen index is announced through Events.OnPipelineChanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

namespace Telretor.Managers {
    public static class PerformanceManager {
        private const int frames = 300;
        private const int framesSucceed = 58;
        private const int framesFailed = 50;
		private const int succeedCount = 5;
        private static bool allowPipelineUpgrade = true;
        /// <summary>
        /// Index of the asset in use; it starts at 2 and Initialize applies it.
        /// </summary>
        private static int currentPipeline = 2;
        private static int counterFrames;
        private static int counterSucceed;
        private static float counterTimes;
        private static RenderPipelineAsset[] assets;

        private static bool isRunning = true;

        public static void Initialize() {
            assets = Resources.LoadAll<RenderPipelineAsset>("Pipelines");

            ChangePipeline();

            Subscribe();
        }

        private static void Subscribe() {
            Events.ApplicationResumed += OnApplicationResumed;
            Events.ApplicationUpdated += OnApplicationUpdated;
        }

        /// <summary>
        /// Drops the partly counted window so frames around a pause are not averaged in.
        /// </summary>
        private static void OnApplicationResumed() {
            counterTimes = 0.0f;
            counterFrames = 0;
        }

        private static void OnApplicationUpdated() {
            if(isRunning && ApplicationManager.isApplicationStarted) {
                counterTimes += Time.deltaTime;

                if(++counterFrames >= frames) {
                    MeasurePipeline();
                }
            }
        }

        public static void StartAnalysis() {
            Reset();
            
            isRunning = true;
        }

        public static void StopAnalysis() {
            isRunning = false;
        }

        private static void Reset() {
            counterFrames = 0;
            counterSucceed = 0;
            counterTimes = 0.0f;
        }

        private static void ChangePipeline() {
            ChangePipeline(currentPipeline);
        }

        private static void ChangePipeline(int asset) {
            // Math.Range is given the requested index with the bounds 0 and the last asset index
            // before that asset is applied.
            currentPipeline = Math.Range(asset, 0, assets.Length - 1);
            GraphicsSettings.renderPipelineAsset = assets[currentPipeline];

            Events.OnPipelineChanged(currentPipeline);
        }

        private static void MeasurePipeline() {
            // Average frames per second over the window: 300 frames in 6.0 seconds gives 50, which
            // is not below 50 and so is no failure.
            var value = 1.0 / (counterTimes / counterFrames);
            counterTimes = 0.0f;
            counterFrames = 0;

            if(value < framesFailed) {
                allowPipelineUpgrade = false;
                counterSucceed = 0;
                ChangePipeline(currentPipeline + 1);
            }

            if(allowPipelineUpgrade && value > framesSucceed) {
                // Because of the post-increment, a move needs the seventh high measurement since
                // the counter was last cleared: counterSucceed reads 0 to 5 on the first six and 6
                // on the seventh. Reset, and so StartAnalysis, does not set allowPipelineUpgrade
                // again after a failure has cleared it.
                if(counterSucceed++ > succeedCount) {
                    counterSucceed = 0;
                    ChangePipeline(currentPipeline - 1);
                }
            }
        }

        public static int GetCurrentPipeline() {
            return currentPipeline;
        }
    }
}
