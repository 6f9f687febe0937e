using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// One slot of the Levels strip: shows its level number. The current level pops when the
    /// progress bar reaches it, and bounces each time the drop lands on it.
    /// </summary>
    public class LevelsNode : Node, IPoolable
    {
        public Text text;
        public Spine spine;

        protected LevelsManager.LevelType levelType;

        public virtual void SetLevel(int level)
        {
            text.SetText(level.ToString());
        }

        /// <summary>
        /// The plain and bonus nodes only keep the type; their look comes from their prefabs.
        /// </summary>
        public virtual void SetLevelType(LevelsManager.LevelType levelType)
        {
            this.levelType = levelType;
        }

        /// <summary>
        /// Levels fills the bar toward this node 0.7 s after showing, so at 0.9 s the bar has
        /// nearly reached it: the node is reached then and pops.
        /// </summary>
        public virtual void AnimateCurrentLevel(float delay)
        {
            Sequence(
                Delay(delay, () =>
                {
                    Events.OnLevelNodeReached();
                }),
                Scale(0.15f, 1.3f).SetEase(Ease.OutQuad),
                Scale(0.2f, 1f).SetEase(Ease.OutBack)
            );
        }

        /// <summary>
        /// Squash as the drop lands on the node, then back to full size.
        /// </summary>
        public virtual void AnimationScale()
        {
            Sequence(
                Scale(0.1f, 1.15f, 0.85f, 1f),
                Scale(0.2f, 1f).SetEase(Ease.OutBack)
            );
        }

        public virtual void AnimateSpineIdle()
        {
            spine.StartAnimation("Idle");
        }
    }
}
