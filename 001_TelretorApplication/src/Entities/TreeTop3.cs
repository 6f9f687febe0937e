/*
 * Pooled TreeTop variant, adding nothing to the TreeTop base class.
 */
namespace Telretor.Application.Entities
{
    public class TreeTop3 : TreeTop, Telretor.Entities.IPoolable { }
}
