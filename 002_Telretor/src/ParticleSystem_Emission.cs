/*
 * Reads and sets a particle system's emission on/off flag and its rate over time.
 */
using UnityEngine;

namespace Telretor
{
	public static class ParticleSystem_Emission
	{
		public static void SetEmission(this ParticleSystem particleSystem, bool enable)
		{
			// EmissionModule is a struct handle, so it is set through a local copy, and the change
			// still reaches the particle system.
			ParticleSystem.EmissionModule emission = particleSystem.emission;
			emission.enabled = enable;
		}

		public static bool GetEmission(this ParticleSystem particleSystem)
		{
			return particleSystem.emission.enabled;
		}

		public static void SetEmissionRate(this ParticleSystem particleSystem, float rate)
		{
			ParticleSystem.EmissionModule emission = particleSystem.emission;
			emission.rateOverTime = rate;
		}
	}
}
