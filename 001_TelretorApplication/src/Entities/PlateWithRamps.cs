/*
 * A fixed plate with ramps. It does nothing for scaling or element changes. Its generation places
 * five random presets along its length and a coin line leading up to each ramp.
 */
using System.Linq;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class PlateWithRamps : Plate, IPoolable
    {
        public Node[] ramps;

        #region Methods

        public override void ScalePlate(int scaleFactor)
        {
        }

        public override void AddPlateElement()
        {
        }

        public override void RemovePlateElement()
        {
        }

        public override void GeneratePresets()
        {
            int iterations = 5;
            Bounds bounds = this.bounds;
            // Example: a length of 88 gives (88 - 18) / 7 = 10, so the presets sit at local Z 10
            // through 50.
            float step = (bounds.size.z - 18) / (iterations + 2);

            for(int i = 0; i < iterations; i++)
            {
                Preset preset = PoolsManager.GetPools<Preset>().ToList().Random().Create() as Preset;
                preset.SetParent(this);

                Bounds presetBounds = preset.GetBounds();
                float positionZ = step * (i + 1);
                float positionX = Math.Random(0, bounds.extents.x - presetBounds.extents.x);
                float chance = Math.Chance(50);

                preset.SetPositionX(positionX * chance);
                preset.SetPositionY(0);
                preset.SetPositionZ(positionZ);

                // Unparented in place, so each preset keeps its world position but no longer
                // belongs to the plate.
                preset.SetParent(null, true);
            }

            foreach(Node ramp in ramps)
            {
                float gapSize = Math.Random(10, 18);
                GenerateCoinsLine(ramp.GetPositionX(), ramp.GetPositionZ() - gapSize, ramp.GetPositionZ() - 1);
            }
        }

        public void GenerateCoinsLine(float lineX, float startZ, float endZ)
        {
            // gapBetweenCoins must be positive. Start -15, end -1 and gap 2 give 7 coins, from -15
            // to -3, because endZ itself is excluded.
            for(float j = startZ; j < endZ; j += gapBetweenCoins)
            {
                Coin coin = PoolsManager.CreateElement<Coin>();
                coin.SetParent(this);

                coin.SetPosition(lineX, coinHeight, j);
                coin.StartRotation();
            }
        }

        #endregion
    }
}
