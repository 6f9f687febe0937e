/*
 * Pooled RockPart variant, defined only by its inherited RockPart behavior.
 */
namespace Telretor.Application.Entities
{
    public class RockPart6 : RockPart, Telretor.Entities.IPoolable { }
}
