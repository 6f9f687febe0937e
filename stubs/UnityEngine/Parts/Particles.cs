// Stand-in for UnityEngine's ParticleSystem (the engine is absent): emission settings, no particles.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private bool emissionEnabled = true;
        [SerializeField] private float emissionRate = 10f;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        // No particles are alive, so there is nothing to drop.
        public void Clear(bool withChildren = true)
        {
        }

        // A view onto the system: setting a property on a copy changes the system, as in Unity.
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return new MinMaxCurve(system.emissionRate); } set { system.emissionRate = value.constant; } }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }
}
