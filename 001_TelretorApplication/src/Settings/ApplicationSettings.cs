/*
 * A ScriptableObject made only of public fields, so it holds data and no behaviour. Unity
 * serializes every field into the asset made from its create menu, and the values are set in the
 * inspector. ColorsManager reads storeSkinColors and storeHatColors from it by item type.
 */
using UnityEngine;

namespace Telretor.Application.Settings
{
    /// <summary>
    /// Tuning values of the game: character, camera, track generation, level, store, rewards and
    /// timings. Read through SettingsManager.application.
    /// </summary>
    [CreateAssetMenu(menuName = "Telretor/Application/ApplicationSettings")]
    public class ApplicationSettings : ScriptableObject
    {
        /// <summary>
        /// Header attributes only group fields in the inspector. Unity matches saved values to
        /// fields by name, so renaming a field here drops the value stored in existing assets,
        /// while moving it under another header keeps it.
        /// </summary>
        [Header("Character")]
        public float characterSpeedZ;
        public float characterGravityY;
        public float characterJumpPower;
        public float characterBoostPower;
        public float characterRingBoost;
        public float characterMaxPosX;
        public float characterInterpolateFactor;
        public float characterPerfectDistance;
        public float smilesDistanceToPlayerNeeded;

        [Header("Camera")]
        public Vector3 cameraMenuPosition;
        public Vector3 cameraGamePosition;
        public Vector3 cameraFinishPosition;
        public Vector3 cameraRotationMenu;
        public Vector3 cameraRotationGame;
        public Vector3 cameraRotationFinish;

        [Header("Level")]
        public float levelLength;
        public float maxLevelLength;
        public float levelLengthIncrement;
        public int generationBonusLevelCount;

        /// <summary>
        /// Probabilities are percents (0 to 100); distances and offsets are world units.
        /// </summary>
        [Header("Generation")]
        public float generationPlateAngle;
        public float generationSpawnDistance;
        public float generationDestroyDistance;
        public float generationRangeX;
        /// <summary>
        /// Min and max pairs are separate fields, and nothing here keeps a min at or below its max;
        /// the asset must.
        /// </summary>
        public float generationOffsetZMin;
        public float generationOffsetZMax;
        public float generationDeltaXMin;
        public float generationDeltaXMax;
        public int generationPlateLengthMin;
        public int generationPlateLengthMax;
        public float generationNextHeightGroupChance;
        public float generationInGroupHeightMin;
        public float generationInGroupHeightMax;
        public float generationBetweenGroupHeightMin;
        public float generationBetweenGroupHeightMax;
        public int generationPlatesInZoneCountMin;
        public float generationFinishPlateOffsetY;
        public float generationFinishPlateOffsetZ;
        public float generationPairedPlatesOffsetY;
        public float generationPairedPlatesOffsetZ;
        public float generationPreFinishDistance;
        public float generationPreFinishDistanceCoins;
        /// <summary>
        /// Each probability is its own field, and nothing here requires them to add up to 100.
        /// </summary>
        public int generationTrampolineZoneProbability;
        public int generationPlatePairedProbability;
        public int generationPlateWithBoxesProbability;
        public int generationPlateWithObstaclesProbability;
        public int generationPlateBendProbability;
        public int generationPlateWithRampsProbability;
        public int generationTrampolineProbability;
        public int generationMovingPlateProbability;
        public float generationMovingPlateTimeMin;
        public float generationMovingPlateTimeMax;
        public float generationMovingPlateRangeXMin;
        public float generationMovingPlateRangeXMax;
        public int generationObstaclesPerPlatePart;
        public float generationDistanceBetweenObstacles;
        public int generationBoxPresetsOnPlatformCount;

        [Header("Generation Rings")]
        public int generationRingProbability;
        public int generationRingSpikesProbability;
        public int generationRingEagleProbability;
        public float generationDistanceBetweenEagleRingsMin;
        public float generationRingOffsetY;
        public float generationRingOffsetZ;

        [Header("Generation Coins")]
        public int generationCoinProbability;
        public float generationDistanceBetweenCoins;
        public float generationCoinHeight;
        public float generationCoinsRotationTime;

        [Header("Generation Decorations")]
        public int generationDecorationChangeLevelsCount;
        public int generationDecorationSpawnProbability;
        public float generationDecorationSpawnDistance;

        [Header("Falcon")]
        public float falconFlyTime;
        public float falconPickUpTime;

        [Header("Store")]
        public int storeSkinPrice;
        public int storeHatPrice;
        public int storeDancePrice;
        /// <summary>
        /// The colours that the store's pickers offer (ColorsManager); entry 0 is the default.
        /// </summary>
        public Color[] storeSkinColors;
        /// <summary>
        /// ColorsManager.GetSavedColor falls back to entry 0 of these arrays, so each needs at
        /// least one entry. A saved pick is an index, so editing an array changes saved picks: with
        /// three colours and a saved index of 2, removing one entry makes that index out of range
        /// and the player gets entry 0.
        /// </summary>
        public Color[] storeHatColors;

        [Header("Rewards")]
        public int multiplierReward;
        public int minimalCoinsCountToShowRewardButton;
        public float coinToCounterTime;

        /// <summary>
        /// Percent chances that a box or arc hit plays its sound and vibration.
        /// </summary>
        [Header("Collisions")]
        public float boxCollisionValue;
        public float arcCollisionValue;

        [Header("Audio")]
        public float lowpassFilterEnabled;
        public float lowpassFilterDisabled;
        public float lowpassFilterDuration;
        public float playerFallVolumeMin;
        public float playerFallVolumeMax;
        public float playerFallDuration;
    }
}
