/*
 * Pooled PowerLineTop variant; all of its behavior comes from PowerLineTop.
 */
namespace Telretor.Application.Entities
{
    public class PowerLineTop2 : PowerLineTop, Telretor.Entities.IPoolable { }
}
