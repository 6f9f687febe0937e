/*
 * Builds a power line from a random top at the origin, turned 90 or 270 degrees, and height parts
 * from one randomly picked pool stacked downward from Y 0. The parts are collected in a list, and
 * only they, not the top, are passed to CalculateBounds. OnCreate zeroes previousPartHeight so a
 * reused instance restarts stacking at the top.
 */
using System.Linq;
using UnityEngine;
using Telretor.Managers;
using Telretor.Entities;
using System.Collections.Generic;

namespace Telretor.Application.Entities
{
    public class DecorationPowerLine : Decoration, IPoolable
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
            PowerLineTop powerLineTop = PoolsManager.GetPools<PowerLineTop>().ToList().Random().Create() as PowerLineTop;
            powerLineTop.SetParent(this, false);
            powerLineTop.SetPosition(0, 0, 0);
            // The integer Range(0, 2) returns 0 or 1, so the rotation is 90 or 270 degrees.
            powerLineTop.SetRotationY((float)UnityEngine.Random.Range(0, 2) * 180 + 90);

            Telretor.Pool pool = PoolsManager.GetPools<PowerLinePart>().ToList().Random();
            // The capacity matches height, so the list holds every part without growing.
            List<Node> nodes = new List<Node>(height);
            for (int _ = 0; _ < height; _++)
            {
                Node powerLinePart = pool.Create();
                nodes.Add(powerLinePart);
                powerLinePart.SetParent(this, false);
                powerLinePart.SetPosition(0, previousPartHeight, 0);
                // Each part's rendered height moves the next one down: parts 3 units tall land at
                // 0, -3 and -6.
                previousPartHeight -= powerLinePart.GetComponent<Renderer>().bounds.size.y;
            }
            CalculateBounds(nodes.ToArray());
        }
    }
}
