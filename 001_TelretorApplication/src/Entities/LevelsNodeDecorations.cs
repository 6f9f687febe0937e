using Telretor.Application.Managers;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// Strip slot of a level whose scenery changes; shows the icon of the new scenery.
    /// </summary>
    public class LevelsNodeDecorations : LevelsNode, IPoolable
    {
        /// <summary>
        /// One icon per level type, in the order of LevelsManager.LevelType; the None and Bonus
        /// entries are never shown here.
        /// </summary>
        public Node[] decorations;

        public override void SetLevelType(LevelsManager.LevelType levelType)
        {
            base.SetLevelType(levelType);

            for (var i = 0; i < decorations.Length; i++)
            {
                if (i == (int)levelType)
                {
                    decorations[i].Activate();
                }
                else
                {
                    decorations[i].Deactivate();
                }
            }
        }
    }
}
