/*
 * Bamboo part variant with no members; it inherits the pool start count of 15.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class BambooPart3 : BambooPart, IPoolable
    {
        
    }
}
