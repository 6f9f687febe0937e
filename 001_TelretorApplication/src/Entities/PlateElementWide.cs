/*
 * Wider pooled plate segment, reporting a pool start count of 35.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class PlateElementWide : PlateElement, IPoolable
    {
        public override int GetPoolStartElementsCount() => 35;
    }
}
