using UnityEngine;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// The store's large preview: a StoreElement that wears the selected skin, hat and colours at
    /// once, and dances the selected dance while the dances tab is open.
    /// </summary>
    public class StoreCharacter : StoreElement
    {
        public override void Subscribe()
        {
            base.Subscribe();
            Events.CharacterSkinChanged += OnCharacterSkinChanged;
            Events.CharacterHatChanged += OnCharacterHatChanged;
            Events.CharacterDanceChanged += OnCharacterDanceChanged;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.CharacterSkinChanged -= OnCharacterSkinChanged;
            Events.CharacterHatChanged -= OnCharacterHatChanged;
            Events.CharacterDanceChanged -= OnCharacterDanceChanged;
        }

        /// <summary>
        /// The store raises these with the selected index after a selection, so the preview
        /// follows the saved data.
        /// </summary>
        protected virtual void OnCharacterSkinChanged(int index)
        {
            UpdateSkin();
        }

        protected virtual void OnCharacterHatChanged(int index)
        {
            UpdateHat();
        }

        protected virtual void OnCharacterDanceChanged(int index)
        {
            UpdateDance();
        }

        /// <summary>
        /// The picked colour shows at once; it is saved only after the event.
        /// </summary>
        protected override void OnColorSkinChanged(Color color)
        {
            Material_Color.SetColor(character.GetComponentInChildren<SkinnedMeshRenderer>().material, color);
            base.OnColorSkinChanged(color);
        }

        protected override void OnColorHatChanged(Color color)
        {
            Material_Color.SetColor(hat.GetComponent<MeshRenderer>().material, color);
            base.OnColorHatChanged(color);
        }

        /// <summary>
        /// Leaving the dances tab returns the preview to its idle.
        /// </summary>
        protected override void OnStoreTabChanged(ItemsManager.ItemType type)
        {
            base.OnStoreTabChanged(type);

            if (type != ItemsManager.ItemType.Emotion)
            {
                animator.Play("idle_1");
            }
        }

        public virtual RenderTexture GetRenderTexture()
        {
            return GetRenderTexture(ItemsManager.ItemType.Skin);
        }

        /// <summary>
        /// Unlike a slot, the preview shows the character and the hat together.
        /// </summary>
        protected override void SwitchItemType(ItemsManager.ItemType type)
        {
            character.Activate();
            hat.Activate();
        }

        /// <summary>
        /// Unlike a slot, the preview wears the selected items and is not frozen.
        /// </summary>
        protected override void SetSkin(ItemsManager.ItemType type)
        {
            UpdateSkin();
            UpdateHat();
        }

        public virtual void UpdateSkin()
        {
            SkinnedMeshRenderer skinnedMeshRenderer = character.GetComponentInChildren<SkinnedMeshRenderer>();
            skinnedMeshRenderer.updateWhenOffscreen = true;
            skinnedMeshRenderer.sharedMesh = ItemsManager.GetStructure(ItemsManager.ItemType.Skin).currentItem.data.GetMesh();
            Material_Color.SetColor(skinnedMeshRenderer.material, ColorsManager.GetSavedColor(ItemsManager.ItemType.Skin));
        }

        public virtual void UpdateHat()
        {
            // The first hat has no mesh, so the preview then wears none.
            hat.GetComponent<MeshFilter>().mesh = ItemsManager.GetStructure(ItemsManager.ItemType.Hat).currentItem.data.GetMesh();
            Material_Color.SetColor(hat.GetComponent<MeshRenderer>().material, ColorsManager.GetSavedColor(ItemsManager.ItemType.Hat));
        }

        public virtual void UpdateDance()
        {
            animator.speed = 1.0f;
            animator.Play(ItemsManager.GetStructure(ItemsManager.ItemType.Emotion).currentItem.data.GetAnimation());
        }
    }
}
