/*
 * Drives a particle system's emission from the player's vertical speed while the game state is
 * active, and stops emission on reset, revive or level finish. Event handlers are attached only
 * while the component is enabled.
 */
using UnityEngine;

namespace Telretor.Application.Entities {
	using Managers;
	
    public class ParticleCamera : Telretor.Entities.Node {

        [Header("ParticleCamera References")]
		public ParticleSystem particles;

        public override void Subscribe() {
            Events.Reset += OnReset;
            Events.LevelFinished += OnLevelFinished;
            Events.ReviveState += OnReviveState;
        }

        public override void Unsubscribe() {
            Events.Reset -= OnReset;
            Events.LevelFinished -= OnLevelFinished;
            Events.ReviveState -= OnReviveState;
        }

        protected override void OnEnable() {
            base.OnEnable();

            Subscribe();
        }

        protected override void OnDisable() {
            base.OnDisable();

            Unsubscribe();
        }

        protected virtual void OnReviveState() {
            OnReset();
        }

        /// <summary>
        /// Clearing first removes particles already alive, so a reset starts empty instead of
        /// letting old particles fade out.
        /// </summary>
        protected virtual void OnReset() {
        	particles.Clear();
			ParticleSystem_Emission.SetEmissionRate(particles, 0);
        }
		
        protected virtual void OnLevelFinished() {
            // Unlike reset, existing particles are kept and only new emission stops.
            ParticleSystem_Emission.SetEmissionRate(particles, 0);
        }

        protected virtual void Update() {
            // Outside the Game state the rate stays at whatever was last set.
            switch(StatesManager.currentState) {
                case StatesManager.State.Game: {
                    // Abs makes rising and falling emit alike, e.g. a Y velocity of -0.4 gives a
                    // rate of 20.
                    ParticleSystem_Emission.SetEmissionRate(particles, Mathf.Abs(PlayerManager.player.GetCurrentVelocityY() * 50));
                    break;
                }
            }
        }
        
    }

}
