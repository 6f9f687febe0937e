/*
 * Runs slow motion by tweening Time.timeScale down to a target scale, holding it, then tweening it
 * back to 1. A rotation request triggers it with fixed timings. The state flag follows the
 * SlowMotionStarted and SlowMotionFinished events, which the sequence raises itself, and Start and
 * Finish use that flag to decide whether to act.
 */
using DG.Tweening;

using UnityEngine;

using Telretor;
using Telretor.Entities.Attributes;

using Telretor.Application;

namespace Telretor.Application.Managers {
	public static class SlowmotionManager {
        #region FIELDS
		public static bool state;
        #endregion

		public static void Initialize() {
			Subscribe();
		}

		#region Events
		private static void Subscribe() {
			Events.SlowMotionStarted += OnSlowMotionStarted;
			Events.SlowMotionFinished += OnSlowMotionFinished;
			Events.ActionRotationRequest += OnActionRotationRequest;
		}

		private static void OnActionRotationRequest() {
			// Ramps down to 0.05 over 0.8 seconds, holds for 2 seconds, then ramps back up over
			// 0.5 seconds.
			Start(0.8f, 0.5f, 2.0f, 0.05f);
		}

		private static void OnSlowMotionStarted() {
			state = true;
		}

		private static void OnSlowMotionFinished() {
			state = false;
		}
		#endregion

		#region Slowmotion
		public static void Start(float startTime, float finishTime, float pauseTime, float scale) {
			// The flag is set by the SlowMotionStarted handler, which the sequence's first
			// callback triggers, so a second Start while slowed is ignored. The finish event fires
			// before the ramp back up, so a Start during that last ramp is accepted.
			if(!Managers.SlowmotionManager.state) {
				DOTween.Sequence()
					.AppendCallback(() => { Events.OnSlowMotionStarted(); })
					.Append(DOTween.To((value) => {
						Time.timeScale = value;
						// Scales the physics step from 1/60 s by the same factor so physics keeps
						// pace with the slower time. At a scale of 0.05 the step is about 0.00083
						// s.
						Time.fixedDeltaTime = 0.016666668f * value;
					}, 1.0f, scale, startTime))
					.AppendInterval(pauseTime)
					.AppendCallback(() => { Events.OnSlowMotionFinished(); })
					.Append(DOTween.To((value) => {
						Time.timeScale = value;
						Time.fixedDeltaTime = 0.016666668f * value;
					}, scale, 1.0f, finishTime))
				.SetUpdate(true).SetId("slowmotion");
			}
		}

		public static void Finish() {
			if(Managers.SlowmotionManager.state) {
				// Kills without completing, so the remaining callbacks, including the finish
				// event, do not run. That is why the event is raised by hand below.
				DOTween.Kill("slowmotion", false);

				Time.timeScale = 1.0f;
				Time.fixedDeltaTime = 0.016666668f;

				Events.OnSlowMotionFinished();
			}
		}
		#endregion
	}
}
