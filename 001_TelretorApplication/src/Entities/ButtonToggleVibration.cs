/*
 * Binds the toggle to the vibration setting: a click flips it, and the enabled state places the
 * indicator.
 */
namespace Telretor.Application.Entities
{
    public class ButtonToggleVibration : ButtonToggle
    {
        protected override void OnStateChanged()
        {
            Vibration.ToggleState();
        }

        protected override bool GetState()
        {
            return Vibration.state == Vibration.State.Enabled;
        }
    }
}
