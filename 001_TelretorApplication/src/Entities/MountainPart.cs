/*
 * Base pooled mountain part type, reporting a pool start count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class MountainPart : Entity, IPoolable
    {
        public override int GetPoolStartElementsCount() => 5;
    }
}
