using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// The character that the finger steers. It raises the Player events where they happen,
    /// carries the spiked balls that it collects, and ends the race: its finish or its lose
    /// changes the game's state.
    /// </summary>
    public class Player : Character
    {
        [Header("Player References"), Space(5)]
        public SpikedBallsContainer spikedBallsContainer;

        /// <summary>
        /// Whether the player stood on a boost plate in the last frame, so that stepping on and
        /// off it starts and finishes the boost.
        /// </summary>
        protected bool isBoosting;
        protected float levelProgress;

        #region system

        public override void Subscribe()
        {
            base.Subscribe();

            Events.CharacterFlipped += OnCharacterFlipped;
            Events.CharacterSkinChanged += SetSkin;
            Events.CharacterHatChanged += SetHat;
            Events.CharacterDanceChanged += SetDance;
        }
        public override void Unsubscribe()
        {
            base.Unsubscribe();

            Events.CharacterFlipped -= OnCharacterFlipped;
            Events.CharacterSkinChanged -= SetSkin;
            Events.CharacterHatChanged -= SetHat;
            Events.CharacterDanceChanged -= SetDance;
        }

        #endregion

        #region callbacks

        protected override void OnReset()
        {
            base.OnReset();

            spikedBallsContainer.ClearBalls();

            // The player wears the skin and hat selected in the store, and dances its dance.
            SetSkin();
            SetHat();
            SetDance();

            isBoosting = false;
            levelProgress = 0;
        }
        protected override void OnFall()
        {
            base.OnFall();

            Events.OnPlayerFallStarted();
        }
        protected override void OnLose()
        {
            base.OnLose();

            if (StatesManager.currentState != StatesManager.State.Game) return;

            // A fall may be revived once per race; any other lose ends it.
            if (GetLoseReason() == CharacterLoseReason.Fall && LevelsManager.IsReviveAllowed())
                StatesManager.ChangeState(StatesManager.State.Revive);
            else
                StatesManager.ChangeState(StatesManager.State.Lose);
        }
        protected override void OnFinish()
        {
            base.OnFinish();

            Events.OnPlayerFinish();

            if (StatesManager.currentState != StatesManager.State.Game) return;

            // Only the leader finishes without a lose reason, and only the leader completes the
            // race.
            if (GetLoseReason() == CharacterLoseReason.None)
                StatesManager.ChangeState(StatesManager.State.Complete);
            else
                StatesManager.ChangeState(StatesManager.State.Lose);
        }
        protected virtual void OnCharacterFlipped(Character character)
        {
            // The player's flip asks for the camera spin and the slow motion.
            if (Equals(character))
                Events.OnActionRotationRequest();
        }
        protected override void LandingOnPlate(Plate plate, PerfectLandingType perfect)
        {
            base.LandingOnPlate(plate, perfect);

            Events.OnPlayerLanded(plate, perfect);
        }
        protected override void CollectCoin(Coin coin)
        {
            base.CollectCoin(coin);

            coin.AnimateCollect();
            CounterManager.AddGameCurrency();

            Events.OnPlayerCoinCollected();
        }
        protected override void SpikedRingBoost()
        {
            base.SpikedRingBoost();

            spikedBallsContainer.AddBall();
        }
        protected override void TrampolineJump(bool defaultTrampoline = true)
        {
            base.TrampolineJump(defaultTrampoline);

            Events.OnPlayerJumped(defaultTrampoline);
        }
        protected override void CollisionWithObstacle(Collision collision)
        {
            base.CollisionWithObstacle(collision);

            Events.OnPlayerHitObstacle();
        }

        #endregion

        #region get/set

        protected override float GetSpeed()
        {
            return SettingsManager.application.characterSpeedZ;
        }
        public override void ChangeState(CharacterState state, CharacterLoseReason loseReason = CharacterLoseReason.None)
        {
            CharacterState previousState = GetState();

            base.ChangeState(state, loseReason);

            // A fall finishes on landing. A fall that ends in a lose is faded out by the Lose and
            // Revive states instead.
            if (previousState == CharacterState.Fall && GetState() == CharacterState.Run)
                Events.OnPlayerFallFinished();
        }

        protected virtual void SetDance(int index = -1)
        {
            victoryAnimName = ItemsManager.GetStructure(ItemsManager.ItemType.Emotion).currentItem.data.GetAnimation();
        }

        #endregion

        #region updates

        protected override void UpdateStates()
        {
            base.UpdateStates();

            // The boost plate adds to the speed on every frame that the player stands on it.
            bool isOnBoostPlate = isGrounded && groundHit.collider?.gameObject.tag == "BoostPlate";

            if (isOnBoostPlate)
            {
                if (!isBoosting)
                    Events.OnPlayerBoostStarted();

                Events.OnPlayerBoosted();
            }
            else if (isBoosting)
            {
                Events.OnPlayerBoostFinished();
            }

            isBoosting = isOnBoostPlate;
        }

        protected override void Update()
        {
            base.Update();

            float progress = GetLevelProgress();

            if (progress != levelProgress)
            {
                levelProgress = progress;
                Events.OnLevelProgressUpdated();
            }

            // A carried spiked ball is shot at the runner one place ahead, one ball at a time.
            if (StatesManager.currentState == StatesManager.State.Game && GetPlace() > 0 && !spikedBallsContainer.IsShooting())
            {
                Character target = CharactersManager.GetCharacter(GetPlace() - 1);

                if (target.GetState() == CharacterState.Run)
                    spikedBallsContainer.ShootBall(target);
            }
        }

        #endregion
    }
}
