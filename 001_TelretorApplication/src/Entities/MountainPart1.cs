/*
 * Pooled MountainPart variant with no members beyond those it inherits.
 */
namespace Telretor.Application.Entities
{
    public class MountainPart1 : MountainPart, Telretor.Entities.IPoolable { }
}
