/*
 * A physics piece of a Preset. Whenever it is enabled it returns to its starting transform and
 * kinematic state. It forwards hits to its Preset and removes itself once it is far behind the
 * camera.
 */
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;
using Telretor.Extensions;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class PresetElement : Entity
    {
        protected Vector3 position;
        protected Vector3 rotation;

        #region Methods

        protected virtual void Awake()
        {
            // Captured once here and used as the restore point in OnEnable.
            position = GetPosition();
            rotation = GetRotation();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            SetPosition(position);
            SetRotation(rotation);

            SetKinematic(true);
        }

        public void Collision() =>
            GetComponentInParent<Preset>().Collision();

        public override void SetKinematic(bool state)
        {
            base.SetKinematic(state);
        }

        protected virtual void Update()
        {
            // Past the destroy distance the piece is destroyed only if none of its child renderers
            // is visible to the camera.
            if(transform.position.z < CameraManager.camera.transform.position.z - SettingsManager.application.generationDestroyDistance)
            {
                foreach(Renderer r in GetComponentsInChildren<Renderer>())
                    if(r.IsVisibleFrom(CameraManager.camera.GetCamera()))
                        return;

                Destroy();
            }
        }

        #endregion

        #region EventHandlers



        #endregion
    }
}
