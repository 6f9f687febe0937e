/*
 * Drives Spine playback for a node that may carry a SkeletonAnimation, a SkeletonGraphic or both,
 * and applies each call to whichever is present. The start and add overloads fill in a default
 * track and loop flag, then pass down to one full overload that also hooks the event forwarder
 * and, when a callback is given, the completion handler. The single completeAction field is shared
 * by both components and every track, so a newer call replaces the callback of any earlier one.
 * Reset, pause and resume act on all tracks at once.
 */
using System;
using Esoteric.Spine;
using Esoteric.Spine.Unity;

namespace Telretor.Entities
{
	public class Spine : Node
	{
		/// <summary>
		/// Set in Awake only when the matching component is on this object; otherwise it stays null
		/// and the methods skip it.
		/// </summary>
		protected SkeletonAnimation skeletonAnimation;
		protected SkeletonGraphic skeletonGraphic;
		protected Action completeAction;

		protected virtual void Awake()
		{
			if (GetComponent<SkeletonAnimation>()) skeletonAnimation = GetComponent<SkeletonAnimation>();
			if (GetComponent<SkeletonGraphic>()) skeletonGraphic = GetComponent<SkeletonGraphic>();

			// A node that is not yet created and is flagged disableOnStart only gets
			// Destroy(false); every other node is destroyed and then created.
			if (!isCreated && disableOnStart)
			{
				Destroy(false);
				return;
			}

			Destroy(false);
			Create(true);
		}

		/// <summary>
		/// Overridden without calling base, so the base Start never runs for this class.
		/// </summary>
		protected override void Start()
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected virtual void OnSpineEvent(TrackEntry entry, Event e)
		{
			// The track entry is not used; the event is passed on as its ToString() text.
			Events.OnSpineEvent(e.ToString());
		}

		protected virtual void OnSpineComplete(TrackEntry entry)
		{
			// Runs on each completion reported by a subscribed AnimationState, on any track of
			// either component, so it may fire more than once per call.
			completeAction?.Invoke();
		}

		public virtual void Reset()
		{
			// Tracks are cleared first so that no playing animation applies its pose again over
			// the setup pose.
			StopAnimations();

			skeletonAnimation?.skeleton?.SetSlotsToSetupPose();
			skeletonAnimation?.skeleton?.SetBonesToSetupPose();
			skeletonAnimation?.skeleton?.SetToSetupPose();

			skeletonGraphic?.Skeleton?.SetSlotsToSetupPose();
			skeletonGraphic?.Skeleton?.SetBonesToSetupPose();
			skeletonGraphic?.Skeleton?.SetToSetupPose();
		}

		public virtual void StartAnimation(int index, string name, bool loop, Action action)
		{
			// Stored even when null, which clears an earlier callback; a completion handler
			// subscribed by that earlier call stays attached and then invokes nothing.
			completeAction = action;

			if (skeletonAnimation != null && skeletonAnimation.state != null)
			{
				skeletonAnimation.state.SetAnimation(index, name, loop);
				// Removing before adding keeps exactly one OnSpineEvent handler, however many
				// times animations are started.
				skeletonAnimation.AnimationState.Event -= OnSpineEvent;
				skeletonAnimation.AnimationState.Event += OnSpineEvent;

				if (action != null)
				{
					skeletonAnimation.AnimationState.Complete -= OnSpineComplete;
					skeletonAnimation.AnimationState.Complete += OnSpineComplete;
				}
			}

			// Checked on its own, so with both components present the same animation plays on
			// each.
			if (skeletonGraphic != null && skeletonGraphic.AnimationState != null)
			{
				skeletonGraphic.AnimationState.SetAnimation(index, name, loop);
				skeletonGraphic.AnimationState.Event -= OnSpineEvent;
				skeletonGraphic.AnimationState.Event += OnSpineEvent;

				if (action != null)
				{
					skeletonGraphic.AnimationState.Complete -= OnSpineComplete;
					skeletonGraphic.AnimationState.Complete += OnSpineComplete;
				}
			}
		}

		public virtual void StartAnimation(int index, string name, Action action)
		{
			StartAnimation(index, name, false, action);
		}

