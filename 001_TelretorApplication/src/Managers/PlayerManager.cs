/*
 * Owns the single player character. One Player is instantiated when the application loads; each
 * reset destroys and re-creates that instance on PlatesManager's start plate. The player is hidden
 * on menu and settings states and shown at finish. On a successful revive it moves onto the
 * nearest non-trampoline plate, resets camera and streak, and clears obstacles, presets, coins and
 * trampolines within 50 units.
 */
using UnityEngine;
using Telretor.Managers;
using Telretor.Application.Entities;
using Telretor.Entities;

namespace Telretor.Application.Managers
{
    public static class PlayerManager
    {
        /// <summary>
        /// Instantiated once in OnApplicationLoaded; resets destroy and re-create this same
        /// instance.
        /// </summary>
        public static Character player;

        public static void Initialize()
        {
            Subscribe();
        }

        private static void Subscribe()
        {
            Telretor.Events.ApplicationLoaded += OnApplicationLoaded;

            Events.Reset += OnReset;
            Events.MenuState             += OnMenuState;
            Events.FinishState += OnFinishState;
            Events.SettingsState += OnSettingsState;

            Events.GameReviveSucceed   += OnRevive;
        }

        private static void OnApplicationLoaded()
        {
            player = PrefabsManager.Instantiate<Player>();

            CreatePlayer();
        }

        private static void OnReset()
        {
            DestroyPlayer();
            CreatePlayer();
        }

        private static void OnMenuState()
        {
            Events.OnPlayerHiddenOverRequest();
        }

        private static void OnFinishState()
        {
            // A player who lost by falling is not shown at finish.
            if (player.GetLoseReason() != Character.CharacterLoseReason.Fall)
            {
                Events.OnPlayerShowedOverRequest();
            }
        }

        private static void OnSettingsState()
        {
            Events.OnPlayerHiddenOverRequest();
        }


        /// <summary>
        /// The player is parented to the start plate and set to (0, 0, 2), then detached, so it
        /// starts on PlatesManager.currentStartPlate, which must already exist.
        /// </summary>
        private static void CreatePlayer()
        {
            player?.Create();
            player?.SetParent(PlatesManager.currentStartPlate, false);
            player?.SetPosition(0.0d, 0.0d, 2.0d);
            player?.SetParent(null, true);

            (CameraManager.camera as MainCamera).ResetCameraTransform(player.GetPosition());
        }

        private static void DestroyPlayer()
        {
            player?.Destroy();
        }

        private static void OnRevive()
        {
            var lastPlate = player.GetClosestPlate() ?? PlatesManager.finishPlate;

            // Trampoline plates are skipped by moving the player 20 units forward and looking up
            // the closest plate again, with the finish plate as fallback.
            while (lastPlate is PlateTrampoline)
            {
                player.transform.position += Vector3.forward * 20f;
                lastPlate = player.GetClosestPlate() ?? PlatesManager.finishPlate;
            }

            player.transform.parent = lastPlate.transform;

            player.SetPosition(0.0d, 0.0d, 10.0d);
            player.SetRotation(0.0d, 0.0d, 0.0d);

            player.transform.parent = null;
            player.animator.transform.localRotation = Quaternion.identity;


            player.resultPos.x = lastPlate.GetPositionX();

            (player as Player).spikedBallsContainer.ClearBalls();
            player.HideCrownInstant();

            player.ChangeState(Character.CharacterState.Idle);

            (CameraManager.camera as MainCamera).ResetCameraTransform(player.GetPosition());
            StreakManager.Reset();

            // Squared distances are compared with 50 * 50, which clears items within 50 units
            // without a square root.
            var dist = 50 * 50f;
            foreach (var obstacle in PoolsManager.GetPoolsActiveElements<Obstacle>())
            {
                var playerDistance = (player.transform.position - obstacle.transform.position);

                if (playerDistance.sqrMagnitude < dist)
                {
                    obstacle.Destroy();
                }
            }

            foreach (var preset in PoolsManager.GetPoolsActiveElements<Preset>())
            {
                var playerDistance = (player.transform.position - preset.transform.position);

                if (playerDistance.sqrMagnitude < dist)
                {
                    preset.Destroy();
                }
            }

            foreach (var coin in PoolsManager.GetPoolsActiveElements<Coin>())
            {
                var playerDistance = (player.transform.position - coin.transform.position);

                if (playerDistance.sqrMagnitude < dist)
                {
                    coin.Destroy();
                }
            }

            foreach (var trampoline in PoolsManager.GetPoolsActiveElements<Trampoline>())
            {
                var playerDistance = (player.transform.position - trampoline.transform.position);

                if (playerDistance.sqrMagnitude < dist)
                {
                    trampoline.Destroy();
                }
            }

            lastPlate.PlayerRevive();
            Events.OnPlayerRevived();
        }
    }
}
