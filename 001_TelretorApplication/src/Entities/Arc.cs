/*
 * Raises the arc collision event on contact, but only while the arc is not kinematic; kinematic
 * arcs collide silently.
 */
using Telretor.Application.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Arc : PresetElement
    {
        protected virtual void OnCollisionEnter(Collision collision)
        {
            if (GetKinematic() == false)
            {
                Events.OnArcCollision(this);
            }
        }
    }
}
