/*
 * Gives a button a tint overlay. The overlay's fade is reset when the button is enabled and when
 * the app loses focus, and restarted on every press and release.
 */
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class ButtonTint : Button
    {
        public Node tint;

        private void OnApplicationFocus(bool focus)
        {
            if(!focus)
            {
                tint.Fade(0, 0);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            tint.SetFade(0);
        }

        protected override void OnPointerDown()
        {
            base.OnPointerDown();

            // Running tint tweens are stopped first so an unfinished release fade cannot carry on
            // over this press.
            tint.StopTweens();
            tint.SetFade(0);
            tint.Sequence
            (
                tint.Fade(0, 0.2)
            );
        }

        protected override void OnPointerUp()
        {
            base.OnPointerUp();
            // Same reason as on press: a press fade still running would otherwise compete with the
            // release fade.
            tint.StopTweens();
            tint.Sequence
            (
                tint.Fade(0, 0)
            );
        }
    }
}
