/*
 * Pooled PowerLineTop variant with no code of its own here.
 */
namespace Telretor.Application.Entities
{
    public class PowerLineTop4 : PowerLineTop, Telretor.Entities.IPoolable { }
}
