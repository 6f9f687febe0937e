/*
 * A plate ending in a boost node. ScalePlate lays segments through the base generic path and then
 * moves boost to the end. The single AddPlateElement and RemovePlateElement overrides do nothing.
 * Bounds include the boost, while the straight length excludes it.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class PlateBend : Plate
    {
        public Node boost;

        public override void ScalePlate(int scaleFactor)
        {
            // Base ScalePlate goes through AddPlateElement<T>, not the empty override below, so
            // segments are still added.
            base.ScalePlate(scaleFactor);

            boost.SetPositionZ(lastPlateElementPosition);
        }

        public override void AddPlateElement()
        {
            
        }

        public override void RemovePlateElement()
        {
            
        }

        public override void CalculateBounds()
        {
            base.CalculateBounds();

            bounds.Encapsulate(boost.GetComponent<UnityEngine.Renderer>().bounds);
        }

        /// <summary>
        /// A bounds depth of 30 with a boost 5 deep gives 25.
        /// </summary>
        public override float GetPlateStraightPartsLength() 
            => bounds.size.z - boost.GetComponent<UnityEngine.Renderer>().bounds.size.z;
    }
}
