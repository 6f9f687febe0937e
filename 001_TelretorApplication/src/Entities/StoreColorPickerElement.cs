/*
 * One selectable colour swatch inside a StoreColorPicker. On enable it compares its index with the
 * value stored under "colors.index.<item type>" (default 1) and shows itself as selected or not. A
 * click disables every sibling and selects this swatch. It then raises the skin or hat colour
 * event and the pick event, and saves both its index and its colour's position in the
 * defined-colour list. The Enabled state creates the background and grows it to full scale, and
 * the Disabled state shrinks and destroys it, each with or without a tween.
 */
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Managers;
using System.Linq;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class StoreColorPickerElement : Telretor.Entities.Button
    {
        [Header("StoreColorPickerElement References")]
        public StoreColorPicker storeColorPicker = null;
        public Telretor.Entities.Node foreground = null;
        public Telretor.Entities.Node background = null;

        [Header("StoreColorPickerElement Settings")]
        public int index = 0;

        protected State state = State.None;
        protected Color color;

        /// <summary>
        /// On enable
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            // Setting None only records the state and runs neither handler, so the stored-index
            // check below sets the initial look without animation.
            ChangeState(State.None, true);

            if (index == StorageManager.GetInt(string.Format("{0}.{1}", "colors.index", storeColorPicker.showWhenItemType), 1))
                ChangeState(State.Enabled, false);
            else
                ChangeState(State.Disabled, false);
        }

        /// <summary>
        /// On disable
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// On pointer click
        /// </summary>
        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            storeColorPicker.DisableElements();
            ChangeState(State.Enabled, true);

            switch (storeColorPicker.showWhenItemType)
                {
                case Application.Managers.ItemsManager.ItemType.Skin:   Events.OnColorSkinChanged(color);   break;
                case Application.Managers.ItemsManager.ItemType.Hat:    Events.OnColorHatChanged(color);    break;
            }

            Events.OnStoreColorPickClicked();
            StorageManager.SetInt(string.Format("{0}.{1}", "colors.index", storeColorPicker.showWhenItemType), index);
            // Saves the colour's position in the full defined list, for example 0 for element 1,
            // which always shows the first defined colour; IndexOf gives -1 for a colour not in
            // the list.
            StorageManager.SetInt(string.Format("{0}.{1}", "colors.color", storeColorPicker.showWhenItemType), ColorsManager.GetDefinedColors(storeColorPicker.showWhenItemType).ToList().IndexOf(color) );
            StorageManager.Save();
        }

        /// <summary>
        /// On state enabled
        /// </summary>
        /// <param name="animation"></param>
        protected virtual void OnStateEnabled(bool animation)
        {
            if (animation)
            {
                background.Create(true);
                // Tweens are stopped before rescaling from 0.5 so that a pending disable sequence
                // does not finish by destroying the background again.
                background.StopTweens(false, false);
                background.SetScale(0.5f);

                background.Sequence(
                    background.Scale(0.2f, 1.0f).SetEase(Ease.InSine)
                );
            }
            else
            {
                background.Create(true);
                background.SetScale(1.0f);
            }
        }

        /// <summary>
        /// On state disable
        /// </summary>
        /// <param name="animation"></param>
        protected virtual void OnStateDisable(bool animation)
        {
            if (animation)
            {
                // The background is destroyed only once the shrink sequence completes.
                background.Sequence(
                    background.Scale(0.2f, 0.5f).SetEase(Ease.OutSine),
                    background.Finish(() => background.Destroy())
                );
            }
            else
                background.Destroy();
        }

        /// <summary>
        /// Set color
        /// </summary>
        /// <param name="color"></param>
        public new virtual void SetColor(Color color)
        {
            // The index 1 check comes first, so element 1 shows the first defined colour even when
            // it is also the stored index. For example, with stored index 3, element 3 shows the
            // saved colour and the other elements keep the colour passed in.
            if (index == 1)
                this.color = ColorsManager.GetDefinedColors(storeColorPicker.showWhenItemType)[0];
            else if(index == StorageManager.GetInt(string.Format("{0}.{1}", "colors.index", storeColorPicker.showWhenItemType), 1))
                this.color = ColorsManager.GetSavedColor(storeColorPicker.showWhenItemType);
            else 
                this.color = color;

            foreground.SetColor(this.color);
        }

        /// <summary>
        /// Change state
        /// </summary>
        /// <param name="state"></param>
        public virtual void ChangeState(State state, bool animation = true)
        {
            this.state = state;
            switch (this.state)
            {
                case State.Enabled:     OnStateEnabled(animation);      break;
                case State.Disabled:    OnStateDisable(animation);     break;
            }
        }

        public enum State
        {
            None,
            Enabled,
            Disabled
        }
    }
}
