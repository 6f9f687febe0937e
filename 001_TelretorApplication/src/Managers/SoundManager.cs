/*
 * Connects gameplay, UI and store events to one-shot sounds taken from SettingsManager.sound, most
 * of them via Sound.Play. A few sounds keep state between events. The fall sound is a single node
 * that fades in while falling and fades out and is released on landing, losing or reviving. Coin
 * and boost sounds rise in pitch with each repeat, boosts are throttled by time, and coin pitch
 * resets after a pause. Character sounds are often limited to the Player and attached to the
 * character or object that caused them.
 */
using DG.Tweening;

using UnityEngine;

using Telretor;
using Telretor.Audio.Entities;
using Telretor.Entities.Attributes;

using Telretor.Application;
using Telretor.Application.Entities;
using Character = Telretor.Application.Entities.Character;

namespace Telretor.Application.Managers {
	public static class SoundManager {
        #region FIELDS
		/// <summary>
		/// The fall sound currently playing, or null. MuteFallTexture clears it once the fade-out
		/// finishes.
		/// </summary>
		private static Telretor.Audio.Entities.Node playerFall;
		/// <summary>
		/// Non-null while the boost start clip is still within its length, which stops a second
		/// start sound from overlapping it.
		/// </summary>
		private static Telretor.Audio.Entities.Node playerBoost;

		private static Sound progressBarFilling;

		private static float progressBarStartValue;
		private static float progressBarSoundStartPitch;

		/// <summary>
		/// Time in milliseconds of the last boost sound, used to throttle OnPlayerBoosted.
		/// </summary>
		private static long boostLatestTime;
		private static int coinsPitchIndex;
		/// <summary>
		/// Starts at 1 on each boost start and grows by one per boost sound played.
		/// </summary>
		private static int boostPitchIndex;
		private static Tween coinsPitchReset;
        #endregion

        #region Initialize
        public static void Initialize() {
			Subscribe();
		}
        #endregion

		private static void Subscribe() {
			Telretor.Events.ButtonDown += OnButtonDown;
			Telretor.Application.Events.ButtonRejectShake += OnButtonRejectShake;

			Telretor.Application.Events.GameState += OnGameState;
			Telretor.Application.Events.LoseState += OnLoseState;
			Telretor.Application.Events.CompleteState += OnCompleteState;
			Telretor.Application.Events.ReviveState += OnReviveState;
			Telretor.Application.Events.SettingsState += OnSettingsState;

			Telretor.Application.Events.CharacterRingCollected += OnCharacterRingCollected;
			Telretor.Application.Events.CharacterEagleRingCollected += OnCharacterEagleRingCollected;
			Telretor.Application.Events.CharacterHappySmileShowed += OnCharacterHappySmileShowed;
			Telretor.Application.Events.CharacterAngrySmileShowed += OnCharacterAngrySmileShowed;
			Telretor.Application.Events.CharacterFlipped += OnCharacterFlipped;

			Telretor.Application.Events.PlayerFallStarted += OnPlayerFallStarted;
			Telretor.Application.Events.PlayerFallFinished += OnPlayerFallFinished;

			Telretor.Application.Events.PlayerBoostStarted += OnPlayerBoostStarted;
			Telretor.Application.Events.PlayerBoostFinished += OnPlayerBoostFinished;
			Telretor.Application.Events.PlayerBoosted += OnPlayerBoosted;

			Telretor.Application.Events.PlayerCoinCollected += OnPlayerCoinCollected;
			Telretor.Application.Events.PlayerJumped += OnPlayerJumped;
			Telretor.Application.Events.PlayerHitObstacle += OnPlayerHitObstacle;

			Telretor.Application.Events.BoxCollision += OnBoxCollision;
			Telretor.Application.Events.ArcCollision += OnArcCollision;

			Telretor.Application.Events.StreakUpdated += OnStreakUpdated;
			Telretor.Application.Events.ActionRotationRequest += OnActionRotationRequest;

			Telretor.Application.Events.CoinToCounterStart += OnCoinToCounterStart;
			Telretor.Application.Events.CoinToCounterFinish += OnCoinToCounterFinish;

			Telretor.Application.Events.MissionProgressbarStarted += OnMissionProgressbarStarted;
			Telretor.Application.Events.LevelsProgressbarStarted += OnLevelsProgressbarStarted;
			Telretor.Application.Events.LevelNodeReached += OnLevelNodeReached;

			Telretor.Application.Events.StorePurchaseDenied += OnStorePurchaseDenied;
			Telretor.Application.Events.StoreRandomSelection += OnStoreRandomSelection;
			Telretor.Application.Events.StoreUnlockFinal += OnStoreUnlockFinal;
			Telretor.Application.Events.StoreSelection += OnStoreSelection;

			// character

			Telretor.Application.Events.CharacterBallShot += OnCharacterBallShot;
			Telretor.Application.Events.CharacterBallHit += OnCharacterBallHit;
			Telretor.Application.Events.CharacterSpikeRingCollected += OnCharacterSpikeRingCollected;
		}

