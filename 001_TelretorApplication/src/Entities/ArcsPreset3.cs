/*
 * Arc preset variant with no members of its own; everything comes from ArcsPreset.
 */
namespace Telretor.Application.Entities
{
    public class ArcsPreset3 : ArcsPreset
    {
        
    }
}
