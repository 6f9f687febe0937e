/*
 * Keeps the player's level, currency, best score, loss count and first-start flag in one static
 * struct. The values are loaded from storage and written back by Save. Event handlers change them
 * as levels complete or fail and as states change. Reset reads every stored field again, so any
 * value changed since the last Save is replaced by the stored one. Coins collected during a run
 * build up in currencyGame and move into currency only through TransferGameCurrency, which also
 * saves.
 */
using System;
using DG.Tweening;
using Telretor.Managers;
using Telretor.Platform;

namespace Telretor.Application.Managers
{
	public static class CounterManager
	{
		/// <summary>
		/// update marks that best has been beaten since the last Reset, and that Reset then reports
		/// it.
		/// </summary>
		public struct Score
		{
			public int current;

			public int best;

			public bool update;
		}

		public struct Values
		{
			public Score score;

			public int level;

			public int currency;

			public int currencyGame;

			public int losesCount;

			public bool isNotFirstStartup;
		}

		/// <summary>
		/// These strings are the storage names; if one changes, values saved under the old name are
		/// no longer read and the default is used.
		/// </summary>
		const string levelStorageKey			= "values.level";
		const string currencyStorageKey			= "values.currency";
		const string bestScoreStorageKey		= "values.score.best";
		const string isNotFirstStartupKey		= "values.isFirstStartup";
		const string losesCountKey			= "values.lesesCount";

		public static Values values;

		public static void Initialize()
		{
			Reset();
			Subscribe();
		}

		static void Subscribe()
		{
			Events.LevelCompleted		+= OnLevelCompleted;
			Events.LevelFailed			+= OnLevelFailed;
			Events.MenuState			+= OnMenuState;
			Events.GameState			+= OnGameState;
			Events.FinishState			+= OnFinishState;
			Events.CompleteState		+= OnCompleteState;
			Events.LoseState			+= OnLoseState;
			Events.Reset				+= OnReset;
		}

		static void Unsubscribe()
		{
		}

		static void OnLevelCompleted()
		{
			// The level is incremented before it is reported, so leaderboard 0 receives the new
			// level.
			Services.UpdateLeaderboard(0, ++values.level);
			Events.OnLevelIncremented();
		}

		static void OnLevelFailed()
		{
			if (LevelsManager.GetGameMode() == LevelsManager.GameMode.Normal)
			{
				// values.level - 1 is the zero-based index that LevelsManager uses. A failed level
				// whose type is Bonus still advances the player. Losses are counted only in Normal
				// mode.
				if (LevelsManager.GetLevelType(values.level - 1) == LevelsManager.LevelType.Bonus)
				{
					values.level++;
					Events.OnLevelIncremented();
				}

				values.losesCount++;
			}
		}

		static void OnMenuState()
		{
		}

		static void OnGameState()
		{
		}

		static void OnFinishState()
		{
			if (!values.isNotFirstStartup)
			{
				values.isNotFirstStartup = true;
				Save();
			}
		}

		static void OnCompleteState()
		{
		}

		static void OnLoseState()
		{
		}

		static void OnReset()
		{
			Reset();
		}

		static void OnSave()
		{
			Save();
		}

		static void Reset()
		{
			// The best score goes to leaderboard 1 at most once per Reset, and only if it was
			// beaten.
			if (values.score.update)
			{
				Services.UpdateLeaderboard(1, values.score.best);
			}

			values.score.update = false;
			values.score.current = 0;
			values.currencyGame = 0;
			values.losesCount = StorageManager.GetInt(losesCountKey, 0);
			values.score.best = StorageManager.GetInt(bestScoreStorageKey, 0);
			values.currency = StorageManager.GetInt(currencyStorageKey, 0);
			// level defaults to 1, so the zero-based level index starts at 0.
			values.level = StorageManager.GetInt(levelStorageKey, 1);
			values.isNotFirstStartup = StorageManager.GetBool(isNotFirstStartupKey, false);

			Events.OnCurrencyChanged();
			Events.OnScoreChanged();
		}

		public static void Save()
		{
			StorageManager.SetInt(bestScoreStorageKey, values.score.best);
			StorageManager.SetInt(currencyStorageKey, values.currency);
			StorageManager.SetInt(levelStorageKey, values.level);
			StorageManager.SetInt(losesCountKey, values.losesCount);
			StorageManager.SetBool(isNotFirstStartupKey, values.isNotFirstStartup);

			StorageManager.Save();
		}

		public static void SetScore(int value = 1)
		{
			values.score.current = value;

			// Example: with best at 40, SetScore(55) sets update and raises best to 55; a later
			// SetScore(30) changes neither.
			if (!values.score.update && values.score.current > values.score.best)
			{
				values.score.update = true;
			}

			values.score.best = Math.Max(values.score.current, values.score.best);

			Events.OnScoreChanged();
		}

		public static void AddCurrency(int value = 1)
		{
			values.currency += value;
			Events.OnCurrencyChanged();
		}

		public static void AddGameCurrency(int value = 1)
		{
			values.currencyGame += value;
		}

		public static void AddBonusCoinsForAdvertising()
		{
			// The run's coins are replaced by the multiplied amount; for example, 15 coins with
			// multiplierReward 3 become 45. The transfer then runs without the start event.
			values.currencyGame = GetCoinsCountForAdvertising();

			TransferGameCurrency(false);
		}

		public static void RemoveCurrency(int value = 1)
		{
			values.currency -= value;
			Events.OnCurrencyChanged();
		}


		public static void TransferGameCurrency(bool finishTransfer = true)
		{
			if (finishTransfer)
			{
				Events.OnCoinTransferStart();
			}

			// When there are coins, the finish event waits coinToCounterTime on a DOTween
			// sequence; when there are none, it fires at once.
			if (values.currencyGame > 0)
			{
				AddCurrency(values.currencyGame);

				DOTween.Sequence()
					.AppendInterval(SettingsManager.application.coinToCounterTime)
					.AppendCallback(() =>
					{
						Events.OnCoinTransferFinish();
					});
			}
			else
			{
				Events.OnCoinTransferFinish();
			}

			// The run's coins are cleared and saved here, before the delayed finish event fires.
			values.currencyGame = 0;

			OnSave();
		}

		static int GetCoinsCountForAdvertising()
		{
			return values.currencyGame * SettingsManager.application.multiplierReward;
		}
	}
}
