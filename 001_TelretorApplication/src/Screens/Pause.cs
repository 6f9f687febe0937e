/*
 * Pause screen that only shows itself when the pause state event fires; its show and hide hooks
 * add nothing to the base screen, and it has no handler that hides it.
 */
using Telretor.Entities;

namespace Telretor.Application.Screens
{
	public class Pause : Screen
	{
		public override void Subscribe()
		{
			Events.PauseState += OnPauseState;
		}

		public override void Unsubscribe()
		{
			Events.PauseState -= OnPauseState;
		}

		protected override void OnStartShowing()
		{
			base.OnStartShowing();
		}

		protected override void OnFinishShowing()
		{
			base.OnFinishShowing();
		}

		protected override void OnStartHiding()
		{
			base.OnStartHiding();
		}

		protected override void OnFinishHiding()
		{
			base.OnFinishHiding();
		}

		protected virtual void OnPauseState()
		{
			Show();
		}
	}
}
