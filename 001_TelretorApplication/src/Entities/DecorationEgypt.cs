/*
 * Builds a stacked Egypt decoration. A random roof goes at the origin, then height parts from one
 * randomly picked part pool are placed downward from Y 0, each with a random quarter-turn
 * rotation. previousPartHeight carries the next part's Y across loop iterations, and OnCreate
 * zeroes it so a reused instance stacks from the top again.
 */
using System.Linq;
using UnityEngine;
using Telretor.Managers;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class DecorationEgypt : Decoration, IPoolable
    {
        protected float previousPartHeight;
        
        protected override void OnCreate()
        {
            base.OnCreate();
            previousPartHeight = 0f;
        }

        public override void BuildDecoration(int height)
        {
            EgyptRoof roof = PoolsManager.GetPools<EgyptRoof>().ToList().Random().Create() as EgyptRoof;
            roof.SetParent(this, false);
            roof.SetPosition(0, 0, 0);

            Telretor.Pool pool = PoolsManager.GetPools<EgyptPart>().ToList().Random();
            for (int _ = 0; _ < height; _++)
            {
                Node egyptPart = pool.Create();
                egyptPart.SetParent(this, false);
                egyptPart.SetPosition(0, previousPartHeight, 0);
                // Integer Random.Range(1, 10) gives 1 to 9, so each part turns 90 to 810 degrees,
                // always a whole number of quarter turns.
                egyptPart.SetRotationY((float)UnityEngine.Random.Range(1, 10) * 90);
                // The first part sits at Y 0 with the roof. With parts 2 units tall, height 3 puts
                // them at 0, -2 and -4 and leaves -6; only OnCreate resets this, so a second call
                // keeps stacking below.
                previousPartHeight -= egyptPart.GetComponent<Renderer>().bounds.size.y;
            }
            CalculateBounds(roof);
        }

    }
}
