/*
 * Builds the level track procedurally. A cursor, lastPlatePosition, marks where the next plate
 * starts. Each spawn picks a plate type, places and tilts it, adds content, then moves the cursor
 * forward in Z and down in Y. OnReset clears all state and pre-builds plates up to the camera
 * window. Each update extends the track until the cursor passes the camera's Z plus the spawn
 * distance, and in Normal mode a finish plate ends it once the target level length is passed.
 * GetRandomHeight toggles the Zones state, which switches between regular and trampoline plate
 * runs with a larger drop at each switch, and a one-second looping tween destroys plates far
 * behind the camera.
 */
using UnityEngine;
using Mathf = UnityEngine.Mathf;
using System.Collections.Generic;
using Telretor.Application.Entities;
using Telretor.Managers;
using DG.Tweening;

namespace Telretor.Application.Managers
{
    public static class PlatesManager
    {
        #region Variables

        /// <summary>
        /// Plates are added as they are placed; GenerationUpdate sorts them by Z after each pass
        /// that spawned something.
        /// </summary>
        public static List<Plate> plates = new List<Plate>();
        /// <summary>
        /// Cursor where the next plate is placed. ProcessPlate zeroes and then sets x, and
        /// ProcessPlateLate moves z forward and y down after each plate.
        /// </summary>
        public static Vector3 lastPlatePosition;
        /// <summary>
        /// Set when CreateRandomPlate makes the PlateStart; PlayerManager parents the new player to
        /// it.
        /// </summary>
        public static Plate currentStartPlate;
        /// <summary>
        /// Non-null from SpawnFinishPlate until the next reset or switch to endless mode.
        /// </summary>
        public static Plate finishPlate;
        public static int eagleBoostsCount;
        public static float lastEaglePosition;

        /// <summary>
        /// True from reset until a PlateStart passes through ProcessPlate; while true,
        /// CreateRandomPlate returns a start plate.
        /// </summary>
        private static bool isFirstPlate;
        /// <summary>
        /// Set when the finish plate spawns; OnUpdate then stops generating and reports the finish
        /// height instead.
        /// </summary>
        private static bool isGenerationFinished;
        private static int platesCount;
        /// <summary>
        /// Plates spawned since the last zone switch; GetRandomHeight compares it with
        /// zonePlatesCountMin.
        /// </summary>
        private static int zonePlatesCount;
        /// <summary>
        /// The plate last returned by CreateRandomPlate, checked so that preset, obstacle, bend and
        /// ramps plates do not follow one of their own type.
        /// </summary>
        private static Plate lastPlate;
        /// <summary>
        /// Chooses the branch CreateRandomPlate uses in normal, non-bonus play before the
        /// pre-finish stretch.
        /// </summary>
        private static Zones currentZone = Zones.Regular;



