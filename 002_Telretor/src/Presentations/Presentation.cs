using Telretor.Entities;

namespace Telretor.Presentations
{
    /// <summary>
    /// A node that ScenesManager puts under the canvas, in the order of orderInParent.
    /// </summary>
    public class Presentation : Node
    {
        public int orderInParent;
    }
}
