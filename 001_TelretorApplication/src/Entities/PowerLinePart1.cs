/*
 * Pooled PowerLinePart variant with no members beyond those it inherits.
 */
namespace Telretor.Application.Entities
{
    public class PowerLinePart1 : PowerLinePart, Telretor.Entities.IPoolable { }
}