        /// <summary>
        /// Each settings property reads SettingsManager.application on every access, so values are
        /// taken when used and not cached here.
        /// </summary>
        private static float  spawnDistance                        => SettingsManager.application.generationSpawnDistance;
        public static float   generationNextHeightGroupChance      => SettingsManager.application.generationNextHeightGroupChance;
        public static float   generationInGroupHeightMin           => SettingsManager.application.generationInGroupHeightMin;
        public static float   generationInGroupHeightMax           => SettingsManager.application.generationInGroupHeightMax;
        public static float   generationBetweenGroupHeightMin      => SettingsManager.application.generationBetweenGroupHeightMin;
        public static float   generationBetweenGroupHeightMax      => SettingsManager.application.generationBetweenGroupHeightMax;
        /// <summary>
        /// Min/max pairs passed to Math.Random: the small gap applies within a zone, the big one
        /// when GetRandomHeight switches zones.
        /// </summary>
        private static (float, float) groupHeightGap               => (generationInGroupHeightMin, generationInGroupHeightMax);
        private static (float, float) bigHeightGap                 => (generationBetweenGroupHeightMin, generationBetweenGroupHeightMax);
        private static int     plateLengthMin                      => SettingsManager.application.generationPlateLengthMin;
        private static int     plateLengthMax                      => SettingsManager.application.generationPlateLengthMax;
        private static float   spawnRangeX                         => SettingsManager.application.generationRangeX;
        /// <summary>
        /// ProcessPlateLate uses these two as the gap along Z.
        /// </summary>
        private static float   spawnOffsetZMin                     => SettingsManager.application.generationOffsetZMin;
        private static float   spawnOffsetZMax                     => SettingsManager.application.generationOffsetZMax;
        private static float   spawnDeltaXMin                      => SettingsManager.application.generationDeltaXMin;
        private static float   spawnDeltaXMax                      => SettingsManager.application.generationDeltaXMax;
        private static float   platformAngle                       => SettingsManager.application.generationPlateAngle;
        private static float   finishOffsetY                       => SettingsManager.application.generationFinishPlateOffsetY;
        private static float   finishOffsetZ                       => SettingsManager.application.generationFinishPlateOffsetZ;
        private static float   pairedPlateOffsetY                  => SettingsManager.application.generationPairedPlatesOffsetY;
        private static float   pairedPlateOffsetZ                  => SettingsManager.application.generationPairedPlatesOffsetZ;
        private static float   preFinishDistance                   => SettingsManager.application.generationPreFinishDistance;
        private static float   preFinishDistanceCoins              => SettingsManager.application.generationPreFinishDistanceCoins;
        private static float   zonePlatesCountMin                  => SettingsManager.application.generationPlatesInZoneCountMin;
        private static float   eaglesMinDistance                  => SettingsManager.application.generationDistanceBetweenEagleRingsMin;
        private static (float, float) spawnDeltaX                  => (spawnDeltaXMin, spawnDeltaXMax);
        private static (float, float) spawnOffsetZ                 => (spawnOffsetZMin, spawnOffsetZMax);
        private static float   levelLength                        => SettingsManager.application.levelLength;
        private static int     trampolineZoneProbability          => SettingsManager.application.generationTrampolineZoneProbability;
        private static int     platePairedProbability             => SettingsManager.application.generationPlatePairedProbability;
        private static int     plateWithBoxesProbability          => SettingsManager.application.generationPlateWithBoxesProbability;
        private static int     obstaclePlateProbability           => SettingsManager.application.generationPlateWithObstaclesProbability;
        private static int     bendPlateProbability               => SettingsManager.application.generationPlateBendProbability;
        private static int     rampsPlateProbability              => SettingsManager.application.generationPlateWithRampsProbability;
        private static int     ringProbability                    => SettingsManager.application.generationRingProbability;
        private static int     trampolineProbability              => SettingsManager.application.generationTrampolineProbability;
        private static int     coinsProbability                   => SettingsManager.application.generationCoinProbability;
        /// <summary>
        /// Bonus rules apply only in Normal mode, so endless play never counts as a bonus level.
        /// </summary>
        private static bool    isBonusLevel                       => LevelsManager.IsBonusLevel() && LevelsManager.GetGameMode() == LevelsManager.GameMode.Normal;

        #endregion

        #region Methods

        /// <summary>
        /// The tween sequence loops forever (SetLoops(-1)) and calls SlowUpdate once per second; it
        /// is not kept, so nothing here stops it.
        /// </summary>
        public static void Initialize()
        {
            Subscribe();

            DOTween.Sequence()
                .AppendInterval(1f)
                .AppendCallback(() =>
                {
                    SlowUpdate();
                })
                .SetLoops(-1);
        }

        private static void Subscribe()
        {
            Events.Reset     += OnReset;
            Events.Update    += OnUpdate;
            Events.GameModeChangedToEndless += OnGameModeChangedToEndless;
        }

        /// <summary>
        /// State is cleared first, then pooled plates are released, then the camera is reset before
        /// generation, because GenerationUpdate caps its range at camera Z plus spawnDistance. The
        /// initial build is also capped at the target length, so it cannot reach the finish branch.
        /// </summary>
        private static void OnReset()
        {
            isFirstPlate = true;
            isGenerationFinished = false;


            plates.Clear();
            platesCount = 0;
            // ProcessPlate places each plate at this cursor, so the first plate starts at (0, 1,
            // -2).
            lastPlatePosition = new Vector3(0.0f, 1.0f, -2.0f);

            finishPlate = null;


            currentZone = Zones.Regular;
            zonePlatesCount = 0;

            eagleBoostsCount = 0;
            // Both eagle values are reset only here; lastEaglePosition starts one minimum ring gap
            // below zero.
            lastEaglePosition = -eaglesMinDistance;

            // plates only held references, so the pooled plate objects themselves are released
            // here.
            foreach (var plate in PoolsManager.GetPoolsActiveElements<Plate>())
            {
                plate.Destroy();
            }


            (CameraManager.camera as MainCamera).OnReset();
            GenerationUpdate(LevelsManager.GetTargetLevelLength());
        }

