/*
 * Base pooled Egypt roof type, reporting a pool start count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class EgyptRoof : Entity, IPoolable
    {
        public override int GetPoolStartElementsCount() => 5;
    }
}
