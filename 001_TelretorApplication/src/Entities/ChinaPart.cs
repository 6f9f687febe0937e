/*
 * Poolable base for the China part variants, reporting a pool start element count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class ChinaPart : Entity, IPoolable
    {
        public override int GetPoolStartElementsCount()
        {
            return 5;
        }
    }
}
