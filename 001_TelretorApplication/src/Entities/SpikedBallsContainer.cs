using System;
using System.Linq;
using DG.Tweening;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// The spiked balls that the player carries after collecting spiked rings. A carried ball sits
    /// at its place around the player; a shot ball leaves the container and flies into its
    /// target.
    /// </summary>
    public class SpikedBallsContainer : Node
    {
        [Header("SpikedBallsContainer References")]
        public Node[] balls;

        [Header("SpikedBallsContainer Settings")]
        public float flightTime = 0.5f;

        /// <summary>
        /// The places that the prefab gives the balls, captured once because a shot moves its ball
        /// away.
        /// </summary>
        protected Vector3[] positions;

        protected virtual void Awake()
        {
            positions = balls.Select(ball => ball.GetPosition()).ToArray();
        }

        /// <summary>
        /// Takes a ball that is neither carried nor flying; with every ball in use nothing is
        /// added.
        /// </summary>
        public void AddBall()
        {
            Node ball = balls.FirstOrDefault(item => !item.isCreated);

            if (ball == null) return;

            ball.SetParent(this, false);
            ball.SetPosition(positions[Array.IndexOf(balls, ball)]);
            ball.Create();
        }

        public bool IsShooting()
        {
            return balls.Any(ball => ball.isCreated && ball.GetParent() != this);
        }

        /// <summary>
        /// The ball follows the target while it flies, so a moving target is still hit when the
        /// flight ends.
        /// </summary>
        public void ShootBall(Character target)
        {
            Node ball = balls.FirstOrDefault(item => item.isCreated && item.GetParent() == this);

            if (ball == null) return;

            Vector3 start = ball.transform.position;
            ball.SetParent(null, true);

            ball.Sequence(
                ball.Value(flightTime, 0, 1, v =>
                {
                    ball.transform.position = Vector3.Lerp(start, target.transform.position + Vector3.up, v);
                }).SetEase(Ease.InSine),
                ball.Finish(() =>
                {
                    ball.SetParent(this, false);
                    ball.Destroy();

                    target.BallHit();
                    Events.OnCharacterBallHit();
                }));

            Events.OnCharacterBallShot();
        }

        /// <summary>
        /// Destroying a flying ball stops its flight, so its target is never hit.
        /// </summary>
        public void ClearBalls()
        {
            foreach (Node ball in balls)
            {
                ball.Destroy();
                ball.SetParent(this, false);
            }
        }
    }
}
