/*
 * Pooled plate segment type, reporting a pool start count of 200.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class PlateElement : Element, IPoolable
    {
        public override int GetPoolStartElementsCount() => 200;
    }
}
