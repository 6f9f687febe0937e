/*
 * Pooled PowerLineTop variant with no members beyond those it inherits.
 */
namespace Telretor.Application.Entities
{
    public class PowerLineTop1 : PowerLineTop, Telretor.Entities.IPoolable { }
}
