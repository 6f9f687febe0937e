/*
 * Pooled TreeTop variant; all of its behavior comes from TreeTop.
 */
namespace Telretor.Application.Entities
{
    public class TreeTop2 : TreeTop, Telretor.Entities.IPoolable { }
}
