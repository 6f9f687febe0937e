/*
 * Renders one store slot's character preview into its own 256×256 render texture through a
 * dedicated camera. GetRenderTexture chooses what to show for an item type: the character for
 * skins and emotions, and the hat alone for hats except slot 0. It then loads the slot's mesh or
 * animation, freezes the animator on one pose and renders. Hat and skin colour events re-render
 * only while the app is in the Store state. Tab and store-update events put the character back at
 * the position and rotation captured in Awake. The tab-selected methods are virtual and empty
 * here.
 */
using UnityEngine;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
    public class StoreElement : Node
    {
        public UnityEngine.Camera storeCamera;
        public Node background;
        public Node character;
        public Node hat;
        public Animator animator;
        public int index;

        public Color backgroundLockedColor;
        public Color backgroundUnlockedColor;
        public Color skinLockedColor;
        public Color skinUnlockedColor;
        public Color hatLockedColor;
        public Color hatUnlockedColor;

        public RenderTexture renderTexture;

        /// <summary>
        /// Captured once in Awake. ResetTransform restores them because root motion during emotion
        /// previews can move the animator's transform.
        /// </summary>
        protected Vector3 characterDefaultPosition;
        protected Quaternion characterDefaultRotation;

        public virtual void Awake()
        {
            characterDefaultPosition = animator.transform.localPosition;
            characterDefaultRotation = animator.transform.localRotation;
        }

        public override void Subscribe()
        {
            base.Subscribe();
            Events.ColorHatChanged += OnColorHatChanged;
            Events.ColorSkinChanged += OnColorSkinChanged;
            Events.StoreTabChanged += OnStoreTabChanged;
            Events.StoreUpdated += OnStoreUpdated;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.ColorHatChanged -= OnColorHatChanged;
            Events.ColorSkinChanged -= OnColorSkinChanged;
            Events.StoreTabChanged -= OnStoreTabChanged;
            Events.StoreUpdated -= OnStoreUpdated;
        }

        protected virtual void OnColorSkinChanged(Color color)
        {
            // Colour changes made outside the store state skip the render.
            if (StatesManager.currentState == StatesManager.State.Store)
            {
                UpdateCamera();
            }
        }

        protected virtual void OnColorHatChanged(Color color)
        {
            if (StatesManager.currentState == StatesManager.State.Store)
            {
                UpdateCamera();
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each enable starts from the captured pose.
            ResetTransform();
        }

        public virtual void OnStoreSkinsTabSelected()
        {
        }

        public virtual void OnStoreHatsTabSelected()
        {
        }

        public virtual void OnStoreDancesTabSelected()
        {

        }

        protected virtual void OnStoreUpdated()
        {
            ResetTransform();
        }

        protected virtual void OnStoreTabChanged(ItemsManager.ItemType type)
        {
            ResetTransform();
        }

        protected virtual void ResetTransform()
        {
            animator.transform.localPosition = characterDefaultPosition;
            animator.transform.localRotation = characterDefaultRotation;
        }

        protected virtual void SwitchItemType(ItemsManager.ItemType type)
        {
            // Both are hidden first, so afterwards at most one of them is visible, and none for an
            // unhandled type.
            hat.Deactivate();
            character.Deactivate();

            switch (type)
            {
                case ItemsManager.ItemType.Skin:
                    character.Activate();
                    break;
                case ItemsManager.ItemType.Hat:
                    // Hat slot 0 shows the character, which SetSkin gives skin 0's mesh, instead
                    // of a hat model.
                    if (index == 0)
                    {
                        character.Activate();
                    }
                    else
                    {
                        hat.Activate();
                    }       
                    break;
                case ItemsManager.ItemType.Emotion:
                    character.Activate();
                    break;
                default:
                    break;
            }
        }

        public virtual RenderTexture GetRenderTexture(ItemsManager.ItemType type)
        {
            // Visibility, meshes and pose are set before any render, so the returned texture
            // already shows this item.
            SwitchItemType(type);
            SetSkin(type);

            // Also covers the case where both the camera target and the field are null, where the
            // inequality alone would be false. A new texture replaces the field, so later calls
            // reuse it.
            if (storeCamera.targetTexture == null || storeCamera.targetTexture != renderTexture)
            {
                // 256×256 with a 24-bit depth buffer in the default format.
                renderTexture = new RenderTexture(256, 256, 24, RenderTextureFormat.Default);
                storeCamera.targetTexture = renderTexture;
            }

            UpdateCamera();

            return storeCamera.targetTexture;
        }

        protected virtual void SetSkin(ItemsManager.ItemType type)
        {
            // Indexes the item list by this slot's index, so that list must have more entries than
            // index.
            Mesh mesh = ItemsManager.GetStructure(type).items[index].data.GetMesh();
            SkinnedMeshRenderer skinnedMeshRenderer = character.GetComponentInChildren<SkinnedMeshRenderer>(true);
            // Keeps the skinned mesh updating even while it is offscreen.
            skinnedMeshRenderer.updateWhenOffscreen = true;

            switch (type)
            {
                case ItemsManager.ItemType.Skin:

                    skinnedMeshRenderer.sharedMesh = mesh;
                    animator.applyRootMotion = false;
                    animator.Play("idle_1");

                    break;

                case ItemsManager.ItemType.Hat:

                    // Hat previews pose skin 0's body, and the hat's own mesh goes on the hat
                    // node's MeshFilter.
                    skinnedMeshRenderer.sharedMesh = ItemsManager.GetStructure(ItemsManager.ItemType.Skin).items[0].data.GetMesh();
                    animator.applyRootMotion = false;
                    animator.Play("idle_1");

                    hat.GetComponent<MeshFilter>().mesh = mesh;
                    break;

                case ItemsManager.ItemType.Emotion:
                    mesh = ItemsManager.GetStructure(ItemsManager.ItemType.Skin).items[0].data.GetMesh();
                    skinnedMeshRenderer.sharedMesh = mesh;
                    // Root motion is on only for emotions, which is why ResetTransform runs at the
                    // end.
                    animator.applyRootMotion = true;
                    // Starts the emotion clip on layer 0 at its midpoint (normalized time 0.5).
                    animator.Play(ItemsManager.GetStructure(ItemsManager.ItemType.Emotion).items[index].data.animation, 0, 0.5f);
                    break;
                default:
                    break;
            }

            // Advancing 0.2 s and then setting speed to 0 leaves one evaluated pose frozen for the
            // still preview.
            animator.Update(0.2f);
            animator.speed = 0.0f;
            // Undoes any root motion that the Update above applied.
            ResetTransform();
        }

        /// <summary>
        /// Renders once now, then re-renders from the callback of a 0.1 s value tween that runs
        /// from 0 to 0, so the texture keeps refreshing briefly after a change.
        /// </summary>
        public void UpdateCamera()
        {
            storeCamera.Render();
            Sequence
            (
                Value
                (
                    0.1,
                    0,
                    0,
                    (float v) =>
                    {
                        storeCamera.Render();
                    }
                )
            );
        }
    }
}
