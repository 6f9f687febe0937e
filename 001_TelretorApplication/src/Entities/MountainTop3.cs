/*
 * Pooled MountainTop variant, adding nothing to the MountainTop base class.
 */
namespace Telretor.Application.Entities
{
    public class MountainTop3 : MountainTop, Telretor.Entities.IPoolable { }
}
