/*
 * A Node marked IRemovable that returns the first Unity camera found on itself or its children.
 */
using UnityEngine;

namespace Telretor.Entities
{
    using Audio;

    public class Camera : Node, IRemovable
    {

        #region Methods

        public virtual UnityEngine.Camera GetCamera()
                {
            return GetComponentInChildren<UnityEngine.Camera>();
        }

        #endregion
    }
}
