/*
 * Abstract poolable preset that the numbered arc preset classes derive from.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public abstract class ArcsPreset :  Preset, IPoolable
    {
        
    }
}
