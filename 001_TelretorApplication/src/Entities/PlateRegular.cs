/*
 * A regular plate whose GenerateTrampoline always creates one trampoline, then detaches it to the
 * world. Normally it goes at a random Z between a quarter and three quarters of the length; on
 * revive it goes at 90 percent.
 */
using Telretor.Managers;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class PlateRegular : Plate, IPoolable
    {
        public override void GenerateTrampoline(bool revive = false)
        {
            Node trampoline;
            float z;
            trampoline = PoolsManager.CreateElement<Trampoline>();
            trampoline.SetParent(this, false);
            if (!revive)
            {
                // With a length of 40, the trampoline lands between Z 10 and 30; revive puts it at
                // 36.
                z = Mathematics.Math.Random(GetPlateLength() * 0.25f, GetPlateLength() * 0.75f);
            }
            else
            {
                z = GetPlateLength() * 0.9f;
            }
            trampoline.SetPositionZ(z);
            trampoline.SetParent(null, true);
        }
    }
}
