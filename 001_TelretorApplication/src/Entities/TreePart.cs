/*
 * Base pooled tree trunk part type, reporting a pool start count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class TreePart : Entity, IPoolable
    {
        public override int GetPoolStartElementsCount() => 5;
    }
}
