using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// Pooled coin image that flies from a point of the screen to the coin counter and goes back
    /// to its pool there.
    /// </summary>
    public class CoinToCounter : Node, IPoolable
    {
        /// <summary>
        /// The position is in the parent's space (the Currency screen). The flight takes
        /// coinToCounterTime, the time that the counter and the earned coins label take to count.
        /// </summary>
        public void StartMove(Vector2 position, Node target)
        {
            SetPosition(position.x, position.y, 0);

            // The counter is reached where it stands now, taken into the parent's space.
            Vector3 end = transform.parent != null ? transform.parent.InverseTransformPoint(target.transform.position) : target.transform.position;

            Sequence(
                Move(SettingsManager.application.coinToCounterTime, end).SetEase(Ease.InOutSine),
                Finish(() =>
                {
                    Events.OnCoinToCounterFinish();

                    Destroy();
                }));

            Events.OnCoinToCounterStart();
        }
    }
}
