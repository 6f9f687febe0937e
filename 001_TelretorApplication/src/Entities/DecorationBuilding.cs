/*
 * Builds a building decoration. A random BuildingRoof sits at the origin, with height BuildingPart
 * pieces from one random pool stacked downward beneath it. Bounds come from the roof alone, and a
 * random texture from textures is then applied to this object's MeshRenderer.
 */
using System.Linq;
using Telretor.Entities;
using Telretor.Extensions;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class DecorationBuilding : Decoration, IPoolable
    {
        protected float previousPartHeight;


        protected override void OnCreate()
        {
            base.OnCreate();

            previousPartHeight = 0;
        }
        public override void BuildDecoration(int height)
        {
            var pools = PoolsManager.GetPools<BuildingRoof>().ToList();
            Pool randomRoofPool = pools.Random();

            var roof = randomRoofPool.Create() as BuildingRoof;
            roof.SetParent(this);
            roof.SetPosition(0, 0, 0);

            var partPools = PoolsManager.GetPools<BuildingPart>().ToList();
            Pool randomPartPool = partPools.Random();

            for (int i = 0; i < height; i++)
            {
                var part = randomPartPool.Create();
                part.SetParent(this);
                part.SetPosition(0, previousPartHeight, 0);

                // Each part goes below the previous one, so parts 3 high sit at 0, -3 and -6.
                previousPartHeight -= part.GetComponent<Renderer>().bounds.size.y;
            }

            CalculateBounds(roof);

            var renderer = GetComponent<MeshRenderer>();
            var propertyBlock = new MaterialPropertyBlock();

            // The property block changes _MainTex for this renderer only, leaving the shared
            // material untouched; the null checks cover an object with no MeshRenderer.
            renderer?.GetPropertyBlock(propertyBlock);

            propertyBlock.SetTexture("_MainTex", textures.Random());

            renderer?.SetPropertyBlock(propertyBlock);
        }
    }
}
