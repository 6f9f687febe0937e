/*
 * Base pooled power line top type, reporting a pool start count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class PowerLineTop : Entity, IPoolable
    {
        public override int GetPoolStartElementsCount() => 5;
    }
}
