using UnityEngine;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// One store slot: the preview of the item at index of its type (drawn by the store scene's
    /// element of the same index), its lock or the videos left to unlock it, and a frame when it is
    /// the selected item. A click asks the store to select it.
    /// </summary>
    public class ItemButton : Button
    {
        [Header("ItemButton References")]
        public UnityEngine.UI.RawImage preview;
        public Node selection;
        public Node locked;
        public Node video;
        public Text videoCount;
        public Node minusOne;

        [Header("ItemButton Settings")]
        public int index;
        public ItemsManager.ItemType itemType;

        protected override void OnEnable()
        {
            base.OnEnable();
            // A minus-one cut short by a tab switch does not stay on screen.
            minusOne.Destroy();
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();

            switch (itemType)
            {
                case ItemsManager.ItemType.Skin:
                    Events.OnStoreSkinSelectButtonClicked(index);
                    break;
                case ItemsManager.ItemType.Hat:
                    Events.OnStoreHatSelectButtonClicked(index);
                    break;
                case ItemsManager.ItemType.Emotion:
                    Events.OnStoreDanceSelectButtonClicked(index);
                    break;
            }
        }

        /// <summary>
        /// Shows the item as ItemsManager holds it, with no animation.
        /// </summary>
        public virtual void UpdateButton()
        {
            ItemsManager.Data.ItemStructure structure = ItemsManager.GetStructure(itemType);
            ItemsManager.Item item = structure.items[index];

            preview.texture = StoreManager.storeScene.GetItem(index).GetRenderTexture(itemType);

            locked.Destroy();
            video.Destroy();

            if (item.itemState == ItemsManager.Item.State.Locked)
            {
                // A video item shows how many videos are left; any other locked item a lock.
                if (item.unlockType == ItemsManager.UnlockType.Video)
                {
                    video.Create();
                    videoCount.SetText(item.adsCount.ToString());
                }
                else
                {
                    locked.Create();
                }
            }

            if (structure.currentIndex == index)
            {
                selection.Create();
            }
            else
            {
                selection.Destroy();
            }
        }

        public virtual void Select()
        {
            selection.Create();
            selection.StopTweens();
            selection.SetScale(0.5f);
            selection.Sequence(
                selection.Scale(0.2f, 1f).SetEase(Ease.OutBack)
            );
        }

        public virtual void Unselect()
        {
            selection.Destroy();
        }

        /// <summary>
        /// Refusal: a horizontal shake that ends where it started.
        /// </summary>
        public virtual void Shake()
        {
            StopTween("item.shake", true);

            float x = GetPositionX();

            Sequence(
                Move(0.05f, x + 15),
                Move(0.1f, x - 15),
                Move(0.08f, x + 8),
                Move(0.06f, x - 4),
                Move(0.04f, x),
                Name("item.shake")
            );
        }

        /// <summary>
        /// One step of the store's roulette, after delay: the slot lights up and pulses for 0.15 s,
        /// shorter than the gap between two steps on the same slot.
        /// </summary>
        public virtual void ScaleAnimation(float delay)
        {
            Sequence(
                Delay(delay, () =>
                {
                    selection.Create();
                    Events.OnStoreRandomSelection();
                }),
                Scale(0.075f, 1.1f).SetEase(Ease.OutSine),
                Scale(0.075f, 1f).SetEase(Ease.InSine),
                Finish(() => selection.Destroy())
            );
        }

        /// <summary>
        /// After delay a "-1" pops up over the slot and goes, for a video watched that did not yet
        /// unlock the item.
        /// </summary>
        public virtual void AnimateMinusOne(float delay)
        {
            minusOne.StopTweens();
            minusOne.Create();
            minusOne.SetScale(0f);
            minusOne.Sequence(
                minusOne.Delay(delay),
                minusOne.Scale(0.2f, 1f).SetEase(Ease.OutBack),
                minusOne.Delay(0.4f),
                minusOne.Scale(0.2f, 0f).SetEase(Ease.InSine),
                minusOne.Finish(() => minusOne.Destroy())
            );
        }

        /// <summary>
        /// Three quick wiggles that end upright, when the roulette or a video lands on the slot.
        /// </summary>
        public virtual void AnimateTripleShake()
        {
            StopTween("item.wiggle", true);

            Sequence(
                Rotate(0.05f, 0, 0, 10, true),
                Rotate(0.1f, 0, 0, -10, true),
                Rotate(0.05f, 0, 0, 0, true),
                Loops(3, LoopType.Restart),
                Name("item.wiggle")
            );
        }
    }
}
