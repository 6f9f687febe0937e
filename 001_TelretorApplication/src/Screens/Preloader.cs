/*
 * Loading screen that subscribes in Awake, so it receives load-step events from the start. Each
 * step updates the progress text and bar, and the application-started event hides it.
 */
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Screens
{
	public class Preloader : Screen
	{
		[Header("Preloader references")]
		public Node background;
		public Node foreground;
		public Text text;

		protected virtual void Awake()
		{
			Subscribe();
		}

		public override void Subscribe()
		{
			Telretor.Events.ApplicationStarted += OnApplicationStarted;
			Telretor.Events.ApplicationLoadedStep += OnApplicationLoadedStep;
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

		protected virtual void OnApplicationStarted()
		{
			Hide();
		}

		protected virtual void OnApplicationLoadedStep(float currentStep)
		{
			SetProgress(currentStep);
		}

		protected virtual void SetProgress(float progress)
		{
			// Progress arrives in percent: 42.7 shows as 42 in the text, truncated by the cast,
			// and as 0.427 on the bar.
			text.SetData((int)progress);
			foreground.SetProgress(progress / 100);
		}
	}
}
