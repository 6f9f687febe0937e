/*
 * Base for pooled obstacles. Awake measures the combined renderer bounds once. On each reuse,
 * OnCreate clears the plate link, resets position, rotation and scale to defaults, and applies a
 * random deadly color. AnimateObstacle then gives the obstacle a random base height and loops a
 * grow-and-shrink on Y.
 */
using UnityEngine;
using DG.Tweening;

namespace Telretor.Application.Entities
{
    public abstract class Obstacle : Element
    {
        /// <summary>
        /// Cached world bounds from Awake; nothing here recomputes them after scaling or moving, so
        /// GetBounds reports the Awake measurement.
        /// </summary>
        private Bounds bounds;
        /// <summary>
        /// Cleared in OnCreate so a reused obstacle doesn't keep the previous plate.
        /// </summary>
        public Plate plateParent;

        protected virtual void Awake()
        {
            CalculateBounds();
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            plateParent = null;
            SetPosition(0, 0, 0);
            SetRotation(0, 0, 0);
            SetScale(1, 1, 1);
            SetRandomColor();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override int GetPoolStartElementsCount() => 15;

        protected virtual void CalculateBounds()
        {
            // Needs at least one Renderer on the object or its children. Seeding with the first
            // one keeps the box from starting at the world origin, and encapsulating it again in
            // the loop changes nothing.
            bounds = GetComponentsInChildren<Renderer>()[0].bounds;
            foreach (var rend in GetComponentsInChildren<Renderer>())
            {
                bounds.Encapsulate(rend.bounds);
            }
        }
        public virtual void SetRandomColor()
        {
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            block.SetColor("_BaseColor", Managers.SchemesManager.GetRandomDeadlyObstacleColor());
            // Only a Renderer on this object itself is tinted. The property block sets the color
            // without changing the shared material.
            GetComponent<Renderer>()?.SetPropertyBlock(block);
        }

        public virtual Bounds GetBounds() => bounds;
        
        public virtual void AnimateObstacle()
        {
            float growDuration = Mathematics.Math.Random(0.3f, 0.6f);
            // Shrinking takes twice as long as growing, for example 0.4 s up and 0.8 s down.
            float shrinkDuration = growDuration * 2f;

            float scaleY = Mathematics.Math.Random(0.3f, 1f);
            SetScaleY(scaleY);
            // With scaleY 0.5, the Y scale rises to 0.8 and falls back to 0.5, then Loops repeats
            // it; X and Z stay at 1.
            Sequence(
                Scale(growDuration, 1, scaleY + 0.3, 1).SetEase(Ease.InOutQuad),
                Scale(shrinkDuration, 1, scaleY, 1).SetEase(Ease.InOutQuad),
                Loops()
            );
        }
    }
}
