namespace Telretor.Entities
{
    /// <summary>
    /// Marks a prefab whose copies are kept in a pool (PoolsManager finds such prefabs).
    /// </summary>
    public interface IPoolable
    {
    }
}
