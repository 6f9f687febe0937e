/*
 * Binds the toggle to the sound setting. When sound is switched on, it also raises a button-down
 * event and, 0.12 s later, a button-up event.
 */
using DG.Tweening;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class ButtonToggleSound : ButtonToggle
    {
        protected override void OnStateChanged()
        {
            Sound.ToggleState();
        }

        protected override bool GetState()
        {
            return Sound.state == Sound.State.Enabled;
        }

        protected override void ChangeStateEnabled()
        {
            base.ChangeStateEnabled();

            Telretor.Events.OnButtonDown();
            // The delayed button-up pairs with the button-down above, so listeners see a complete
            // press.
            Sequence
            (
                Delay
                (
                    0.12f,
                    (() =>
                    {
                        Telretor.Events.OnButtonUp();
                    })
                )
            );
        }
    }
}
