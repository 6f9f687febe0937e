/*
 * Runs the end-of-run screen: it appears on the finish state, hides on menu and settings, and
 * counts the collected-coin label down to zero as coins move to the total. Coin transfer comes in
 * two events. The counter-start event locks the settings button, and the transfer-start event
 * fires a coin particle and tweens the label. The panel pop-in and the settings button's delayed
 * entrance are both skipped when the previous state was Settings. Returning from settings
 * therefore shows the screen at full size without replaying animations.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

using Telretor.Entities;
using Telretor.Platform;
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    public class Finish : Screen
    {
        [Header("Finish References")]
        public Text textCoinsCollected;
        public Node coinIcon;
        public Button settings;
        public Node parent;

        public override void Subscribe()
        {
            Events.MenuState += OnMenuState;
            Events.FinishState += OnFinishState;
            Events.SettingsState += OnSettingsState;

            Events.LevelProgressUpdated += OnLevelProgressUpdated;
            Events.CoinTransferStart += OnCoinTransferStart;
            Events.CoinToCounterStart += OnCoinToCounterStart;
        }

        public override void Unsubscribe()
        {
            Events.MenuState -= OnMenuState;
            Events.FinishState -= OnFinishState;
            Events.SettingsState -= OnSettingsState;

            Events.LevelProgressUpdated -= OnLevelProgressUpdated;
            Events.CoinTransferStart -= OnCoinTransferStart;
            Events.CoinToCounterStart -= OnCoinToCounterStart;
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            SettingsButtonAnimation();
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();

            // Fills the label with the run's coin total once the show transition has finished.
            textCoinsCollected.SetData(CounterManager.values.currencyGame);
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        protected void OnCoinToCounterStart()
        {
            // Blocks opening settings while coins are moving. SettingsButtonAnimation turns
            // interactions back on the next time the screen shows.
            settings.SetInteractions(false);
        }

        protected virtual void OnCoinTransferStart()
        {
            // With no coins collected, no particle is fired, but the label tween below still runs.
            if(CounterManager.values.currencyGame > 0)
            {
                // Places the particle origin 200 units above the coin icon's anchored position.
                Events.OnCoinsParticle(coinIcon.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 200));
            }

            // Tweens from the run's coin count down to 0 over coinToCounterTime. Each value is
            // cast to int, which truncates, so 40 coins show 39 as soon as the value drops to
            // 39.9.
            this.Sequence(
                this.Value(SettingsManager.application.coinToCounterTime, CounterManager.values.currencyGame, 0.0, (float v) =>
                {
                    textCoinsCollected.SetData((int)v);
                })
            );
        }

        protected virtual void OnMenuState()
        {
            Hide();
        }

        protected virtual void OnFinishState()
        {
            Show();

            if(StatesManager.previousState != StatesManager.State.Settings)
            {
                AnimateShow();
            }

            // Runs on every entry to the finish state, including returns from settings.
            Notifications.Connect();
        }

        protected virtual void OnSettingsState()
        {
            Hide();
        }

        protected virtual void OnLevelProgressUpdated()
        {

        }

        public virtual void OnSettingsButtonClicked()
        {
            StatesManager.ChangeState(StatesManager.State.Settings);
        }

        public virtual void OnServicesButtonClicked()
        {
            global::Telretor.Platform.Services.ShowLeaderboards(null);
        }

        public virtual void OnFacebookButtonClicked()
        {
            Media.OpenPublisherFacebook();
        }

        public virtual void OnInstagramButtonClicked()
        {
            Media.OpenPublisherInstagram();
        }

        protected void SettingsButtonAnimation()
        {
            settings.SetInteractions(true);

            if(StatesManager.previousState != StatesManager.State.Settings)
            {
                // Hidden first so it can appear 0.7 seconds later and scale up from zero.
                settings.Deactivate();

                this.Sequence(
                    this.Delay(0.7f, delegate
                    {
                        settings.Activate();

                        settings.SetScale(0.0);
                        settings.Sequence(
                            settings.Scale(0.1f, 1.0));
                    })
                );
            }
            else
            {
                settings.Activate();
                settings.SetScale(1.0);
            }
        }

        protected void AnimateShow()
        {
            ScaleFromZero(parent, 0.0f, 0.3f);
        }
    }
}
