/*
 * Spins the ring's ball one full turn per second about Y, restarting from zero each time the ring
 * is enabled.
 */
using DG.Tweening;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class SpikedBallRing : Node
    {
        public Node ball;

        #region Methods

        protected override void OnEnable()
        {
            base.OnEnable();

            ball.SetPosition(new Vector3());
            ball.SetRotation(new Vector3());

            ball.Sequence
            (
                ball.RotateBy(1, 0, 360, 0).SetEase(Ease.Linear),
                ball.Loops(LoopType.Incremental)
            );
        }

        #endregion
    }
}
