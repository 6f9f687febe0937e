/*
 * Poolable base for the cactus top variants, reporting a pool start element count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class CactusTop : Entity, IPoolable
    {
        public override int GetPoolStartElementsCount()
        {
            return 5;
        }
    }
}
