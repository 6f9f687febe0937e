/*
 * Pooled RockPart variant with no members beyond those it inherits.
 */
namespace Telretor.Application.Entities
{
    public class RockPart1 : RockPart, Telretor.Entities.IPoolable { }
}
