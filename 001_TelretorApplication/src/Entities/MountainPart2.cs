/*
 * Pooled MountainPart variant; all of its behavior comes from MountainPart.
 */
namespace Telretor.Application.Entities
{
    public class MountainPart2 : MountainPart, Telretor.Entities.IPoolable { }
}
