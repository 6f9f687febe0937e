/*
 * China roof variant with no members; it inherits the pool start count of 5.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class ChinaRoof3 : ChinaRoof, IPoolable
    {
        
    }
}
