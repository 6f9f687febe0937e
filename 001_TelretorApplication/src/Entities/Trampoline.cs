/*
 * A pooled trampoline that resets its position, rotation and scale on every creation, so a reused
 * one does not keep its old placement.
 */
using Telretor.Entities;
using Telretor.Managers;

namespace Telretor.Application.Entities
{
    public class Trampoline : Element, IPoolable
    {
        #region Methods

        protected override void OnCreate()
        {
            base.OnCreate();

            SetPosition(0, 0, 0);
            SetRotation(0, 0, 0);
            SetScale(1);
        }

        public override int GetPoolStartElementsCount() =>
            15;

        #endregion
    }
}
