namespace Telretor.Entities
{
    /// <summary>
    /// Marks a node that lives once in the scene rather than in a pool.
    /// </summary>
    public interface IRemovable
    {
    }
}
