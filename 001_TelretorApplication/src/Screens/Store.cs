/*
 * Runs the in-game store screen, where the player browses skins, hats and dances in three tabs,
 * each split into a coin page (0) and a video page (1) that the player swipes between. Tab
 * buttons, scroll drags and global Events feed into tab and page selection. These set
 * currentItemType and currentPage, which every other method reads to pick the button array, the
 * ItemsManager structure, the price and which unlock buttons to show. Purchases take one of three
 * routes: coin random unlock, rewarded-ad random unlock, or opening a publisher page through
 * Media. Each route ends by selecting the new item, calling UpdateItems to redraw buttons, and
 * raising OnStoreUnlockFinal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;
using Telretor.Platform;
using UnityEngine;
using UnityEngine.UI;
using Ad = Telretor.Platform.Ad;
using Node = Telretor.Entities.Node;

namespace Telretor.Application.Screens
{
    public class Store : Screen
    {
        /// <summary>
        /// Page shown in the scroll area: 0 holds coin, random and social-follow items, 1 holds
        /// video-unlock items; SwitchPage, GetCurrentUnlockType and IsButtonInteractable only know
        /// these two values.
        /// </summary>
        public int currentPage;
        /// <summary>
        /// Button arrays are indexed by ItemsManager item index, so each array's length must not
        /// exceed its structure's item count.
        /// </summary>
        public Entities.ItemButton[] characterButtons;
        public Entities.ItemButton[] hatButtons;
        public Entities.ItemButton[] danceButtons;
        /// <summary>
        /// One indicator per page; the one whose array index equals currentPage is tinted
        /// pointerSelectedColor.
        /// </summary>
        public Node[] navigationPointers;
        public UnlockRandomButton unlockRandomButton;
        public UnlockRandomButton unlockRandomVideoButton;
        public Telretor.Entities.Button coinsForVideoButton;
        public Telretor.Entities.Button skinsButton;
        public Telretor.Entities.Button hatsButton;
        public Telretor.Entities.Button dancesButton;
        public Node skinsPressed;
        public Node hatsPressed;
        public Node dancesPressed;
        public Node leftSeparator;
        public Node rightSeparator;
        public Node skinsPanel;
        public Node hatsPanel;
        public Node dancesPanel;
        public Telretor.Entities.Text skinsText;
        public Telretor.Entities.Text hatsText;
        public Telretor.Entities.Text dancesText;
        public RawImage characterImage;
        public Color tabSelectedColor;
        public Color tabUnselectedColor;
        public Color spineUnselectedColor;
        public Color pointerSelectedColor;
        public Color pointerUnselectedColor;
        public Scroll scroll;
        /// <summary>
        /// Horizontal normalized scroll position captured when a drag begins, compared in
        /// OnPointerUp to decide the swipe direction.
        /// </summary>
        protected float previousPositionX;
        
        /// <summary>
        /// Overwritten with None each time the screen starts showing, then set by whichever tab the
        /// saved preference selects.
        /// </summary>
        public ItemsManager.ItemType currentItemType = ItemsManager.ItemType.Skin;

        /// <summary>
        /// Prices are read from the settings on every access rather than cached, so GetCurrentPrice
        /// always reflects current settings.
        /// </summary>
        public int storeHatPrice => SettingsManager.application.storeHatPrice;
        public int storeSkinPrice => SettingsManager.application.storeSkinPrice;
        public int storeDancePrice => SettingsManager.application.storeDancePrice;

        public override void Subscribe()
        {
            // Subscription is mirrored one-to-one in Unsubscribe; any handler added here must also
            // be removed there or it keeps firing after the screen is gone.
            base.Subscribe();
            
            SubscribeChildren();
            
            Events.MenuState += OnMenuState;
            Events.StoreState += OnStoreState;
            Events.StoreSkinSelectButtonClicked += OnStoreSkinSelectButtonClicked;
            Events.StoreHatSelectButtonClicked += OnStoreHatSelectButtonClicked;
            Events.StoreDanceSelectButtonClicked += OnStoreDanceSelectButtonClicked;

            // Drag end is routed to OnPointerUp and drag begin to OnPointerDown, so page snapping
            // depends on the scroll component raising both in order.
            scroll.OnDragEnded += OnPointerUp;
            scroll.OnDragBegan += OnPointerDown;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            
            UnsubscribeChildren();
            
            Events.MenuState -= OnMenuState;
            Events.StoreState -= OnStoreState;
            Events.StoreSkinSelectButtonClicked -= OnStoreSkinSelectButtonClicked;
            Events.StoreHatSelectButtonClicked -= OnStoreHatSelectButtonClicked;
            Events.StoreDanceSelectButtonClicked -= OnStoreDanceSelectButtonClicked;
            
            scroll.OnDragEnded -= OnPointerUp;
            scroll.OnDragBegan -= OnPointerDown;
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            // The preview image shows a render texture of the store scene's character, which the
            // character-change events raised in UpdateItems keep in sync with the selected items.
            characterImage.texture = StoreManager.storeScene.mainCharacter.GetRenderTexture();

            // Always opens on the coin page, and SwitchPage is forced here so the page buttons and
            // indicators are laid out even before a tab adjusts the page.
            currentPage = 0;
            SwitchPage();
            
            // Resetting to None means that if the stored tab value matches none of the cases
            // below, no tab is selected and GetCurrentPrice falls back to 10.
            currentItemType = ItemsManager.ItemType.None;

            // The stored codes are not in tab order: 0 means hats, 1 skins and 2 dances, matching
            // the SetInt calls in the Select*Tab methods.
            var lastTab = StorageManager.GetInt("StoreLastTabSelected");
            switch (lastTab)
            {
                case 0:
                    SelectHatsTab();

                    break;
                case 1:
                    SelectSkinsTab();

                    break;
                case 2:
                    SelectDancesTab();

                    break;
            }

            // Performance analysis is paused while the store is visible and resumed in
            // OnFinishHiding once the screen is fully hidden.
            PerformanceManager.StopAnalysis();
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }
        
        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();

            PerformanceManager.StartAnalysis();
        }

        protected virtual void OnMenuState()
        {
            Hide();
        }

        protected virtual void OnStoreState()
        {
            // The showed event is raised before Show starts, so listeners run before the show
            // transition begins.
            Events.OnStoreShowed();
            Show();
        }

        /// <summary>
        /// Snaps the scroll to one of the two pages after a drag. A move of more than 0.01 in
        /// normalized x picks the page in that direction; smaller moves snap back to the page the
        /// drag started from. Example: a drag from 0.20 to 0.35 goes right, sets page 1 and tweens
        /// to 1; a drag from 0.70 to 0.705 is under the threshold, so the start value above 0.5
        /// keeps the target at 1.
        /// </summary>
        public virtual void OnPointerUp()
        {
            var normalizedPosition = scroll.GetComponent<ScrollRect>().normalizedPosition.x;

            var positionX = 0f;

            if (previousPositionX > 0.5f)
            {
                positionX = 1f;
            }

            if (normalizedPosition - previousPositionX > 0.01f)
            {
                positionX = 1f;

                // The page switch and swipe event only fire on a real change, so dragging further
                // in the direction already shown just re-snaps.
                if (currentPage != 1)
                {
                    currentPage = 1;
                    SwitchPage();
                    Events.OnStorePageSwiped();
                }
            }
            else if (previousPositionX - normalizedPosition > 0.01f)
            {
                positionX = 0f;

                if (currentPage != 0)
                {
                    currentPage = 0;
                    SwitchPage();
                    Events.OnStorePageSwiped();
                }
            }

            // Stopping the named tween first prevents two snap tweens from fighting over
            // normalizedPosition; OnPointerDown and the tab selectors stop it by the same name.
            this.StopTween("scroll.move");
            // Eases from the release position to the target page edge over 0.6 s, keeping the
            // vertical position at 1.
            Sequence(Value(0.6, normalizedPosition, positionX, v =>
                {
                    scroll.GetComponent<ScrollRect>().normalizedPosition = new Vector2(v, 1);
                }).SetEase(Ease.OutQuart),
                this.Name("scroll.move"));
        }

        public virtual void OnPointerDown()
        {
            this.StopTween("scroll.move");
            // Cancelling the snap before sampling makes the recorded start position the one the
            // user actually grabbed, not a point mid-tween.
            previousPositionX = scroll.GetComponent<ScrollRect>().normalizedPosition.x;
        }

        /// <summary>
        /// Coin-priced random unlock. A disabled button only shakes and raises the denied event.
        /// With several random-unlock items locked, the price is taken and AnimateUnlock picks the
        /// winner; with exactly one, that item is unlocked, paid for and saved at once. With none,
        /// nothing happens.
        /// </summary>
        public virtual void OnUnlockRandomButtonClicked()
        {
            if (unlockRandomButton.isEnabled)
            {
                var lockedItems = GetLockedItems(ItemsManager.UnlockType.Random);

                if (lockedItems.Count > 0)
                {
                    if (lockedItems.Count > 1)
                    {
                        // In the multi-item path the charge is applied only when the current page
                        // maps to Random, and UpdateUnlockButton refreshes the enabled state
                        // against the new balance before the animation runs.
                        if (GetCurrentUnlockType() == ItemsManager.UnlockType.Random)
                        {
                            CounterManager.RemoveCurrency(GetCurrentPrice());
                            UpdateUnlockButton();
                        }
                        
                        AnimateUnlock(lockedItems);
                    }
                    else
                    {
                        var item = lockedItems[0];
                        
                        item.UnLockItem();

                        CounterManager.RemoveCurrency(GetCurrentPrice());
                        CounterManager.Save();
                        
                        // Selecting the new item before UpdateItems lets the redraw raise the
                        // character-change event for it.
                        ItemsManager.GetStructure(currentItemType).SelectItem(item.index);
                        UpdateItems();

                        switch (currentItemType)
                        {
                            case ItemsManager.ItemType.Skin:

                                characterButtons[item.index].UpdateButton();

                                break;
                            case ItemsManager.ItemType.Hat:

                                hatButtons[item.index].UpdateButton();

                                break;
                            case ItemsManager.ItemType.Emotion:

                                danceButtons[item.index].UpdateButton();

                                break;
                        }
                        
                        Events.OnStoreUnlockFinal();
                    }
                }
            }
            else
            {
                Events.OnStorePurchaseDenied();
                unlockRandomButton.ShakeButton();
            }
        }

        /// <summary>
        /// Rewarded-ad random unlock. Everything after the ad runs in its callback, so the locked
        /// list and currentItemType are read when the ad finishes, not when the button was pressed.
        /// A failed ad shakes the ad button; other results do nothing.
        /// </summary>
        public virtual void OnUnlockRandomVideoButtonClicked()
        {
            if (unlockRandomVideoButton.isEnabled)
            {
                Telretor.Platform.Ad.Show(Telretor.Platform.Ad.Type.Incentivized, result =>
                {
                    switch (result)
                    {
                        case Ad.Result.Succeed:

                            var lockedItems = GetLockedItems(ItemsManager.UnlockType.Video);

                            if (lockedItems.Count > 0)
                            {
                                if (lockedItems.Count > 1)
                                {
                                    AnimateUnlock(lockedItems);
                                }
                                else
                                {
                                    var item = lockedItems[0];

                                    // The try variant can refuse the unlock; the item is then left
                                    // unselected and the button plays the minus-one and shake
                                    // animations instead.
                                    var success = item.TryUnLockItem();

                                    if (success)
                                    {
                                        ItemsManager.GetStructure(currentItemType).SelectItem(item.index);
                                    }
                        
                                    UpdateItems();

                                    ItemButton itemButton;
                                    switch (currentItemType)
                                    {
                                        case ItemsManager.ItemType.Skin:

                                            itemButton = characterButtons[item.index];

                                            break;
                                        case ItemsManager.ItemType.Hat:

                                            itemButton = hatButtons[item.index];

                                            break;
                                        case ItemsManager.ItemType.Emotion:
                            
                                            itemButton = danceButtons[item.index];

                                            break;
                                        // The default branch makes itemButton definitely assigned
                                        // for the compiler; with no other type matching, it uses
                                        // the skin buttons.
                                        default:

                                            itemButton = characterButtons[item.index];

                                            break;
                                    }

                                    itemButton.UpdateButton();

                                    if (!success)
                                    {
                                        itemButton.AnimateMinusOne(0.15f);
                                        itemButton.AnimateTripleShake();
                                    }
                                    
                                    Events.OnStoreUnlockFinal();
                                }
                            }

                            break;
                        case Ad.Result.Failed:

                            unlockRandomVideoButton.GetComponent<AdButton>().Shake();

                            break;
                    }
                });
            }
            else
            {
                Events.OnStorePurchaseDenied();
                unlockRandomVideoButton.ShakeButton();
            }
        }

        /// <summary>
        /// Rewarded ad for coins. On success a coin particle burst starts at a fixed UI position
        /// and input is locked; 0.5 s later 250 currency is added and saved, the coin unlock button
        /// is re-evaluated against the new balance, and input is unlocked again.
        /// </summary>
        public virtual void OnCoinsForVideoButtonClicked()
        {
            Telretor.Platform.Ad.Show(Telretor.Platform.Ad.Type.Incentivized, result =>
            {
                switch (result)
                {
                    case Ad.Result.Succeed:
                        
                        Events.OnCoinsParticle(new Vector2(304.4f, -649.5f));
                        
                        Events.OnLockControl();

                        Sequence(
                            Delay(0.5f, () =>
                            {
                                CounterManager.AddCurrency(250);
                                CounterManager.Save();
                                
                                UpdateUnlockButton();
                                
                                // Must stay paired with OnLockControl above; returning early
                                // inside this delay would leave controls locked.
                                Events.OnUnlockControl();
                            }));
                        
                        break;
                    case Ad.Result.Failed:

                        this.coinsForVideoButton.GetComponent<AdButton>().Shake();
                        
                        break;
                }
            });
        }

        /// <summary>
        /// Roulette that highlights random candidate buttons and then unlocks one of them. It needs
        /// at least two items, because each pick loops until it differs from the previous pick;
        /// both callers only use it when more than one item is locked. Controls stay locked from
        /// the start until the final delayed callback.
        /// </summary>
        protected virtual void AnimateUnlock(List<ItemsManager.Item> items)
        {
            var buttons = new List<ItemButton>();
            // Starts as the skin buttons so the collection is still set if currentItemType is
            // None.
            var collection = characterButtons.ToList();
            
            switch (currentItemType)
            {
                case ItemsManager.ItemType.Skin:
                    
                    collection = characterButtons.ToList();
                    
                    break;
                case ItemsManager.ItemType.Hat:
                    
                    collection = hatButtons.ToList();
                    
                    break;
                case ItemsManager.ItemType.Emotion:
                    
                    collection = danceButtons.ToList();
                    
                    break;
            }

            // Clears the highlight on the currently selected item so only the roulette pulses are
            // visible.
            collection[ItemsManager.GetStructure(currentItemType).currentIndex].Unselect();
            
            foreach (var item in items)
            {
                // Relies on item.index being a valid position in the chosen button array.
                buttons.Add(collection[item.index]);
            }

            // Both start at -1 so the first do-until-different loop is entered and picks any
            // button.
            var currentButtonIndex = -1;
            var previousButtonIndex = -1;
            
            Events.OnLockControl();

            var delay = 0f;
            
            // Fourteen pulses with gaps that grow quadratically, slowing the roulette down: delay
            // = 0.05 i + 0.015 i², so i = 0 gives 0 s, i = 1 gives 0.065 s and i = 13 gives 0.65 +
            // 2.535 = 3.185 s.
            for (var i = 0; i < 14; i++)
            {
                delay = i * 0.05f + i * i * 0.015f;
                
                while (previousButtonIndex == currentButtonIndex)
                {
                    currentButtonIndex = Math.Random(0, buttons.Count - 1);
                }

                previousButtonIndex = currentButtonIndex;
                
                buttons[currentButtonIndex].ScaleAnimation(delay);
            }

            // After the loop, delay holds the last pulse time; the extra 0.5 s places the result
            // after it, at 3.685 s.
            delay += 0.5f;
            
            Sequence(
                Delay(delay, () =>
                {
                    // The winner is picked with the same rule as the pulses, so it never repeats
                    // the last highlighted button.
                    while (previousButtonIndex == currentButtonIndex)
                    {
                        currentButtonIndex = Math.Random(0, buttons.Count - 1);
                    }

                    previousButtonIndex = currentButtonIndex;
                    
                    var buttonIndex = buttons[currentButtonIndex].index;
                                        
                    // Looked up by the button's stored index, which UpdateItems copied from the
                    // structure's items.
                    var success = ItemsManager.GetStructure(currentItemType).items[buttonIndex].TryUnLockItem();
                    
                    if (success)
                    {
                        ItemsManager.GetStructure(currentItemType).SelectItem(buttonIndex);
                    }

                    UpdateItems();
                    
                    Events.OnStoreUnlockFinal();
                    
                    Events.OnUnlockControl();
                    
                    buttons[currentButtonIndex].UpdateButton();
                    
                    // Saving here persists the coin charge made in OnUnlockRandomButtonClicked
                    // together with the unlock result.
                    CounterManager.Save();
                
                    if (success)
                    {
                        buttons[currentButtonIndex].Select();
                    }
                    else
                    {
                        buttons[currentButtonIndex].AnimateMinusOne(0.15f);
                    }
                    
                    buttons[currentButtonIndex].AnimateTripleShake();
                }));
        }

        /// <summary>
        /// Collects items of the current tab's structure that are still locked and carry the given
        /// unlock type; returns an empty list when none match. UpdateUnlockButton and
        /// UpdateUnlockVideoButton use its count to enable their buttons.
        /// </summary>
        public List<ItemsManager.Item> GetLockedItems(ItemsManager.UnlockType unlockType)
        {
            var result = new List<ItemsManager.Item>();
                
            foreach (var item in ItemsManager.GetStructure(currentItemType).items)
            {
                if (item.itemState == ItemsManager.Item.State.Locked && item.unlockType == unlockType)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        public virtual void OnSkinsButtonClicked()
        {
            // Re-tapping the active tab is ignored, so the tab animation, the saved preference and
            // the tab event are not repeated.
            if (currentItemType != ItemsManager.ItemType.Skin)
            {
                SelectSkinsTab();
                Events.OnStoreSkinsTabSelected();
            }
        }

        public virtual void OnHatsButtonClicked()
        {
            if (currentItemType != ItemsManager.ItemType.Hat)
            {
                SelectHatsTab();
                Events.OnStoreHatsTabSelected();
            }
        }

        public virtual void OnDancesButtonClicked()
        {
            if (currentItemType != ItemsManager.ItemType.Emotion)
            {
                SelectDancesTab();
                Events.OnStoreDancesTabSelected();
            }
        }
        
        public virtual void OnStoreSkinSelectButtonClicked(int index)
        {
            SelectItem(index, ItemsManager.ItemType.Skin);
        }

        public virtual void OnStoreHatSelectButtonClicked(int index)
        {
            SelectItem(index, ItemsManager.ItemType.Hat);
        }

        public virtual void OnStoreDanceSelectButtonClicked(int index)
        {
            SelectItem(index, ItemsManager.ItemType.Emotion);
        }

        /// <summary>
        /// The state change is deferred to the end of the hide transition so the menu appears after
        /// the store has gone.
        /// </summary>
        public virtual void OnBackButtonClicked()
        {
            Hide(
                () =>
                {
                    StatesManager.ChangeState(StatesManager.State.Menu);
                });
        }

        /// <summary>
        /// Handles a tap on an item button. The page gate drops taps on items that belong to the
        /// other page. An unlocked item that is already equipped closes the store; any other
        /// unlocked item is equipped. A locked item either starts a social-follow unlock or, for
        /// any other unlock type, shakes and raises the denied event.
        /// </summary>
        protected virtual void SelectItem(int index, ItemsManager.ItemType type)
        {
            // Items with Video unlock type only react on page 1; all other types only react on
            // page 0.
            if(!IsButtonInteractable(ItemsManager.GetStructure(type).items[index].unlockType)) return;
            
            if (ItemsManager.GetStructure(type).items[index].itemState == ItemsManager.Item.State.UnLocked)
            {
                Events.OnStoreSelection();
                
                if (ItemsManager.GetStructure(type).currentIndex == index)
                {
                    // Tapping the item that is already selected acts as a confirm and returns to
                    // the menu.
                    Hide(
                        () =>
                        {
                            StatesManager.ChangeState(StatesManager.State.Menu);
                        });
                }
                else
                {
                    ItemsManager.GetStructure(type).SelectItem(index);
                    
                    switch (type)
                    {
                        case ItemsManager.ItemType.Skin:
                            Events.OnCharacterSkinChanged(index);
                            break;
                        case ItemsManager.ItemType.Hat:
                            Events.OnCharacterHatChanged(index);
                            break;
                        case ItemsManager.ItemType.Emotion:
                            Events.OnCharacterDanceChanged(index);
                            break;
                    }

                    // UpdateItems raises the same character-change event again for the new current
                    // index, so listeners receive it twice for one tap.
                    UpdateItems();
                }
            }
            else
            {
                // Locked items with a follow unlock type are unlocked through the matching Unlock*
                // method; coin and video items can only be unlocked with the page buttons.
                switch (ItemsManager.GetStructure(type).items[index].unlockType)
                {
                    case ItemsManager.UnlockType.FollowFacebook:
                        UnlockFacebook(ItemsManager.GetStructure(type).items[index]);
                        break;
                    case ItemsManager.UnlockType.FollowInstagram:
                        UnlockInstagram(ItemsManager.GetStructure(type).items[index]);
                        break;
                    case ItemsManager.UnlockType.FollowTwitter:
                        UnlockTwitter(ItemsManager.GetStructure(type).items[index]);
                        break;
                    default:
                        switch (type)
                        {
                            case ItemsManager.ItemType.Skin:
                                characterButtons[index].Shake();
                            
                                break;
                            case ItemsManager.ItemType.Hat:
                                hatButtons[index].Shake();
                            
                                break;
                            case ItemsManager.ItemType.Emotion:
                                danceButtons[index].Shake();
                            
                                break;
                        }
                        
                        Events.OnStorePurchaseDenied();
                    
                        break;
                }
            }
        }

        /// <summary>
        /// Each Select*Tab method follows the same order: set the type, stop any page snap, point
        /// the ScrollRect at this tab's panel, choose the page from the equipped item, recolour the
        /// labels, show only this tab's panel and pressed marker, redraw the buttons, persist the
        /// tab code and raise the tab event. The type must be set first, because SetPage,
        /// UpdateItems and the price all read it.
        /// </summary>
        protected virtual void SelectSkinsTab()
        {
            currentItemType = ItemsManager.ItemType.Skin;
            
            this.StopTween("scroll.move");
            scroll.GetComponent<ScrollRect>().content = skinsPanel.GetComponent<RectTransform>();
            
            SetPage(ItemsManager.ItemType.Skin);

            skinsText.SetColor(UnityEngine.Color.white);
            hatsText.SetColor(spineUnselectedColor);
            dancesText.SetColor(spineUnselectedColor);
        
            skinsPanel.Create();
            hatsPanel.Destroy();
            dancesPanel.Destroy();
        
            skinsPressed.Create();
            hatsPressed.Destroy();
            dancesPressed.Destroy();
        
            // Separators: the skins tab hides both, hats shows only the right one and dances shows
            // only the left one.
            leftSeparator.Destroy();
            rightSeparator.Destroy();
        
            // The pressed marker is reset to Y -20 and then plays two eased moves of 0.2 s and 0.1
            // s, so it animates in on each tab change.
            skinsPressed.SetPositionY(-20);
            skinsPressed.Sequence(
                skinsPressed.Move(0.2f, 0, 10)
                    .SetEase(Ease.OutSine),
                skinsPressed.Move(0.1f, 0)
                    .SetEase(Ease.InSine)
            );
            
            UpdateItems();
            
            // Code 1 means skins; see the lookup in OnStartShowing.
            StorageManager.SetInt("StoreLastTabSelected", 1);

            Events.OnStoreTabChanged(currentItemType);
        }

        protected virtual void SelectHatsTab()
        {
            currentItemType = ItemsManager.ItemType.Hat;
            
            this.StopTween("scroll.move");
            scroll.GetComponent<ScrollRect>().content = hatsPanel.GetComponent<RectTransform>();

            SetPage(ItemsManager.ItemType.Hat);
            
            skinsText.SetColor(spineUnselectedColor);
            hatsText.SetColor(UnityEngine.Color.white);
            dancesText.SetColor(spineUnselectedColor);
        
            skinsPanel.Destroy();
            hatsPanel.Create();
            dancesPanel.Destroy();
        
            skinsPressed.Destroy();
            hatsPressed.Create();
            dancesPressed.Destroy();
        
            leftSeparator.Destroy();
            rightSeparator.Create();
        
            hatsPressed.SetPositionY(-20);
            hatsPressed.Sequence(
                hatsPressed.Move(0.2f, 0, 10)
                    .SetEase(Ease.OutSine),
                hatsPressed.Move(0.1f, 0)
                    .SetEase(Ease.InSine)
            );
            
            UpdateItems();
            
            // Code 0 means hats.
            StorageManager.SetInt("StoreLastTabSelected", 0);

            Events.OnStoreTabChanged(currentItemType);
        }

        protected virtual void SelectDancesTab()
        {
            currentItemType = ItemsManager.ItemType.Emotion;
            
            this.StopTween("scroll.move");
            scroll.GetComponent<ScrollRect>().content = dancesPanel.GetComponent<RectTransform>();
            
            SetPage(ItemsManager.ItemType.Emotion);

            skinsText.SetColor(spineUnselectedColor);
            hatsText.SetColor(spineUnselectedColor);
            dancesText.SetColor(UnityEngine.Color.white);
        
            skinsPanel.Destroy();
            hatsPanel.Destroy();
            dancesPanel.Create();
        
            skinsPressed.Destroy();
            hatsPressed.Destroy();
            dancesPressed.Create();
        
            leftSeparator.Create();
            rightSeparator.Destroy();
        
            dancesPressed.SetPositionY(-20);
            dancesPressed.Sequence(
                dancesPressed.Move(0.2f, 0, 10)
                    .SetEase(Ease.OutSine),
                dancesPressed.Move(0.1f, 0)
                    .SetEase(Ease.InSine)
            );
            
            UpdateItems();

            // Code 2 means dances.
            StorageManager.SetInt("StoreLastTabSelected", 2);

            Events.OnStoreTabChanged(currentItemType);
        }

        /// <summary>
        /// Opens the page that holds the tab's equipped item: Video items are on page 1 (scroll
        /// fully right, 1), every other unlock type is on page 0 (scroll at 0). The scroll jumps
        /// without a tween, and SwitchPage only runs when the page actually changes, so the button
        /// pop-in is not replayed.
        /// </summary>
        protected virtual void SetPage(ItemsManager.ItemType type)
        {
            var page = 0;
            var normalizedPosition = 0f;

            var unlockType = ItemsManager.GetStructure(type).currentItem.unlockType;

            switch (unlockType)
            {
                case ItemsManager.UnlockType.None:
                case ItemsManager.UnlockType.Random:
                case ItemsManager.UnlockType.FollowFacebook:
                case ItemsManager.UnlockType.FollowInstagram:
                case ItemsManager.UnlockType.FollowTwitter:
                    
                    page = 0;
                    normalizedPosition = 0;
                    
                    break;
                case ItemsManager.UnlockType.Video:
                    
                    page = 1;
                    normalizedPosition = 1;
                    
                    break;
            }
            
            scroll.GetComponent<ScrollRect>().normalizedPosition = new Vector2(normalizedPosition, 1);
            
            if (currentPage != page)
            {
                currentPage = page;
                SwitchPage();
            }
        }

        /// <summary>
        /// Shows the unlock buttons for the current page: page 0 gets the coin random unlock and
        /// coins-for-video buttons, page 1 gets the video random unlock. Each button pops from
        /// scale 0.8 to 1 over 0.2 s. A page value other than 0 or 1 changes no buttons and only
        /// retints the indicators.
        /// </summary>
        protected virtual void SwitchPage()
        {
            switch (currentPage)
            {
                case 0:
                    
                    unlockRandomButton.Create();
                    unlockRandomButton.SetScale(0.8f);
                    unlockRandomButton.Sequence(
                        unlockRandomButton.Scale(0.2f, 1f)
                            .SetEase(Ease.OutSine));
                    
                    coinsForVideoButton.Create();
                    coinsForVideoButton.SetScale(0.8f);
                    coinsForVideoButton.Sequence(
                        coinsForVideoButton.Scale(0.2f, 1f)
                            .SetEase(Ease.OutSine));

                    unlockRandomVideoButton.Destroy();
                    
                    break;
                case 1:
                    
                    unlockRandomButton.Destroy();
                    coinsForVideoButton.Destroy();
                    
                    unlockRandomVideoButton.Create();
                    unlockRandomVideoButton.SetScale(0.8f);
                    unlockRandomVideoButton.Sequence(
                        unlockRandomVideoButton.Scale(0.2f, 1f)
                            .SetEase(Ease.OutSine));
                    
                    break;
            }
            
            // The indicators fade to their new colours over 0.1 s rather than switching instantly.
            for (var i = 0; i < navigationPointers.Length; i++)
            {
                if (i == currentPage)
                {
                    navigationPointers[i].Sequence(navigationPointers[i].Color(0.1f, pointerSelectedColor));
                }
                else
                {
                    navigationPointers[i].Sequence(navigationPointers[i].Color(0.1f, pointerUnselectedColor));
                }
            }
        }

        /// <summary>
        /// Price of one coin random unlock for the active tab; 10 is returned only when
        /// currentItemType matches no tab, such as None.
        /// </summary>
        public int GetCurrentPrice()
        {
            switch (currentItemType)
            {
                case ItemsManager.ItemType.Hat:
                    return storeHatPrice;
                case ItemsManager.ItemType.Skin:
                    return storeSkinPrice;
                case ItemsManager.ItemType.Emotion:
                    return storeDancePrice;
            }

            return 10;
        }

        /// <summary>
        /// The publisher page is opened and the item is unlocked 0.5 s later; no result from the
        /// Media call is read, so the unlock happens whether or not the user follows.
        /// </summary>
        protected virtual void UnlockFacebook(ItemsManager.Item item)
        {
            Telretor.Platform.Media.OpenPublisherFacebook();
            
            Sequence(
                Delay(0.5f, () =>
                {
                    UnlockItem(item);
                }));
        }

        protected virtual void UnlockInstagram(ItemsManager.Item item)
        {
            Telretor.Platform.Media.OpenPublisherInstagram();

            Sequence(
                Delay(0.5f, () =>
                {
                    UnlockItem(item);
                }));
        }

        protected virtual void UnlockTwitter(ItemsManager.Item item)
        {
            Telretor.Platform.Media.OpenPublisherTwitter();

            Sequence(
                Delay(0.5f, () =>
                {
                    UnlockItem(item);
                }));
        }

        /// <summary>
        /// Unconditional unlock used by the follow routes. It equips the item, redraws all buttons
        /// and then refreshes the item's own button by item.index for the tab active when this
        /// runs. It does not change currency or call CounterManager.Save.
        /// </summary>
        protected virtual void UnlockItem(ItemsManager.Item item)
        {
            item.UnLockItem();

            ItemsManager.GetStructure(currentItemType).SelectItem(item.index);

            UpdateItems();

            switch (currentItemType)
            {
                case ItemsManager.ItemType.Skin:
                    characterButtons[item.index].UpdateButton();
                    break;
                case ItemsManager.ItemType.Hat:
                    hatButtons[item.index].UpdateButton();
                    break;
                case ItemsManager.ItemType.Emotion:
                    danceButtons[item.index].UpdateButton();
                    break;
            }
            
            Events.OnStoreUnlockFinal();
        }

        /// <summary>
        /// Redraws one tab's button grid. Each button gets its item index and type copied from the
        /// structure. The button at the structure's currentIndex raises the character-change event,
        /// so the preview shows the saved selection on every refresh. The loop runs over the button
        /// array, so the structure must hold at least as many items as there are buttons.
        /// </summary>
        protected virtual void UpdateItems(ItemButton[] buttons, ItemsManager.ItemType type)
        {
            for(var i = 0; i < buttons.Length; i++)
            {                
                buttons[i].index = ItemsManager.GetStructure(type).items[i].index;
                buttons[i].itemType = type;

                if (ItemsManager.GetStructure(type).currentIndex == i)
                {
                    switch (type)
                    {
                        case ItemsManager.ItemType.Skin:

                            Events.OnCharacterSkinChanged(i);
                            break;
                        case ItemsManager.ItemType.Hat:

                            Events.OnCharacterHatChanged(i);
                            break;
                        case ItemsManager.ItemType.Emotion:

                            Events.OnCharacterDanceChanged(i);
                            break;
                    }
                }

                buttons[i].UpdateButton();
            }
        }

        /// <summary>
        /// Maps the page to the unlock type its random button uses: 0 to Random, 1 to Video,
        /// anything else to None.
        /// </summary>
        protected virtual ItemsManager.UnlockType GetCurrentUnlockType()
        {
            var result = ItemsManager.UnlockType.None;
            
            switch (currentPage)
            {
                case 0:

                    result = ItemsManager.UnlockType.Random;
                    break;
                
                case 1:

                    result = ItemsManager.UnlockType.Video;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Uses the same page split as SetPage: non-video unlock types are usable only on page 0
        /// and Video only on page 1; any other combination returns false.
        /// </summary>
        protected virtual bool IsButtonInteractable(ItemsManager.UnlockType unlockType)
        {
            switch (unlockType)
            {
                case ItemsManager.UnlockType.None:
                case ItemsManager.UnlockType.Random:
                case ItemsManager.UnlockType.FollowFacebook:
                case ItemsManager.UnlockType.FollowInstagram:
                case ItemsManager.UnlockType.FollowTwitter:

                    if (currentPage == 0) return true;
                    break;
                
                case ItemsManager.UnlockType.Video:

                    if (currentPage == 1) return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// The coin button is disabled when the price exceeds the balance or nothing
        /// random-unlockable is left. For example, a price of 100 with 90 currency disables it,
        /// while 100 with 120 currency and one locked item enables it. The price label is updated
        /// in both cases.
        /// </summary>
        protected virtual void UpdateUnlockButton()
        {
            var count = GetLockedItems(ItemsManager.UnlockType.Random).Count;
            
            if (GetCurrentPrice() > CounterManager.values.currency || count == 0)
            {
                unlockRandomButton.SetEnabled(false);
            }
            else
            {
                unlockRandomButton.SetEnabled(true);
            }
            
            unlockRandomButton.SetPrice(GetCurrentPrice());
        }

        /// <summary>
        /// The video button ignores currency and is disabled only when no Video items are locked in
        /// the current tab.
        /// </summary>
        protected virtual void UpdateUnlockVideoButton()
        {
            var count = GetLockedItems(ItemsManager.UnlockType.Video).Count;
            
            if (count == 0)
            {
                unlockRandomVideoButton.SetEnabled(false);
            }
            else
            {
                unlockRandomVideoButton.SetEnabled(true);
            }
        }

        /// <summary>
        /// Central refresh called after every selection or unlock: redraws the active tab's grid,
        /// then both unlock buttons, then raises the store-updated event. With no tab type set, no
        /// grid is drawn but the unlock buttons and event still update.
        /// </summary>
        protected virtual void UpdateItems()
        {
            switch (currentItemType)
            {
                case ItemsManager.ItemType.Skin:
                    UpdateItems(characterButtons, ItemsManager.ItemType.Skin);
                    break;
                case ItemsManager.ItemType.Hat:
                    UpdateItems(hatButtons, ItemsManager.ItemType.Hat);
                    break;
                case ItemsManager.ItemType.Emotion:
                    UpdateItems(danceButtons, ItemsManager.ItemType.Emotion);
                    break;
            }
            
            UpdateUnlockButton();
            UpdateUnlockVideoButton();
            
            Events.OnStoreUpdated();
        }
    }
}
