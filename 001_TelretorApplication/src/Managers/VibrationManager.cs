/*
 * Turns game, store and state events into haptic pulses of three strengths through
 * Vibration.Vibrate. Initialize must be called once to subscribe every handler. Most handlers
 * vibrate unconditionally, but some filter: ring pickups count only for the Player, box and arc
 * collisions pass a probability from settings and require the player within 5 units, and boosts
 * are throttled by boostVibrate. The only state kept is that throttle flag, which Reset also
 * clears.
 */
using UnityEngine;
using Telretor.Application.Entities;
using Internal.Vibration;
using DG.Tweening;

namespace Telretor.Application.Managers
{
    public static class VibrationManager
    {
        /// <summary>
        /// True during the 0.05 s after a boost vibration; further boosts in that window are
        /// ignored.
        /// </summary>
        static bool boostVibrate = false;

        #region Manager framework
        public static void Initialize()
        {
            Subscribe();
        }

        static void Subscribe()
        {
            Events.Reset += OnReset;
            Events.StateChanged += OnStateChanged;

            Telretor.Events.VibrationEnabled += OnVibrationEnabled;
            Telretor.Events.VibrationDisabled += OnVibrationDisabled;

            Events.PlayerFallStarted += OnPlayerFallStarted;
            Events.PlayerLanded += OnPlayerLanded;
            Events.PlayerCoinCollected += OnPlayerCoinCollected;
            Events.BoxCollision += OnBoxCollision;
            Events.ArcCollision += OnArcCollision;
            Events.PlayerHitObstacle += OnPlayerHitObstacle;
            Events.PlayerJumped += OnPlayerJumped;
            Events.CharacterRingCollected += OnCharacterRingCollected;
            Events.CharacterEagleRingCollected += OnCharacterEagleRingCollected;
            Events.PlayerBoosted += OnPlayerBoosted;

            Events.StoreSelection += OnStoreSelection;
            Events.StoreRandomSelection += OnStoreRandomSelection;
            Events.StoreUnlockFinal += OnStoreUnlockFinal;
            Events.StoreHatsTabSelected += OnStoreHatsTabSelected;
            Events.StoreDancesTabSelected += OnStoreDancesTabSelected;
            Events.StoreSkinsTabSelected += OnStoreSkinsTabSelected;
            Events.StorePageSwiped += OnStorePageSwiped;
            Events.StoreColorPickClicked += OnStoreColorPickClicked;

            Events.CharacterSpikeRingCollected += OnCharacterSpikeRingCollected;

            Events.CoinToCounterStart += OnCoinToCounterStart;
            Events.CoinToCounterFinish += OnCoinToCounterFinish;
        }

        static void Unsubscribe()
        {
        }
        #endregion

        static void OnReset()
        {
            boostVibrate = false;
        }

        static void OnVibrationEnabled()
        {
            Vibration.Vibrate(Vibration.Style.Rigid);
        }

        static void OnVibrationDisabled()
        {
        }

        /// <summary>
        /// Vibrates based on the state being left: Menu, Finish, Settings, Missions, DailyReward
        /// and Store give a medium pulse, while leaving Game, Complete or Lose gives none.
        /// </summary>
        static void OnStateChanged()
        {
            switch (StatesManager.previousState)
            {
                case StatesManager.State.Menu:
                    Vibration.Vibrate(Vibration.Style.Medium);
                    break;

                case StatesManager.State.Game:
                case StatesManager.State.Complete:
                case StatesManager.State.Lose:
                    break;

                case StatesManager.State.Finish:
                    Vibration.Vibrate(Vibration.Style.Medium);
                    break;

                case StatesManager.State.Settings:
                    Vibration.Vibrate(Vibration.Style.Medium);
                    break;

                case StatesManager.State.Missions:
                    Vibration.Vibrate(Vibration.Style.Medium);
                    break;

                case StatesManager.State.DailyReward:
                    Vibration.Vibrate(Vibration.Style.Medium);
                    break;

                case StatesManager.State.Store:
                    Vibration.Vibrate(Vibration.Style.Medium);
                    break;

                default:
                    break;
            }
        }

        static void OnCoinToCounterStart()
        {
            Vibration.Vibrate(Vibration.Style.Soft);
        }

