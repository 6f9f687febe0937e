/*
 * Tracks the game mode, level lengths, bonus levels and revive permission, and turns state changes
 * into level events. Entering Complete or Lose raises LevelCompleted or LevelFailed and then
 * LevelFinished. CounterManager and this class handle those events. The game mode persists in
 * storage, while the bonus and revive flags are set again on each reset. Level arguments here are
 * zero-based indexes, which is the stored level minus one.
 */
using Telretor.Utils;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class LevelsManager
	{
		public enum GameMode
		{
			Normal,
			Endless
		}

		public enum LevelType
		{
			None,
			Buildings,
			Trees,
			Stones,
			Mountains,
			Constructions,
			Bonus,
			Egypt,
			Cactus,
			PowerLine,
			Bamboo,
			China,
		}

		static bool		isBonusLevel;
		static float	levelLength					=> SettingsManager.application.levelLength;
		static float	maxLevelLength				=> SettingsManager.application.maxLevelLength;
		static float	levelLengthIncrement		=> SettingsManager.application.levelLengthIncrement;
		static float	finishOffsetZ				=> SettingsManager.application.generationFinishPlateOffsetZ;
		/// <summary>
		/// The finish plate's length along its slope, before it is projected by the plate angle.
		/// </summary>
		const float		finishPlateLength			= 52f;
		static float	platformAngle				=> SettingsManager.application.generationPlateAngle;
		static int		bonusLevelInterval			=> SettingsManager.application.generationBonusLevelCount;
        static float	spawnDistance               => SettingsManager.application.generationSpawnDistance;

		public static bool previousLevelSuccess;

		static GameMode gameMode;

		static bool isReviveAllowed;

		public static void Initialize()
		{
			Subscribe();
			Load();
		}

		static void Subscribe()
		{
			Events.GameState				+= OnGameState;
			Events.CompleteState			+= OnCompleteState;
			Events.LoseState				+= OnLoseState;
			Events.Reset					+= OnReset;
			Events.LevelStarted				+= OnLevelStarted;
			Events.LevelFinished			+= OnLevelFinished;
			Events.LevelCompleted			+= OnLevelCompleted;
			Events.LevelFailed				+= OnLevelFailed;
			Events.ReviveState				+= OnReviveState;
		}

		static void Load()
		{
			gameMode = (GameMode) StorageManager.GetInt("GameMode", (int)GameMode.Normal);
		}

		static void Save()
		{
			StorageManager.SetInt("GameMode", (int) gameMode);
		}

		static void OnGameState()
		{
			Events.OnLevelStarted();
		}

		static void OnReviveState()
		{
			// Entering the Revive state uses up the one revive that each reset grants.
			isReviveAllowed = false;
		}

		static void OnReset()
		{
			isReviveAllowed = true;
			isBonusLevel = IsBonusLevel(CounterManager.values.level - 1);
		}

		static void OnCompleteState()
		{
			// No level events fire when arriving from None or DailyReward, so returning from the
			// reward screen does not count the level twice.
			if(StatesManager.previousState == StatesManager.State.None || StatesManager.previousState == StatesManager.State.DailyReward) return;

			Events.OnLevelCompleted();
			Events.OnLevelFinished();
		}

		static void OnLoseState()
		{
			if(StatesManager.previousState == StatesManager.State.None || StatesManager.previousState == StatesManager.State.DailyReward) return;

			Events.OnLevelFailed();
			Events.OnLevelFinished();
		}

		static void OnLevelStarted()
		{
		}

		static void OnLevelFinished()
		{
		}

		static void OnLevelCompleted()
		{
			previousLevelSuccess = true;
		}

		static void OnLevelFailed()
		{
			previousLevelSuccess = false;
		}

		public static void SwitchGameMode()
		{
			switch (gameMode)
			{
				case GameMode.Normal:
					SetGameMode(GameMode.Endless);
				break;

				case GameMode.Endless:
					SetGameMode(GameMode.Normal);
				break;
			}
		}

		public static void SkipRace()
		{
			// The completion event comes first, so the level advances before the run's coins are
			// transferred with the start event.
			Events.OnLevelCompleted();
			CounterManager.TransferGameCurrency();
		}

		public static void SetGameMode(GameMode mode)
		{
			if(gameMode != mode)
			{
				gameMode = mode;
				Save();

				switch (gameMode)
				{
					case GameMode.Normal:
						Events.OnGameModeChangedToNormal();
					break;

					case GameMode.Endless:
						Events.OnGameModeChangedToEndless();
					break;
				}
			}
		}

		public static GameMode GetGameMode()
		{
			return gameMode;
		}

		public static float GetTargetLevelLength()
		{
			// Example: levelLength 100, increment 10 and level 3 give 100 + 10 × 2 = 120, capped
			// at maxLevelLength.
			return Math.Min(levelLength + levelLengthIncrement * (CounterManager.values.level - 1), maxLevelLength);
		}

		public static float GetClassicLevelLength()
		{
			// sin(90° - angle) equals cos(angle), so at a 30° angle the 52-unit finish plate adds
			// about 45.0.
			return GetTargetLevelLength() + finishOffsetZ + finishPlateLength * Mathf.Sin((90 - platformAngle) * Mathf.Deg2Rad);
		}

		public static float GetCurrentLevelLength()
		{
			if(gameMode == GameMode.Endless)
			{
				// Endless mode has no length limit.
				return float.PositiveInfinity;
			}

			return GetClassicLevelLength();
		}

		public static bool IsBonusLevel()
		{
			return isBonusLevel;
		}

		public static bool IsBonusLevel(int level)
		{
			// With an interval of 5, levels 1, 6, 11 and so on are bonus levels.
			return level % bonusLevelInterval == 1;
		}

		public static bool IsReviveAllowed()
		{
			return isReviveAllowed;
		}

		/// <summary>
		/// level defaults to -1, which means the current zero-based level.
		/// </summary>
		public static LevelType GetLevelType(int level = -1)
		{
			if(level == -1)
			{
				level = CounterManager.values.level - 1;
			}

			var type = DecorationsManager.GetLevelType(level);
			var prevType = DecorationsManager.GetLevelType(level - 1);

			// A decoration's type is returned only on the first level of its block. Example: with
			// 5 levels per block, index 4 returns the type of theme 1 because index 3 used theme
			// 0.
			if(type != prevType)
			{
				return type;
			}

			if(IsBonusLevel(level))
			{
				return LevelType.Bonus;
			}

			// Levels that are neither the start of a block nor bonus levels return None.
			return LevelType.None;
		}
	}
}
