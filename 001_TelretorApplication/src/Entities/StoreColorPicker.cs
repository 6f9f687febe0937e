/*
 * Shows a set of colour choices only while the store tab matching showWhenItemType is open.
 * Subscribe and Unsubscribe attach and detach the StoreTabChanged handler. A matching tab creates
 * the node and hands each child StoreColorPickerElement a distinct colour; any other tab destroys
 * the node. Elements call DisableElements when clicked, so only the clicked one stays selected.
 */
using Telretor.Application.Managers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class StoreColorPicker : Telretor.Entities.Node
    {
        [Header("StoreColorPicker Settings")]
        public ItemsManager.ItemType showWhenItemType = ItemsManager.ItemType.None;

        /// <summary>
        /// Subscribe
        /// </summary>
        public override void Subscribe()
        {
            base.Subscribe();
            Events.StoreTabChanged += OnStoreTabChanged;
        }

        /// <summary>
        /// Unsubscribe
        /// </summary>
        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.StoreTabChanged -= OnStoreTabChanged;
        }

        /// <summary>
        /// On store tab changed
        /// </summary>
        /// <param name="type"></param>
        protected virtual void OnStoreTabChanged(ItemsManager.ItemType type)
        {
            if (type == showWhenItemType)
            {
                Create(true);
                UpdateElementColor();
            }
            else 
                Destroy();
        }

        /// <summary>
        /// Disable elements
        /// </summary>
        public virtual void DisableElements()
        {
            foreach (StoreColorPickerElement storeColorPickerElement in GetComponentsInChildren<StoreColorPickerElement>())
                storeColorPickerElement.ChangeState(StoreColorPickerElement.State.Disabled, true);
        }
        
        protected virtual void UpdateElementColor()
        {
            List<Color> colors = ColorsManager.GetDefinedColors(showWhenItemType).ToList();
            Color savedColor = ColorsManager.GetSavedColor(showWhenItemType);
            // The first defined colour is dropped because element index 1 shows it, and the saved
            // colour is dropped because the element at the stored index shows it (see
            // StoreColorPickerElement.SetColor).
            colors.RemoveAt(0);
            colors.Remove(savedColor);

            foreach (StoreColorPickerElement storeColorPickerElement in GetComponentsInChildren<StoreColorPickerElement>())
            {
                Color randomColor = colors.Random();
                // Removing each pick keeps two children from being handed the same colour.
                colors.Remove(randomColor);
                storeColorPickerElement.SetColor(randomColor);
            }
        }
    }
}
