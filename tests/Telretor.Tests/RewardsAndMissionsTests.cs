/*
 * Tests the daily reward and the missions across launches. A saved earlier session is written to
 * PlayerPrefs between a fresh engine and its launch, so the game starts as it would on a later
 * day. Screens are driven by calling their handlers through Press, which runs one frame after each
 * handler, then by running seconds of frames for their animations. The wallet is checked both in
 * CounterManager and in the saved keys. Missions are checked through MissionsManager and through
 * the texts on the missions screen.
 */
using System;
using System.Linq;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Application.Screens;
using Telretor.Managers;
using UnityEngine;
using Xunit;
using MissionType = Telretor.Application.Managers.MissionsManager.MissionType;

namespace Telretor.Tests
{
    public class RewardsAndMissionsTests
    {
        /// <summary>
        /// A later start: what an earlier session saved, then the game starts as the host starts it.
        /// </summary>
        private static void StartAfter(Action saved)
        {
            // The caller's saved values are written after Fresh and before Launch, so the launch
            // finds them.
            Engine.Fresh();
            saved();
            Engine.Launch();
        }

        /// <summary>
        /// An earlier session with a race finished, today's reward claimed and these missions.
        /// </summary>
        private static void SavedSession(int missionsTime, params (MissionType type, float reach, float current)[] missions)
        {
            // Setting rewards.time to now with rewards.received 1 records a reward claimed just
            // now. A caller can move rewards.time back afterwards to make the next reward ready.
            PlayerPrefs.SetInt("values.isFirstStartup", 1);
            PlayerPrefs.SetInt("rewards.time", Times.NowSeconds());
            PlayerPrefs.SetInt("rewards.received", 1);
            // missionsTime is saved as the last mission update. A value a day old makes the
            // missions renew at launch.
            PlayerPrefs.SetInt("LastMissionUpdateTime", missionsTime);
            // Each mission is saved under keys ending in its index, with a reward of 100. It is
            // saved as completed only when its current value equals its reach, so (Games, 5, 5) is
            // completed and (Games, 5, 3) is not.
            for (int i = 0; i < missions.Length; i++)
            {
                PlayerPrefs.SetInt("MissionType" + i, (int)missions[i].type);
                PlayerPrefs.SetFloat("MissionReward" + i, 100);
                PlayerPrefs.SetFloat("MissionReachValue" + i, missions[i].reach);
                PlayerPrefs.SetFloat("MissionCurrentValue" + i, missions[i].current);
                PlayerPrefs.SetInt("MissionCompleted" + i, missions[i].current == missions[i].reach ? 1 : 0);
                PlayerPrefs.SetString("MissionDescription" + i, "Do {0}");
            }
        }

        private static T Active<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>
        /// Joins every UI text under the active T with " | ", so a test can look for a piece such
        /// as 1/1 anywhere on the screen. It throws when no T is active.
        /// </summary>
        private static string Shown<T>() where T : Component =>
            string.Join(" | ", Active<T>().GetComponentsInChildren<UnityEngine.UI.Text>().Select(text => text.text));

        /// <summary>
        /// Calls a screen handler, then runs one frame so the game processes the click before the
        /// test goes on.
        /// </summary>
        private static void Press(Action handler)
        {
            handler();
            EngineLoop.RunFrame();
        }

