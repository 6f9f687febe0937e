using System;
using System.IO;
using System.Linq;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Application.Screens;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Telretor.Tests
{
    public class MenuTests
    {
        static string[] Texts<T>() where T : Component
        {
            // GetComponentsInChildren returns texts in hierarchy order, depth first, and the array
            // asserts depend on that order. Empty strings are dropped.
            return Object.FindObjectOfType<T>().GetComponentsInChildren<UnityEngine.UI.Text>()
                .Select(text => text.text).Where(text => !string.IsNullOrEmpty(text)).ToArray();
        }

        static LevelsNode[] Strip()
        {
            // The level nodes under the Levels screen's component object, in hierarchy order.
            return Object.FindObjectOfType<Levels>().component.GetComponentsInChildren<LevelsNode>();
        }

        /// <summary>
        /// A race that ends in a fall, the revive skipped, then (if asked) the race skipped by an ad on Lose.
        /// </summary>
        static void LoseRace(bool skip)
        {
            // Tap starts the race. The loop polls every half second, for up to 60 × 0.5 = 30 s,
            // until the Revive screen appears after the fall.
            Engine.Tap();
            for (var i = 0; i < 60 && Object.FindObjectOfType<Revive>() == null; i++) EngineLoop.Run(0.5f);
            Object.FindObjectOfType<Revive>().OnSkipButtonClick();
            // Gives the Lose screen time to come up after the revive is skipped.
            EngineLoop.Run(3);
            if (skip) Object.FindObjectOfType<Lose>().OnSkipRaceButtonClicked();
            else Object.FindObjectOfType<Lose>().OnRestartButtonClicked();
            EngineLoop.Run(1);
        }

        [Fact]
        public void TheMenuShowsRaceModeTheLevelTheStripWithTheBonusAndTheCoins()
        {
            Engine.StartGame();
            // 1500 coins added from zero, which the wallet should show as 1.5K.
            CounterManager.AddCurrency(1500);
            EngineLoop.Run(1.5f);

            Assert.Equal(new[] { "LEVEL 1", "RACE MODE" }, Texts<Menu>());
            // Levels 1 to 5 of the first group, with the BONUS text read between 2 and 3.
            Assert.Equal(new[] { "1", "2", "BONUS", "3", "4", "5" }, Texts<Levels>());
            Assert.Equal(new[] { "1.5K" }, Texts<Currency>());
        }

        [Fact]
        public void TheModeSwitchHidesTheStripAndIsKeptOverARestart()
        {
            Engine.StartGame();
            EngineLoop.Run(1.5f);
            Object.FindObjectOfType<Menu>().OnModeSwitchButtonClicked();
            EngineLoop.Run(0.5f);

            Assert.Equal(new[] { "ENDLESS MODE", "BEST: 0" }, Texts<Menu>());
            Assert.Null(Object.FindObjectOfType<Levels>());

            // Restart writes the preferences to a file, clears static state and starts again from
            // that file. The mode shown below must therefore come from storage.
            Engine.Restart();

            Assert.Equal(LevelsManager.GameMode.Endless, LevelsManager.GetGameMode());
            Assert.Equal(new[] { "ENDLESS MODE", "BEST: 0" }, Texts<Menu>());
            Assert.Null(Object.FindObjectOfType<Levels>());

            Object.FindObjectOfType<Menu>().OnModeSwitchButtonClicked();
            EngineLoop.Run(0.5f);

            Assert.Equal(new[] { "LEVEL 1", "RACE MODE" }, Texts<Menu>());
            Assert.Equal(new[] { "1", "2", "BONUS", "3", "4", "5" }, Texts<Levels>());
        }

        [Fact]
        public void ASkippedRaceMovesTheStripOnByOneLevel()
        {
            Engine.StartGame();
            LoseRace(true);
            EngineLoop.Run(1);

            Assert.Equal(new[] { "LEVEL 2", "RACE MODE" }, Texts<Menu>());
            // The bar has filled from the first slot up to the second.
            Assert.Equal(Strip()[1].GetPosition().x, Object.FindObjectOfType<Levels>().progressBar.GetWidth(), 3);
        }

        [Fact]
        public void ALostBonusRaceStillMovesTheLevelOn()
        {
            Engine.StartGame();
            // Level 2 is the bonus slot on the strip (see the node-type test). This checks that
            // losing it, rather than skipping it, still moves on to 3.
            CounterManager.values.level = 2;
            LoseRace(false);

            Assert.Equal(3, CounterManager.values.level);
            Assert.Equal(new[] { "LEVEL 3", "RACE MODE" }, Texts<Menu>());
        }

        [Fact]
        public void AStepIntoTheNextGroupFinishesTheOldStripThenShowsTheNextFive()
        {
            Engine.StartGame();
            // Level 5 is the last of the first group of five, so a skip leads into the group 6 to
            // 10.
            CounterManager.values.level = 5;
            LoseRace(true);

            // Right after the skip the old strip is still shown; 3 s later it has been replaced by
            // the next group.
            Assert.Equal(new[] { "1", "2", "BONUS", "3", "4", "5" }, Texts<Levels>());
            EngineLoop.Run(3);
            Assert.Equal(new[] { "6", "7", "BONUS", "8", "9", "10" }, Texts<Levels>());
            // On the new strip the bar has reached only the first node, level 6.
            Assert.Equal(Strip()[0].GetPosition().x, Object.FindObjectOfType<Levels>().progressBar.GetWidth(), 3);
        }

        [Fact]
        public void TheStripPicksANodeForEachLevelType()
        {
            Engine.StartGame();
            EngineLoop.Run(1.5f);

            var strip = Strip();
            // Node type for each slot: level 2 gets a bonus node and level 3 a decorations node.
            Assert.Equal(new[] { typeof(LevelsNode), typeof(LevelsNodeBonus), typeof(LevelsNodeDecorations), typeof(LevelsNode), typeof(LevelsNode) },
                strip.Select(node => node.GetType()));
            var icons = ((LevelsNodeDecorations)strip[2]).decorations;
            // Only the icon whose index equals the Trees level type is switched on, so the
            // decorations node picks its icon by that index.
            Assert.Equal(new[] { (int)LevelsManager.LevelType.Trees }, Enumerable.Range(0, icons.Length).Where(i => icons[i].gameObject.activeSelf));
        }

        /// <summary>
        /// Values below 1000 show as they are. Larger ones show one decimal of thousands or
        /// millions, cut and not rounded: 1999 gives 1.9K, not 2.0K, and 1234567 gives 1.2M.
        /// </summary>
        [Theory]
        [InlineData(999, "999")]
        [InlineData(1999, "1.9K")]
        [InlineData(1234567, "1.2M")]
        public void TheWalletShowsCoinsInKAndMForm(int coins, string shown)
        {
            Engine.StartGame();
            CounterManager.AddCurrency(coins);

            Assert.Equal(new[] { shown }, Texts<Currency>());
        }

        [Fact]
        public void AMenuShownAgainKeepsOneIdleLoopOfItsCharacter()
        {
            Engine.StartGame();
            var menu = Object.FindObjectOfType<Menu>();
            // Three round trips to the store and back, each one showing the menu again.
            for (var i = 0; i < 3; i++)
            {
                menu.OnStoreButtonClicked();
                EngineLoop.Run(1);
                Object.FindObjectOfType<Store>().OnBackButtonClicked();
                EngineLoop.Run(1);
            }

            // Kill returns the number of tweens it stopped on the target. Exactly 1 means showing
            // the menu again did not stack extra idle tweens on the character.
            Assert.Equal(1, DG.Tweening.DOTween.Kill(menu.spine));
        }
    }
}
