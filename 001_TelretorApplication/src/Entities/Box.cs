/*
 * Raises the box collision event on contact, but only while the box is not kinematic; kinematic
 * boxes collide silently.
 */
using Telretor.Application.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Box : PresetElement
    {
        protected virtual void OnCollisionEnter(Collision collision)
        {
            if (GetKinematic() == false)
            {
                Events.OnBoxCollision(this);
            }
        }
    }
}
