// Stand-in for UnityEngine's ParticleSystem (the engine is absent): play state and emission settings, no particles.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private bool emissionEnabled = true;
        [SerializeField] private float emissionRate = 10f;
        [NonSerialized] private bool playing;

        public bool isPlaying { get { return playing; } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                system.playing = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                system.playing = false;
            }
        }

        // No particles are alive, so there is nothing to drop.
        public void Clear(bool withChildren = true)
        {
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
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
            public float rateOverTimeMultiplier { get { return system.emissionRate; } set { system.emissionRate = value; } }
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