        [Fact]
        public void TheFirstClaimPaysStepOneAndAnotherClaimWaitsForTheNextStepTime()
        {
            Engine.StartGame();
            // The first step comes a minute after the first launch: that minute has passed.
            Engine.RewardStepTimePassed();
            EngineLoop.RunFrame();
            // With the first reward ready, tile 0 is current and tile 1 is next.
            Press(Active<Menu>().OnDailyRewardButtonClicked);
            EngineLoop.Run(1);
            var tiles = Active<DailyReward>().rewardButtons;
            Assert.Equal(DailyRewardButton.State.Current, tiles[0].state);
            Assert.Equal(DailyRewardButton.State.Next, tiles[1].state);

            Press(Active<DailyReward>().OnClaimButtonClicked);
            EngineLoop.Run(2);
            Assert.Equal(StatesManager.State.Menu, StatesManager.currentState);
            // Step one pays 250, and the same amount is saved under values.currency.
            Assert.Equal(250, CounterManager.values.currency);
            Assert.Equal(250, PlayerPrefs.GetInt("values.currency"));

            // When the screen is reopened straight after the claim, tile 0 shows as the last
            // claimed and the timer counts down a full day. The claim button is hidden, so
            // pressing it pays nothing and the screen still returns to the menu.
            Press(Active<Menu>().OnDailyRewardButtonClicked);
            var screen = Active<DailyReward>();
            // After the tiles' delay (0.45 s) the back button pops in from 0.8, as the claim button does.
            EngineLoop.Run(0.48f);
            Assert.InRange(screen.backButton.GetScale(), 0.8f, 1f);
            EngineLoop.Run(1);
            Assert.Equal(DailyRewardButton.State.Last, screen.rewardButtons[0].state);
            Assert.Matches("NEXT IN (23:59:[0-9]{2}|24:00:00)", screen.timer.GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(screen.claimButton.gameObject.activeSelf);
            Press(screen.OnClaimButtonClicked);
            EngineLoop.Run(2);
            Assert.Equal(250, CounterManager.values.currency);
            Assert.Equal(StatesManager.State.Menu, StatesManager.currentState);

            // Once the next step's time has passed, the claim pays step two, 500, on top of the
            // first 250.
            Engine.RewardStepTimePassed();
            Press(Active<Menu>().OnDailyRewardButtonClicked);
            EngineLoop.Run(1);
            Press(Active<DailyReward>().OnClaimButtonClicked);
            EngineLoop.Run(2);
            Assert.Equal(250 + 500, CounterManager.values.currency);
        }

        [Fact]
        public void ALaterStartWithARewardReadyOpensOnTheDailyReward()
        {
            StartAfter(() =>
            {
                // The reward is saved as claimed 86400 s ago, so the launch opens on the daily
                // reward with tile 1, the second step, as current.
                SavedSession(Times.NowSeconds());
                PlayerPrefs.SetInt("rewards.time", Times.NowSeconds() - 86400);
            });

            Assert.Equal(StatesManager.State.DailyReward, StatesManager.currentState);
            Assert.Equal(DailyRewardButton.State.Current, Active<DailyReward>().rewardButtons[1].state);
        }

        [Fact]
        public void ARaceGrowsTheMissionsAndTheScreenAfterItPaysACompletedOneOnce()
        {
            StartAfter(() => SavedSession(Times.NowSeconds(),
                (MissionType.Games, 1, 0), (MissionType.Meters, 5000, 0), (MissionType.Rings, 40, 0)));
            // The launch shows the missions screen, and its Next button leaves it before the race.
            Press(Active<Missions>().OnNextButtonClicked);
            EngineLoop.Run(2);

            // A fall, a revive by the ad, a second fall: one game, and the missions after it.
            Engine.Tap();
            EngineLoop.Run(3);
            Press(Active<Revive>().OnReviveButtonClick);
            EngineLoop.Run(3);
            Engine.Tap();
            EngineLoop.Run(6);
            Assert.Equal(StatesManager.State.Missions, StatesManager.currentState);
            // The one race counts as 1 of 1 for the Games mission, so it completes and pays its
            // 100 on the screen after the race. Meters has grown from 0.
            var missions = MissionsManager.GetMissions();
            Assert.Equal(1, missions[0].currentValue);
            Assert.True(missions[1].currentValue > 0);
            Assert.Contains("1/1", Shown<Missions>());
            Assert.True(missions[0].rewardReceived);
            Assert.Equal(100, CounterManager.values.currency);

            Press(Active<Missions>().OnNextButtonClicked);
            EngineLoop.Run(2);
            Press(Active<Lose>().OnRestartButtonClicked);
            EngineLoop.Run(3);
            // Opening the missions again from the menu must not pay the completed mission a second
            // time, so the wallet stays the same.
            var wallet = CounterManager.values.currency;
            Press(Active<Menu>().OnMissionsButtonClicked);
            EngineLoop.Run(3);
            Assert.Equal(wallet, CounterManager.values.currency);
        }

        [Fact]
        public void AMissionCompletedInAnEarlierSessionIsPaidAtStartAndKept()
        {
            StartAfter(() => SavedSession(Times.NowSeconds(),
                (MissionType.Games, 5, 5), (MissionType.Meters, 500, 0), (MissionType.Rings, 5, 0)));

            // The Games mission saved at 5 of 5 is paid its 100 at launch. MissionRewardReceived0
            // is saved as 1, so the payment is remembered.
            Assert.Equal(100, CounterManager.values.currency);
            Assert.Equal(100, PlayerPrefs.GetInt("values.currency"));
            Assert.Equal(1, PlayerPrefs.GetInt("MissionRewardReceived0"));
        }

        [Fact]
        public void TheAdGivesANewSetOfThreeDistinctMissionsAndNextGoesToTheMenu()
        {
            Engine.StartGame();
            Press(Active<Menu>().OnMissionsButtonClicked);
            EngineLoop.Run(3);
            // The old missions are kept so the test can check that the ad replaces all three.
            var old = MissionsManager.GetMissions().ToList();
            Assert.Equal(3, Active<Missions>().GetComponentsInChildren<MissionPanel>().Length);

            Press(Active<Missions>().OnNextMissionClicked);
            EngineLoop.Run(2);
            var missions = MissionsManager.GetMissions();
            // The new set must hold three different types with none found in the old list, and
            // each of the three panels must show one of the new missions.
            Assert.Equal(3, missions.Select(mission => mission.missionType).Distinct().Count());
            Assert.Empty(missions.Intersect(old));
            var panels = Active<Missions>().GetComponentsInChildren<MissionPanel>();
            Assert.Equal(3, panels.Length);
            Assert.All(panels, panel => Assert.Contains(panel.currentMission, missions));

            Press(Active<Missions>().OnNextButtonClicked);
            EngineLoop.Run(2);
            Assert.Equal(StatesManager.State.Menu, StatesManager.currentState);
        }

        [Fact]
        public void MissionsOlderThanADayAreRenewedAtStart()
        {
            StartAfter(() => SavedSession(Times.NowSeconds() - 86400,
                (MissionType.Games, 5, 3), (MissionType.Meters, 500, 0), (MissionType.Rings, 5, 0)));

            // Saved a day earlier, the missions are replaced: every current value is back to 0,
            // and the remaining time is a full day at most two seconds short.
            Assert.All(MissionsManager.GetMissions(), mission => Assert.Equal(0, mission.currentValue));
            Assert.InRange(MissionsManager.GetRemainingTime(), 86398, 86400);
        }
    }
}
