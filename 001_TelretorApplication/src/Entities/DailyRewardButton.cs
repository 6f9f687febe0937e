/*
 * Draws one day tile of a seven-day reward track and keeps its look in step with the rewards
 * manager. Each tile compares its index with the manager's current index: earlier tiles are
 * Complete and later ones are Next. The matching tile is Current (claimable, with a looping
 * highlight and clicks enabled) when a reward is available, and Last (already claimed, shown as
 * today) otherwise. While the tile is enabled, reward-state events rerun this comparison.
 * Disabling the tile unsubscribes it and resets it to None, and clicking a Current tile moves it
 * to Last.
 */
using UnityEngine;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Managers;

namespace Telretor.Application.Entities
{
    public class DailyRewardButton : Button
    {
        public enum State
        {
            None,
            Complete,
            Last,
            Current,
            Next,
        }

        /// <summary>
        /// Changed only through ChangeState, which ignores a request for the state the tile already
        /// has.
        /// </summary>
        public State state;

        public Text day;
        public Text reward;
        public Node check;
        public Node coin;
        public Node background;
        public Node foreground;
        public Node highlight;

        public Color pastBackgroundColor;
        public Color pastForegroundColor;
        public Color nextBackgroundColor;
        public Color nextForegroundColor;
        public Color lastDayBackgroundColor;
        public Color lastDayForegroundColor;

        /// <summary>
        /// Zero-based day within the track. Index 6 gets the final-day colours.
        /// </summary>
        public int index;

        protected override void OnEnable()
        {
            base.OnEnable();
            Telretor.Events.RewardStateAvailable += OnRewardStateAvailable;
            Telretor.Events.RewardStateWaiting += OnRewardStateWaiting;

            highlight.SetFade(0);

            // The tile starts in None after a disable, so this first update always redraws it.
            if (RewardsManager.GetState() == RewardsManager.State.Available)
            {
                UpdateState(true);
            }
            else
            {
                UpdateState(false);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Telretor.Events.RewardStateAvailable -= OnRewardStateAvailable;
            Telretor.Events.RewardStateWaiting -= OnRewardStateWaiting;
            // Resetting to None ensures the next enable's ChangeState sees a different state and
            // redraws labels and colours.
            ChangeState(State.None);
            highlight.Destroy();
        }

        protected virtual void OnRewardStateAvailable()
        {
            UpdateState(true);
        }

        protected virtual void OnRewardStateWaiting()
        {
            UpdateState(false);
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();

            // Only a claimable tile reacts to clicks. Every other state ignores them here.
            switch (state)
            {
                case State.Current:
                    ChangeState(State.Last);
                    break;
            }
        }

        protected virtual void OnComplete()
        {
            SetInteractions(false);
        }

        protected virtual void OnLast()
        {
            SetInteractions(false);
            // The looping highlight belongs to the claimable state only.
            highlight.Destroy();
        }

        protected virtual void OnCurrent()
        {
            SetInteractions(true);

            // The highlight pulses to full opacity and back, 0.5 s each way, and loops until
            // OnLast or a disable destroys it.
            highlight.Create();
            highlight.SetFade(0);

            highlight.Sequence
            (
                highlight.Fade(0.5f, 1.0f),
                highlight.Fade(0.5f, 0.0f),
                highlight.Loops()
            );
        }

        protected virtual void OnNext()
        {
            SetInteractions(false);
        }

        protected virtual void OnStateUpdated()
        {
            // Day numbers continue across circles: index 2 in circle 1 shows "Day 10" (2 + 1 + 7).
            day.SetText("Day " + (index + 1 + (7 * RewardsManager.GetCurrentCircle())));

            if(RewardsManager.GetCurrentCircle() > 0)
            {
                // After the first circle, rewards follow a formula. Circle 1, index 0 gives 2500 +
                // 500 + 0 = 3000. Circle 2, index 6 gives 5000 + 3500 + 1000 = 9500.
                int number = 2500 * RewardsManager.GetCurrentCircle() + 500 * (index + 1) + 1000 * (RewardsManager.GetCurrentCircle() - 1);
                reward.SetText("+" + GetNumberString(number));
            }
            else
            {
                // The first circle uses the per-step reward values stored in the manager.
                reward.SetText("+" + GetNumberString(RewardsManager.GetStepValues(index).stepRewardCurrency));
            }

            switch (state)
            {
                case State.Complete:
                    foreground.SetColor(pastForegroundColor);
                    background.SetColor(pastBackgroundColor);
                    check.Create();
                    break;

                case State.Last:
                    foreground.SetColor(pastForegroundColor);
                    background.SetColor(pastBackgroundColor);
                    check.Create();
                    // Overrides the day number set above, so the claimed tile reads "Today!".
                    day.SetText("Today!");
                    break;

                case State.Current:
                    foreground.SetColor(nextForegroundColor);
                    background.SetColor(nextBackgroundColor);
                    check.Destroy();
                    day.SetText("Today!");
                    break;

                case State.Next:

                    check.Destroy();

                    switch (index)
                    {
                        // The last day of the week uses its own colours.
                        case 6:
                            foreground.SetColor(lastDayForegroundColor);
                            background.SetColor(lastDayBackgroundColor);
                            break;
                        default:
                            foreground.SetColor(nextForegroundColor);
                            background.SetColor(nextBackgroundColor);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// If the state is unchanged, nothing happens. Otherwise labels and colours refresh before
        /// the state-specific hook runs.
        /// </summary>
        protected virtual void ChangeState(State state)
        {
            if (this.state != state)
            {
                this.state = state;

                OnStateUpdated();

                switch (this.state)
                {
                    case State.Complete:
                        OnComplete();
                        break;
                    case State.Last:
                        OnLast();
                        break;
                    case State.Current:
                        OnCurrent();
                        break;
                    case State.Next:
                        OnNext();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the claimed look directly, without changing state. It removes the highlight,
        /// pops the check mark from scale 0 to 1 over 0.2 s with a bounce, and sets the past
        /// colours and the "Today!" label.
        /// </summary>
        public virtual void TurnOffButton()
        {
            highlight.Destroy();

            check.Create();
            check.SetScale(0);

            check.Sequence
            (
                check.Scale(0.2, 1).SetEase(Ease.OutBounce)
            );

            foreground.SetColor(pastForegroundColor);
            background.SetColor(pastBackgroundColor);

            day.SetText("Today!");
        }

        /// <summary>
        /// Abbreviates with at most one decimal: 999 stays "999", 2500 gives "2.5K", 3000 gives
        /// "3K", and 1500000 gives "1.5M".
        /// </summary>
        protected string GetNumberString(int number)
        {
            if (number >= 1000000)
                return (number / 1000000f).ToString("0.#") + "M";
            else if (number >= 1000)
                return (number / 1000f).ToString("0.#") + "K";
            return number.ToString();
        }

        /// <summary>
        /// Exactly one of the three index comparisons below holds, so each call requests a single
        /// state.
        /// </summary>
        protected virtual void UpdateState(bool isAvailable = false)
        {
            if (index == RewardsManager.GetCurrentIndex())
            {
                if (isAvailable)
                {
                    ChangeState(State.Current);
                }
                else
                {
                    ChangeState(State.Last);
                }
            }

            if (index < RewardsManager.GetCurrentIndex())
            {
                ChangeState(State.Complete);
            }

            if (index > RewardsManager.GetCurrentIndex())
            {
                ChangeState(State.Next);
            }
        }
    }
}
