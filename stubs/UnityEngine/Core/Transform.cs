// Stand-in for the Unity engine's Transform and RectTransform: position, scale and the hierarchy,
// with nothing rotating. A plain replacement, no engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
        }

        public Vector3 position
        {
            get
            {
                if (ReferenceEquals(_parent, null))
                {
                    return localPosition;
                }
                // Only the parent's scale and position apply; Unity's transform also applies the
                // parent's rotation.
                return _parent.position + Mul(_parent.lossyScale, localPosition);
            }
            set
            {
                if (ReferenceEquals(_parent, null))
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = _parent.lossyScale;
                Vector3 offset = value - _parent.position;
                localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                return ReferenceEquals(_parent, null) ? localScale : Mul(_parent.lossyScale, localScale);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>A direct child with that name, or null.</summary>
        public Transform Find(string name)
        {
            // Direct children by exact name only; Unity's Find also follows a path such as a/b
            // down the hierarchy.
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (ReferenceEquals(_parent, null))
            {
                Engine.RemoveRoot(gameObject);
            }
            else
            {
                _parent.children.Remove(this);
            }
            if (ReferenceEquals(parent, null))
            {
                _parent = null;
                Engine.AddRoot(gameObject);
            }
            else
            {
                AttachTo(parent);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.Refresh(gameObject);
        }

        /// <summary>Hangs this under parent as it is, with no life-cycle messages.</summary>
        internal void AttachTo(Transform parent)
        {
            _parent = parent;
            parent.children.Add(this);
        }

        internal void Detach()
        {
            if (!ReferenceEquals(_parent, null))
            {
                _parent.children.Remove(this);
            }
        }

        internal void CopyFrom(Transform source)
        {
            localPosition = source.localPosition;
            localScale = source.localScale;
        }

        private static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    /// <summary>A Transform with the rectangle that the scene gives a UI object.</summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// A plain field that nothing here updates; Unity computes rect from the anchors, the size
        /// and the parent.
        /// </summary>
        public Rect rect;
        public Vector2 offsetMin;
    }
}
