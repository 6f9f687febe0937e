/*
 * Pooled TreePart variant with no members beyond those it inherits.
 */
namespace Telretor.Application.Entities
{
    public class TreePart1 : TreePart, Telretor.Entities.IPoolable { }
}
