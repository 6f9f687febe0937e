/*
 * Tilts world gravity to match the slope of the plates while the application runs and restores it
 * afterwards. The default captured on load is the base for the rotation, so ApplicationLoaded must
 * fire before ApplicationStarted.
 */
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class GravityManager
	{
		static Vector3 defaultGravity;

		public static void Initialize()
		{
			Subscribe();
		}

		static void Subscribe()
		{
			Telretor.Events.ApplicationLoaded			+= OnApplicationLoaded;
			Telretor.Events.ApplicationStarted		+= OnApplicationStarted;
			Telretor.Events.ApplicationFinished		+= OnApplicationFinished;
		}

		static void OnApplicationLoaded()
		{
			defaultGravity = Physics.gravity;
		}

		static void OnApplicationStarted()
		{
			// The vector is rotated about the X axis by generationPlateAngle. At 30°, a pull of
			// 9.81 is split into about 8.50 along Y and 4.9 along Z.
			Physics.gravity = Quaternion.AngleAxis(SettingsManager.application.generationPlateAngle, new Vector3(1, 0, 0)) * defaultGravity;
		}

		static void OnApplicationFinished()
		{
			Physics.gravity = defaultGravity;
		}
	}
}
