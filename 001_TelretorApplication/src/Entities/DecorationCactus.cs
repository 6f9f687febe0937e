/*
 * Builds a cactus decoration. A random CactusTop sits at the origin, with height CactusPart pieces
 * from one random pool stacked downward beneath it. Unlike the other decorations, bounds are taken
 * from the stacked parts, not from the top.
 */
using System.Linq;
using Telretor.Entities;
using Telretor.Extensions;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class DecorationCactus : Decoration, IPoolable
    {
        protected float previousPartHeight;


        protected override void OnCreate()
        {
            base.OnCreate();

            previousPartHeight = 0;
        }
        public override void BuildDecoration(int height)
        {
            var pools = PoolsManager.GetPools<CactusTop>().ToList();
            Pool randomRoofPool = pools.Random();

            var roof = randomRoofPool.Create() as CactusTop;
            roof.SetParent(this);
            roof.SetPosition(0, 0, 0);

            var partPools = PoolsManager.GetPools<CactusPart>().ToList();
            Pool randomPartPool = partPools.Random();

            // 20 is only the initial capacity; the list grows if height is larger.
            var parts = new System.Collections.Generic.List<Node>(20);
            for (int i = 0; i < height; i++)
            {
                var part = randomPartPool.Create();
                parts.Add(part);
                part.SetParent(this);
                part.SetPosition(0, previousPartHeight, 0);

                previousPartHeight -= part.GetComponent<Renderer>().bounds.size.y;
            }

            // height must be at least 1, because CalculateBounds reads nodes[0] from this array.
            CalculateBounds(parts.ToArray());
        }
    }
}
