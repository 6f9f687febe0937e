/*
 * Builds a rock pile of height parts stacked downward from Y 0. A RockPart pool is picked at
 * random anew for every part, so one pile can mix rock types. Each part gets a rotation from
 * Mathematics.Math.Random, and all parts, with no separate top, go to CalculateBounds. OnCreate
 * zeroes previousPartHeight for reuse.
 */
using System.Linq;
using UnityEngine;
using Telretor.Managers;
using Telretor.Entities;
using System.Collections.Generic;

namespace Telretor.Application.Entities
{
    public class DecorationRocks : Decoration, IPoolable
    {
        protected float previousPartHeight;

        protected override void OnCreate()
        {
            base.OnCreate();
            previousPartHeight = 0f;
        }

        public override int GetPoolStartElementsCount() => 5;

        public override void BuildDecoration(int height)
        {
            List<RockPart> nodes = new List<RockPart>();
            for (int _ = 0; _ < height; _++)
            {
                RockPart rockPart = PoolsManager.GetPools<RockPart>().ToList().Random().Create() as RockPart;
                nodes.Add(rockPart);
                rockPart.SetParent(this, false);
                rockPart.SetPosition(0, previousPartHeight, 0);
                rockPart.SetRotationY(Mathematics.Math.Random(0, 180, 30));
                // This is the same downward step as the other decorations: parts 1.5 units tall
                // sit at 0, -1.5 and -3.
                previousPartHeight -= rockPart.GetComponent<Renderer>().bounds.size.y;
            }
            CalculateBounds(nodes.ToArray());
        }
    }
}