        /// <summary>
        /// Gives three medium pulses about 0.15 s apart: each of the 3 loops schedules a pulse
        /// after the current time, then adds 0.15, so pulses fire at roughly 0, 0.15 and 0.30 s.
        /// </summary>
        static void OnCoinToCounterFinish()
        {
            float time = 0;
            DOTween.Sequence()
                .AppendInterval(time)
                .AppendCallback(
                    () =>
                    {
                        DOTween.Sequence()
                            .AppendInterval(time)
                            .AppendCallback(
                                () =>
                                {
                                    Vibration.Vibrate(Vibration.Style.Medium);
                                }
                            );
                        time += 0.15f;
                    }
                )
                .SetLoops(3);
        }

        static void OnPlayerFallStarted()
        {

        }

        static void OnPlayerBoosted()
        {
            // The first boost pulses and arms the flag; a tween clears it after 0.05 s, so rapid
            // repeated boosts give at most one pulse per window.
            if (!boostVibrate)
            {
                boostVibrate = true;
                DOTween.Sequence()
                    .AppendInterval(0.05f)
                    .AppendCallback(() =>
                    {
                        boostVibrate = false;
                    }
                );

                Vibration.Vibrate(Vibration.Style.Medium);
            }
        }

        /// <summary>
        /// A perfect landing gets the soft pulse and every other landing type the medium one.
        /// </summary>
        static void OnPlayerLanded(Plate plate, Character.PerfectLandingType perfect)
        {
            if (perfect == Character.PerfectLandingType.Perfect)
            {
                Vibration.Vibrate(Vibration.Style.Soft);
            }
            else
            {
                Vibration.Vibrate(Vibration.Style.Medium);
            }
        }


        static void OnPlayerCoinCollected()
        {
            Vibration.Vibrate(Vibration.Style.Medium);
        }

        /// <summary>
        /// Bots also collect rings, so only the player's pickups vibrate; the ring and eagle ring
        /// handlers below use the same check.
        /// </summary>
        static void OnCharacterSpikeRingCollected(Character character)
        {
            if (character is Player)
            {
                Vibration.Vibrate(Vibration.Style.Soft);
            }
        }

        static void OnCharacterRingCollected(Character character)
        {
            if (character is Player)
            {
                Vibration.Vibrate(Vibration.Style.Soft);
            }
        }

        static void OnCharacterEagleRingCollected(Character character)
        {
            if (character is Player)
            {
                Vibration.Vibrate(Vibration.Style.Soft);
            }
        }

        static void OnBoxCollision(Box box)
        {
            // The collision vibrates only if the settings' probability check passes and the box is
            // within 5 units of the player, so distant or frequent hits stay quiet.
            if (Math.Probably(SettingsManager.application.boxCollisionValue))
            {
                if (Vector3.Distance(PlayerManager.player.transform.position, box.transform.position) < 5)
                {
                    Vibration.Vibrate(Vibration.Style.Medium);
                }
            }
        }

        static void OnArcCollision(Arc arc)
        {
            // Same probability and 5-unit distance filter as box collisions, using the arc's own
            // setting.
            if (Math.Probably(SettingsManager.application.arcCollisionValue))
            {
                if (Vector3.Distance(PlayerManager.player.transform.position, arc.transform.position) < 5)
                {
                    Vibration.Vibrate(Vibration.Style.Medium);
                }
            }
        }

        static void OnPlayerHitObstacle()
        {
            Vibration.Vibrate(Vibration.Style.Rigid);
        }

        static void OnPlayerJumped(bool defaultTrampoline)
        {
            Vibration.Vibrate(Vibration.Style.Rigid);
        }

        /// <summary>
        /// Every store interaction below gives the same soft pulse.
        /// </summary>
        static void OnStoreSelection()
        {
            Vibration.Vibrate(Vibration.Style.Soft);
        }

        static void OnStoreRandomSelection()
        {
            Vibration.Vibrate(Vibration.Style.Soft);
        }

        static void OnStoreUnlockFinal()
        {
            Vibration.Vibrate(Vibration.Style.Soft);
        }

        static void OnStoreHatsTabSelected()
        {
            Vibration.Vibrate(Vibration.Style.Soft);
        }

        static void OnStoreDancesTabSelected()
        {
            Vibration.Vibrate(Vibration.Style.Soft);
        }

        static void OnStoreSkinsTabSelected()
        {
            Vibration.Vibrate(Vibration.Style.Soft);
        }

        static void OnStorePageSwiped()
        {
            Vibration.Vibrate(Vibration.Style.Soft);
        }

        static void OnStoreColorPickClicked()
        {
            Vibration.Vibrate(Vibration.Style.Soft);
        }
    }
}
