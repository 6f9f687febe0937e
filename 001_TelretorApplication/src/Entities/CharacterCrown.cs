/*
 * A crown node whose render child spins endlessly from creation, and whose height is set on each
 * enable according to the hat structure index.
 */
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class CharacterCrown : Node
    {
        [Header("CharacterCrown References")]
        public Node render;


        protected override void OnEnable()
        {
            base.OnEnable();

            // Before the application has started, enabling leaves the crown's current Y position
            // untouched.
            if (!Telretor.Managers.ApplicationManager.isApplicationStarted) return;

            // A hat index above 0 puts the crown at 1.5; an index of 0 or below puts it at 1.3.
            if (ItemsManager.GetStructure(ItemsManager.ItemType.Hat).currentIndex > 0)
            {
                SetPositionY(1.5f);
            }
            else
            {
                SetPositionY(1.3f);
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Spins 360 degrees on Y every 2 seconds; incremental loops carry on from the last
            // angle instead of snapping back.
            render.Sequence(
                   render.RotateBy(2, 0, 360, 0),
                   render.Loops(LoopType.Incremental)
               );
        }
    }
}
