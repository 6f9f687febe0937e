/*
 * Finish plate holding a finish node, a zone past the finish line, and columns. The columns are
 * created with the plate and destroyed when the Player finishes with reason Lose or None.
 * CalculateBounds adds the after-finish zone, and StartMove does nothing. Subscribe and
 * Unsubscribe pair the extra event with the base handlers.
 */
using Telretor.Managers;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class PlateFinish : Plate, IPoolable
    {
        public Node finish;
        public Node zoneAfterFinishLine;
        public Node columns;

        public override void Subscribe()
        {
            base.Subscribe();
            Events.CharacterFinished += OnCharacterFinished;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.CharacterFinished -= OnCharacterFinished;
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            columns.Create(true);
        }

        protected void OnCharacterFinished(Character character)
        {
            // Other characters and other lose reasons leave the columns standing.
            if(character is Player && (character.GetLoseReason() == Character.CharacterLoseReason.Lose || character.GetLoseReason() == Character.CharacterLoseReason.None))
            {
                columns.Destroy();
            }
        }

        public override void CalculateBounds()
        {
            base.CalculateBounds();

            // The after-finish zone counts toward the depth, so GetPlateLength covers it.
            bounds.Encapsulate(zoneAfterFinishLine.GetComponent<UnityEngine.Renderer>().bounds);
        }

        public override void StartMove() { }
    }
}
