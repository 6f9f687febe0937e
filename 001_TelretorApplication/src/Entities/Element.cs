/*
 * An entity that destroys itself during the Game state once it is more than
 * generationDestroyDistance behind the camera on Z and none of its child renderers can be seen by
 * that camera.
 */
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Extensions;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Element : Entity
    {
        protected virtual void Update()
        {
            if (StatesManager.currentState == StatesManager.State.Game) // if game
            {
                if (transform.position.z < CameraManager.camera.transform.position.z - SettingsManager.application.generationDestroyDistance)
                {
                    foreach (var renderer in GetComponentsInChildren<Renderer>())
                    {
                        // A single visible renderer postpones destruction; the check repeats every
                        // frame.
                        if (renderer.IsVisibleFrom(CameraManager.camera.GetCamera()))
                            return;
                    }

                    Destroy();
                }
            }
        }
    }
}
