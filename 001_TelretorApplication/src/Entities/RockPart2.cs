/*
 * Pooled RockPart variant; all of its behavior comes from RockPart.
 */
namespace Telretor.Application.Entities
{
    public class RockPart2 : RockPart, Telretor.Entities.IPoolable { }
}
