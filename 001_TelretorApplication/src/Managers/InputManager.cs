/*
 * Reads single key presses every frame and maps each key to a game action: resetting to the menu,
 * boosting the player, flagging bots, opening daily rewards, adding currency, reviving, resetting
 * the streak, or logging the state and pool sizes.
 */
using Telretor.Application.Entities;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
    public static class InputManager
    {
		public static void Initialize()
		{
			Subscribe();
		}

		static void Subscribe()
		{
			Events.Update			+= OnUpdate;
		}

		static void OnUpdate()
		{
			if(Input.GetKeyDown(KeyCode.R))
			{
				// The state changes before the reset event, so reset handlers already see Menu.
				StatesManager.ChangeState(StatesManager.State.Menu);
				Events.OnReset();
			}

			if(Input.GetKeyDown(KeyCode.E))
			{
				PlayerManager.player.EagleBoost();
			}

			if(Input.GetKeyDown(KeyCode.D))
			{
				// Only the active elements of the Bot pool get the flag.
				foreach (var bot in PoolsManager.GetPoolActiveElements<Bot>())
				{
					bot.deathWish = true;
				}
			}

			if(Input.GetKeyDown(KeyCode.C))
			{
				StatesManager.ChangeState(StatesManager.State.DailyReward);
			}

			if(Input.GetKeyDown(KeyCode.X))
			{
				CounterManager.AddCurrency(10000);
			}

			if(Input.GetKeyDown(KeyCode.V))
			{
				Events.OnGameReviveSucceed();

			}

			if(Input.GetKeyDown(KeyCode.G))
			{
				StreakManager.OnReset();
			}

			if (Input.GetKeyDown(KeyCode.B))
			{
				Debug.Log(StatesManager.currentState);
			}

			if(Input.GetKeyDown(KeyCode.S))
			{
				// Writes one line per Node pool, with the pool's parent name and its element
				// count.
				foreach(var pool in PoolsManager.GetPools<Node>())
				{
					Debug.Log($"{pool.parent.gameObject.name}: {pool.GetElements().Count}");
				}
			}
		}
    }
}
