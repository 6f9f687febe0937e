/*
 * Builds a tree from a random top at the origin and height trunk parts from one randomly chosen
 * pool, stacked downward from Y 0. The parts alone, not the top, go to CalculateBounds.
 * previousPartHeight is zeroed in OnCreate so a reused tree restarts at the top.
 */
using System.Linq;
using UnityEngine;
using Telretor.Managers;
using Telretor.Entities;
using System.Collections.Generic;

namespace Telretor.Application.Entities
{
    public class DecorationTree : Decoration, IPoolable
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
            TreeTop treeTop = PoolsManager.GetPools<TreeTop>().ToList().Random().Create() as TreeTop;
            treeTop.SetParent(this, false);
            treeTop.SetPosition(0, 0, 0);

            Telretor.Pool pool = PoolsManager.GetPools<TreePart>().ToList().Random();
            // 20 is only the starting capacity; a taller height simply grows the list.
            List<Node> nodes = new List<Node>(20);
            for (int _ = 0; _ < height; _++)
            {
                Node treePart = pool.Create();
                nodes.Add(treePart);
                treePart.SetParent(this, false);
                treePart.SetPosition(0, previousPartHeight, 0);
                // With parts 2 units tall, height 4 places them at 0, -2, -4 and -6.
                previousPartHeight -= treePart.GetComponent<Renderer>().bounds.size.y;
            }

            CalculateBounds(nodes.ToArray());
        }
    }
}
