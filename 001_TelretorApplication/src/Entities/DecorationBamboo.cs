/*
 * Builds a bamboo decoration. A roof from a randomly chosen BambooRoof pool sits at the origin,
 * and height parts from one randomly chosen BambooPart pool are stacked downward beneath it.
 * Bounds come from the roof alone.
 */
using System.Linq;
using Telretor.Entities;
using Telretor.Extensions;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class DecorationBamboo : Decoration, IPoolable
    {
        protected float previousPartHeight;


        protected override void OnCreate()
        {
            base.OnCreate();

            previousPartHeight = 0;
        }
        public override void BuildDecoration(int height)
        {
            var pools = PoolsManager.GetPools<BambooRoof>().ToList();
            Pool randomRoofPool = pools.Random();

            var roof = randomRoofPool.Create() as BambooRoof;
            roof.SetParent(this);
            roof.SetPosition(0, 0, 0);

            var partPools = PoolsManager.GetPools<BambooPart>().ToList();
            Pool randomPartPool = partPools.Random();

            for (int i = 0; i < height; i++)
            {
                var part = randomPartPool.Create();
                part.SetParent(this);
                part.SetPosition(0, previousPartHeight, 0);

                // Each part goes below the previous one, so parts 2 high sit at 0, -2 and -4. The
                // offset resets only in OnCreate.
                previousPartHeight -= part.GetComponent<Renderer>().bounds.size.y;
            }

            CalculateBounds(roof);
        }
    }
}
