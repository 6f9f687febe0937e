/*
 * Poolable base for the bamboo part variants, reporting a pool start element count of 15.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class BambooPart : Entity, IPoolable
    {
        public override int GetPoolStartElementsCount()
        {
            return 15;
        }
    }
}
