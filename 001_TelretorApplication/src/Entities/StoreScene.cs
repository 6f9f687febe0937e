/*
 * Hosts the store's 3D scene: a main character and the preview elements. Showing the store creates
 * the scene, refreshes the main character's hat and skin, and calls the tab hook on every element
 * for the tab saved under "StoreLastTabSelected". Entering the menu state destroys the scene.
 * Subscribing and unsubscribing also cascade to child nodes.
 */
using UnityEngine;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;

namespace Telretor.Application.Entities
{
    public class StoreScene : Node
    {
        public StoreCharacter mainCharacter;
        public StoreElement[] elements;

        public override void Subscribe()
        {
            base.Subscribe();
            SubscribeChildren();
            Events.StoreShowed += OnStoreShowed;
            Events.MenuState += OnMenuState;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            UnsubscribeChildren();
            Events.StoreShowed -= OnStoreShowed;
            Events.MenuState -= OnMenuState;
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // The scene is moved to z = -100 on every creation.
            SetPosition(0, 0, -100);

            // Activates any element that is not active and enabled, so all elements are active
            // after creation.
            foreach (StoreElement element in elements)
            {
                if (!element.isActiveAndEnabled)
                {
                    element.Activate();
                }
            }
        }

        protected virtual void OnStoreShowed()
        {
            Create(true);
            mainCharacter.Activate();
            mainCharacter.UpdateHat();
            mainCharacter.UpdateSkin();

            // Defaults to 0 when nothing is stored. 0 selects the hats hook, 1 skins, 2 dances,
            // and any other value calls no hook.
            int lastTabSelected = StorageManager.GetInt("StoreLastTabSelected", 0);

            switch (lastTabSelected)
            {
                case 0:
                    foreach (StoreElement sceneElement in elements)
                    {
                        sceneElement.OnStoreHatsTabSelected();
                    }

                    break;
                case 1:
                    foreach (StoreElement sceneElement in elements)
                    {
                        sceneElement.OnStoreSkinsTabSelected();
                    }

                    break;

                case 2:
                    foreach (StoreElement sceneElement in elements)
                    {
                        // UpdateDance is called once for each element in this loop.
                        mainCharacter.UpdateDance();
                        sceneElement.OnStoreDancesTabSelected();
                    }

                    break;
            }
        }

        protected virtual void OnMenuState()
        {
            Destroy();
        }

        /// <summary>
        /// An index outside the array throws IndexOutOfRangeException.
        /// </summary>
        public virtual StoreElement GetItem(int index)
        {
            return elements[index];
        }
    }
}
