/*
 * Abstract poolable preset that the numbered box preset classes derive from.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public abstract class BoxesPreset : Preset, IPoolable
    {
        
    }
}
