/*
 * Clears gameplay objects from their pools. A reset empties every Element pool and removes all
 * decorations. When the player finishes, or enters Missions or DailyReward from a state other than
 * None or Menu, it destroys active elements and every plate except the finish plate.
 */
using Telretor.Application.Entities;
using Telretor.Managers;

namespace Telretor.Application.Managers
{
    public static class ElementsManager
    {
	    public static void Initialize()
		{
			Subscribe();
		}

		static void Subscribe()
		{
			Events.Reset				+= OnReset;
			Events.PlayerFinish			+= OnPlayerFinish;
			Events.MissionsState		+= OnMissionsState;
			Events.DailyRewardState		+= OnDailyRewardState;
		}

		static void OnReset()
		{
			foreach(var pool in PoolsManager.GetPools<Element>())
			{
				pool.Clear();
			}

			DecorationsManager.ClearDecoration();
		}

		static void OnPlayerFinish()
		{
			EndRaceClear();
		}

		static void OnMissionsState()
		{
			// Entering from None or Menu skips the clear, so opening these screens before a race
			// leaves the track untouched.
			if(StatesManager.previousState != StatesManager.State.None && StatesManager.previousState != StatesManager.State.Menu)
			{
				EndRaceClear();
			}
		}

		static void OnDailyRewardState()
		{
			if(StatesManager.previousState != StatesManager.State.None && StatesManager.previousState != StatesManager.State.Menu)
			{
				EndRaceClear();
			}
		}

		static void EndRaceClear()
		{
			foreach(var element in PoolsManager.GetPoolsActiveElements<Element>())
			{
				element.Destroy();
			}

			foreach(var plate in PoolsManager.GetPoolsActiveElements<Plate>())
			{
				if(plate is PlateFinish) continue;
				plate.Destroy();
			}
		}
    }
}
