/*
 * Pooled RockPart variant with no code of its own here.
 */
namespace Telretor.Application.Entities
{
    public class RockPart4 : RockPart, Telretor.Entities.IPoolable { }
}
