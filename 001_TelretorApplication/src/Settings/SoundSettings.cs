/*
 * Holds sound references for a Unity asset, grouped by game area (UI, shop, game states,
 * character, player, actions, other collisions and the coin counter), plus a few float tuning
 * values. The class has no methods, so it only carries serialized data edited in the Inspector.
 */
using UnityEngine;
using Telretor.Audio;

namespace Telretor.Application.Settings
{
    /// <summary>
    /// The attribute adds an entry at this path to Unity's Assets &gt; Create menu for making
    /// instances of this asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Telretor/Application/SoundSettings")]
    public class SoundSettings : ScriptableObject
    {
        /// <summary>
        /// Header only labels Inspector groups; it does not change how the public fields below are
        /// serialized.
        /// </summary>
        [Header("UI")]
        public Reference buttonDown;
        public Reference buttonRejectShake;
        public Reference progressBarTexture;
        public Reference levelNodeReached;
        public Reference settingsShow;
        [Header("Shop UI")]
        public Reference storeRandomSelection;
        public Reference storeUnlockFinal;
        public Reference storeSkinSelection;
        public Reference storePurchaseDenied;

        [Header("States")]
        public Reference stateGame;
        public Reference stateComplete;
        public Reference stateLose;

        [Header("Character")]
        public Reference characterFlipped;
        public Reference characterRingCollected;
        public Reference characterSpikeCollected;
        public Reference characterEagleRingCollected;
        /// <summary>
        /// Array fields hold several references under one name; an empty array is valid serialized
        /// data, so its length can be zero.
        /// </summary>
        public Reference[] characterHappySmileShowed;
        public Reference[] characterAngrySmileShowed;
        public Reference characterSpikeShot;
        public Reference characterSpikeHit;

        [Header("Player")]
        public Reference playerFallStarted;
        public Reference playerFallFinished;
        public Reference playerBoostStarted;
        public Reference playerBoostFinished;
        public Reference playerBoosted;
        public Reference playerCoinCollected;
        public Reference[] playerHitObstacle;
        public Reference playerJumped;
        public Reference playerStreak1;
        public Reference playerStreak2;
        public Reference playerStreak3;

        [Header("Actions")]
        public Reference actionRotationRequest;

        [Header("Other")]
        public Reference[] boxCollision;
        public Reference[] arcCollision;

        [Header("Counter")]
        public Reference coinsToCounterStart;
        public Reference coinsToCounterFinish;

        /// <summary>
        /// These floats have no initializer, so in a new asset they start at zero until set in the
        /// Inspector.
        /// </summary>
        [Header("Settings")]
        public float coinsPitchStep;
        public float boostDelay;
        public float boostPitchStep;
        public float playerFallFinishDuration;
        public float playerFallLoseDuration;
    }
}