		/// <summary>
		/// Overloads without an index use track 0, and those without a loop flag play once.
		/// </summary>
		public virtual void StartAnimation(string name, Action action = null)
		{
			StartAnimation(0, name, false, action);
		}

		public virtual void StartAnimation(int index, string name, bool loop)
		{
			StartAnimation(index, name, loop, null);
		}

		public virtual void StartAnimation(string name, bool loop)
		{
			StartAnimation(0, name, loop);
		}

		public virtual void StartAnimation(string name)
		{
			StartAnimation(0, name, false);
		}

		public virtual void AddAnimation(int index, string name, bool loop, Action action)
		{
			// Replaces the shared callback at once, so the callback of the entry already playing
			// is swapped for this one.
			completeAction = action;

			if (skeletonAnimation != null && skeletonAnimation.state != null)
			{
				// Queued behind the track's current entry with delay 0 instead of replacing it.
				// Unlike StartAnimation, this does not hook OnSpineEvent.
				skeletonAnimation.state.AddAnimation(index, name, loop, 0f);

				if (action != null)
				{
					skeletonAnimation.AnimationState.Complete -= OnSpineComplete;
					skeletonAnimation.AnimationState.Complete += OnSpineComplete;
				}
			}

			if (skeletonGraphic != null && skeletonGraphic.AnimationState != null)
			{
				skeletonGraphic.AnimationState.AddAnimation(index, name, loop, 0f);

				if (action != null)
				{
					skeletonGraphic.AnimationState.Complete -= OnSpineComplete;
					skeletonGraphic.AnimationState.Complete += OnSpineComplete;
				}
			}
		}

		public virtual void AddAnimation(int index, string name, Action action)
		{
			AddAnimation(index, name, false, action);
		}

		public virtual void AddAnimation(string name, Action action = null)
		{
			AddAnimation(0, name, false, action);
		}

		public virtual void AddAnimation(int index, string name, bool loop)
		{
			AddAnimation(index, name, loop, null);
		}

		public virtual void AddAnimation(string name, bool loop)
		{
			AddAnimation(0, name, loop);
		}

		public virtual void AddAnimation(string name)
		{
			AddAnimation(0, name, false);
		}

		/// <summary>
		/// Clears only this track; the other tracks keep playing.
		/// </summary>
		public virtual void StopAnimation(int index)
		{
			skeletonAnimation?.state?.ClearTrack(index);
			skeletonGraphic?.AnimationState?.ClearTrack(index);
		}

		public virtual void StopAnimations()
		{
			skeletonAnimation?.state?.ClearTracks();
			skeletonGraphic?.AnimationState?.ClearTracks();
		}

		public virtual void PauseAnimations()
		{
			if (skeletonAnimation != null)
			{
				// A track time scale of 0 freezes the track in place without clearing it. Empty track
				// slots (a stopped track, or an unused one below a higher track) are skipped.
				foreach (var track in skeletonAnimation.state.Tracks) if (track != null) track.timeScale = 0.0f;
			}

			if (skeletonGraphic != null)
			{
				foreach (var track in skeletonGraphic.AnimationState.Tracks) if (track != null) track.timeScale = 0.0f;
			}
		}

		/// <summary>
		/// Every existing track goes back to scale 1 rather than to its speed before the pause.
		/// </summary>
		public virtual void ResumeAnimations()
		{
			if (skeletonAnimation != null)
			{
				foreach (var track in skeletonAnimation.state.Tracks) if (track != null) track.timeScale = 1.0f;
			}

			if (skeletonGraphic != null)
			{
				foreach (var track in skeletonGraphic.AnimationState.Tracks) if (track != null) track.timeScale = 1.0f;
			}
		}

		public virtual void SetSkin(string name)
		{
			skeletonAnimation?.skeleton.SetSkin(name);
			// Resetting the slots after changing the skin makes the new skin's attachments show.
			skeletonAnimation?.skeleton.SetSlotsToSetupPose();

			skeletonGraphic?.Skeleton.SetSkin(name);
			skeletonGraphic?.Skeleton.SetSlotsToSetupPose();
		}
	}
}
