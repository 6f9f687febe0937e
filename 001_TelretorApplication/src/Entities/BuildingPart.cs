/*
 * Poolable base for the building part variants, reporting a pool start element count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class BuildingPart : Entity, IPoolable
    {
        public override int GetPoolStartElementsCount()
        {
            return 5;
        }
    }
}
