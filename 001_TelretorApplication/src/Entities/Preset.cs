/*
 * A prefab obstacle whose pieces stay merged into one mesh and collider until it is hit. On a
 * collision it hides the merged mesh and collider and enables its PresetElement pieces as physics
 * bodies. It then checks every 0.2 s and destroys itself once all active pieces are behind the
 * player. OnCreate restores the merged state for reuse, and a revive destroys the preset.
 */
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public abstract class Preset : Element
    {
        Bounds bounds;

        #region Methods

        protected virtual void Awake()
        {
            // Bounds are taken from the child renderers before the meshes are combined, and at
            // least one renderer is required.
            CalculateBounds();
            CombineMesh();
        }

        protected void CombineMesh()
        {
            CombineManager.CombineMesh(this);

            if(GetComponent<BoxCollider>() != null)
            {
                // After merging, the box collider is resized to the combined mesh's bounds.
                GetComponent<BoxCollider>().size = GetComponent<MeshFilter>().mesh.bounds.size;
                GetComponent<BoxCollider>().center = GetComponent<MeshFilter>().mesh.bounds.center;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            SetPosition(0, 0, 0);
            SetRotation(0, 0, 0);

            // The true argument includes inactive pieces, so any pieces left active by an earlier
            // crash are switched off.
            foreach(PresetElement presetElement in GetComponentsInChildren<PresetElement>(true))
                presetElement.Deactivate();

            GetComponent<BoxCollider>().enabled = true;
            GetComponent<MeshRenderer>().enabled = true;
        }

        #endregion

        #region EventHandlers



        #endregion

        public override void Subscribe()
        {
            base.Subscribe();

            Events.ReviveState += OnReviveState;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();

            Events.ReviveState -= OnReviveState;
        }

        protected virtual void OnReviveState() =>
            Destroy();

        protected void CrashPreset()
        {
            GetComponent<BoxCollider>().enabled = false;
            GetComponent<MeshRenderer>().enabled = false;

            foreach(PresetElement presetElement in GetComponentsInChildren<PresetElement>(true))
            {
                // Activating a piece runs its OnEnable, which makes it kinematic, so
                // SetKinematic(false) has to come after it to hand the piece to physics.
                presetElement.Activate();
                presetElement.SetKinematic(false);
            }
        }

        protected virtual void CalculateBounds()
        {
            Renderer[] renderers = GetComponentsInChildren<UnityEngine.Renderer>();
            bounds = renderers[0].bounds;

            foreach(Renderer r in GetComponentsInChildren<Renderer>())
                bounds.Encapsulate(r.bounds);
        }

        public virtual void Collision()
        {
            CrashPreset();

            Sequence
            (
                Delay(0.2f, () => SlowUpdate()),
                Loops(-1, LoopType.Restart)
            );
        }

        void SlowUpdate()
        {
            Character character = PlayerManager.player;
            bool allBehindPlayer = true;

            // Without the true argument only active pieces are checked; if none are active the
            // flag stays true and the preset is destroyed.
            foreach(PresetElement presetElement in GetComponentsInChildren<PresetElement>())
            {
                // It stays true only if every active piece is behind the player on Z.
                allBehindPlayer = presetElement.transform.position.z < character.transform.position.z && allBehindPlayer;
            }

            if(allBehindPlayer)
                Destroy();
        }

        public virtual Bounds GetBounds() =>
            bounds;
    }
}
