/*
 * Tests the track plates. Each test takes a plate from its pool, scales it and computes its
 * bounds, then removes, adds or rescales segments and checks what the plate put on the track.
 * Private fields are read by reflection where a test needs them. The constructor starts the game
 * for every test, because xUnit makes a new instance per test, so pools and managers always begin
 * from a just-started game. The finish-plate test drives a race with a pointer and frames, then
 * inspects the handlers of a private static event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;
using Xunit;

namespace Telretor.Tests
{
    using Events = Telretor.Application.Events;

    /// <summary>
    /// Plates built and changed as the generation does, and what they place on the track.
    /// </summary>
    public class PlatesTests
    {
        public PlatesTests()
        {
            Engine.StartGame();
        }

        /// <summary>
        /// Takes a plate of type T from its pool and scales it to the given number of segments.
        /// CalculateBounds runs after ScalePlate, so the bounds are worked out for the scaled plate
        /// before any test reads positions or generates content on it.
        /// </summary>
        static T Plate<T>(int elements) where T : Plate
        {
            var plate = PoolsManager.CreateElement<T>();
            plate.ScalePlate(elements);
            plate.CalculateBounds();
            return plate;
        }

        /// <summary>
        /// Reads a private instance field by name and casts it to T. GetField finds no private
        /// field declared only on a base class and returns null for a wrong name, so GetValue then
        /// throws.
        /// </summary>
        static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        [Fact]
        public void ASegmentAddedAfterARemovedOneTakesItsPlace()
        {
            // The test records the Z of the third of three segments. After one removal and one
            // addition, the segment now at index 2 must stand at that same Z.
            var plate = Plate<PlateRegular>(3);
            var removedZ = plate.plateElements[2].GetPositionZ();

            plate.RemovePlateElement();
            plate.AddPlateElement();

            Assert.Equal(removedZ, plate.plateElements[2].GetPositionZ());
        }

        [Fact]
        public void RemovingSegmentsForgetsTheObstaclesThatItRemovedAndRescalingRemovesTheRest()
        {
            var plate = Plate<PlateWithObstacles>(4);
            // This snapshot is taken before generation, so the Except below leaves only the
            // elements that GenerateObstacles took from the pools.
            var before = PoolsManager.GetPoolsActiveElements<Element>().ToList();
            plate.GenerateObstacles();
            var placed = PoolsManager.GetPoolsActiveElements<Element>().Except(before).ToList();

            // Three of the four segments are removed. Every obstacle still in the plate's private
            // list must remain created, and so must the boxes preset if one exists; a null preset
            // passes through the ?? true.
            for (int segment = 0; segment < 3; segment++) plate.RemovePlateElement();
            Assert.All(Field<List<Obstacle>>(plate, "obstacles"), obstacle => Assert.True(obstacle.isCreated));
            Assert.True(Field<Node>(plate, "boxesPreset")?.isCreated ?? true);

            // Rescaling to four segments must return every generated element to its pool, which
            // shows as isCreated false. NotEmpty stops the test from passing when generation
            // placed nothing.
            plate.ScalePlate(4);
            Assert.NotEmpty(placed);
            Assert.All(placed, element => Assert.False(element.isCreated));
        }

        [Fact]
        public void RemovingSegmentsTwiceLeavesPresetsThatThePoolGaveOutAgain()
        {
            var plate = Plate<PlatePresets>(4);
            // This snapshot is taken before GeneratePresets, so the Except below keeps only the
            // presets it placed.
            var before = PoolsManager.GetPoolsActiveElements<Preset>().ToList();
            plate.GeneratePresets();
            var placed = PoolsManager.GetPoolsActiveElements<Preset>().Except(before).ToList();

            plate.RemovePlateElement();
            // Between the two removals, each placed preset's pool is asked for an element again.
            // Whatever those pools hand out must still be created after the second removal, so
            // that removal does not release presets it already gave back.
            var reused = placed.Select(preset => PoolsManager.GetPool(preset.GetType()).Create()).ToList();
            plate.RemovePlateElement();

            Assert.NotEmpty(reused);
            Assert.All(reused, preset => Assert.True(preset.isCreated));
        }

        [Fact]
        public void AFinishPlateBackInItsPoolNoLongerHearsFinishes()
        {
            // A race spawns the finish plate; a reset during it returns the plate and takes it again.
            Input.StandInPointer(true, new Vector2(200, 400));
            EngineLoop.RunFrame();
            Input.StandInPointer(false, Vector2.zero);
            EngineLoop.RunFrame();
            Events.OnReset();
            EngineLoop.Run(1);
            Assert.NotNull(PlatesManager.finishPlate);

            // Reads the private static delegate behind CharacterFinished. Exactly one handler may
            // have a PlateFinish as its target, so a plate returned to its pool and taken again
            // has not added a second subscription.
            var finished = (Delegate)typeof(Events).GetField("CharacterFinished", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.Single(finished.GetInvocationList(), handler => handler.Target is PlateFinish);
        }

        [Fact]
        public void APerfectZoneShownWithAStreakStretchesOverThePlateSegments()
        {
            // The zone is built directly, with a bare Node as its sprite. Setting the streak index
            // to 1 makes it show as with a streak.
            var zone = new GameObject("zone", typeof(PerfectZone)).GetComponent<PerfectZone>();
            zone.sprite = new GameObject("sprite", typeof(Node)).GetComponent<Node>();
            StreakManager.index = 1;

            // StartLine(5) must give a Z scale of 5, to three decimals, after half a second.
            // PerfectAnimation must leave that scale at 5 after another half second.
            zone.StartLine(5);
            EngineLoop.Run(0.5f);
            Assert.Equal(5, zone.GetScaleZ(), 3);

            zone.PerfectAnimation();
            EngineLoop.Run(0.5f);
            Assert.Equal(5, zone.GetScaleZ(), 3);
        }
    }
}
