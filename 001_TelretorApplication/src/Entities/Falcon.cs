/*
 * Drops a falcon onto a character and later flies it away. SummonFalcon recreates it under the
 * summoner and tweens it down to perch, while ReleaseFalcon unparents it, flies it off in two legs
 * and then destroys it.
 */
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Falcon : Entity
    {
        public float GetFalconTime() =>
            SettingsManager.application.falconFlyTime;

        public float GetFallTime() =>
            SettingsManager.application.falconPickUpTime;

        public void SummonFalcon(Character summoner)
        {
            Destroy();
            Create();

            StopTweens();

            SetParent(summoner, false);
            SetRotation(0);
            SetPosition(new Vector3(0, 7, -7));
            Sequence(Delay(GetFallTime() * 0.5f, () => GetComponent<Animator>().SetTrigger("PickUp")));
            // Falls from local (0, 7, -7) to (0, 1.52, 0) over the pick-up time, then holds for
            // the fly time.
            Sequence(Move(GetFallTime(), 0, 1.52f, 0).SetEase(Ease.OutSine), Delay(GetFalconTime()));
        }

        public void ReleaseFalcon()
        {
            if(!isActiveAndEnabled)
                return;

            StopTweens();

            GetComponent<Animator>().SetTrigger("Drop");

            SetParent(null, true);
            // With a pick-up time of 0.5, each leg takes 1 s, so the falcon is destroyed 2 s after
            // release.
            Sequence
            (
                MoveBy(GetFallTime() * 2, 0, -25, 45),
                MoveBy(GetFallTime() * 2, 0, 20, 20),
                Finish(() => Destroy())
            );
        }
    }
}
