using Telretor.Entities;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// Strip slot of a bonus level; its bonus mark comes from its prefab.
    /// </summary>
    public class LevelsNodeBonus : LevelsNode, IPoolable
    {

    }
}