        /// <summary>
        /// Dropping the finish plate and clearing isGenerationFinished lets OnUpdate resume
        /// generating, and in Endless mode GenerationUpdate has no length limit.
        /// </summary>
        private static void OnGameModeChangedToEndless()
        {
            if (finishPlate != null)
            {
                finishPlate.Destroy();
                finishPlate = null;
                isGenerationFinished = false;
            }
        }


        /// <summary>
        /// Merges the plate's elements into one mesh, starts any PerfectZone with the count of
        /// PlateElement children (inactive ones included), and fits an existing BoxCollider to the
        /// merged mesh bounds. It is called again wherever elements are added or removed.
        /// </summary>
        private static void CombineMesh(Plate plate)
        {
            CombineManager.CombineMesh(plate);

            var perfectZone = plate.GetComponentInChildren<PerfectZone>(true);
            perfectZone?.StartLine(plate.GetComponentsInChildren<PlateElement>(true).Length);

            if(plate.GetComponent<BoxCollider>() != null)
            {
                plate.GetComponent<BoxCollider>().size = plate.GetComponent<MeshFilter>().mesh.bounds.size;
                plate.GetComponent<BoxCollider>().center = plate.GetComponent<MeshFilter>().mesh.bounds.center;
            }
        }


        /// <summary>
        /// Spawns one plate at the cursor. It picks a type, places the plate with ProcessPlate,
        /// adds content by type, then advances the cursor with ProcessPlateLate. Pairing happens
        /// before the cursor moves, so the partner is placed relative to this plate.
        /// </summary>
        private static void SpawnPlate(bool isPreFinish = false)
        {
            Plate plate;


            // After a reset the first call yields the start plate through CreateRandomPlate, so a
            // count of one means this is the second plate, which is always a ramps plate.
            if (plates.Count == 1)
            {
                plate = PoolsManager.CreateElement<PlateWithRamps>();
            }
            else
            {
                plate = CreateRandomPlate(isPreFinish);
            }


            // Counted before GetRandomHeight reads it in ProcessPlateLate.
            zonePlatesCount++;


            ProcessPlate(plate);
            plate.CalculateBounds();

            switch (plate)
            {
                case PlateRegular regular:
                    var trampolineSpawned = false;

                    if (Math.Probably(platePairedProbability))
                    {
                        // No partner is passed: SpawnPlatePair creates its own.
                        SpawnPlatePair(plate, null);
                    }

                    // Outside the pre-finish stretch a regular plate gets at most one of ring,
                    // trampoline or coins, tried in that order; trampolines and these coins are
                    // skipped on bonus levels.
                    if (!isPreFinish)
                    {
                        if (Math.Probably(ringProbability))
                        {
                            SpawnRing(plate, isPreFinish);
                        }
                        else
                        {
                            if (!isBonusLevel && Math.Probably(trampolineProbability))
                            {
                                trampolineSpawned = true;
                                regular.GenerateTrampoline();
                            }
                            else
                            {
                                if (!isBonusLevel && Math.Probably(coinsProbability))
                                {
                                    regular.GenerateCoins();
                                }
                            }
                        }
                    }

                    // lastPlatePosition.z is still this plate's start because ProcessPlateLate has
                    // not run. Example: with target 1000 and preFinishDistanceCoins 50, only
                    // plates starting at z 950 or less get this extra coin roll, and never one
                    // holding a trampoline.
                    if(lastPlatePosition.z <= LevelsManager.GetTargetLevelLength() - preFinishDistanceCoins)
                    {
                        if (!trampolineSpawned && Math.Probably(coinsProbability))
                        {
                            regular.GenerateCoins();
                        }
                    }

                    // On bonus levels regular plates always get coins, in addition to any added
                    // above.
                    if (isBonusLevel)
                    {
                        regular.GenerateCoins();
                    }

                    break;
                case PlateBend bend:
                    if (Math.Probably(platePairedProbability))
                    {
                        SpawnPlatePair(plate, null);
                    }

                    // The condition reduces to isBonusLevel or (not pre-finish and the coin roll
                    // passes). Bonus levels always put coins on bend plates; otherwise coins
                    // appear only outside the pre-finish stretch.
                    if (!(!isBonusLevel && (isPreFinish || !Math.Probably(coinsProbability))))
                    {
                        bend.GenerateCoins();
                    }

                    break;
                // Obstacle plates always get a ring.
                case PlateWithObstacles _:
                    SpawnRing(plate, isPreFinish);

                    break;
            }

            // Runs last, so the cursor advance uses the plate's final length and height after
            // pairing and content.
            ProcessPlateLate(plate);
        }


