using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// Touch overlay over the whole canvas. A touch on the menu, or on the tutorial that a revive
    /// enters, starts the run; while the game runs, a drag steers the player.
    /// </summary>
    public class Control : Node
    {
        protected Vector2 lastPosition;

        protected virtual void Update()
        {
            Vector2 position = Input.mousePosition;

            if (Input.GetMouseButtonDown(0))
            {
                lastPosition = position;

                OnTouch();
            }
            else if (Input.GetMouseButton(0))
            {
                OnDrag(position - lastPosition);

                lastPosition = position;
            }
        }

        protected virtual void OnTouch()
        {
            switch (StatesManager.currentState)
            {
                case StatesManager.State.Menu:
                case StatesManager.State.Tutorial:
                    StatesManager.ChangeState(StatesManager.State.Game);
                    break;
            }
        }

        /// <summary>
        /// A drag across the whole screen width moves the player across the whole track, from
        /// -characterMaxPosX to characterMaxPosX.
        /// </summary>
        protected virtual void OnDrag(Vector2 delta)
        {
            if (StatesManager.currentState != StatesManager.State.Game) return;

            float scale = SettingsManager.application.characterMaxPosX * 2 / UnityEngine.Screen.width;

            PlayerManager.player.ControlAction(delta * scale);
        }
    }
}
