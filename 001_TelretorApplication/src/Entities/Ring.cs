/*
 * A pooled ring that shows one of its variants: an eagle ring, a spiked ring or a default boost
 * ring. SelectRingType tries eagle first, then spiked, then default. SpawnRing switches on the
 * matching child, updates PlatesManager's eagle count and last eagle Z, and records the ring in a
 * static field shared by all rings.
 */
using Telretor.Application.Managers;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Ring : Element, IPoolable
    {
        public enum RingType
        {
            Default,
            Triple,
            Eagle,
            Spiked,
        }

        public Node ringBoost;
        public Node ringEagle;
        public SpikedBallRing ringSpike;
        public RingType ringType;
        /// <summary>
        /// Holds the last ring given a type, checked so that two spiked rings never come in a row.
        /// </summary>
        static Ring prevRing;

        protected int spikesProbability => SettingsManager.application.generationRingSpikesProbability;
        protected int eagleProbability => SettingsManager.application.generationRingEagleProbability;
        protected float eaglesMinDistance => SettingsManager.application.generationDistanceBetweenEagleRingsMin;

        #region Methods

        protected override void OnCreate()
        {
            base.OnCreate();

            SetPosition(0, 0, 0);
            SetRotation(0, 0, 0);
        }

        public override int GetPoolStartElementsCount() =>
            15;

        public virtual void SelectRingType(bool isPreFinish, bool isBonusLevel)
        {
            if(EagleProbability())
            {
                SpawnRing(RingType.Eagle);
                return;
            }

            if(SpikeProbability())
            {
                SpawnRing(RingType.Spiked);
                return;
            }

            SpawnRing(RingType.Default);
        }

        protected virtual void SpawnRing(RingType ringType)
        {
            this.ringType = ringType;

            // All variants are switched off first, so a reused ring shows only the new one.
            ringBoost?.Deactivate();
            ringEagle?.Deactivate();
            ringSpike?.Deactivate();

            switch(ringType)
            {
                case RingType.Default:
                    ringBoost.Activate();
                    break;
                case RingType.Eagle:
                    ringEagle.Activate();
                    PlatesManager.eagleBoostsCount++;
                    PlatesManager.lastEaglePosition = transform.position.z;
                    break;
                case RingType.Spiked:
                    ringSpike.Activate();
                    break;
            }

            prevRing = this;
        }

        protected bool EagleProbability()
        {
            // Levels 4 to 7 allow one eagle and levels above 7 allow two; below level 4 no eagle
            // is allowed.
            bool isMiddleLevel = CounterManager.values.level >= 4 && !(CounterManager.values.level > 7);
            bool isHighLevel = CounterManager.values.level > 7;
            bool canSpawnEagle = false;

            if(isMiddleLevel)
                canSpawnEagle = PlatesManager.eagleBoostsCount < 1;

            if(isHighLevel)
                canSpawnEagle = PlatesManager.eagleBoostsCount < 2;

            // Example: at level 9, with one eagle so far at Z 100, this ring at Z 250 and a
            // minimum of 120, the count and distance tests pass, leaving the bonus and probability
            // checks.
            return !LevelsManager.IsBonusLevel() && Math.Probably(eagleProbability) && transform.position.z - PlatesManager.lastEaglePosition > eaglesMinDistance && canSpawnEagle;
        }

        /// <summary>
        /// A null previous ring counts as not spiked.
        /// </summary>
        protected bool SpikeProbability() =>
            !LevelsManager.IsBonusLevel() && Math.Probably(spikesProbability) && prevRing?.ringType != RingType.Spiked;

        #endregion
    }
}