        /// <summary>
        /// Registers the plate and places it at the cursor. A non-start plate is scaled by a random
        /// integer between plateLengthMin and plateLengthMax and given a random X; the start plate
        /// keeps X at 0 and clears isFirstPlate.
        /// </summary>
        private static void ProcessPlate(Plate plate)
        {
            plates.Add(plate);

            plate.CalculateBounds();

            // Because x is zeroed here, the clamp input below is deltaX alone.
            lastPlatePosition.x = 0.0f;


            if (plate is not PlateStart)
            {
                plate.ScalePlate(Math.Random(plateLengthMin, plateLengthMax));

                var deltaX = Math.Random(spawnDeltaX.Item1, spawnDeltaX.Item2) * Math.Chance();

                // Recalculated after scaling so the width used for the X range is current.
                plate.CalculateBounds();

                // Half the plate width is subtracted so its edges stay within spawnRangeX of
                // center. For example, spawnRangeX 5 and width 4 give rangeX 3, so a deltaX of 4.2
                // becomes 3.
                var rangeX = spawnRangeX - plate.GetPlateWidth() * 0.5f;
                deltaX = Mathf.Clamp(deltaX + lastPlatePosition.x, -rangeX, rangeX);


                lastPlatePosition.x = deltaX;
            }
            else
            {
                isFirstPlate = false;
            }


            plate.SetPosition(lastPlatePosition);
            plate.TiltPlate(platformAngle);

            // Bounds are refreshed after tilting and before the mesh is combined.
            plate.CalculateBounds();
            CombineMesh(plate);


            // Content for these types is generated only after the mesh is combined.
            switch (plate)
            {
                case PlateWithObstacles obstacles: obstacles.GenerateObstacles(); break;
                case PlatePresets presets: presets.GeneratePresets(); break;
                case PlateWithRamps ramps: ramps.GeneratePresets(); break;
            }
        }

        /// <summary>
        /// Moves the cursor past the plate: z grows by plate length plus a random gap, y drops by
        /// plate height plus a gap from GetRandomHeight, and x takes the plate's X. The plate is
        /// then batched and announced.
        /// </summary>
        private static void ProcessPlateLate(Plate plate)
        {
            plate.CalculateBounds();

            var deltaZ = Math.Random(spawnOffsetZMin, spawnOffsetZMax);
            var dz = plate.GetPlateLength() + deltaZ;

            var heightOffset = GetRandomHeight();
            var deltaY = plate.GetPlateHeight() + heightOffset;
            
            lastPlatePosition.z += dz;
            lastPlatePosition.y -= deltaY;

            lastPlatePosition.x = plate.GetPositionX();

            plate.Batch();

            // The event gets Y before the random gap is subtracted. For example, cursor y 1, plate
            // height 2 and gap 3 give a new cursor y of -4, while the event receives -1.
            Events.OnPlateGenerated(lastPlatePosition.y + heightOffset, lastPlatePosition.z);
        }

        /// <summary>
        /// Returns the vertical gap below the next plate. Once the zone holds at least
        /// zonePlatesCountMin plates, a chance roll can switch Regular to Trampolines or back,
        /// reset the count and return a between-group gap; otherwise it returns an in-group gap.
        /// </summary>
        private static float GetRandomHeight()
        {


            if (zonePlatesCount >= zonePlatesCountMin && Math.Probably(generationNextHeightGroupChance))
            {
                currentZone = currentZone == Zones.Regular ? Zones.Trampolines : Zones.Regular;
                zonePlatesCount = 0;


                return Math.Random(bigHeightGap.Item1, bigHeightGap.Item2);
            }
            else
            {
                return Math.Random(groupHeightGap.Item1, groupHeightGap.Item2);
            }
        }