		#region Handlers
        private static void OnCharacterSpikeRingCollected(Character character) {
            if(character is Player) {
				Sound.Play(SettingsManager.sound.characterSpikeCollected);
			}
        }

        private static void OnButtonRejectShake() {
			Sound.Play(SettingsManager.sound.buttonRejectShake);
		}

        private static void OnCharacterBallHit() {
			Sound.Play(SettingsManager.sound.characterSpikeHit);
		}

        private static void OnCharacterBallShot() {
			Sound.Play(SettingsManager.sound.characterSpikeShot);
		}

        private static void OnMissionProgressbarStarted(float value) {
			StartProgressBarTexture(value);
		}

		private static void OnLevelsProgressbarStarted(float value) {
			StartProgressBarTexture(value);
		}

		private static void OnLevelNodeReached() {
			Sound.Play(SettingsManager.sound.levelNodeReached);
		}
 
		private static void OnCoinToCounterStart() {
			Sound.Play(SettingsManager.sound.coinsToCounterStart);
		}

		private static void OnCoinToCounterFinish() {
			Sound.Play(SettingsManager.sound.coinsToCounterFinish);
		}

        private static void OnButtonDown() {
			Sound.Play(SettingsManager.sound.buttonDown);
		}

        private static void OnGameState() {
			Sound.Play(SettingsManager.sound.stateGame);
		}

        private static void OnLoseState() {
			Sound.Play(SettingsManager.sound.stateLose);
			MuteFallTexture(SettingsManager.sound.playerFallLoseDuration);
		}

		private static void OnSettingsState() {
			Sound.Play(SettingsManager.sound.settingsShow);
		}

		private static void OnCompleteState() {
			Sound.Play(SettingsManager.sound.stateComplete);
		}

        private static void OnReviveState() {
			// A revive fades the fall sound out in half the time a loss does.
			MuteFallTexture(SettingsManager.sound.playerFallLoseDuration * 0.5f);
		}

        private static void OnCharacterRingCollected(Character character) {
			// Plays for every character, not only the Player. `?.` skips the parenting when
			// Sound.Play returns null.
			Sound.Play(SettingsManager.sound.characterRingCollected)?.SetParent(character);
		}

        private static void OnCharacterEagleRingCollected(Character character) {
			if (character is Player) {
				Sound.Play(SettingsManager.sound.characterEagleRingCollected)?.SetParent(character);
			}
		}

        private static void OnCharacterHappySmileShowed(Character character, int index) {
			if (character is Player) {
				Sound.Play(Array_Random.Random(SettingsManager.sound.characterHappySmileShowed))?.SetParent(character);
			}
		}

        private static void OnCharacterAngrySmileShowed(Character character, int index) {
			if (character is Player) {
				Sound.Play(Array_Random.Random(SettingsManager.sound.characterAngrySmileShowed))?.SetParent(character);
			}
		}

        private static void OnCharacterFlipped(Character character) {
			if (character is Player) {
				Sound.Play(SettingsManager.sound.characterFlipped)?.SetParent(character);
			}
		}

        private static void OnPlayerFallStarted() {
			// A node is created only if none exists, so repeated fall starts reuse the playing
			// sound. Each call then queues a new ramp from its current volume up to the maximum.
			if(playerFall == null) {
				playerFall = Sound.Play(SettingsManager.sound.playerFallStarted);
				playerFall?.SetVolume(SettingsManager.application.playerFallVolumeMin);
			}

			playerFall?.Sequence(
				playerFall?.Volume(SettingsManager.application.playerFallDuration, SettingsManager.application.playerFallVolumeMax).SetEase(Ease.InCirc)
			);
		}

        private static void OnPlayerFallFinished() {
			Sound.Play(SettingsManager.sound.playerFallFinished);
			MuteFallTexture(SettingsManager.sound.playerFallFinishDuration);
		}

        private static void OnPlayerBoostStarted() {
            // Resets the pitch ladder to 1 only when a new start sound is actually played.
            if(!playerBoost) {
                playerBoost = Sound.Play(SettingsManager.sound.playerBoostStarted);
				boostPitchIndex = 1;

				if(playerBoost) {
                    // Clears the reference after the clip's length. The interval runs on scaled
                    // time, so during slow motion it takes longer in real time.
                    DOTween.Sequence().AppendInterval(playerBoost.source.clip.length).AppendCallback(() => { playerBoost = null; });
				}
			}
		}

