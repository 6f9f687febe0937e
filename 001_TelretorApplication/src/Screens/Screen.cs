/*
 * Gives screens ScaleFromZero, which creates the node, sets its scale to 0, and after the delay
 * tweens it up to 1 with an OutCubic ease.
 */
using DG.Tweening;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class Screen : Telretor.Screens.Screen
    {
        #region Animations

        protected virtual void ScaleFromZero(Node node, float delay = 0f, float duration = 0.3f)
        {
            node.Create();

            node.SetScale(0f);

            node.Sequence(
                node.Delay(delay),
                node.Scale(duration, 1f).SetEase(DG.Tweening.Ease.OutCubic));
        }

        #endregion
    }
}