        /// <summary>
        /// The partner goes through ProcessPlate, so it joins plates and gets a random X before
        /// ProcessPlatesPair moves it. Bonus levels put coins on it.
        /// </summary>
        private static void SpawnPlatePair(Plate plate1, Plate plate2)
        {
            plate2 = PoolsManager.CreateElement<PlateRegular>();

            ProcessPlate(plate2);
            ProcessPlatesPair(plate1, plate2);

            platesCount++;

            if (isBonusLevel)
            {
                plate2.GenerateCoins();
            }
        }

        /// <summary>
        /// Moves plate2 beside plate1, starting behind it, and lengthens plate2 so its end passes
        /// plate1's end. Each plate then gets its own random Y shift within pairedPlateOffsetY.
        /// </summary>
        private static void ProcessPlatesPair(Plate plate1, Plate plate2)
        {
            bool IncorrectLength() => (plate2.GetPositionZ() + plate2.GetPlateLength() - 1.0f) < (plate1.GetPositionZ() + plate1.GetPlateLength());
            float PairedOffset() => Math.Random(-pairedPlateOffsetY, pairedPlateOffsetY);

            // The partner goes to the side opposite plate1: plate1 left of center (x below 0)
            // sends it right.
            var sideX = plate1.GetPositionX() < 0.0f ? 1 : -1;

            plate2.SetPositionZ(plate1.GetPositionZ() - Math.Random(1.0f, pairedPlateOffsetZ));

            // The plate is flattened before each new element and re-tilted after it. Example:
            // plate1 at z 100 with length 20 needs plate2's z plus length to reach at least 121.
            while (IncorrectLength())
            {
                plate2.TiltPlate(0.0f);
                plate2.AddPlateElement();
                plate2.TiltPlate(platformAngle);

                plate2.CalculateBounds();
            }

            var rangeX = spawnRangeX - plate2.GetPlateWidth() * 0.5f;
            // Uses the maximum X step. For example, plate1 at -2 with spawnDeltaXMax 6 gives 4,
            // which is then clamped to rangeX.
            var nextX = Mathf.Clamp(plate1.GetPositionX() + spawnDeltaX.Item2 * sideX, -rangeX, rangeX);

            plate2.SetPositionX(nextX);

            plate1.SetPositionY(plate1.GetPositionY() + PairedOffset());
            plate2.SetPositionY(plate2.GetPositionY() + PairedOffset());

            plate1.CalculateBounds();
            plate2.CalculateBounds();

            // Only the partner's mesh is combined again, because only its elements may have
            // changed.
            CombineMesh(plate2);
        }

        private static void SpawnRing(Plate plate, bool isPreFinish)
        {
            plate.GenerateRing(isPreFinish, isBonusLevel);
        }


        /// <summary>
        /// Places the finish plate at the target length plus finishOffsetZ and finishOffsetY below
        /// the cursor, centered or, on a 50 roll, at rangeX scaled by Math.Chance(). The last plate
        /// in the list is then fitted to meet it, and the finish plate is added last.
        /// </summary>
        private static void SpawnFinishPlate()
        {
            var plateFinish = PoolsManager.CreateElement<PlateFinish>();
            finishPlate = plateFinish;


            var positionZ = LevelsManager.GetTargetLevelLength() + finishOffsetZ;
            plateFinish.SetPositionZ(positionZ);
            plateFinish.SetPositionY(lastPlatePosition.y - finishOffsetY);
            plateFinish.TiltPlate(platformAngle);
            plateFinish.CalculateBounds();

            float nextX = 0.0f;

            if (Math.Probably(50))
            {
                var rangeX = spawnRangeX - plateFinish.GetPlateWidth() * 0.5f;
                nextX = rangeX * Math.Chance();
            }

            plateFinish.SetPositionX(nextX);


            // This local hides the static lastPlate field, which is left unchanged.
            var lastPlate = plates[plates.Count - 1];

            // Any ring on the last plate is removed before the finish.
            lastPlate.ring?.Destroy();
            lastPlate.ring = null;

            // Only regular, obstacle and preset plates are fitted; other types stay as they are.
            switch (lastPlate)
            {
                case PlateRegular _:
                case PlateWithObstacles _:
                case PlatePresets _:
                    {
                        // Three cases by where the plate sits against the finish Z. If it ends
                        // short, it is flattened, extended to reach it, recombined and re-tilted.
                        // If it starts before but overhangs, elements are removed until its end is
                        // at or before it. If it starts at or past it, it is removed and
                        // destroyed.
                        if (lastPlate.GetPositionZ() + lastPlate.GetPlateLength() < positionZ)
                        {
                            lastPlate.TiltPlate(0.0f);
                            while (lastPlate.GetPositionZ() + lastPlate.GetPlateLength() < positionZ)
                            {
                                lastPlate.AddPlateElement();
                                lastPlate.CalculateBounds();
                            }
                            CombineMesh(lastPlate);
                            lastPlate.TiltPlate(platformAngle);
                        }
                        else if (lastPlate.GetPositionZ() < positionZ)
                        {
                            while (lastPlate.GetPositionZ() + lastPlate.GetPlateLength() > positionZ)
                            {
                                lastPlate.RemovePlateElement();
                                lastPlate.CalculateBounds();
                            }

                            CombineMesh(lastPlate);
                        }
                        else
                        {
                            plates.Remove(lastPlate);
                            lastPlate.Destroy();
                        }

                        break;
                    }
            }

            plates.Add(plateFinish);
        }

