/*
 * Builds a mountain from a random top at the origin and height parts taken from one randomly
 * chosen part pool. The parts are stacked downward from Y 0, with each one's rendered height
 * lowering the next. OnCreate zeroes previousPartHeight so reused instances restart at the top,
 * and the bounds override then narrows the result horizontally.
 */
using System.Linq;
using UnityEngine;
using Telretor.Managers;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class DecorationMountain : Decoration, IPoolable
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
            MountainTop mountainTop = PoolsManager.GetPools<MountainTop>().ToList().Random().Create() as MountainTop;
            mountainTop.SetParent(this, false);
            mountainTop.SetPosition(0, 0, 0);

            Telretor.Pool pool = PoolsManager.GetPools<MountainPart>().ToList().Random();
            for (int _ = 0; _ < height; _++)
            {
                Node mountainPart = pool.Create();
                mountainPart.SetParent(this, false);
                mountainPart.SetPosition(0, previousPartHeight, 0);
                previousPartHeight -= mountainPart.GetComponent<Renderer>().bounds.size.y;
            }
            CalculateBounds(mountainTop);
        }
        protected override void CalculateBounds(params Node[] nodes)
        {
            base.CalculateBounds(nodes);
            // Bounds.Expand adds the given amount to size, so this halves width and depth about
            // the same center: a size of 10 by 4 by 6 becomes 5 by 4 by 3, and the height stays as
            // computed.
            bounds.Expand(new Vector3(-bounds.size.x * 0.5f, 0f, -bounds.size.z * 0.5f));
        }
    }
}
