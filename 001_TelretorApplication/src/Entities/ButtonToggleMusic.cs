/*
 * Binds the toggle to the music setting: a click flips it, and the enabled state places the
 * indicator.
 */
namespace Telretor.Application.Entities
{
    public class ButtonToggleMusic : ButtonToggle
    {
        protected override void OnStateChanged()
        {
            Music.ToggleState();
        }

        protected override bool GetState()
        {
            return Music.state == Music.State.Enabled;
        }
    }
}
