/*
 * A plate whose only content is a trampoline. It gets a random footprint when created and takes
 * its bounds from the trampoline's renderer. It does nothing for scaling, elements, rings or
 * coins, and once moving starts it may slide back and forth along X.
 */
using DG.Tweening;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class PlateTrampoline : Plate, IPoolable
    {
        public Node trampoline;

        #region Methods


        protected override void OnCreate()
        {
            base.OnCreate();
            // Applies a random uniform scale from 0.7 to 1.3, then sets Y back to 1, so only width
            // and length vary.
            SetScale(Math.Random(0.7, 1.3));
            SetScaleY(1);
        }

        public override int GetPoolStartElementsCount() =>
            25;

        public override void ScalePlate(int scaleFactor)
        {
        }

        public override void AddPlateElement()
        {
        }

        public override void RemovePlateElement()
        {
        }

        public override void CalculateBounds() =>
            bounds = trampoline.GetComponent<UnityEngine.Renderer>().bounds;

        public override void GenerateRing(bool isPreFinish, bool isBonusLevel)
        {
        }

        public override void GenerateCoins()
        {
        }

        public override void StartMove()
        {
            base.StartMove();

            if(Math.Probably(movingProbability))
            {
                int chance = Math.Chance(50);
                float moveRange = Math.Random(moveRangeMin, moveRangeMax);
                float moveDuration = Math.Random(moveRangeMin, moveRangeMax);
                // Example: X 2, range 3, spawnRangeX 6 and width 4 give ends of -1 and 4, both
                // kept inside the spawn area, and a centre of 1.5; both ends share one Chance
                // multiplier.
                float positionX = UnityEngine.Mathf.Max(GetPositionX() - moveRange, -spawnRangeX + GetPlateWidth() / 2f) * chance;
                float positionXTarget = UnityEngine.Mathf.Min(GetPositionX() + moveRange, spawnRangeX - GetPlateWidth() / 2f) * chance;
                float center = UnityEngine.Mathf.Lerp(positionX, positionXTarget, 0.5f);

                SetPositionX(center);

                // Starting from the centre, each loop goes to one end in half the duration, across
                // in a full duration and back to the centre in half.
                Sequence
                (
                    Move(moveDuration / 2f, positionX, GetPositionY(), GetPositionZ()).SetEase(Ease.OutQuad),
                    Move(moveDuration, positionXTarget, GetPositionY(), GetPositionZ()).SetEase(Ease.InOutQuad),
                    Move(moveDuration / 2f, center, GetPositionY(), GetPositionZ()).SetEase(Ease.InQuad),
                    Loops()
                );
            }
        }

        #endregion
    }
}
