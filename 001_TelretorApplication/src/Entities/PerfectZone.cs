/*
 * A line whose Z scale is set to a segment count and that shows, flashes or hides itself by
 * tweening its own scale and the fade of its sprite child. StartLine chooses show or hide from
 * StreakManager.index, and HideLine fades out and then destroys the node. ShowLine and
 * PerfectAnimation first re-create it with a reset transform, keeping only the Z length.
 */
using Telretor.Application.Managers;
using Telretor.Entities;
namespace Telretor.Application.Entities
{
    public class PerfectZone : Node
    {
        public Node sprite;
        public void StartLine(int elements)
        {
            // 4 elements give a Z scale of 4, stretching the line over them.
            SetScaleZ(elements);

            if(StreakManager.index > 0)
                ShowLine();
            else
                HideLine();
        }
        public void ShowLine()
        {
            // Create resets the transform, so the Z scale from StartLine is read before it.
            float scaleZ = GetScaleZ();
            Create(resetTransform: true);
            SetScaleX(0);
            // Stopping earlier tweens first keeps a running fade or loop from fighting the new
            // sequence.
            sprite.StopTweens();
            sprite.SetFade(0);
            sprite.Sequence(
                sprite.Fade(0.3f, 1), 
                sprite.Finish(() => 
                {
                    // After the 0.3 s fade-in, the sprite loops: 0.3 s down to 0, then 0.1 s back
                    // to 1.
                    sprite.Sequence
                    (
                        sprite.Fade(0.3f, 0), 
                        sprite.Fade(0.1f, 1),
                        sprite.Loops()
                    );
                }));
            
            // Grows X from 0 to 0.1 over 0.3 s while Z keeps the saved length.
            Sequence(Scale(0.3f, 0.1f, 1, scaleZ));
        }
        public void HideLine()
        {
            sprite.StopTweens();
            sprite.Sequence(
                sprite.Fade(0.3f, 0), 
                sprite.Finish(() => 
                {
                    // The node is destroyed only once the fade-out finishes, so the line stays
                    // visible while fading.
                    Destroy();
                })
            );
        }
        public void PerfectAnimation()
        {
            float scaleZ = GetScaleZ();
            Create(resetTransform: true);
            SetScaleX(0);
            sprite.SetFade(0f);
            sprite.StopTweens();
            // A single flash with no loop: 0.05 s in and 0.2 s out, while X widens to 1 instead of
            // ShowLine's 0.1.
            sprite.Sequence(sprite.Fade(0.05f, 1), sprite.Fade(0.2f, 0f));
            Sequence(Scale(0.2f, 1, 1, scaleZ));
        }
    }
}
