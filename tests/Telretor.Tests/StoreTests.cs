/*
 * Drives the store screen through its button handlers and EngineLoop.Run calls, then checks
 * currency, item unlock states, the selected index, PlayerPrefs keys and what the player wears.
 * Each test begins with Engine.StartGame, and several call Engine.Restart to confirm that
 * purchases, selections and colour picks are read back from storage. OpenStore and BackToMenu pair
 * a click with a loop run so the screen change has time to happen. Skins and PlayerSkin re-read
 * their values on every access, so they stay current after a restart.
 */
using System.IO;
using System.Linq;
using Telretor.Application;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Application.Screens;
using Telretor.Managers;
using UnityEngine;
using Xunit;
using Item = Telretor.Application.Managers.ItemsManager.Item;
using ItemType = Telretor.Application.Managers.ItemsManager.ItemType;

namespace Telretor.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Needs the Menu object in the scene, so call it only after StartGame or BackToMenu;
        /// FindObjectOfType returns null otherwise and the click throws a NullReferenceException.
        /// </summary>
        private static Store OpenStore()
        {
            Object.FindObjectOfType<Menu>().OnStoreButtonClicked();
            EngineLoop.Run(1);
            return Object.FindObjectOfType<Store>();
        }

        /// <summary>
        /// The run of 2 lets the store close and the Menu state return, which
        /// TheStoreOpensOnTheLastTabUsedAndTheTabsSwitch checks right after.
        /// </summary>
        private static void BackToMenu(Store store)
        {
            store.OnBackButtonClicked();
            EngineLoop.Run(2);
        }

        private static ItemsManager.Data.ItemStructure Skins => ItemsManager.GetStructure(ItemType.Skin);

        /// <summary>
        /// The worn skin is identified by mesh name, and the tests expect the form "Skin" plus the
        /// item index.
        /// </summary>
        private static string PlayerSkin => PlayerManager.player.CharacterRenderer.GetComponent<SkinnedMeshRenderer>().sharedMesh.name;

        [Fact]
        public void TheStoreOpensOnTheLastTabUsedAndTheTabsSwitch()
        {
            Engine.StartGame();
            var store = OpenStore();
            Assert.Equal(StatesManager.State.Store, StatesManager.currentState);
            // On a fresh start the store opens on the Hat tab, while the reopen at the end of this
            // test must show Skin, the last tab chosen.
            Assert.Equal(ItemType.Hat, store.currentItemType);

            store.OnDancesButtonClicked();
            Assert.Equal(ItemType.Emotion, store.currentItemType);
            store.OnSkinsButtonClicked();
            Assert.Equal(ItemType.Skin, store.currentItemType);
            BackToMenu(store);
            Assert.Equal(StatesManager.State.Menu, StatesManager.currentState);

            Assert.Equal(ItemType.Skin, OpenStore().currentItemType);
        }

        [Fact]
        public void BuyingRandomWithCoinsUnlocksSelectsAndSavesACoinItemThatThePlayerWears()
        {
            Engine.StartGame();
            CounterManager.AddCurrency(500);
            var store = OpenStore();
            store.OnSkinsButtonClicked();

            store.OnUnlockRandomButtonClicked();
            EngineLoop.Run(5);

            Assert.Equal(0, CounterManager.values.currency);
            // Single with index > 0 demands exactly one unlocked skin besides index 0, so the 500
            // coins must buy one skin and leave the balance at 0.
            var bought = Skins.items.Single(item => item.index > 0 && item.itemState == Item.State.UnLocked);
            Assert.Equal(ItemsManager.UnlockType.Random, bought.unlockType);
            Assert.Equal(bought.index, Skins.currentIndex);
            BackToMenu(store);
            Assert.Equal("Skin" + bought.index, PlayerSkin);

            // After the restart the unlock, the selection, the worn mesh and the empty wallet must
            // all come back from storage.
            Engine.Restart();
            Assert.Equal(Item.State.UnLocked, Skins.items[bought.index].itemState);
            Assert.Equal(bought.index, Skins.currentIndex);
            Assert.Equal("Skin" + bought.index, PlayerSkin);
            Assert.Equal(0, CounterManager.values.currency);
        }

        [Fact]
        public void TooFewCoinsAreRefusedAndTheWalletIsUnchanged()
        {
            Engine.StartGame();
            // 499 is one coin short of the 500 that the previous test spends, and with no tab
            // clicked the store is on Hats.
            CounterManager.AddCurrency(499);
            var store = OpenStore();
            var denials = 0;
            Application.Events.StorePurchaseDenied += () => denials++;

            store.OnUnlockRandomButtonClicked();
            EngineLoop.Run(5);

            Assert.Equal(1, denials);
            Assert.Equal(499, CounterManager.values.currency);
            Assert.DoesNotContain(ItemsManager.GetStructure(ItemType.Hat).items, item => item.index > 0 && item.itemState == Item.State.UnLocked);
        }

        [Fact]
        public void TheLastCoinItemIsBoughtAtOnceAndThenTheButtonRefuses()
        {
            Engine.StartGame();
            // With skins 1 to 3 already owned, index 4 is the only coin skin left, and the
            // assertions run without a loop run, so this purchase takes effect within the click.
            foreach (var index in new[] { 1, 2, 3 }) Skins.UnlockItem(index);
            CounterManager.AddCurrency(1000);
            var store = OpenStore();
            store.OnSkinsButtonClicked();

            store.OnUnlockRandomButtonClicked();

            Assert.Equal(Item.State.UnLocked, Skins.items[4].itemState);
            Assert.Equal(4, Skins.currentIndex);
            // 1000 minus one 500 purchase leaves 500, and the second click leaves it untouched
            // because nothing is left to buy.
            Assert.Equal(500, CounterManager.values.currency);

            store.OnUnlockRandomButtonClicked();
            Assert.Equal(500, CounterManager.values.currency);
        }

        [Fact]
        public void WatchedVideosSpendViewsUntilAVideoItemUnlocksAndIsSelected()
        {
            Engine.StartGame();
            var store = OpenStore();
            var videos = ItemsManager.GetStructure(ItemType.Hat).items.Where(item => item.unlockType == ItemsManager.UnlockType.Video).ToList();

            store.OnUnlockRandomVideoButtonClicked();
            EngineLoop.Run(5);
            // One view spends one of the nine, leaving 8 in total; the item that was watched has 2
            // left.
            Assert.Equal(8, videos.Sum(item => item.adsCount));
            var watched = videos.Single(item => item.adsCount == 2);
            // Remaining views are stored per item under "ItemAdsLeft_Hats" plus the item index.
            Assert.Equal(2, PlayerPrefs.GetInt("ItemAdsLeft_Hats" + watched.index));

            // Three items of three views: the seventh video unlocks one at the latest.
            for (var i = 0; i < 6 && videos.All(item => item.itemState == Item.State.Locked); i++)
            {
                store.OnUnlockRandomVideoButtonClicked();
                EngineLoop.Run(5);
            }

            // Single requires exactly one video hat to unlock, and that item must then be selected
            // with no views left.
            var unlocked = videos.Single(item => item.itemState == Item.State.UnLocked);
            Assert.Equal(0, unlocked.adsCount);
            Assert.Equal(unlocked.index, ItemsManager.GetStructure(ItemType.Hat).currentIndex);
        }

        [Fact]
        public void AVideoForCoinsAdds250AfterItsDelay()
        {
            Engine.StartGame();
            var store = OpenStore();

            store.OnCoinsForVideoButtonClicked();
            // The coins are not added on the click; running 0.6 covers the delay, after which 250
            // are added and saved under "values.currency".
            Assert.Equal(0, CounterManager.values.currency);
            EngineLoop.Run(0.6f);

            Assert.Equal(250, CounterManager.values.currency);
            Assert.Equal(250, PlayerPrefs.GetInt("values.currency"));
        }

        [Fact]
        public void AnOwnedItemIsSelectedALockedOneRefusedAndTheSelectedOneClosesTheStore()
        {
            Engine.StartGame();
            Skins.UnlockItem(2);
            var store = OpenStore();
            store.OnSkinsButtonClicked();
            var denials = 0;
            Application.Events.StorePurchaseDenied += () => denials++;

            // Skin 2 was unlocked before the store opened, so selecting it changes currentIndex
            // and the "SkinsCurrentIndex" key with no purchase.
            store.OnStoreSkinSelectButtonClicked(2);
            Assert.Equal(2, Skins.currentIndex);
            Assert.Equal(2, PlayerPrefs.GetInt("SkinsCurrentIndex"));

            // Skin 3 is locked, so the click raises one denial and leaves the selection on 2.
            store.OnStoreSkinSelectButtonClicked(3);
            Assert.Equal(1, denials);
            Assert.Equal(2, Skins.currentIndex);

            // A video item answers only on the video page.
            store.OnStoreSkinSelectButtonClicked(6);
            Assert.Equal(1, denials);

            // Clicking the item that is already selected closes the store, and the run of 2 lets
            // the Menu state return.
            store.OnStoreSkinSelectButtonClicked(2);
            EngineLoop.Run(2);
            Assert.Equal(StatesManager.State.Menu, StatesManager.currentState);
        }

        [Fact]
        public void ALockedFollowItemOpensItsPageAndUnlocksAfterHalfASecond()
        {
            Engine.StartGame();
            var store = OpenStore();
            store.OnSkinsButtonClicked();

            store.OnStoreSkinSelectButtonClicked(5);
            // Skin 5 stays locked right after the click; running 0.6 passes the half-second delay
            // named by the test, after which it is unlocked and selected.
            Assert.Equal(Item.State.Locked, Skins.items[5].itemState);
            EngineLoop.Run(0.6f);

            Assert.Equal(Item.State.UnLocked, Skins.items[5].itemState);
            Assert.Equal(5, Skins.currentIndex);
        }

        [Fact]
        public void AColourPickIsSavedAndWornByThePlayerAfterARestart()
        {
            Engine.StartGame();
            var store = OpenStore();
            store.OnSkinsButtonClicked();
            var swatch = store.GetComponentsInChildren<StoreColorPickerElement>().First(element => element.index == 2);

            // Null event data is passed in, so the click handler must not read it.
            swatch.OnPointerClick(null);

            var defined = ColorsManager.GetDefinedColors(ItemType.Skin);
            var picked = ColorsManager.GetSavedColor(ItemType.Skin);
            // The pick stores the swatch index under "colors.index.Skin" and a colour index under
            // "colors.color.Skin" that points into the defined list. That colour must differ from
            // the default defined[0] and reach the Player material's _BaseColor.
            Assert.Equal(2, PlayerPrefs.GetInt("colors.index.Skin"));
            Assert.NotEqual(defined[0], picked);
            Assert.Equal(picked, defined[PlayerPrefs.GetInt("colors.color.Skin")]);
            Assert.Equal(picked, MaterialsManager.GetMaterialByName("Player").GetColor("_BaseColor"));

            Engine.Restart();
            Assert.Equal(picked, PlayerManager.player.CharacterRenderer.sharedMaterial.GetColor("_BaseColor"));
            // The Hats material keeps its default colour, so a skin pick does not carry over to
            // other item types.
            Assert.Equal(ColorsManager.GetDefinedColors(ItemType.Hat)[0], MaterialsManager.GetMaterialByName("Hats").GetColor("_BaseColor"));
        }

        [Fact]
        public void ASavedColourOutsideTheListFallsBackToTheDefault()
        {
            Engine.StartGame();
            var defined = ColorsManager.GetDefinedColors(ItemType.Hat);

            // A stored 2 maps to defined[2], while -1 is outside the list and falls back to
            // defined[0].
            StorageManager.SetInt("colors.color.Hat", 2);
            Assert.Equal(defined[2], ColorsManager.GetSavedColor(ItemType.Hat));
            StorageManager.SetInt("colors.color.Hat", -1);
            Assert.Equal(defined[0], ColorsManager.GetSavedColor(ItemType.Hat));
        }
    }
}
