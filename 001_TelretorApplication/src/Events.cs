/*
 * Static hub for the game's events, grouped by area: states, game flow, levels and missions,
 * characters, the player, track generation, currency and the store. An entity raises an event by
 * calling its OnX method, and listeners add handlers to the static event, so the raiser needs no
 * reference to any listener; Player and StoreCharacter, for example, add their handlers in
 * Subscribe and remove them in Unsubscribe. Because the events are static, a handler that is never
 * removed keeps its object reachable and keeps being called after that object leaves the scene.
 * Handlers run synchronously inside the OnX call, in the order they were added, and an exception
 * thrown by one handler skips the handlers after it and reaches the raiser.
 */
using System;
using UnityEngine;

using Telretor.Application.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application
{
    /// <summary>
    /// The game's events on top of the framework's; deriving keeps the framework's events one
    /// event for both. Each OnX method raises its event only when a subscriber exists.
    /// </summary>
    public class Events : Telretor.Events
    {
        public static event Action StateChanged;
        public static event Action MenuState;
        public static event Action GameState;
        public static event Action FinishState;
        public static event Action CompleteState;
        public static event Action LoseState;
        public static event Action SettingsState;
        public static event Action PauseState;
        public static event Action MissionsState;
        public static event Action DailyRewardState;
        public static event Action StoreState;
        public static event Action ReviveState;
        public static event Action TutorialState;

        public static void OnStateChanged()
        {
            // The ?. reads the delegate once. Delegates are immutable, so a handler that
            // subscribes or unsubscribes while this call runs changes only the next raise: this
            // call still reaches exactly the handlers that were subscribed when it began. Every
            // OnX method below follows the same pattern.
            StateChanged?.Invoke();
        }

        public static void OnMenu()
        {
            MenuState?.Invoke();
        }

        public static void OnGame()
        {
            GameState?.Invoke();
        }

        public static void OnFinish()
        {
            FinishState?.Invoke();
        }

        public static void OnComplete()
        {
            CompleteState?.Invoke();
        }

        public static void OnLose()
        {
            LoseState?.Invoke();
        }

        public static void OnSettings()
        {
            SettingsState?.Invoke();
        }

        public static void OnPause()
        {
            PauseState?.Invoke();
        }

        public static void OnMissions()
        {
            MissionsState?.Invoke();
        }

        public static void OnDailyReward()
        {
            DailyRewardState?.Invoke();
        }

        public static void OnStore()
        {
            StoreState?.Invoke();
        }

        public static void OnRevive()
        {
            ReviveState?.Invoke();
        }

        public static void OnTutorial()
        {
            TutorialState?.Invoke();
        }

        public static event Action Reset;
        public static event Action Update;
        public static event Action GameShowed;
        public static event Action GameHidden;
        public static event Action GameReviveSucceed;
        public static event Action GameModeChangedToNormal;
        public static event Action GameModeChangedToEndless;
        public static event Action LockControl;
        public static event Action UnlockControl;
        /// <summary>
        /// Player raises this from its CharacterFlipped handler, and only when the flipped
        /// character is the player itself, so a rival's flip never asks for the camera spin.
        /// </summary>
        public static event Action ActionRotationRequest;
        public static event Action ButtonRejectShake;

        public static void OnReset()
        {
            Reset?.Invoke();
        }

        public static void OnUpdate()
        {
            Update?.Invoke();
        }

        public static void OnGameShowed()
        {
            GameShowed?.Invoke();
        }

        public static void OnGameHidden()
        {
            GameHidden?.Invoke();
        }

        public static void OnGameReviveSucceed()
        {
            GameReviveSucceed?.Invoke();
        }

        public static void OnGameModeChangedToNormal()
        {
            GameModeChangedToNormal?.Invoke();
        }

        public static void OnGameModeChangedToEndless()
        {
            GameModeChangedToEndless?.Invoke();
        }

        public static void OnLockControl()
        {
            LockControl?.Invoke();
        }

        public static void OnUnlockControl()
        {
            UnlockControl?.Invoke();
        }

        public static void OnActionRotationRequest()
        {
            ActionRotationRequest?.Invoke();
        }

        public static void OnButtonRejectShake()
        {
            ButtonRejectShake?.Invoke();
        }

        public static event Action LevelStarted;
        public static event Action LevelCompleted;
        public static event Action LevelFailed;
        public static event Action LevelFinished;
        public static event Action LevelIncremented;
        /// <summary>
        /// Player.Update raises this only on frames where its level progress differs from the value
        /// it stored on the last change. OnReset sets that stored value to 0, so after a reset the
        /// first frame with a nonzero progress raises it again, while a player standing still
        /// raises nothing.
        /// </summary>
        public static event Action LevelProgressUpdated;
        /// <summary>
        /// LevelsNode raises this when its pop starts, that is after the delay passed to
        /// AnimateCurrentLevel, not when the animation is set up.
        /// </summary>
        public static event Action LevelNodeReached;
        public static event Action<float> LevelsProgressbarStarted;
        /// <summary>
        /// The value is the number of seconds the mission bar will take to grow, as MissionPanel
        /// computes it: max(0.5, (current - lastShown) / reach). For example, shown 2, current 8,
        /// reach 10 gives max(0.5, 0.6) = 0.6 s; shown 0, current 10 gives 1 s; shown 4, current 5
        /// gives the 0.5 s floor. It is raised after the panel's delay, as the growth begins.
        /// </summary>
        public static event Action<float> MissionProgressbarStarted;
        public static event Action MissionsReseted;

        public static void OnLevelStarted()
        {
            LevelStarted?.Invoke();
        }

        public static void OnLevelCompleted()
        {
            LevelCompleted?.Invoke();
        }

        public static void OnLevelFailed()
        {
            LevelFailed?.Invoke();
        }

        public static void OnLevelFinished()
        {
            LevelFinished?.Invoke();
        }

        public static void OnLevelIncremented()
        {
            LevelIncremented?.Invoke();
        }

        public static void OnLevelProgressUpdated()
        {
            LevelProgressUpdated?.Invoke();
        }

        public static void OnLevelNodeReached()
        {
            LevelNodeReached?.Invoke();
        }

        public static void OnLevelsProgressbarStarted(float value)
        {
            LevelsProgressbarStarted?.Invoke(value);
        }

        public static void OnMissionProgressbarStarted(float value)
        {
            MissionProgressbarStarted?.Invoke(value);
        }

        public static void OnMissionsReseted()
        {
            MissionsReseted?.Invoke();
        }

        public static event Action<Character> CharacterCreated;
        public static event Action<Character> CharacterDestroyed;
        public static event Action<Character> CharacterLose;
        public static event Action<Character> CharacterFinished;
        /// <summary>
        /// Carries whichever character flipped, the player or a rival, so a handler that cares
        /// about one of them has to compare the argument itself, as Player does.
        /// </summary>
        public static event Action<Character> CharacterFlipped;
        public static event Action<Character> CharacterRingCollected;
        public static event Action<Character> CharacterSpikeRingCollected;
        public static event Action<Character> CharacterEagleRingCollected;
        public static event Action<Character> CharacterCrownShowed;
        public static event Action<Character, int> CharacterHappySmileShowed;
        public static event Action<Character, int> CharacterAngrySmileShowed;
        public static event Action<Character, Character, int> CharactersPlaceChanged;
        /// <summary>
        /// SpikedBallsContainer raises Shot when a ball leaves the player and Hit flightTime
        /// seconds later, once the ball reaches its target and the target's BallHit has run. A
        /// flight that is ended early raises no Hit, so listeners cannot expect one Hit for every
        /// Shot.
        /// </summary>
        public static event Action CharacterBallShot;
        public static event Action CharacterBallHit;

        public static void OnCharacterCreated(Character character)
        {
            CharacterCreated?.Invoke(character);
        }

        public static void OnCharacterDestroyed(Character character)
        {
            CharacterDestroyed?.Invoke(character);
        }

        public static void OnCharacterLose(Character character)
        {
            CharacterLose?.Invoke(character);
        }

        public static void OnCharacterFinished(Character character)
        {
            CharacterFinished?.Invoke(character);
        }

        public static void OnCharacterFlipped(Character character)
        {
            CharacterFlipped?.Invoke(character);
        }

        public static void OnCharacterRingCollected(Character character)
        {
            CharacterRingCollected?.Invoke(character);
        }

        public static void OnCharacterSpikeRingCollected(Character character)
        {
            CharacterSpikeRingCollected?.Invoke(character);
        }

        public static void OnCharacterEagleRingCollected(Character character)
        {
            CharacterEagleRingCollected?.Invoke(character);
        }

        public static void OnCharacterCrownShowed(Character character)
        {
            CharacterCrownShowed?.Invoke(character);
        }

        public static void OnCharacterHappySmileShowed(Character character, int index)
        {
            CharacterHappySmileShowed?.Invoke(character, index);
        }

        public static void OnCharacterAngrySmileShowed(Character character, int index)
        {
            CharacterAngrySmileShowed?.Invoke(character, index);
        }

        public static void OnCharactersPlaceChanged(Character first, Character second, int placeOfFirst)
        {
            CharactersPlaceChanged?.Invoke(first, second, placeOfFirst);
        }

        public static void OnCharacterBallShot()
        {
            CharacterBallShot?.Invoke();
        }

        public static void OnCharacterBallHit()
        {
            CharacterBallHit?.Invoke();
        }

        /// <summary>
        /// The flag is the defaultTrampoline argument of Player.TrampolineJump, which is true
        /// unless the caller passes false.
        /// </summary>
        public static event Action<bool> PlayerJumped;
        /// <summary>
        /// Raised by Player after the base landing handling, with the plate and the perfect landing
        /// type exactly as LandingOnPlate received them.
        /// </summary>
        public static event Action<Plate, Character.PerfectLandingType> PlayerLanded;
        /// <summary>
        /// Player.UpdateStates raises these three from one check per frame. Trace: frame 1 on a
        /// boost plate raises Started and then Boosted; frames 2 and 3 still on it raise Boosted
        /// only; frame 4 off it raises Finished. Boosted therefore fires on every boosting frame,
        /// including the first, and Finished only after at least one Started.
        /// </summary>
        public static event Action PlayerBoostStarted;
        public static event Action PlayerBoostFinished;
        public static event Action PlayerBoosted;
        /// <summary>
        /// Raised after the coin's collect animation has started and CounterManager.AddGameCurrency
        /// has been called, so a handler runs after that call has been made.
        /// </summary>
        public static event Action PlayerCoinCollected;
        /// <summary>
        /// Player raises FallStarted from OnFall. FallFinished comes only when the player's state
        /// goes from Fall back to Run, so a fall that ends in a lose raises Started with no
        /// matching Finished.
        /// </summary>
        public static event Action PlayerFallStarted;
        public static event Action PlayerFallFinished;
        public static event Action PlayerHitObstacle;
        /// <summary>
        /// Player raises this on every finish before checking the game state, so it also fires
        /// outside the Game state, where no state change follows it.
        /// </summary>
        public static event Action PlayerFinish;
        public static event Action PlayerRevived;
        public static event Action PlayerShowedOverRequest;
        public static event Action PlayerHiddenOverRequest;

        public static void OnPlayerJumped(bool defaultTrampoline)
        {
            PlayerJumped?.Invoke(defaultTrampoline);
        }

        public static void OnPlayerLanded(Plate plate, Character.PerfectLandingType perfect)
        {
            PlayerLanded?.Invoke(plate, perfect);
        }

        public static void OnPlayerBoostStarted()
        {
            PlayerBoostStarted?.Invoke();
        }

        public static void OnPlayerBoostFinished()
        {
            PlayerBoostFinished?.Invoke();
        }

        public static void OnPlayerBoosted()
        {
            PlayerBoosted?.Invoke();
        }

        public static void OnPlayerCoinCollected()
        {
            PlayerCoinCollected?.Invoke();
        }

        public static void OnPlayerFallStarted()
        {
            PlayerFallStarted?.Invoke();
        }

        public static void OnPlayerFallFinished()
        {
            PlayerFallFinished?.Invoke();
        }

        public static void OnPlayerHitObstacle()
        {
            PlayerHitObstacle?.Invoke();
        }

        public static void OnPlayerFinish()
        {
            PlayerFinish?.Invoke();
        }

        public static void OnPlayerRevived()
        {
            PlayerRevived?.Invoke();
        }

        public static void OnPlayerShowedOverRequest()
        {
            PlayerShowedOverRequest?.Invoke();
        }

        public static void OnPlayerHiddenOverRequest()
        {
            PlayerHiddenOverRequest?.Invoke();
        }

        public static event Action<float, float> PlateGenerated;
        public static event Action<float> PlatesGenerationFinished;
        public static event Action<Arc> ArcCollision;
        public static event Action<Box> BoxCollision;
        public static event Action Perfect;
        public static event Action StreakUpdated;
        public static event Action StreakReset;
        public static event Action SlowMotionStarted;
        public static event Action SlowMotionFinished;
        public static event Action SchemeChanged;
        public static event Action SchemeUpdated;

        public static void OnPlateGenerated(float height, float endPosition)
        {
            PlateGenerated?.Invoke(height, endPosition);
        }

        public static void OnPlatesGenerationFinished(float height)
        {
            PlatesGenerationFinished?.Invoke(height);
        }

        public static void OnArcCollision(Arc arc)
        {
            ArcCollision?.Invoke(arc);
        }

        public static void OnBoxCollision(Box box)
        {
            BoxCollision?.Invoke(box);
        }

        public static void OnPerfect()
        {
            Perfect?.Invoke();
        }

        public static void OnStreakUpdated()
        {
            StreakUpdated?.Invoke();
        }

        public static void OnStreakReset()
        {
            StreakReset?.Invoke();
        }

        public static void OnSlowMotionStarted()
        {
            SlowMotionStarted?.Invoke();
        }

        public static void OnSlowMotionFinished()
        {
            SlowMotionFinished?.Invoke();
        }

        public static void OnSchemeChanged()
        {
            SchemeChanged?.Invoke();
        }

        public static void OnSchemeUpdated()
        {
            SchemeUpdated?.Invoke();
        }

        public static event Action CurrencyChanged;
        public static event Action ScoreChanged;
        public static event Action CoinTransferStart;
        public static event Action CoinTransferFinish;
        /// <summary>
        /// CoinToCounter raises Start once its flight is set up and Finish when it reaches the
        /// counter, coinToCounterTime seconds later and just before the coin goes back to its pool.
        /// Each coin raises one pair, so with several coins in flight several Starts can arrive
        /// before any Finish.
        /// </summary>
        public static event Action CoinToCounterStart;
        public static event Action CoinToCounterFinish;
        public static event Action<Vector2> CoinsParticle;

        public static void OnCurrencyChanged()
        {
            CurrencyChanged?.Invoke();
        }

        public static void OnScoreChanged()
        {
            ScoreChanged?.Invoke();
        }

        public static void OnCoinTransferStart()
        {
            CoinTransferStart?.Invoke();
        }

        public static void OnCoinTransferFinish()
        {
            CoinTransferFinish?.Invoke();
        }

        public static void OnCoinToCounterStart()
        {
            CoinToCounterStart?.Invoke();
        }

        public static void OnCoinToCounterFinish()
        {
            CoinToCounterFinish?.Invoke();
        }

        public static void OnCoinsParticle(Vector2 startPos)
        {
            CoinsParticle?.Invoke(startPos);
        }

        public static event Action StoreShowed;
        public static event Action StoreUpdated;
        public static event Action StoreSelection;
        /// <summary>
        /// ItemButton.ScaleAnimation raises this once per roulette step, after that step's delay,
        /// at the moment the slot lights up; a roulette of n steps raises it n times.
        /// </summary>
        public static event Action StoreRandomSelection;
        public static event Action StoreUnlockFinal;
        public static event Action StorePurchaseDenied;
        public static event Action StorePageSwiped;
        public static event Action StoreColorPickClicked;
        /// <summary>
        /// StoreCharacter handles this by returning its preview to the idle_1 animation for every
        /// type except Emotion, so leaving the dances tab stops the dance.
        /// </summary>
        public static event Action<ItemsManager.ItemType> StoreTabChanged;
        public static event Action StoreSkinsTabSelected;
        public static event Action StoreHatsTabSelected;
        public static event Action StoreDancesTabSelected;
        /// <summary>
        /// ItemButton raises these with its slot index, the position of the item within its type's
        /// list. The Emotion item type maps to the Dance event.
        /// </summary>
        public static event Action<int> StoreSkinSelectButtonClicked;
        public static event Action<int> StoreHatSelectButtonClicked;
        public static event Action<int> StoreDanceSelectButtonClicked;
        /// <summary>
        /// Player's dance handler and all of StoreCharacter's handlers ignore the index and read
        /// ItemsManager's current item instead. The store must therefore record the selection in
        /// ItemsManager before raising these, otherwise those listeners show the previous item.
        /// </summary>
        public static event Action<int> CharacterSkinChanged;
        public static event Action<int> CharacterHatChanged;
        public static event Action<int> CharacterDanceChanged;
        /// <summary>
        /// StoreCharacter's override tints its preview's material with this colour before calling
        /// the base handler, so the preview changes at the moment the event is raised.
        /// </summary>
        public static event Action<Color> ColorSkinChanged;
        public static event Action<Color> ColorHatChanged;

        public static void OnStoreShowed()
        {
            StoreShowed?.Invoke();
        }

        public static void OnStoreUpdated()
        {
            StoreUpdated?.Invoke();
        }

        public static void OnStoreSelection()
        {
            StoreSelection?.Invoke();
        }

        public static void OnStoreRandomSelection()
        {
            StoreRandomSelection?.Invoke();
        }

        public static void OnStoreUnlockFinal()
        {
            StoreUnlockFinal?.Invoke();
        }

        public static void OnStorePurchaseDenied()
        {
            StorePurchaseDenied?.Invoke();
        }

        public static void OnStorePageSwiped()
        {
            StorePageSwiped?.Invoke();
        }

        public static void OnStoreColorPickClicked()
        {
            StoreColorPickClicked?.Invoke();
        }

        public static void OnStoreTabChanged(ItemsManager.ItemType type)
        {
            StoreTabChanged?.Invoke(type);
        }

        public static void OnStoreSkinsTabSelected()
        {
            StoreSkinsTabSelected?.Invoke();
        }

        public static void OnStoreHatsTabSelected()
        {
            StoreHatsTabSelected?.Invoke();
        }

        public static void OnStoreDancesTabSelected()
        {
            StoreDancesTabSelected?.Invoke();
        }

        public static void OnStoreSkinSelectButtonClicked(int index)
        {
            StoreSkinSelectButtonClicked?.Invoke(index);
        }

        public static void OnStoreHatSelectButtonClicked(int index)
        {
            StoreHatSelectButtonClicked?.Invoke(index);
        }

        public static void OnStoreDanceSelectButtonClicked(int index)
        {
            StoreDanceSelectButtonClicked?.Invoke(index);
        }

        public static void OnCharacterSkinChanged(int index)
        {
            CharacterSkinChanged?.Invoke(index);
        }

        public static void OnCharacterHatChanged(int index)
        {
            CharacterHatChanged?.Invoke(index);
        }

        public static void OnCharacterDanceChanged(int index)
        {
            CharacterDanceChanged?.Invoke(index);
        }

        public static void OnColorSkinChanged(Color color)
        {
            ColorSkinChanged?.Invoke(color);
        }

        public static void OnColorHatChanged(Color color)
        {
            ColorHatChanged?.Invoke(color);
        }
    }
}
