/*
 * Drives the main camera rig from game-state events and a per-frame follow of the player. The rig
 * object is lerped toward the player every frame and tilted on X during play. The component node
 * carries the actual camera, its pose and its field of view, and the rotation node spins the rig.
 * The event handlers move these nodes between the menu, game and finish poses. positionLerpFactor
 * is shared by the handlers and UpdatePosition, sets how tightly the camera follows, and is itself
 * tweened through tweenInterpolation.
 */
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class MainCamera : Telretor.Entities.Camera
    {
        [Header("MainCamera References")]
        public Telretor.Entities.Node component;
        public Node rotation;

        [Header("MainCamera Settings")]
        public float positionLerpX;
        public float positionLerpY;
        public float positionLerpZ;
        public float rotationPositiveLerpX;
        public float rotationNegativeLerpX;
        public float rotationPower;
        /// <summary>
        /// Multiplies the per-axis follow rates: 1 is normal, 0 stops following, and a large value
        /// pushes the lerp past 1 so the camera sits on the player.
        /// </summary>
        float positionLerpFactor;

        /// <summary>
        /// Holds the factor tween; each new one kills the previous one first, so only one runs at a
        /// time.
        /// </summary>
        Tween tweenInterpolation;

        #region Methods

        public override void Subscribe()
        {
            Events.GameState += OnGameState;
            Events.MenuState += OnMenuState;
            Events.FinishState += OnFinishState;
            Events.MissionsState += OnMissionsState;
            Events.DailyRewardState += OnDailyRewardState;
            Events.Perfect += OnPerfect;
            Events.ActionRotationRequest += OnActionRotationRequest;
            Events.SchemeUpdated += OnSchemeUpdated;
            Events.GameShowed += OnGameShowed;
            Events.GameHidden += OnGameHidden;
        }

        public override void Unsubscribe()
        {
            Events.GameState -= OnGameState;
            Events.MenuState -= OnMenuState;
            Events.FinishState -= OnFinishState;
            Events.MissionsState -= OnMissionsState;
            Events.DailyRewardState -= OnDailyRewardState;
            Events.Perfect -= OnPerfect;
            Events.ActionRotationRequest -= OnActionRotationRequest;
            Events.SchemeUpdated -= OnSchemeUpdated;
            Events.GameShowed -= OnGameShowed;
            Events.GameHidden -= OnGameHidden;
        }

        /// <summary>
        /// Stops every rig tween, restores the default pose and a follow factor of 1, then runs one
        /// follow step.
        /// </summary>
        public virtual void OnReset()
        {
            StopTweens();
            ResetCameraTransform();

            component.StopTweens();
            rotation.StopTweens();

            rotation.SetRotation(0, 0, 0);
            tweenInterpolation?.Kill();
            positionLerpFactor = 1;

            UpdatePosition();
        }

        protected virtual void OnMenuState()
        {
            component.SetPosition(SettingsManager.application.cameraMenuPosition);
            component.SetRotation(SettingsManager.application.cameraRotationMenu);
        }

        protected virtual void OnGameState()
        {
            // Position and rotation each wait 2 s and then ease over 3 s into the game pose.
            component.Sequence(component.Delay(2), component.Move(3, SettingsManager.application.cameraGamePosition).SetEase(Ease.InOutQuad));
            component.Sequence(component.Delay(2), component.Rotate(3, SettingsManager.application.cameraRotationGame, true).SetEase(Ease.InOutQuad));
        }

        protected virtual void OnFinishState() =>
            ReleaseCamera();

        protected virtual void OnMissionsState() =>
            ReleaseCamera();

        protected virtual void OnDailyRewardState() =>
            ReleaseCamera();

        protected virtual void OnPerfect()
        {
        }

        protected void ReleaseCamera()
        {
            // Acts only when the state just left was Lose or Finish; after any other state the
            // camera is left as it is.
            StatesManager.State state = StatesManager.previousState;

            if(state == StatesManager.State.Lose || state == StatesManager.State.Finish)
            {
                if(StatesManager.previousState == StatesManager.State.Lose)
                {
                    Character.CharacterLoseReason loseReason = PlayerManager.player.GetLoseReason();
                    // On a lose or a fall the rig stays where it is and the follow factor eases to
                    // 0 over 1 s, so the camera stops tracking.
                    if(loseReason == Character.CharacterLoseReason.Lose || loseReason == Character.CharacterLoseReason.Fall)
                    {
                        tweenInterpolation?.Kill();
                        tweenInterpolation = DOTween.To((value) => positionLerpFactor = value, positionLerpFactor, 0, 1).SetEase(Ease.OutSine);
                        return;
                    }
                }

                // Otherwise the camera eases into the finish pose over 1 s, and the rotation node
                // turns to 180 on Y.
                component.StopTweens();
                component.Sequence(component.Move(1, SettingsManager.application.cameraFinishPosition).SetEase(Ease.InQuad));
                component.Sequence(component.Rotate(1, SettingsManager.application.cameraRotationFinish, true).SetEase(Ease.InQuad));
                rotation.Sequence(rotation.Rotate(1, 0, 180, 0, true));
            }
        }

        protected virtual void OnActionRotationRequest()
        {
            tweenInterpolation?.Kill();
            // A factor of 100 lifts any follow rate of 0.01 or more past 1, so the camera stays on
            // the player during the spin.
            positionLerpFactor = 100f;

            int chance = Math.Chance(50);
            // The two turns always add to 360. A draw of 120 gives 240 and then 120, one full turn
            // scaled by the Chance result.
            double firstTurn = 360f - Math.Random(100, 160);
            double secondTurn = 360f - firstTurn;
            // After the spin the factor eases from 5 down to 1 over 3 s, so the follow loosens
            // back to normal.
            rotation.Sequence
            (
                rotation.RotateBy(0.5f, 0, firstTurn * chance, 0).SetEase(Ease.InOutSine),
                rotation.RotateBy(0.5f, 0, secondTurn * chance, 0).SetEase(Ease.InOutSine),
                rotation.Finish(() => tweenInterpolation = DOTween.To((value) => positionLerpFactor = value, 5, 1, 3).SetEase(Ease.OutSine))
            );

            this.Sequence(this.Move(0.2f, PlayerManager.player.transform.position));
        }

        protected virtual void OnSchemeUpdated()
        {
        }

        protected virtual void OnGameShowed()
        {
            // A mask of -1 renders every layer; OnGameHidden narrows it to the UI layer.
            GetCamera().cullingMask = -1;
        }

        protected virtual void OnGameHidden()
        {
            GetCamera().cullingMask = LayerMask.GetMask("UI");
        }

        public void ResetCameraTransform()
        {
            ResetCameraTransform(Vector3.zero);
        }

        public void ResetCameraTransform(Vector3 pos)
        {
            SetPosition(pos);
            SetRotation(SettingsManager.application.generationPlateAngle, 0, 0);
        }

        public override UnityEngine.Camera GetCamera() =>
            component.GetComponent<UnityEngine.Camera>();

        protected virtual void UpdateRotation()
        {
            // Example: a plate angle of 30, the player 2 units above the rig and a rotationPower
            // of 5 give a target tilt of 20.
            float rot = SettingsManager.application.generationPlateAngle - (PlayerManager.player.GetPosition().y - GetPositionY()) * rotationPower;
            // Uses one lerp rate when the tilt must fall to reach the target and the other when it
            // must rise.
            float angleLerp = GetRotationX() - rot > 0 ? rotationPositiveLerpX : rotationNegativeLerpX;

            SetRotationX(Mathf.LerpAngle(GetRotationX(), rot, angleLerp * Time.timeScale));
        }

        protected virtual void UpdatePosition()
        {
            // Following stops when there is no player or once the player is in the Lose state.
            if(PlayerManager.player != null && PlayerManager.player.GetState() != Character.CharacterState.Lose)
            {
                SetPosition
                (
                    Mathf.Lerp(GetPositionX(), PlayerManager.player.GetPosition().x, positionLerpX * positionLerpFactor * Time.timeScale),
                    Mathf.Lerp(GetPositionY(), PlayerManager.player.GetPosition().y, positionLerpY * positionLerpFactor * Time.timeScale),
                    Mathf.Lerp(GetPositionZ(), PlayerManager.player.GetPosition().z, positionLerpZ * positionLerpFactor * Time.timeScale)
                );
            }
        }

        protected virtual void UpdateField()
        {
            if(PlayerManager.player != null)
            {
                // Example: a boost speed of 0.1 gives 75, while 0.2 would give 90 and is capped at
                // 80.
                component.SetField(Math.Min(60 + PlayerManager.player.GetBoostSpeed() * 150, 80));
            }
        }

        protected virtual void Update()
        {
            StatesManager.State state = StatesManager.currentState;
            // The X tilt follows the player only in Game and Finish; position and field of view
            // update in every state.
            if(state == StatesManager.State.Game || state == StatesManager.State.Finish)
                UpdateRotation();

            UpdatePosition();
            UpdateField();
        }

        #endregion

        #region EventHandlers



        #endregion
    }
}
