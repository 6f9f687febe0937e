/*
 * Adds nothing to Presentation; a popup differs from a presentation only by its type.
 */
using Telretor.Presentations;

namespace Telretor.Popups
{
    public class Popup : Presentation
    {
    }
}
