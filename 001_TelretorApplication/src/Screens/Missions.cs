/*
 * Runs the missions screen. On the missions state event it shows, rebuilds one pooled panel per
 * mission and plays a timed entry: panels scale in, progress bars that grew since last shown fill,
 * and completed missions with a pending reward play an effect and then receive it. A single
 * running float delay threads through these steps so each starts after the previous one, and the
 * closing button appears last. Update writes the remaining time every frame. A successful rewarded
 * ad resets the missions, and the reset event shrinks the old panels before rebuilding them.
 */
using DG.Tweening;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Entities.Shortcuts;
using Telretor.Managers;
using Telretor.Platform;
using System.Collections.Generic;
using System.Linq;
using Tweener = Telretor.Entities.Tweener;

namespace Telretor.Application.Screens
{
	public class Missions : Screen
	{
		public Node parent;

		public Node missionsParent;
		public Node mainLabel;
		public Text timeLeftText;
		public Node timerParent;
		public Node buttonOK;
		public Node nextText;
		public Node okText;
		public Node nextMissionsButton;
		public Node backButton;

		/// <summary>
		/// Panels currently shown, in display order; UpdateInfo destroys and refills this list on
		/// each rebuild.
		/// </summary>
		protected List<MissionPanel> missionPanels = new List<MissionPanel>();

		public override void Subscribe()
		{
			Events.MissionsState += OnMissions;
			Events.MissionsReseted += OnMissionReseted;
		}

		public override void Unsubscribe()
		{
			Events.MissionsState -= OnMissions;
			Events.MissionsReseted -= OnMissionReseted;
		}

		protected override void OnStartShowing()
		{
			base.OnStartShowing();

			// When the screen is opened from the menu with no active mission, the OK button gives
			// way to the ad-backed next-missions button and a back button, and OnFinishHiding
			// deactivates both again.
			if (IsShowNextMissionsButton())
			{
				buttonOK.Deactivate();
				nextMissionsButton.Activate();
				backButton.Activate();
			}

			nextText.Deactivate();
			okText.Deactivate();
			// After a lost or completed level the closing button reads as next, otherwise as OK.
			if (StatesManager.previousState == StatesManager.State.Lose || StatesManager.previousState == StatesManager.State.Complete)
			{
				nextText.Activate();
			}
			else
			{
				okText.Activate();
			}
		}

		protected override void OnFinishShowing()
		{
			base.OnFinishShowing();
		}

		protected override void OnStartHiding()
		{
			base.OnStartHiding();
		}

		protected override void OnFinishHiding()
		{
			base.OnFinishHiding();
			nextMissionsButton.Deactivate();
			backButton.Deactivate();
		}

		protected virtual void OnMissions()
		{
			Show();
			UpdateInfo();
			AnimateShow();
		}

		protected void OnMissionReseted()
		{
			float delay = 0;
			// Shrinks panels bottom-up, 0.1 s apart. With three panels, the last one starts at 0,
			// the first at 0.2 s, and delay ends at 0.3 s.
			for (var i = missionPanels.Count - 1; i >= 0; i--)
			{
				missionPanels[i].StopTweens(false, false);
				missionPanels[i].Sequence(
					missionPanels[i].Delay(delay),
					missionPanels[i].Scale(0.15f, 0)
				);
				delay += 0.1f;
			}

			// The extra 0.05 s lets the last 0.15 s shrink finish before the rebuild; with three
			// panels, 0.2 + 0.15 = 0.35 s.
			delay += 0.05f;
			this.Sequence(
				this.Delay(delay, () =>
				{
					UpdateInfo();
					float panelsDelay = 0;
					AnimateMissionPanels(ref panelsDelay);
				})
			);

			// OnStartShowing may have deactivated OK in favour of the next-missions button, so OK
			// is brought back to scale in after the rebuild.
			if (!buttonOK.isActiveAndEnabled)
			{
				buttonOK.Activate();
				ScaleFromZero(buttonOK, delay + 0.1f);
			}
		}

		public void UpdateInfo()
		{
			missionPanels.ForEach(panel =>
			{
				panel.Destroy();
			});

			missionPanels.Clear();

			List<MissionsManager.Mission> missions = MissionsManager.GetMissions();
			// Scores each mission 0 to 2, with a point for completed and a point for reward
			// received, so rewarded missions come first; OrderByDescending is stable, so ties keep
			// the manager's order.
			missions = missions.OrderByDescending(mission =>
			{
				var value = 0;
				if (mission.completed)
				{
					value++;
				}
				if (mission.rewardReceived)
				{
					value++;
				}

				return value;
			})
			.ToList();

			for (var i = 0; i < missions.Count; i++)
			{
				var missionPanel = PoolsManager.CreateElement<MissionPanel>();
				missionPanel.Initialize(missions[i]);
				missionPanel.SetParent(missionsParent, false);
				// Panels stack 180 units apart downward, so the third (i = 2) sits at y = -360.
				missionPanel.SetPosition(UnityEngine.Vector3.down * 180 * i);

				missionPanels.Add(missionPanel);
			}
		}

