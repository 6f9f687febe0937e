// Stand-in for UnityEngine.Transform and RectTransform (the engine is absent): local and world position, rotation, scale, and the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each pose is kept local to its parent, and world values are rebuilt by walking up the
    /// parentTransform chain on every read. World setters convert through the parent's inverse.
    /// SetParent updates the link on both sides, parentTransform and children. RectTransform adds
    /// anchor, pivot and size fields, and its rect and anchoredPosition read the parent's rect.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos = Vector3.zero;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        internal virtual void CopyPose(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return (object)parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// This multiplies scales axis by axis up the chain and ignores rotation. Unity derives
        /// lossyScale from the world matrix, so there a rotated child under a non-uniformly scaled
        /// parent reads a skewed scale, not this plain product.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return (object)parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
            return (object)parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = (object)parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }

        private static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentTransform)) return;
            for (Transform t = parent; (object)t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: " + name + " cannot become a child of itself or of its own child");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if ((object)parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = parent;
            if ((object)parent != null) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                localScl = (object)parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            EngineLoop.RefreshTree(go);
        }

        /// Detaches without any pose change or messages (destruction).
        internal void Detach()
        {
            if ((object)parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = null;
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 minAnchor = new Vector2(0.5f, 0.5f);
        private Vector2 maxAnchor = new Vector2(0.5f, 0.5f);
        private Vector2 pivotPoint = new Vector2(0.5f, 0.5f);
        private Vector2 size = new Vector2(100f, 100f);

        internal override void CopyPose(Transform other)
        {
            base.CopyPose(other);
            if (other is RectTransform r)
            {
                minAnchor = r.minAnchor;
                maxAnchor = r.maxAnchor;
                pivotPoint = r.pivotPoint;
                size = r.size;
            }
        }

        private Rect ParentRect
        {
            get { return parentTransform is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); }
        }

        /// The point of the parent's rect that anchoredPosition is measured from.
        private Vector2 AnchorReference
        {
            get
            {
                Rect p = ParentRect;
                return new Vector2(p.x + p.width * (minAnchor.x + (maxAnchor.x - minAnchor.x) * pivotPoint.x),
                                   p.y + p.height * (minAnchor.y + (maxAnchor.y - minAnchor.y) * pivotPoint.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference; }
            set
            {
                Vector2 p = value + AnchorReference;
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        public Vector2 pivot
        {
            get { return pivotPoint; }
            set { Vector2 kept = anchoredPosition; pivotPoint = value; anchoredPosition = kept; }
        }

        public Rect rect
        {
            get
            {
                Rect p = ParentRect;
                float w = p.width * (maxAnchor.x - minAnchor.x) + size.x;
                float h = p.height * (maxAnchor.y - minAnchor.y) + size.y;
                return new Rect(-pivotPoint.x * w, -pivotPoint.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(size, pivotPoint); }
            set
            {
                Vector2 change = value - offsetMin;
                size -= change;
                anchoredPosition += Vector2.Scale(change, Vector2.one - pivotPoint);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(size, Vector2.one - pivotPoint); }
            set
            {
                Vector2 change = value - offsetMax;
                size += change;
                anchoredPosition += Vector2.Scale(change, pivotPoint);
            }
        }
    }
}