        /// <summary>
        /// Picks the next plate type. Anything not picked falls back to a regular plate, and every
        /// path records its choice in lastPlate. Bend, ramps and trampoline plates require more
        /// than 150 units left to the target length.
        /// </summary>
        private static Plate CreateRandomPlate(bool isPreFinish = false)
        {
            if (isFirstPlate)
            {
                var plate = PoolsManager.CreateElement<PlateStart>();
                currentStartPlate = plate;
                lastPlate = plate;
                return plate;
            }

            var isFarFromFinish = LevelsManager.GetTargetLevelLength() - lastPlatePosition.z > 150;


            // Bonus levels and the pre-finish stretch take the else branch, so zones only shape
            // normal non-bonus play.
            if (!isPreFinish && !isBonusLevel)
            {
                switch (currentZone)
                {
                    // Tried in the order presets, obstacles, bend, ramps; the first roll that
                    // passes wins.
                    case Zones.Regular:
                        {
                            if (lastPlate is not PlatePresets && Math.Probably(plateWithBoxesProbability))
                            {
                                var plate = PoolsManager.CreateElement<PlatePresets>();
                                lastPlate = plate;
                                return plate;
                            }
                            else if (lastPlate is not PlateWithObstacles && Math.Probably(obstaclePlateProbability))
                            {
                                var plate = PoolsManager.CreateElement<PlateWithObstacles>();
                                lastPlate = plate;
                                return plate;
                            }
                            else if (isFarFromFinish && lastPlate is not PlateBend && Math.Probably(bendPlateProbability))
                            {
                                var plate = PoolsManager.CreateElement<PlateBend>();
                                lastPlate = plate;
                                return plate;
                            }
                            else if (isFarFromFinish && lastPlate is not PlateWithRamps && Math.Probably(rampsPlateProbability))
                            {
                                var plate = PoolsManager.CreateElement<PlateWithRamps>();
                                lastPlate = plate;
                                return plate;
                            }
                            break;
                        }
                    // A trampoline zone gives trampoline plates while far from the finish and
                    // regular plates after that.
                    case Zones.Trampolines:
                        {
                            if (isFarFromFinish)
                            {
                                var plate = PoolsManager.CreateElement<PlateTrampoline>();
                                lastPlate = plate;
                                return plate;
                            }
                            break;
                        }
                }
            }
            else
            {
                // Bonus levels try presets first. Ramps or bend are tried only while the cursor is
                // before the pre-finish stretch and more than 150 units from the target.
                if (isBonusLevel)
                {
                    if (lastPlate is not PlatePresets && Math.Probably(plateWithBoxesProbability))
                    {
                        var plate = PoolsManager.CreateElement<PlatePresets>();
                        lastPlate = plate;
                        return plate;
                    }
                    else if (lastPlatePosition.z <= LevelsManager.GetTargetLevelLength() - preFinishDistance && isFarFromFinish && lastPlate is not PlateWithRamps && Math.Probably(rampsPlateProbability))
                    {
                        var plate = PoolsManager.CreateElement<PlateWithRamps>();
                        lastPlate = plate;
                        return plate;
                    }
                    else if (lastPlatePosition.z <= LevelsManager.GetTargetLevelLength() - preFinishDistance && isFarFromFinish && lastPlate is not PlateBend && Math.Probably(bendPlateProbability))
                    {
                        var plate = PoolsManager.CreateElement<PlateBend>();
                        lastPlate = plate;
                        return plate;
                    }
                }
                else
                {
                    // In the non-bonus pre-finish stretch, preset plates can still appear up to
                    // preFinishDistanceCoins before the target.
                    if (lastPlatePosition.z <= LevelsManager.GetTargetLevelLength() - preFinishDistanceCoins)
                    {
                        if (lastPlate is not PlatePresets && Math.Probably(plateWithBoxesProbability))
                        {
                            var plate = PoolsManager.CreateElement<PlatePresets>();
                            lastPlate = plate;
                            return plate;
                        }
                    }
                }
            }

            lastPlate.CalculateBounds();
            var regularPlate = PoolsManager.CreateElement<PlateRegular>();
            lastPlate = regularPlate;
            return regularPlate;
        }


