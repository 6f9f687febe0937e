/*
 * Base pooled mountain top type, reporting a pool start count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class MountainTop : Entity, IPoolable
    {
        public override int GetPoolStartElementsCount() => 5;
    }
}
