/*
 * Builds either a crane or a plain construction stack. Both stack height pieces downward from the
 * origin and take bounds from the last piece placed. Only the crane path places a CraneTop at the
 * origin first, so construction parts start at the origin themselves. This decoration reports a
 * pool start count of 5 instead of Decoration's 20.
 */
using System.Linq;
using Telretor.Entities;
using Telretor.Extensions;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class DecorationConstruction : Decoration, IPoolable
    {
        protected float previousPartHeight;


        protected override void OnCreate()
        {
            base.OnCreate();

            previousPartHeight = 0;
        }

        public override int GetPoolStartElementsCount()
        {
            return 5;
        }

        public override void BuildDecoration(int height)
        {
            // Math.Probably(20) decides whether the crane branch is taken; otherwise a
            // construction stack is built.
            if (Math.Probably(20))
            {
                BuildCrane(height);
            } else
            {
                BuildConstruction(height);
            }
        }
        public virtual void BuildConstruction(int height)
        {
            var pools = PoolsManager.GetPools<ConstructionPart>().ToList();
            Pool randomPool = pools.Random();

            // part stays null if height is 0, and CalculateBounds would then have no renderer to
            // read, so height must be at least 1.
            ConstructionPart part = null;
            for (int i = 0; i < height; i++)
            {
                part = randomPool.Create() as ConstructionPart;
                part.SetParent(this);
                part.SetPosition(0, previousPartHeight, 0);

                previousPartHeight -= part.GetComponent<Renderer>().bounds.size.y;
            }

            // Only the lowest piece placed feeds the bounds.
            CalculateBounds(part);
        }
        public virtual void BuildCrane(int height)
        {
            var roofPools = PoolsManager.GetPools<CraneTop>().ToList();
            Pool randomRoofPool = roofPools.Random();

            var roof = randomRoofPool.Create() as CraneTop;
            roof.SetParent(this);
            roof.SetPosition(0, 0, 0);

            var pools = PoolsManager.GetPools<CranePart>().ToList();
            Pool randomPool = pools.Random();

            // As in BuildConstruction, the last CranePart placed is the only piece used for
            // bounds; the CraneTop is not included.
            CranePart part = null;
            for (int i = 0; i < height; i++)
            {
                part = randomPool.Create() as CranePart;
                part.SetParent(this);
                part.SetPosition(0, previousPartHeight, 0);

                previousPartHeight -= part.GetComponent<Renderer>().bounds.size.y;
            }

            CalculateBounds(part);
        }
    }
}
