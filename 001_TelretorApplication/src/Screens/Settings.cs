/*
 * Shows a settings panel when the SettingsState event fires, then scales and fades it in. Each
 * start of showing rebuilds visibility. The no-ads entry follows the ad state, the privacy and
 * restore button widths depend on whether privacy settings are available, and the vibration toggle
 * exists only where vibration is available. The vertical layout group is enabled only while rows
 * change: from the start of showing until it finishes, and around removing the no-ads entry.
 * Buying or restoring the noads product disables ads through RemoveAD, and closing returns to the
 * previous state.
 */
using UnityEngine;
using UnityEngine.UI;
using Telretor.Entities;
using Telretor.Platform;
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Application.Entities;

namespace Telretor.Application.Screens
{
    public class Settings : Screen
    {
        public Node parent;

        public VerticalLayoutGroup layout;
        public Node vibrationToggle;

        public Node noAds, privacyRestoreContainer;
        public AugmentedButton privacyButton, restoreButton;
        public override void Subscribe()
        {
            Events.SettingsState += OnSettingsState;
        }

        public override void Unsubscribe()
        {
            Events.SettingsState -= OnSettingsState;
        }

        #region Animations

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            // Stays enabled for the duration of the show so the rows rearrange around the items
            // toggled below, and is switched off again in OnFinishShowing.
            layout.enabled = true;

            CheckNoAds();
            restoreButton.Deactivate();

            if (Permissions.IsPrivacySettingsAvailable() == false)
            {
                DeactivatePrivacyButton();
            }
            else
            {
                ActivatePrivacyButton();
            }
            

            if(Vibration.Available())
            {
                vibrationToggle.Create();
            }
            else
            {
                vibrationToggle.Destroy();
            }
            
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();

            layout.enabled = false;
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        #endregion

        #region Events

        protected virtual void OnSettingsState()
        {
            Show();

            AnimateShow();
        }

        protected virtual void CheckNoAds()
        {
            if (Ad.state == Ad.State.Enabled)
            {
                noAds.Activate();
            }
            else
            {
                noAds.Deactivate();
            }
        }

        protected virtual void DeactivatePrivacyButton()
        {
            privacyButton.Deactivate();

            // Without the privacy button, the restore button's layers span the full parent width.
            restoreButton.foreground.SetWidth(restoreButton.GetParent().GetWidth());
            restoreButton.background.SetWidth(restoreButton.GetParent().GetWidth());
        }

        protected virtual void ActivatePrivacyButton()
        {
            privacyButton.Activate();

            if(restoreButton.gameObject.activeSelf == true)
            {
                var spacing = restoreButton.GetParent().GetComponent<HorizontalLayoutGroup>().spacing;
                // When both buttons share the row, each gets half the parent width minus the
                // layout spacing. For example, a parent of 600 with spacing 20 gives 280.
                var width = restoreButton.GetParent().GetWidth() / 2f - spacing;
                
                restoreButton.foreground.SetWidth(width);
                restoreButton.background.SetWidth(width);

            }
            else
            {
                // When the restore button is inactive, the privacy button alone takes the whole
                // parent width.
                privacyButton.foreground.SetWidth(restoreButton.GetParent().GetWidth());
                privacyButton.background.SetWidth(restoreButton.GetParent().GetWidth());
            }
        }

        public virtual void OnLeaderBoardsButtonClicked()
        {
            Services.ShowLeaderboards(null);
        }
        
        public virtual void OnRestorePurchasesButtonClicked()
        {
            Purchases.Restore(delegate (Purchases.Result result, string id)
            {
                // Only a restored purchase with the noads id removes ads. Other results and ids
                // are ignored.
                if(result == Purchases.Result.Purchase && id == "noads")
                {
                    RemoveAD();
                }
            });
        }

        public virtual void OnPrivacyButtonClicked()
        {
            Permissions.ShowPrivacySettings();
        }

        public virtual void OnNoAdsButtonClicked()
        {
            Purchases.Purchase("noads", delegate(Purchases.Result result)
            {
                switch(result)
                {
                    // Result values other than Purchase and Error do nothing.
                    case Purchases.Result.Purchase:

                        RemoveAD();

                        break;

                    case Purchases.Result.Error:

                        noAds.GetComponent<Telretor.Application.Entities.AdButton>().Shake();

                    break;
                }
            });
        }

        public virtual void OnFacebookButtonClicked()
        {
            Media.OpenPublisherFacebook();
        }

        public virtual void OnInstagramButtonClicked()
        {
            Media.OpenPublisherInstagram();
        }

        public virtual void OnCloseButtonClicked()
        {
            Hide(delegate
            {
                StatesManager.ChangeStateToPrevious();
            });
        }
        #endregion

        #region Animations

        private void AnimateShow()
        {
            ScaleFromZero(parent, 0f, 0.3f);

            // The fade starts at 0 and runs alongside the scale-up over the same 0.3 s.
            parent.SetFade(0f);

            parent.Sequence(
                parent.Fade(0.3f, 1f).SetEase(Ease.OutCubic));
        }

        #endregion

        #region Logic

        private void RemoveAD()
        {
            Ad.ChangeState(Ad.State.Disabled);

            // The layout group is re-enabled so the remaining rows close the gap left by noAds. It
            // is disabled again in the completion callback of a sequence that holds nothing else.
            layout.enabled = true;

            noAds.Deactivate();

            Sequence(
                Complete(delegate
                {
                    layout.enabled = false;
                }));
        }

        #endregion
    }
}
