/*
 * A pooled spinning coin that is deactivated while the revive state is active and is reactivated
 * and set spinning again once the player is revived. Subscribe and Unsubscribe add and remove the
 * same two handlers, so each Subscribe needs a matching Unsubscribe. OnCreate resets position,
 * rotation and scale for reuse, StartRotation loops a named Y spin, and AnimateCollect stops all
 * tweens and runs a spin, shrink and rise that ends by destroying the coin.
 */
using System;
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Extensions;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Coin : Element, IPoolable
    {
        /// <summary>
        /// Seconds per full turn, read from settings on every access.
        /// </summary>
        protected float rotationTime => SettingsManager.application.generationCoinsRotationTime;


        public override void Subscribe()
        {
            base.Subscribe();

            Events.ReviveState += OnReviveState;
            Events.PlayerRevived += OnPlayerRevived;
        }
        public override void Unsubscribe()
        {
            base.Unsubscribe();

            Events.ReviveState -= OnReviveState;
            Events.PlayerRevived -= OnPlayerRevived;
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            SetPosition(0, 0, 0);
            SetRotation(0, 0, 0);
            SetScale(1, 1, 1);
        }
        protected virtual void OnReviveState()
        {
            Deactivate();
        }
        protected virtual void OnPlayerRevived()
        {
            Activate();
            StartRotation();
        }

        public override int GetPoolStartElementsCount()
        {
            return 600;
        }

        public virtual void StartRotation()
        {
            this.Sequence(
                this.RotateBy(rotationTime, 0, 360, 0),
                this.Loops(-1, LoopType.Incremental),
                this.Name("rotation")
            );
        }
        public virtual void AnimateCollect()
        {
            StopTweens();

            // Turns the coin to face 180 degrees and adds three full turns: at Y 30 it rotates 150
            // + 1080 = 1230 degrees, ending at 1260, which is 180 modulo 360.
            this.Sequence(
                this.RotateBy(0.2f, 0, (180 - GetRotationY()) + 1080, 0) // 3 turns
                    .SetEase(Ease.OutSine)
                );

            this.Sequence(
                this.Scale(0.2f, 0)
                    .SetEase(Ease.OutSine)
                );

            // The rise lasts 0.2 s like the spin and shrink, and only this sequence destroys the
            // coin when it finishes.
            this.Sequence(
                this.MoveBy(0.2f, 2, 3, 0, true)
                    .SetEase(Ease.OutSine),
                this.Finish(() =>
                {
                    Destroy();
                }));
        }
    }
}