		protected void Update()
		{
			// Integer division splits seconds into hours, minutes and seconds, so 3725 gives 1, 2
			// and 5.
			int remainingTime = MissionsManager.GetRemainingTime();
			timeLeftText.SetData(
				Times.Decorate(remainingTime / 60 / 60),
				Times.Decorate((remainingTime / 60) % 60),
				Times.Decorate(remainingTime % 60)
			);
		}

		public void AnimateShow()
		{
			float delay = 0.1f;
			// From None or Menu, the header, timer and panels scale in one by one; from any other
			// state, the whole parent fades in over 0.4 s instead.
			switch (StatesManager.previousState)
			{
				case StatesManager.State.None:
				case StatesManager.State.Menu:
					ScaleFromZero(mainLabel);
					ScaleFromZero(timerParent, 0.1f);
					AnimateMissionPanels(ref delay);

					break;

				default:
					parent.SetFade(0);
					parent.Sequence(
						parent.Fade(0.4f, 1).SetEase(Ease.OutQuad)
					);

					delay += 0.4f;
					break;
			}

			foreach (var missionPanel in missionPanels)
			{
				// Only missions whose value rose since last shown animate. Each adds 0.4 s, the
				// duration AnimateProgressBar returns and 0.1 s, so bars fill one after another.
				if (missionPanel.currentMission.currentValue > missionPanel.currentMission.lastShownValue)
				{
					delay += 0.4f;
					delay += missionPanel.AnimateProgressBar(delay) + 0.1f;
				}
			}

			bool isSomeMissionComplete = false;
			foreach (var missionPanel in missionPanels)
			{
				// Each pending reward plays its effect 0.2 s after the previous one and is
				// received 0.7 s after its effect starts; the extra 0.7 s below waits for the last
				// one.
				if (missionPanel.currentMission.completed && !missionPanel.currentMission.rewardReceived)
				{
					isSomeMissionComplete = true;
					missionPanel.AnimateComplete(delay);
					missionPanel.Sequence(
						missionPanel.Delay(delay + 0.7f, () =>
						{
							missionPanel.currentMission.ReceiveReward();
						})
					);

					delay += 0.2f;
				}
			}

			if (isSomeMissionComplete)
			{
				delay += 0.7f;
			}

			if (IsShowNextMissionsButton())
			{
				ScaleFromZero(nextMissionsButton, delay + 0.05f);
			}
			else
			{
				ScaleFromZero(buttonOK, delay + 0.1f);
			}
		}

		protected void AnimateMissionPanels(ref float delay)
		{
			foreach (MissionPanel missionPanel in missionPanels)
			{
				delay += 0.1f;
				ScaleFromZero(missionPanel, delay);
			}
		}

		/// <summary>
		/// True only when the screen was opened from the menu and no mission is active.
		/// </summary>
		protected virtual bool IsShowNextMissionsButton()
		{
			return StatesManager.previousState == StatesManager.State.Menu && !MissionsManager.IsAnyMissionActive();
		}

		public void OnNextMissionClicked()
		{
			// Only Succeed and Failed are handled, so any other ad result leaves the screen
			// unchanged.
			Ad.Show(Ad.Type.Incentivized, (result) =>
			{
				switch (result)
				{
					case Ad.Result.Succeed:
						MissionsManager.ResetMissions();
						nextMissionsButton.Deactivate();
						backButton.Deactivate();
						break;

					case Ad.Result.Failed:
						nextMissionsButton.GetComponent<AdButton>().Shake();
						break;
				}
			});
		}

		public void OnNextButtonClicked()
		{
			// Saves missions and counters before leaving. It returns to the menu from None or Menu
			// and to the finish state otherwise, changing state only once the hide completes.
			MissionsManager.Save();
			CounterManager.Save();
			switch (StatesManager.previousState)
			{
				case StatesManager.State.None:
					Hide(() =>
					{
						StatesManager.ChangeState(StatesManager.State.Menu);
					});
					break;

				case StatesManager.State.Menu:
					Hide(() =>
					{
						StatesManager.ChangeState(StatesManager.State.Menu);
					});
					break;

				default:
					Hide(() =>
					{
						StatesManager.ChangeState(StatesManager.State.Finish);
					});
					break;
			}
		}
	}
}
