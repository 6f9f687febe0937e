/*
 * Box preset variant with no members of its own; everything comes from BoxesPreset.
 */
namespace Telretor.Application.Entities
{
    public class BoxesPreset9 : BoxesPreset
    {
        
    }
}
