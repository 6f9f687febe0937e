/*
 * Tests the settings screen and what sits behind it: the music, sound and vibration toggles, the
 * no-ads purchase and its restore, the two social buttons, and the close button's return. It also
 * covers the ad rules at the menu and at race ends, pause and focus, and music around an
 * interstitial. The constructor starts the game on its menu and collects every ad type reported by
 * AdShowed into shown, which several tests inspect. Settings are opened from the menu and buttons
 * are pressed by calling their handlers, with a run of frames after each one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Application.Screens;
using Telretor.Managers;
using Telretor.Platform;
using UnityEngine;
using Xunit;
using Device = LocalNotifications.Device;
using Haptics = Internal.Vibration.Haptics;
using Object = UnityEngine.Object;
using Settings = Telretor.Application.Screens.Settings;

namespace Telretor.Tests
{
    /// <summary>
    /// The settings screen, the platform behind it, the ads at the game's states, and the background.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Filled only by the handler the constructor subscribes. Because xUnit makes a new
        /// instance for each test, the list is empty when every test starts.
        /// </summary>
        private readonly List<Ad.Type> shown = new List<Ad.Type>();

        /// <summary>
        /// The game on its menu, every shown ad recorded.
        /// </summary>
        public SettingsTests()
        {
            Engine.StartGame();
            Telretor.Events.AdShowed += type => shown.Add(type);
        }

        private static Settings OpenSettings()
        {
            // Opens settings from the menu and returns the screen found after one second of
            // frames. It needs the game to be on its menu.
            Object.FindObjectOfType<Menu>().OnSettingsButtonClicked();
            EngineLoop.Run(1);
            return Object.FindObjectOfType<Settings>();
        }

        private static void Click<T>() where T : ButtonToggle
        {
            // Clicks the toggle with null event data, then runs half a second of frames.
            Object.FindObjectOfType<T>().OnPointerClick(null);
            EngineLoop.Run(0.5f);
        }

        /// <summary>
        /// Music counts as playing when any active Music element has a playing audio source.
        /// </summary>
        private static bool MusicPlays() => PoolsManager.GetPoolsActiveElements<Audio.Entities.Music>().Any(music => music.source.isPlaying);

        /// <summary>
        /// A race from the menu to its end: the player falls, the revive is skipped, the Finish state.
        /// </summary>
        private static void RaceToFinish()
        {
            Engine.Tap();
            EngineLoop.Run(1.5f);
            // By 1.5 s after the tap, the player has fallen and the revive screen is up, so it can
            // be skipped.
            Object.FindObjectOfType<Revive>().OnSkipButtonClick();
            EngineLoop.Run(2);
        }

        private static string Printed(Action action)
        {
            // Console output is redirected while the action runs and restored in finally even when
            // the action throws. The returned text therefore holds only what the action wrote.
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { action(); } finally { Console.SetOut(previous); }
            return output.ToString();
        }

        [Fact]
        public void EachToggleFlipsItsSavedStateAndGatesMusicSoundsAndVibrations()
        {
            OpenSettings();
            // After one click of each toggle, music stops and Sound.Play returns null for the
            // button sound. A vibration leaves the haptics count unchanged, and all three keys are
            // saved as 1.
            Assert.True(MusicPlays());

            Click<ButtonToggleMusic>();
            Click<ButtonToggleSound>();
            Click<ButtonToggleVibration>();
            Assert.False(MusicPlays());
            Assert.Null(Sound.Play(SettingsManager.sound.buttonDown));
            var vibrations = Haptics.count;
            Vibration.Vibrate(Vibration.Style.Medium);
            Assert.Equal(vibrations, Haptics.count);
            Assert.Equal(new[] { 1, 1, 1 }, new[] { "states.music", "states.sound", "states.vibration" }.Select(key => StorageManager.GetInt(key)));

            // A second click of each toggle brings all three back, and states.vibration returns to
            // 0. So 1 is saved for off and 0 for on.
            Click<ButtonToggleMusic>();
            Click<ButtonToggleSound>();
            Click<ButtonToggleVibration>();
            Assert.True(MusicPlays());
            Assert.NotNull(Sound.Play(SettingsManager.sound.buttonDown));
            Assert.True(Haptics.count > vibrations);
            Assert.Equal(0, StorageManager.GetInt("states.vibration"));
        }

        [Fact]
        public void NoAdsIsRefusedAndFoundByNoRestoreUnpaidAndAdsStayOn()
        {
            var settings = OpenSettings();
            // Without a payment, neither the purchase nor the restore turns ads off, and the
            // no-ads row stays visible.
            Assert.Equal("$2.99", settings.noAds.GetComponent<ButtonNoAds>().cost.GetText());

            settings.OnNoAdsButtonClicked();
            settings.OnRestorePurchasesButtonClicked();

            Assert.Equal(Ad.State.Enabled, Ad.state);
            Assert.True(settings.noAds.gameObject.activeSelf);
        }

        [Fact]
        public void NoAdsPaidTurnsAdsOffSavedAndHidesItsRow()
        {
            var settings = OpenSettings();
            // Setting paid makes the purchase succeed. Ads are then off, the Disabled value is
            // saved under states.ad, and the row is hidden.
            Billing.Store.paid = true;
            settings.OnNoAdsButtonClicked();

            Assert.Equal(Ad.State.Disabled, Ad.state);
            Assert.Equal((int)Ad.State.Disabled, StorageManager.GetInt("states.ad"));
            Assert.False(settings.noAds.gameObject.activeSelf);
        }

        [Fact]
        public void ARestoreOfThePaidNoAdsTurnsAdsOff()
        {
            // paid is set before settings opens, so the restore finds the purchase already paid.
            Billing.Store.paid = true;
            OpenSettings().OnRestorePurchasesButtonClicked();

            Assert.Equal(Ad.State.Disabled, Ad.state);
        }

        [Fact]
        public void SocialLinksOpenTheAddressesOfTheSettings()
        {
            var settings = OpenSettings();
            // Both handlers run while console output is captured. Each must print OpenURL:
            // followed by its address from the platform settings.
            var printed = Printed(() => { settings.OnFacebookButtonClicked(); settings.OnInstagramButtonClicked(); });

            Assert.Contains("OpenURL: " + Platform.Settings.settings.media.facebook, printed);
            Assert.Contains("OpenURL: " + Platform.Settings.settings.media.instagram, printed);
        }

        [Fact]
        public void CloseReturnsToTheScreenThatOpenedSettingsAndAReturnToFinishIsNoNewRaceEnd()
        {
            // Closing settings opened from the menu leads back to Menu.
            OpenSettings().OnCloseButtonClicked();
            EngineLoop.Run(1);
            Assert.Equal(StatesManager.State.Menu, StatesManager.currentState);

            RaceToFinish();
            // After a race ends on Finish, settings are opened and closed twice, and each time the
            // game returns to Finish. No interstitial is shown, so these returns are not counted
            // as race ends.
            for (int visit = 0; visit < 2; visit++)
            {
                Object.FindObjectOfType<Finish>().OnSettingsButtonClicked();
                EngineLoop.Run(1);
                Object.FindObjectOfType<Settings>().OnCloseButtonClicked();
                EngineLoop.Run(1);
                Assert.Equal(StatesManager.State.Finish, StatesManager.currentState);
            }
            Assert.DoesNotContain(Ad.Type.Interstitial, shown);
        }

        [Fact]
        public void TheMenuShowsTheBannerAndEveryThirdRaceEndShowsAnInterstitial()
        {
            // Reaching the menu in the constructor has already shown the banner once.
            Assert.Equal(1, Ad.counters.banner);

            // The interstitial count stays 0 after the first and second race ends and becomes 1 at
            // the third.
            for (int race = 1; race <= 3; race++)
            {
                RaceToFinish();
                Assert.Equal(race == 3 ? 1 : 0, shown.Count(type => type == Ad.Type.Interstitial));
                Object.FindObjectOfType<Lose>().OnRestartButtonClicked();
                EngineLoop.Run(3);
            }
        }

        [Fact]
        public void PauseFreezesTheRaceAndSchedulesTheRemindersAndResumeContinues()
        {
            // Holding the pointer runs the player for 0.3 s before the pause.
            Input.StandInPointer(true, new Vector2(500, 500));
            EngineLoop.Run(0.3f);
            var position = PlayerManager.player.transform.position;

            // While paused, a second of frames leaves the player where it was. A reminder is also
            // scheduled more than 86000 s ahead.
            EngineLoop.SendApplicationPause(true);
            EngineLoop.SendApplicationFocus(false);
            EngineLoop.Run(1);
            Assert.Equal(position, PlayerManager.player.transform.position);
            Assert.Contains(Device.scheduled, notification => notification.text == "The bots are racing without you!" && notification.time > Times.NowSeconds() + 86000);

            // Resuming clears every scheduled notification, and the player moves again within 0.2
            // s.
            EngineLoop.SendApplicationFocus(true);
            EngineLoop.SendApplicationPause(false);
            EngineLoop.Run(0.2f);
            Assert.Empty(Device.scheduled);
            Assert.NotEqual(position, PlayerManager.player.transform.position);
        }

        [Fact]
        public void AnInterstitialWaitsForItsTimeAndARewardedAdRestartsItsCount()
        {
            Action<Ad.Result> none = result => { };
            // With the last interstitial time set to now, three finishes still show no
            // interstitial, even though every third finish shows one otherwise.
            Ad.times.interstitial = Times.NowSeconds();
            for (int finish = 0; finish < 3; finish++) Ad.OnFinish(none);
            Assert.DoesNotContain(Ad.Type.Interstitial, shown);

            // The rewarded ad restarts the finish count. Even with the time limit cleared to 0,
            // two more finishes are not enough for an interstitial.
            Ad.Show(Ad.Type.Incentivized, none);
            EngineLoop.Run(1);
            Ad.times.interstitial = 0;
            Ad.OnFinish(none);
            Ad.OnFinish(none);
            Assert.DoesNotContain(Ad.Type.Interstitial, shown);
        }

        [Fact]
        public void WithAdsOffNoBannerOrInterstitialShowsButRewardedAdsStillDo()
        {
            // With ads off, the menu and the finish each report Result.None and show nothing,
            // despite a banner counter of 0 and an interstitial counter of 5. Only the
            // incentivized ad shows, reporting Showed, Succeed and Hidden in that order.
            Ad.state = Ad.State.Disabled;
            var results = new List<Ad.Result>();
            Ad.counters.banner = 0;
            Ad.counters.interstitial = 5;

            Ad.OnMenu(results.Add);
            Ad.OnFinish(results.Add);
            Ad.Show(Ad.Type.Incentivized, results.Add);
            EngineLoop.Run(1);

            Assert.Equal(new[] { Ad.Type.Incentivized }, shown);
            Assert.Equal(new[] { Ad.Result.None, Ad.Result.None, Ad.Result.Showed, Ad.Result.Succeed, Ad.Result.Hidden }, results);
        }

        [Fact]
        public void OfflineAnAdFailsAndHidesWithoutShowing()
        {
            // With no network, the incentivized ad is never shown, and its callback gets Failed
            // and then Hidden.
            UnityEngine.Application.internetReachability = NetworkReachability.NotReachable;
            var results = new List<Ad.Result>();

            Ad.Show(Ad.Type.Incentivized, results.Add);
            EngineLoop.Run(1);

            Assert.Empty(shown);
            Assert.Equal(new[] { Ad.Result.Failed, Ad.Result.Hidden }, results);
        }

        [Fact]
        public void AnInterstitialPausesTheMusicAndResumesItButMusicTurnedOffStaysOff()
        {
            // An interstitial pauses music that is enabled, and its end re-enables it. Once
            // ToggleState has turned music off, an interstitial leaves it Disabled.
            Telretor.Events.OnAdShowed(Ad.Type.Interstitial);
            Assert.Equal(Music.State.Paused, Music.state);
            Telretor.Events.OnAdHidden(Ad.Type.Interstitial);
            Assert.Equal(Music.State.Enabled, Music.state);

            Music.ToggleState();
            Telretor.Events.OnAdShowed(Ad.Type.Interstitial);
            Telretor.Events.OnAdHidden(Ad.Type.Interstitial);
            Assert.Equal(Music.State.Disabled, Music.state);
        }
    }
}
