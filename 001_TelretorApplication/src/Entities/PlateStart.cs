/*
 * Start plate; the non-generic ScalePlate override leaves it unscaled.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class PlateStart : Plate, IPoolable
    {
        public override void ScalePlate(int scaleFactor)
        {
            
        }
    }
}
