using Telretor.Entities;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// Button drawn as a raised face over its base; Settings resizes both to share a row.
    /// </summary>
    public class AugmentedButton : Button
    {
        public Node foreground;
        public Node background;
    }
}