        private static void OnPlayerBoostFinished() {
			Sound.Play(SettingsManager.sound.playerBoostFinished);
		}

        private static void OnPlayerBoosted() {
			// The minimum gap is divided by timeScale, so slow motion widens it in real time. With
			// a boostDelay of 100 and a timeScale of 0.5, boost sounds are at least 200 ms apart.
			if(Times.NowMilliseconds() - boostLatestTime > SettingsManager.sound.boostDelay / Time.timeScale) {
				// Pitch is the base pitch plus the index times the step, and the index goes up
				// after use. With a base of 1, a step of 0.1 and an index of 1, it plays at 1.1,
				// then 1.2.
				Sound.Play(SettingsManager.sound.playerBoosted)?.SetPitch((SettingsManager.sound.playerBoosted.pitch + boostPitchIndex++ * SettingsManager.sound.boostPitchStep));

				boostLatestTime = Times.NowMilliseconds();
			}
		}

        private static void OnPlayerCoinCollected() {
			// The first coin of a burst uses index 0, which is the base pitch. Each further coin
			// adds one coinsPitchStep.
			Sound.Play(SettingsManager.sound.playerCoinCollected)?.SetPitch((SettingsManager.sound.playerCoinCollected.pitch + coinsPitchIndex++ * SettingsManager.sound.coinsPitchStep));
            // Every coin cancels the last coin's reset and schedules its own, so the index drops
            // to 0 one second after the last coin of a burst.
            coinsPitchReset?.Kill();
            coinsPitchReset = DOTween.Sequence().AppendInterval(1.0f).AppendCallback(() => { coinsPitchIndex = 0; } );
		}

        private static void OnPlayerJumped(bool defaultTrampoline) {
			Sound.Play(SettingsManager.sound.playerJumped);
		}

        private static void OnPlayerHitObstacle() {
			Sound.Play(Array_Random.Random(SettingsManager.sound.playerHitObstacle));
		}

        private static void OnBoxCollision(Box box) {
            // Plays only when Math.Probably returns true for boxCollisionValue.
            if(Math.Probably(SettingsManager.application.boxCollisionValue)) {
				Sound.Play(Array_Random.Random(SettingsManager.sound.boxCollision))?.SetParent(box);
			}
		}

        private static void OnArcCollision(Arc arc) {
			if(Math.Probably(SettingsManager.application.arcCollisionValue)) {
				Sound.Play(Array_Random.Random(SettingsManager.sound.arcCollision))?.SetParent(arc);
			}
		}

        private static void OnStreakUpdated() {
            // Index 1 and 2 get their own sounds and everything from 3 up shares the third. Index
            // 0, raised by a streak reset, plays nothing.
            switch (StreakManager.index) {
				case 1: Sound.Play(SettingsManager.sound.playerStreak1); break;
				case 2: Sound.Play(SettingsManager.sound.playerStreak2); break;
			}

			if(StreakManager.index >= 3) {
				Sound.Play(SettingsManager.sound.playerStreak3);
			}
		}
		#endregion

		#region Other
		private static void MuteFallTexture(float duration) {
			// Stopping the queued tweens first cancels any fade-in still running, so the fade to 0
			// is not overridden.
			playerFall?.StopTweens();
            playerFall?.Sequence(
                playerFall?.Volume(duration, 0.0f).SetEase(Ease.InCirc),
                playerFall?.Finish(() => {
                    // Stops the node and clears the field after the fade, so the next fall start
                    // creates a new node. Does nothing when no fall sound is playing.
                    playerFall?.Stop();
					playerFall = null;
                } )
            );
		}
		#endregion

		#region Actions
		private static void OnActionRotationRequest() {
			Sound.Play(SettingsManager.sound.actionRotationRequest);
		}

		private static void OnStoreSelection() {
			Sound.Play(SettingsManager.sound.storeSkinSelection);
		}

		private static void OnStoreRandomSelection() {
			Sound.Play(SettingsManager.sound.storeRandomSelection);
		}


		private static void OnStoreUnlockFinal() {
			Sound.Play(SettingsManager.sound.storeUnlockFinal);
		}

		private static void OnStorePurchaseDenied() {
			Sound.Play(SettingsManager.sound.storePurchaseDenied);
		}

        private static void StartProgressBarTexture(float value) {
			// Pitch is the inverse of the progress value. A value of 0.5 plays at pitch 2 and a
			// value of 2 at pitch 0.5.
			Sound.Play(SettingsManager.sound.progressBarTexture)?.SetPitch(1 / value);
		}
        #endregion
	}
}
