/*
 * Schedules delayed and repeated callbacks as DOTween sequences, each an interval followed by the
 * callback. Named overloads use the name as the tween id, which Suspend, Resume and Stop use to
 * act on every tween with that id.
 */
using DG.Tweening;

namespace Telretor
{
	public static class Pause
	{
		public static void Delay(double time, TweenCallback action)
		{
			DOTween.Sequence().AppendInterval((float)time).AppendCallback(action);
		}

		public static void Delay(double time, string name, TweenCallback action)
		{
			DOTween.Sequence().AppendInterval((float)time).AppendCallback(action).SetId(name);
		}

		public static void Repeat(int count, string name, TweenCallback action)
		{
			// The interval is fixed at 1 second, so count 3 fires the callback at 1, 2 and 3
			// seconds.
			DOTween.Sequence().AppendInterval(1.0f).AppendCallback(action).SetLoops(count).SetId(name);
		}

		public static void Repeat(int count, double delay, string name, TweenCallback action)
		{
			DOTween.Sequence().AppendInterval((float)delay).AppendCallback(action).SetLoops(count).SetId(name);
		}

		public static void Suspend(string name)
		{
			DOTween.Pause(name);
		}

		public static void Resume(string name)
		{
			DOTween.Play(name);
		}

		public static void Stop(string name)
		{
			// Killing without completing means pending callbacks never run.
			DOTween.Kill(name, false);
		}
	}
}