        /// <summary>
        /// Only Menu and Game states generate. Menu caps generation at the target length, while
        /// Game lets GenerationUpdate add the finish plate. Once finished, every update raises
        /// OnPlatesGenerationFinished with the finish plate's Y, since SpawnFinishPlate derived it
        /// from the same cursor value.
        /// </summary>
        private static void OnUpdate()
        {
            switch (StatesManager.currentState)
            {
                case StatesManager.State.Menu:
                    {
                        if (isGenerationFinished == false)
                        {
                            GenerationUpdate(maxDistance: LevelsManager.GetTargetLevelLength());
                        }
                        else
                        {

                            Events.OnPlatesGenerationFinished(lastPlatePosition.y - finishOffsetY);
                        }

                        break;
                    }
                case StatesManager.State.Game:
                    {
                        if (isGenerationFinished == false)
                        {
                            GenerationUpdate();
                        }
                        else
                        {

                            Events.OnPlatesGenerationFinished(lastPlatePosition.y - finishOffsetY);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Spawns plates until the cursor reaches the smaller of maxDistance and camera Z plus
        /// spawnDistance. In Normal mode, a cursor past the target stops the loop, adding the
        /// finish plate only in Game state. Example: with target 1000 and preFinishDistance 100, a
        /// cursor at 950 spawns a pre-finish plate, and one at 1005 spawns the finish plate.
        /// </summary>
        private static void GenerationUpdate(float maxDistance = float.PositiveInfinity)
        {
            var maxPositionZ = Mathf.Min(maxDistance, CameraManager.camera.GetPositionZ() + spawnDistance);
            bool isPlateSpawned = false;

            while (lastPlatePosition.z < maxPositionZ)
            {
                if (LevelsManager.GetGameMode() == LevelsManager.GameMode.Normal)
                {
                    if (lastPlatePosition.z > LevelsManager.GetTargetLevelLength())
                    {
                        if (StatesManager.currentState == StatesManager.State.Game)
                        {
                            isGenerationFinished = true;
                            SpawnFinishPlate();

                            isPlateSpawned = true;
                        }

                        break;
                    }
                    else
                    {
                        var preFinish = lastPlatePosition.z > LevelsManager.GetTargetLevelLength() - preFinishDistance;
                        SpawnPlate(preFinish);

                        isPlateSpawned = true;
                    }
                }
                else
                {
                    // Endless mode has no finish or pre-finish stretch.
                    SpawnPlate();

                    isPlateSpawned = true;
                }
            }

            // Z ordering keeps the newest plate last, which SpawnFinishPlate reads.
            if(isPlateSpawned) plates.Sort((object1, object2) => object1.transform.position.z.CompareTo(object2.transform.position.z));
        }

        /// <summary>
        /// Each second, destroys active pooled plates lying at least 150 units behind the camera.
        /// </summary>
        private static void SlowUpdate()
        {
            var position = CameraManager.camera.GetPosition();

            foreach (var plate in PoolsManager.GetPoolsActiveElements<Plate>())
            {
                if (plate.GetPositionZ() <= position.z - 150.0f) plate.Destroy();
            }
        }

        #endregion

        /// <summary>
        /// GetRandomHeight alternates between these.
        /// </summary>
        private enum Zones
        {
            Regular = 0,
            Trampolines = 1,
        }
    }
}
