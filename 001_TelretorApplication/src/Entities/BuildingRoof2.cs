/*
 * Building roof variant with no members; it inherits the pool start count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class BuildingRoof2 : BuildingRoof, IPoolable
    {
        
    }
}
