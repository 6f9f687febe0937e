/*
 * Pooled RockPart variant that relies entirely on the RockPart base.
 */
namespace Telretor.Application.Entities
{
    public class RockPart5 : RockPart, Telretor.Entities.IPoolable { }
}
