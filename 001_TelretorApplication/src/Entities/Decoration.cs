/*
 * Base for decorations assembled from pooled child pieces. Subclasses create the children in
 * BuildDecoration, then call CalculateBounds, which merges the given nodes' renderer bounds and
 * hands the result to CombineManager.
 */
using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Decoration : Entity, IPoolable
    {
        protected Bounds bounds;
        public Texture[] textures;


        public virtual void BuildDecoration(int height) { }
        public virtual Bounds GetBounds()
        {
            return bounds;
        }



        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Every descendant Entity, inactive ones included, is unparented and destroyed
            // separately, so each piece goes through its own Destroy rather than going down with
            // this object.
            foreach(var obj in GetComponentsInChildren<Entity>(true))
            {
                if(obj.gameObject != gameObject)
                {
                    obj.SetParent(null, true);
                    obj.Destroy();
                }
            }
        }
        public override int GetPoolStartElementsCount()
        {
            return 20;
        }

        protected virtual void FinishComposing()
        {
            CombineManager.CombineMesh(this);
        }
        protected virtual void CalculateBounds(params Node[] nodes)
        {
            // Bounds start from the first node's bounds, so nodes must not be empty and each node
            // needs a Renderer; encapsulating the first node a second time changes nothing.
            bounds = nodes[0].GetComponent<Renderer>().bounds;

            foreach (var node in nodes)
            {
                bounds.Encapsulate(node.GetComponent<Renderer>().bounds);
            }

            FinishComposing();
        }
    }
}
