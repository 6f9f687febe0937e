/*
 * Base for on/off setting buttons. Subclasses supply the stored state and how to flip it, and this
 * class moves and recolours an indicator node to match. On enable the indicator snaps to the
 * current state with no animation. On click the subclass flips the state first, the new state is
 * read back, and the indicator animates over 0.1 s to x = -100 with the enabled colour, or to x =
 * +100 with the disabled colour.
 */
using UnityEngine;
using Telretor.Entities;
namespace Telretor.Application.Entities
{
    public abstract class ButtonToggle : Button
    {
        [Header("ButtonToggle References")]
        public Node action;
        [Header("ButtonToggle Colors")]
        public Color colorActionEnabled;
        public Color colorActionDisabled;
        /// <summary>
        /// Must actually flip the underlying setting, because ChangeState reads GetState right
        /// after calling it to choose the animation.
        /// </summary>
        protected abstract void OnStateChanged();
        /// <summary>
        /// Reports the current setting. It is read on every enable and after every toggle.
        /// </summary>
        protected abstract bool GetState();
        protected override void OnEnable()
        {
            base.OnEnable();
            // Places the indicator instantly, so reopening a menu shows the stored value without
            // playing an animation.
            SetState(GetState());
        }
        protected override void OnDisable()
        {
            base.OnDisable();
        }
        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            ChangeState();
        }

        protected virtual void SetState(bool state)
        {
            if (state)
            {
                SetStateEnabled();
            }
            else
            {
                SetStateDisabled();
            }
        }

        protected virtual void SetStateEnabled()
        {
            action.SetColor(colorActionEnabled);
            action.SetPosition(-100, 0, 0);
        }

        protected virtual void SetStateDisabled()
        {
            action.SetColor(colorActionDisabled);
            action.SetPosition(100, 0, 0);
        }

        protected virtual void ChangeState()
        {
            // Order matters: the state is flipped before it is read, so the animation follows the
            // new value.
            OnStateChanged();
            if (GetState())
            {
                ChangeStateEnabled();
            }
            else
            {
                ChangeStateDisabled();
            }
        }

        protected virtual void ChangeStateEnabled()
        {
            // Stopping tweens first lets a quick second click reverse a half-finished move instead
            // of stacking on it.
            action.StopTweens();
            action.Spawn
            (
                action.Sequence
                (
                    action.Color(0.1, colorActionEnabled)
                ),
                action.Sequence
                (
                    action.Move(0.1, -100, 0, 0)
                )
            );
        }

        protected virtual void ChangeStateDisabled()
        {
            action.StopTweens();
            action.Spawn
            (
                action.Sequence
                (
                    action.Color(0.1, colorActionDisabled)
                ),
                action.Sequence
                (
                    action.Move(0.1, 100, 0, 0)
                )
            );
        }
    }
}
