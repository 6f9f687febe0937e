/*
 * Bamboo roof variant with no members; it inherits the pool start count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class BambooRoof1 : BambooRoof, IPoolable
    {
        
    }
}
