/*
 * Presents a revive offer when the ReviveState event fires. Showing fills the result texts for the
 * current game mode, loads the equipped skin and hat onto the preview character, raises its render
 * queue, starts the skip delay and plays the entry animation. The revive button plays an
 * incentivized ad: success hides the screen, switches to the Tutorial state and raises the
 * revive-succeeded event, while failure shakes the continue button. Skipping hides the screen and
 * switches to the Lose state.
 */
using DG.Tweening;
using Telretor.Platform;
using Telretor.Entities;
using UnityEngine;
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    public class Revive : Screen
    {
        public Node parent;
        public Node textsEndless, textsRace, crown;
        public Text textDistance, textProgress, textBestDistance, textNewBest, textCoinsCollected;
        public Node characterNode;
        public Node continueButton, skipButton;
        public Text textTimer;
        public float timerMax;
        public Color defaultDistanceColor, newBestDistanceColor;

        public Renderer characterRenderer;
        public Renderer hatRenderer;

        /// <summary>
        /// Captured once in Awake so every show animates back to the same resting pose instead of
        /// compounding the 0.8 scale and -15 offset that AnimateShow applies.
        /// </summary>
        protected float characterDefaultScale, characterDefaultRotationY;

        #region Monobehaviour

        protected void Awake()
        {
            characterDefaultScale = characterNode.GetScale();
            characterDefaultRotationY = characterNode.GetRotationY();
        }

        #endregion

        #region Logic

        public override void Subscribe()
        {
            Events.ReviveState += OnReviveState;
        }

        public override void Unsubscribe()
        {
            Events.ReviveState -= OnReviveState;
        }

        #endregion

        #region Interface

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            UpdateTexts();
            UpdateCharacter();
            SetCharacterOrderOverUI();

            StartTimer();

            AnimateShow();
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
        }

        #endregion

        #region Events

        protected virtual void OnReviveState()
        {
            Show();
        }

        protected void StartTimer()
        {
            // Removed first so skipping is impossible until the delay finishes; the timer text is
            // shown until then, and destroyed and the button created together in the callback.
            skipButton.Destroy();
            textTimer.Create();

            Sequence(
                Delay(timerMax),
                Finish(() =>
                {
                    textTimer.Destroy();

                    skipButton.Create();
                }));
        }

        public void OnReviveButtonClick()
        {
            // Result values other than Succeed and Failed fall through with no effect, leaving the
            // screen as it is.
            Ad.Show(Ad.Type.Incentivized, delegate(Ad.Result result)
            {
                switch(result)
                {
                    case Ad.Result.Succeed:

                        Hide(delegate
                        {
                            // Runs inside the hide callback, so the state changes only after the
                            // screen has finished hiding, and before the revive event is raised.
                            StatesManager.ChangeState(StatesManager.State.Tutorial);

                            Events.OnGameReviveSucceed();
                        });

                    break;

                    case Ad.Result.Failed:

                        continueButton.GetComponent<Entities.AdButton>().Shake();

                    break;
                }
            });
        }

        public void OnSkipButtonClick()
        {
            Hide(delegate
            {
                StatesManager.ChangeState(StatesManager.State.Lose);
            });
        }

        #endregion

        #region Logic

        protected void SetCharacterOrderBehindUI()
        {
            characterRenderer.material.renderQueue = 2000;
            hatRenderer.material.renderQueue = 2000;
        }

        protected void SetCharacterOrderOverUI()
        {
            // Unity draws materials in ascending renderQueue order, so 4101 makes the character
            // and hat draw after materials in lower queues.
            characterRenderer.material.renderQueue = 4101;
            hatRenderer.material.renderQueue = 4101;
        }

        /// <summary>
        /// Takes the mesh of the currently selected skin and hat items and copies _BaseColor from
        /// the shared Player and Hats materials, so the preview matches the in-game look.
        /// </summary>
        protected void UpdateCharacter()
        {
            characterRenderer.GetComponent<SkinnedMeshRenderer>().sharedMesh = ItemsManager.GetStructure(ItemsManager.ItemType.Skin).currentItem.data.GetMesh();
            characterRenderer.GetComponent<SkinnedMeshRenderer>().material.SetColor("_BaseColor", Telretor.Managers.MaterialsManager.GetMaterialByName("Player").GetColor("_BaseColor"));

            hatRenderer.GetComponent<MeshFilter>().sharedMesh = ItemsManager.GetStructure(ItemsManager.ItemType.Hat).currentItem.data.GetMesh();
            hatRenderer.GetComponent<MeshRenderer>().material.SetColor("_BaseColor", Telretor.Managers.MaterialsManager.GetMaterialByName("Hats").GetColor("_BaseColor"));
        }

        protected void UpdateTexts()
        {
            textCoinsCollected.SetData(new int[] { CounterManager.values.currencyGame });

            // Every optional group is destroyed first and only the groups for the current mode are
            // recreated, so nothing from a previous show stays visible.
            textsRace.Destroy();
            textsEndless.Destroy();

            crown.Destroy();

            if (LevelsManager.GetGameMode() == LevelsManager.GameMode.Normal)
            {
                textsRace.Create();

                // Progress is turned into a percentage, clamped to 0..99 and rounded by the {0:0}
                // format. For example, 0.456 shows 46, while 0.998 is clamped to 99 and never
                // reads 100.
                textProgress.SetData(new string[] { (string.Format("{0:0}", Mathf.Clamp(PlayerManager.player.GetLevelProgress() * 100f, 0f, 99f))) });
            }
            else
            {
                textsEndless.Create();
                
                textDistance.SetData(new int[] { CounterManager.values.score.current });
                
                textBestDistance.Destroy();
                textNewBest.Destroy();

                // When the update flag is set, the distance is colored as a new best and the crown
                // appears. Otherwise the stored best is shown.
                if (CounterManager.values.score.update == true)
                {
                    textDistance.SetColor(newBestDistanceColor);
                    textNewBest.Create();

                    crown.Create();
                    // Turns -150 degrees on Y every 3 seconds with incremental loops, so each loop
                    // continues from where the last one ended and the crown keeps spinning.
                    crown.Sequence(
                        crown.RotateBy(3, 0, -150, 0),
                        crown.Loops(LoopType.Incremental)
                    );
                }
                else
                {
                    textDistance.SetColor(defaultDistanceColor);
                    textBestDistance.Create();

                    textBestDistance.SetData(new int[] { CounterManager.values.score.best });
                }
            }
        }

        protected void AnimateShow()
        {
            characterNode.Deactivate();

            // Timeline: the panel scales in over 0 to 0.3 s, the continue button over 0.3 to 0.6
            // s, and the character appears at 0.5 s and settles by 0.9 s.
            ScaleFromZero(parent, 0f, 0.3f);

            ScaleFromZero(continueButton, 0.3f, 0.3f);


            // Starts at 80% scale and 15 degrees short of its rest angle. The tweens below scale
            // back to characterDefaultScale and rotate by +15, ending exactly at the cached
            // defaults.
            characterNode.SetScale(characterDefaultScale * 0.8f);
            characterNode.SetRotationY(characterDefaultRotationY - 15);

            characterNode.Sequence(
                characterNode.Delay(0.5f, delegate
                {
                    characterNode.Activate();
                }));

            characterNode.Sequence(
                characterNode.Delay(0.5f),
                characterNode.Scale(0.4f, characterDefaultScale).SetEase(Ease.OutCubic)
                );

            characterNode.Sequence(
                characterNode.Delay(0.5f),
                characterNode.RotateBy(0.4f, 0, 15, 0).SetEase(Ease.OutCubic)
                );
        }

        #endregion
    }
}
