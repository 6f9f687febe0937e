using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// One row of the Missions screen: the mission's description, its progress as a bar and a
    /// count, its reward, and a check once it is completed and paid.
    /// </summary>
    public class MissionPanel : Node, IPoolable
    {
        public Text description;
        public Text progress;
        public Text reward;
        public Node progressBar;
        public Node check;

        public MissionsManager.Mission currentMission;

        /// <summary>
        /// Shows the progress already shown before, so that AnimateProgressBar can grow it to the
        /// current value. A completed mission shows its check only once its reward is received;
        /// until then AnimateComplete brings it in.
        /// </summary>
        public void Initialize(MissionsManager.Mission mission)
        {
            currentMission = mission;

            // The description holds {0}, filled with the value to reach: "Collect {0} coins".
            description.SetText(mission.description);
            description.SetData((int)mission.reachValue);
            reward.SetText("+" + (int)mission.reward);

            SetProgressValue(mission.lastShownValue);

            if (mission.rewardReceived)
            {
                check.Create();
                check.SetScale(1);
            }
            else
            {
                check.Destroy();
            }
        }

        /// <summary>
        /// Grows the bar from the shown value to the current one after the delay. A full bar
        /// takes 1 s and any growth at least 0.5 s; returns that length.
        /// </summary>
        public float AnimateProgressBar(float delay)
        {
            float from = currentMission.lastShownValue;
            float to = currentMission.currentValue;
            float length = Mathf.Max(0.5f, (to - from) / currentMission.reachValue);

            progressBar.Sequence(
                progressBar.Delay(delay, () =>
                {
                    Events.OnMissionProgressbarStarted(length);
                }),
                progressBar.Value(length, from, to, (value) =>
                {
                    SetProgressValue(value);
                }).SetEase(Ease.OutCirc),
                progressBar.Finish(() =>
                {
                    currentMission.Animate();
                })
            );

            return length;
        }

        /// <summary>
        /// The check pops in after the delay; the screen pays the reward 0.7 s after it starts.
        /// </summary>
        public void AnimateComplete(float delay)
        {
            check.Create();
            check.SetScale(0);

            check.Sequence(
                check.Delay(delay),
                check.Scale(0.3f, 1).SetEase(Ease.OutBack)
            );
        }

        protected void SetProgressValue(float value)
        {
            progressBar.SetProgress(value / currentMission.reachValue);
            progress.SetText((int)value + "/" + (int)currentMission.reachValue);
        }
    }
}
