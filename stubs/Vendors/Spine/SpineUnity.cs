// Stand-in for the Spine runtime's Unity components (Esoteric.Spine.Unity): each holds its own animation state and skeleton.
using System;
using UnityEngine;

namespace Esoteric.Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>
        /// Both are made here at once; Spine builds them only from skeleton data.
        /// </summary>
        [NonSerialized] public AnimationState state = new AnimationState();
        [NonSerialized] public Skeleton skeleton = new Skeleton();

        public AnimationState AnimationState
        {
            get { return state; }
        }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        [NonSerialized] private AnimationState state = new AnimationState();
        [NonSerialized] private Skeleton skeleton = new Skeleton();

        public AnimationState AnimationState
        {
            get { return state; }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }
    }
}
