/*
 * Pooled MountainTop variant; all of its behavior comes from MountainTop.
 */
namespace Telretor.Application.Entities
{
    public class MountainTop2 : MountainTop, Telretor.Entities.IPoolable { }
}
