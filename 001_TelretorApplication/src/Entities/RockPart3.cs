/*
 * Pooled RockPart variant, adding nothing to the RockPart base class.
 */
namespace Telretor.Application.Entities
{
    public class RockPart3 : RockPart, Telretor.Entities.IPoolable { }
}
