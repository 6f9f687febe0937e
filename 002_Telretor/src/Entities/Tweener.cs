namespace Telretor.Entities
{
    /// <summary>
    /// A node used for its tweens alone (Sequence, MoveBy and the rest come from Node).
    /// </summary>
    public class Tweener : Node
    {
    }
}
