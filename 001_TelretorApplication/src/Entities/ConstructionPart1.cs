/*
 * Construction part variant with no members; it inherits the pool start count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class ConstructionPart1 : ConstructionPart, IPoolable
    {
        
    }
}
