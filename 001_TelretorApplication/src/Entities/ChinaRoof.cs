/*
 * Poolable base for the China roof variants, reporting a pool start element count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class ChinaRoof : Entity, IPoolable
    {
        public override int GetPoolStartElementsCount()
        {
            return 5;
        }
    }
}
