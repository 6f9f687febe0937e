/*
 * Picks a decoration theme from the level and spawns decorations in rows on both sides of the
 * track. The theme sets the background, box, plate and fog colours. OnReset selects the theme
 * first, then copies its numbers into static fields and clears the per-row Z trackers that
 * SpawnRow advances. Spawning happens on each PlateGenerated event and in a once-per-second loop.
 * That loop also destroys decorations that fall far behind the camera.
 */
using DG.Tweening;
using Telretor.Application.Entities;
using Telretor.Application.Settings;
using Telretor.Entities;
using Telretor.Managers;
using Telretor.Shaders;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class DecorationsManager
	{
		public static DecorationSettings[]	decorationSettings;
		public static DecorationSettings 	currentDecoration;
		public static DecorationSettings 	prevDecoration = null;

		static int 							decorationsChangeLevels		=> SettingsManager.application.generationDecorationChangeLevelsCount;
		static int 							spawnProbability			=> SettingsManager.application.generationDecorationSpawnProbability;
		static float 						spawnDistance				=> SettingsManager.application.generationDecorationSpawnDistance;

		/// <summary>
		/// For each row on one side, this holds the Z where the next decoration may start. OnReset
		/// sizes these arrays to rowsCount and sets every entry to zero.
		/// </summary>
		static float[]                      lastLeftDecorationPositionZ;
		static float[]                      lastRightDecorationPositionZ;

		static float                        cameraOffsetZ;
		static float                        lastPlateOffsetY;
		static float                        offsetZ;
		static float                        offsetY;
		static int                          decorationHeight;
		static float                        rowPositionX;
		static float                        offsetBetweenRows;
		static int                          rowsCount;
		static float                        randomX;
		static float                        randomY;
		static float                        randomZMin;
		static float                        randomZMax;
		static Pool							decorationsPool;

		public static void Initialize()
		{
			decorationSettings = Resources.LoadAll<DecorationSettings>("Decorations/");
			Subscribe();

			DOTween.Sequence()
				.AppendInterval(1)
				.AppendCallback(() => { SlowUpdate(); })
				.SetLoops(-1);
		}

		static void Subscribe()
		{
			Telretor.Events.ApplicationStarted		+= OnApplicationStarted;

			Events.Reset							+= OnReset;
			Events.PlateGenerated					+= OnPlateGenerated;
		}

		static void OnApplicationStarted()
		{
			UpdateDecorations();
		}

		static void OnReset()
		{
			// The theme is chosen first because ReReadSettings reads currentDecoration.
			UpdateDecorations();

			ReReadSettings();

			lastLeftDecorationPositionZ = new float[rowsCount];
			lastRightDecorationPositionZ = new float[rowsCount];

			for (int i = 0; i < rowsCount; i++)
			{
				lastLeftDecorationPositionZ[i] = 0;
				lastRightDecorationPositionZ[i] = 0;
			}
		}

		static void ReReadSettings()
		{
			decorationsPool = PoolsManager.GetPool(currentDecoration.decoration.GetType());

			rowsCount = currentDecoration.rows;
			decorationHeight = currentDecoration.height;
			rowPositionX = currentDecoration.positionX;
			offsetY = currentDecoration.offsetY;
			offsetZ = currentDecoration.offsetZMin;
			randomX = currentDecoration.offsetXMax;
			randomY = currentDecoration.randomY;
			randomZMin = currentDecoration.offsetZMin;
			randomZMax = currentDecoration.offsetZMax;
			offsetBetweenRows = currentDecoration.offsetBetweenRows;

			cameraOffsetZ = currentDecoration.cameraOffsetZ;
			lastPlateOffsetY = currentDecoration.lastPlateOffsetY;
		}

		static void OnPlateGenerated(float height, float endPosition)
		{
			SpawnRow(rowsCount, height, endPosition, -1, lastLeftDecorationPositionZ);
			SpawnRow(rowsCount, height, endPosition, 1, lastRightDecorationPositionZ);
		}

		static void SpawnRow(int rowsCount, float height, float end, int side, float[] lastPositionZ)
		{
			var endPos = Mathf.Min(CameraManager.camera.GetPositionZ() + spawnDistance, end);
			// The loop stops only when row 0 passes endPos; the other rows advance in step but do
			// not control the loop. endPos is capped at spawnDistance ahead of the camera.
			while (lastPositionZ[0] < endPos)
			{
				var tempOffsetBetweenRows = 0f;
				for (int i = 0; i < rowsCount; i++)
				{
					var positionZ = lastPositionZ[i] + Math.Random(randomZMin, randomZMax);
					float tempPositionZ;
					if (Math.Probably(spawnProbability))
					{
						var decoration = decorationsPool.Create() as Decoration;
						var position = new Vector3();
						// Each row is pushed outward by the width of the decoration placed in the
						// previous row on this pass. side is -1 for left and 1 for right, so the
						// position and its random jitter both point away from the centre.
						position.x = (rowPositionX + (offsetBetweenRows + tempOffsetBetweenRows) * i) * side + Math.Random(0, randomX * side);
						position.y = height + offsetY + Math.Random(-randomY, randomY);
						position.z = positionZ;
						decoration.SetPosition(position);

						decoration.BuildDecoration(decorationHeight);

						tempOffsetBetweenRows = decoration.GetBounds().size.x;
						tempPositionZ = decoration.GetBounds().size.z;
					}
					else
					{
						// When nothing spawns, the row still moves forward by a random gap, which
						// keeps the outer loop moving.
						tempPositionZ = Random.Range(randomZMin, randomZMax);
					}

					lastPositionZ[i] = positionZ + tempPositionZ;
				}
			}
		}

		public static int GetLevelDecorationIndex(int level)
		{
			var decorationsCount = decorationSettings.Length;
			// Integer division groups levels into blocks of decorationsChangeLevels, which must be
			// non-zero. Example: with 5 levels per block and 4 themes, indexes 0 to 3 give theme
			// 0, 4 to 8 give theme 1, and 19 wraps back to theme 0.
			var decorationIndex = (level + 1) / decorationsChangeLevels % decorationsCount;

			return decorationIndex;
		}

		public static LevelsManager.LevelType GetLevelType(int level)
		{
			var index = GetLevelDecorationIndex(level);

			return decorationSettings[index].levelType;
		}

		public static void UpdateDecorations()
		{
			// The stored level is one-based, so it is converted to the zero-based index here.
			var decorationIndex = GetLevelDecorationIndex(CounterManager.values.level - 1);

			prevDecoration = currentDecoration;
			currentDecoration = decorationSettings[decorationIndex];

			CameraManager.camera.GetCamera().backgroundColor = currentDecoration.backgroundColor;

			MaterialsManager.GetMaterialByName("Preset").SetColor(currentDecoration.boxColor);
			MaterialsManager.GetMaterialByName("Plate").SetColor(currentDecoration.plateColor);

			EffectsManager.SetRectFogColor(currentDecoration.backgroundColor);
		}

		public static void ClearDecoration()
		{
			foreach (var decoration in PoolsManager.GetPoolsActiveElements<Decoration>())
			{
				decoration.Destroy();
			}
		}

		static void SlowUpdate()
		{
			var cameraPosition = CameraManager.camera.GetPosition();

			foreach (var decoration in PoolsManager.GetPoolsActiveElements<Decoration>())
			{
				// Decorations more than 120 units behind the camera go back to their pools.
				if (decoration.GetPositionZ() <= cameraPosition.z - 120)
				{
					decoration.Destroy();
				}
			}

			if (PlatesManager.finishPlate != null)
			{
				// Once a finish plate exists, scenery keeps extending 20 units below it up to
				// spawnDistance ahead of the camera. This uses the arrays and rowsCount that
				// OnReset prepared.
				OnPlateGenerated(PlatesManager.finishPlate.GetPositionY() - 20, CameraManager.camera.GetPositionZ() + spawnDistance);
			}
		}
	}
}
