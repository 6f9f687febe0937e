/*
 * Plays a rejection shake, five relative moves of shrinking size whose offsets (15, -22, 10, -8,
 * 5) sum to zero, and raises the reject-shake event.
 */
using UnityEngine;
using Telretor.Entities;
namespace Telretor.Application.Entities
{
    public class AdButton : Tweener
    {
        public void Shake()
        {
            Sequence
            (
                MoveBy(0.1f, 15, 0, 0, true),
                MoveBy(0.12f, -22, 0, 0, true),
                MoveBy(0.08f, 10, 0, 0, true),
                MoveBy(0.06f, -8, 0, 0, true),
                MoveBy(0.03f, 5, 0, 0, true)
            );

            Events.OnButtonRejectShake();
        }
    }
}
