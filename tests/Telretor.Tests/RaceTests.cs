/*
 * Drives whole races and an endless run from outside the game: a pointer is pressed and released,
 * the loop runs frames, and the screens' button handlers are called directly while states are read
 * from StatesManager. Helpers wrap the touch, a bounded wait for a state, the lookup of the active
 * screen object, and reflective calls to the character's private collision and trigger methods.
 * Those calls are how a coin and the finish reach a runner. Most tests start with StartRace and,
 * at a race's end, pass the daily reward screen before the Finish state. The tests check places
 * and swaps, coins, wallet and level, the revive rules, the bots' aiming, plate gaps and the best
 * endless score.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Application.Screens;
using Telretor.Managers;
using UnityEngine;
using Xunit;

namespace Telretor.Tests
{
    using Events = Telretor.Application.Events;
    using State = Telretor.Application.Managers.StatesManager.State;

    /// <summary>
    /// A race and an endless run, driven like the host: a touch, frames, the screens' handlers.
    /// The stand-in has no physics: the runners find no ground and fall, and the finish trigger
    /// and a coin are handed to the player as the engine would.
    /// </summary>
    public class RaceTests
    {
        static Character player => PlayerManager.player;

        /// <summary>
        /// Presses the pointer at the given x and y 400, then runs one frame so the game sees the
        /// press. The pointer stays down until Release.
        /// </summary>
        static void Touch(float x = 200)
        {
            Input.StandInPointer(true, new Vector2(x, 400));
            EngineLoop.RunFrame();
        }

        /// <summary>
        /// Lifts the pointer and runs a frame. In these tests, a touch followed by a release is
        /// what starts a race from the menu.
        /// </summary>
        static void Release()
        {
            Input.StandInPointer(false, Vector2.zero);
            EngineLoop.RunFrame();
        }

        static void RunUntil(State state)
        {
            // Runs at most 600 frames and stops as soon as the state is reached. The assertion
            // then fails the test when 600 frames were not enough, instead of looping forever.
            for (int frame = 0; frame < 600 && StatesManager.currentState != state; frame++) EngineLoop.RunFrame();
            Assert.Equal(state, StatesManager.currentState);
        }

        /// <summary>
        /// Returns the first active object of type T in the scene, or null when none is active.
        /// Screens are found this way after each transition.
        /// </summary>
        static T Active<T>() where T : Object => Object.FindObjectOfType<T>();

        /// <summary>
        /// What the engine's physics sends: a collision or a trigger, by name.
        /// </summary>
        static void Message(Character character, string name, object argument)
        {
            // Looks up the private Character method by name and invokes it with the one argument.
            // A missing name makes GetMethod return null and an overloaded one makes it throw.
            typeof(Character).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(character, new[] { argument });
        }

        static void ReachFinish(Character character)
        {
            // Sends the finish object's collider to the character as a trigger enter. If the
            // current finish plate is not a PlateFinish, the as cast yields null and the call
            // throws.
            Message(character, "OnTriggerEnter", (PlatesManager.finishPlate as PlateFinish).finish.GetComponent<Collider>());
        }

        static void StartRace()
        {
            Engine.StartGame();
            Engine.RewardStepTimePassed();
            Touch();
            Release();
        }

        /// <summary>
        /// Orders the active bots by place and takes the one with the highest place number, the bot
        /// furthest back. Places count from 0 for the leader, as the 0 to 5 range below shows.
        /// </summary>
        static Bot LastBot() => PoolsManager.GetPoolActiveElements<Bot>().OrderBy(bot => bot.GetPlace()).Last();

        /// <summary>
        /// The first day's reward is ready, so a race's end passes the daily reward first.
        /// </summary>
        static void PassDailyReward()
        {
            RunUntil(State.DailyReward);
            // Leaving the reward screen by its back button is what lets RunUntil reach Finish.
            Active<DailyReward>().OnBackButtonClicked();
            RunUntil(State.Finish);
        }

        [Fact]
        public void ARaceRunsFromATouchIsRevivedOnceAndEndsOnTheLoseScreen()
        {
            Engine.StartGame();
            Engine.RewardStepTimePassed();
            Touch();
            Touch(260);
            Release();

            Assert.Equal(State.Game, StatesManager.currentState);
            Assert.NotNull(Active<Game>());
            Assert.NotNull(Active<Level>());
            Assert.True(player.resultPos.x > 0);

            // The active bots plus the player must make six runners. One frame must move every one
            // of them, and their places must be exactly 0 to 5 with none repeated.
            var runners = PoolsManager.GetPoolActiveElements<Bot>().Cast<Character>().Append(player).ToList();
            var positions = runners.Select(runner => runner.transform.position).ToList();
            EngineLoop.RunFrame();
            Assert.Equal(6, runners.Count);
            Assert.All(runners.Zip(positions), pair => Assert.NotEqual(pair.Second, pair.First.transform.position));
            Assert.Equal(Enumerable.Range(0, 6), runners.Select(runner => runner.GetPlace()).OrderBy(place => place));

            var states = new List<State>();
            // Every state change from here on is recorded, so the list checked at the end fixes
            // the whole sequence from the revive offer to Finish.
            Events.StateChanged += () => states.Add(StatesManager.currentState);
            RunUntil(State.Revive);
            // The shown place is one higher than GetPlace: place 0 reads 1st here, just as place 4
            // reads 5th in a later test.
            Assert.Equal("1st", Active<Level>().textPlace.GetText());
            // The revive must lift the player more than 10 units above where it had fallen and
            // leave it Idle in Tutorial, where a touch sets it running again.
            float fallenY = player.GetPositionY();
            Active<Revive>().OnReviveButtonClick();
            RunUntil(State.Tutorial);
            Assert.Equal(Character.CharacterState.Idle, player.GetState());
            Assert.True(player.GetPositionY() > fallenY + 10);

            Touch();
            Release();
            Assert.Equal(State.Game, StatesManager.currentState);
            PassDailyReward();
            // After one revive, the second fall goes straight to Lose with no second offer, then
            // to the daily reward and Finish.
            Assert.Equal(new[] { State.Revive, State.Tutorial, State.Game, State.Lose, State.DailyReward, State.Finish }, states);
            Assert.NotNull(Active<Lose>());

            // Restart from the lose screen leads back to the menu.
            Active<Lose>().OnRestartButtonClicked();
            RunUntil(State.Menu);
        }

        [Fact]
        public void FinishingFirstCompletesTheRaceAndNextMovesItsCoinsToTheWallet()
        {
            StartRace();
            var coin = PoolsManager.GetPoolActiveElements<Coin>().First();
            // A Collision built around the coin's collider is sent as a collision message. Picking
            // up the one coin raises the race's count currencyGame to 1.
            Message(player, "OnCollisionEnter", new Collision(coin.GetComponent<Collider>()));
            Assert.Equal(1, CounterManager.values.currencyGame);

            ReachFinish(player);
            // Complete is checked as the previous state, because the game has already left it once
            // the finish has been reached.
            Assert.Equal(State.Complete, StatesManager.previousState);
            PassDailyReward();
            Assert.NotNull(Active<Complete>());

            Active<Complete>().OnNextButtonClicked();
            RunUntil(State.Menu);
            // Next moves the race's single coin into the wallet and raises the level to 2.
            Assert.Equal(1, CounterManager.values.currency);
            Assert.Equal(2, CounterManager.values.level);
        }

        [Fact]
        public void TheWinnerDancesTheDanceSelectedInTheStore()
        {
            Engine.StartGame();
            // Emotion item 2 is unlocked, then selected in the store. Back and two seconds of
            // frames return to the menu before the touch starts the race.
            ItemsManager.GetStructure(ItemsManager.ItemType.Emotion).UnlockItem(2);
            Active<Menu>().OnStoreButtonClicked();
            EngineLoop.Run(1);
            Active<Store>().OnStoreDanceSelectButtonClicked(2);
            Active<Store>().OnBackButtonClicked();
            EngineLoop.Run(2);
            Touch();
            Release();

            ReachFinish(player);
            // The winner's animator state is named after the index of the selected dance.
            Assert.Equal("dance_2", player.animator.StandInState);
        }

        [Fact]
        public void TheDoubleRewardAdOnCompletePaysTheMultipliedCoins()
        {
            StartRace();
            var coin = PoolsManager.GetPoolActiveElements<Coin>().First();
            Message(player, "OnCollisionEnter", new Collision(coin.GetComponent<Collider>()));
            ReachFinish(player);
            PassDailyReward();

            // The expected pay is the race's coins times the configured multiplier, read before
            // the button is pressed. Checking that it exceeds 1 keeps the test from passing with
            // no coins or a multiplier of 1.
            var expected = CounterManager.values.currencyGame * SettingsManager.application.multiplierReward;
            Active<Complete>().OnDoubleRewardButtonClicked();
            RunUntil(State.Menu);
            Assert.True(expected > 1);
            Assert.Equal(expected, CounterManager.values.currency);
        }

        [Fact]
        public void FinishingSecondLosesWithThePlaceShownAndSkippingTheRaceRaisesTheLevel()
        {
            StartRace();
            // Moved 5 units forward, the last bot climbs one place a frame and takes the lead
            // within 0.2 s. The player then finishes at place 1, which the lose screen shows as
            // 2nd.
            LastBot().transform.position += Vector3.forward * 5;
            EngineLoop.Run(0.2f);
            ReachFinish(player);
            PassDailyReward();

            var lose = Active<Lose>();
            Assert.Equal("YOU FINISHED 2nd", lose.text21.GetText());
            Assert.True(lose.skipRaceButton.gameObject.activeSelf);
            // Skipping the race after a loss still raises the level to 2, as winning does.
            lose.OnSkipRaceButtonClicked();
            RunUntil(State.Menu);
            Assert.Equal(2, CounterManager.values.level);
        }

        [Fact]
        public void AnEndlessRunShowsItsDistanceAndSavesTheBestScoreThatTheMenuShows()
        {
            Engine.StartGame();
            // After the mode switch, the run starts with no bots at all.
            Active<Menu>().OnModeSwitchButtonClicked();
            Touch();
            Release();
            Assert.Empty(PoolsManager.GetPoolActiveElements<Bot>());
            EngineLoop.Run(1);
            // After one second, the distance text must be a positive whole number of metres with
            // no leading zero.
            Assert.Matches("^[1-9][0-9]*m$", Active<Distance>().textDistance.GetText());

            RunUntil(State.Revive);
            Active<Revive>().OnSkipButtonClick();
            RunUntil(State.Finish);
            Active<Lose>().OnRestartButtonClicked();
            RunUntil(State.Menu);
            EngineLoop.Run(1);

            int best = CounterManager.values.score.best;
            Assert.True(best > 0);
            // The best score must be saved under values.score.best and shown on the menu as BEST:
            // followed by that number.
            Assert.Equal(best, StorageManager.GetInt("values.score.best"));
            Assert.Contains("BEST: " + best, Active<Menu>().GetComponentsInChildren<UnityEngine.UI.Text>().Select(text => text.text));
        }

        [Fact]
        public void TheRunnerFurthestOnClimbsOnePlaceAFrameButNobodyOvertakesAFinishedRunner()
        {
            StartRace();
            var bot = LastBot();
            var swaps = new List<(Character, Character, int)>();
            // Five units forward lets one frame move the last bot up exactly one place. That gives
            // a single swap with the bot, the runner now at place 5, and the new place 4.
            // GetCharacter(5) is read after the swap, so it returns the overtaken runner, and the
            // bot's panel then reads 5th.
            Events.CharactersPlaceChanged += (first, second, place) => swaps.Add((first, second, place));

            bot.transform.position += Vector3.forward * 5;
            EngineLoop.RunFrame();
            Assert.Equal(4, bot.GetPlace());
            Assert.Equal((bot, CharactersManager.GetCharacter(5), 4), swaps.Single());
            Assert.Equal("5th", bot.characterPanel.placeText.GetText());

            // Within 0.1 s the bot climbs the remaining four places to 0. Finishing gives it no
            // lose reason.
            EngineLoop.Run(0.1f);
            Assert.Equal(0, bot.GetPlace());
            ReachFinish(bot);
            Assert.Equal(Character.CharacterLoseReason.None, bot.GetLoseReason());

            // Even when moved 10 units ahead of everyone, the player only reaches place 1, because
            // the finished bot keeps place 0.
            player.transform.position += Vector3.forward * 10;
            EngineLoop.Run(0.1f);
            Assert.Equal(1, player.GetPlace());
        }

        [Fact]
        public void ALoseThatIsNoFallEndsTheRaceWithoutARevive()
        {
            StartRace();
            var states = new List<State>();
            Events.StateChanged += () => states.Add(StatesManager.currentState);

            // A lose whose reason is Lose, not a fall, makes Lose the first recorded state, with
            // no revive offer before it.
            player.ChangeState(Character.CharacterState.Lose, Character.CharacterLoseReason.Lose);
            Assert.Equal(State.Lose, states.First());
        }

        [Fact]
        public void ARevivedRaceAllowsNoOtherReviveUntilTheNextReset()
        {
            StartRace();
            // Reaching the revive offer uses up the race's revive, and a reset makes one allowed
            // again.
            Assert.True(LevelsManager.IsReviveAllowed());
            RunUntil(State.Revive);
            Assert.False(LevelsManager.IsReviveAllowed());

            Events.OnReset();
            Assert.True(LevelsManager.IsReviveAllowed());
        }

        [Fact]
        public void AFallingBotWithADeathWishAimsPastAPlateWidthOnEitherSide()
        {
            StartRace();
            // Each frame, every bot gets a death wish and its next plate is cleared, so it must
            // pick a plate again. Where it did, its shift and that plate's width are recorded.
            // Over 20 frames, at least one aim must be to the negative side, and every aim must be
            // at least one plate width from the centre.
            var nextPlate = typeof(Bot).GetField("nextPlate", BindingFlags.Instance | BindingFlags.NonPublic);
            var plateShift = typeof(Bot).GetField("plateShift", BindingFlags.Instance | BindingFlags.NonPublic);
            var aims = new List<(float shift, float width)>();
            for (int frame = 0; frame < 20; frame++)
            {
                var bots = PoolsManager.GetPoolActiveElements<Bot>().ToList();
                bots.ForEach(bot => { bot.deathWish = true; nextPlate.SetValue(bot, null); });
                EngineLoop.RunFrame();
                aims.AddRange(bots.Where(bot => nextPlate.GetValue(bot) != null)
                    .Select(bot => ((float)plateShift.GetValue(bot), ((Plate)nextPlate.GetValue(bot)).GetPlateWidth())));
            }

            Assert.Contains(aims, aim => aim.shift < 0);
            Assert.All(aims, aim => Assert.True(Mathf.Abs(aim.shift) >= aim.width));
        }

        [Fact]
        public void EachGeneratedPlateReportsItsBottomOneRandomGapAboveTheNextPlate()
        {
            Engine.StartGame();
            var gaps = new List<float>();
            // Each gap is the reported height minus the y of PlatesManager.lastPlatePosition at
            // the moment the event fires. The reset regenerates the plates, so gaps are recorded,
            // and each must lie between the in-group minimum and the between-group maximum from
            // the settings.
            Events.PlateGenerated += (height, end) => gaps.Add(height - PlatesManager.lastPlatePosition.y);

            Events.OnReset();
            Assert.NotEmpty(gaps);
            Assert.All(gaps, gap => Assert.InRange(gap, SettingsManager.application.generationInGroupHeightMin, SettingsManager.application.generationBetweenGroupHeightMax));
        }

        [Fact]
        public void TheReviveScreenShownAgainCountsDownAgainBeforeItsSkipButton()
        {
            StartRace();
            RunUntil(State.Revive);
            var revive = Active<Revive>();
            // After the timer's full length plus 0.1 s, the countdown text is hidden. The same
            // Revive object is checked on the next race's offer, where its countdown must show
            // again and its skip button must be hidden.
            EngineLoop.Run(revive.timerMax + 0.1f);
            Assert.False(revive.textTimer.gameObject.activeSelf);
            revive.OnSkipButtonClick();
            RunUntil(State.Finish);
            Active<Lose>().OnRestartButtonClicked();
            RunUntil(State.Menu);
            EngineLoop.Run(1);

            Touch();
            Release();
            RunUntil(State.Revive);
            Assert.True(revive.textTimer.gameObject.activeSelf);
            Assert.False(revive.skipButton.gameObject.activeSelf);
        }
    }
}
