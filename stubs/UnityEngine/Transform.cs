// Stand-in for UnityEngine (the Unity engine runtime): Transform, the parent/child tree and a
// simple position/scale/rotation model. World position = parent position + parent scale * local
// position; rotations (Euler angles) add up along the tree but do not turn positions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each node holds its local position, Euler angles and scale and its parent. A parentless node
    /// is listed in Engine.roots unless its object is an asset. World values are recomputed on
    /// every read by walking up the parents.
    /// </summary>
    public sealed class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        internal Vector3 localPos;
        internal Vector3 localEuler;
        internal Vector3 localScl = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        // Re-links the node; with keepWorld the world position, scale and angles stay as they were.
        internal void SetParent(Transform newParent, bool keepWorld)
        {
            if (ReferenceEquals(newParent, parentTransform))
                return;
            Vector3 worldPos = position, worldScale = lossyScale, worldEuler = eulerAngles;
            if ((object)parentTransform != null)
                Engine.RemoveRef(parentTransform.children, this);
            else
                Engine.RemoveRef(Engine.roots, gameObject);
            parentTransform = newParent;
            if ((object)newParent != null)
                newParent.children.Add(this);
            else if (!gameObject.isAsset)
                Engine.roots.Add(gameObject);
            if (keepWorld)
            {
                position = worldPos;
                localScl = (object)newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
                eulerAngles = worldEuler;
            }
            Engine.RefreshTree(gameObject);
        }

        public Transform root => (object)parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // A direct child by name, or a path of names separated by '/'; inactive children included.
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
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
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name) => Find(name);
        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => (object)parentTransform == null ? localPos : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPos);
            set => localPos = (object)parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale);
        }

        public Vector3 lossyScale => (object)parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        // World Euler angles in [0, 360).
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 e = (object)parentTransform == null ? localEuler : parentTransform.eulerAngles + localEuler;
                return new Vector3(Mathf.Repeat(e.x, 360f), Mathf.Repeat(e.y, 360f), Mathf.Repeat(e.z, 360f));
            }
            set => localEuler = (object)parentTransform == null ? value : value - parentTransform.eulerAngles;
        }

        /// <summary>
        /// Adds angle times axis to the local Euler angles. Unity instead turns the node about the
        /// axis, so the two match only in simple cases such as one coordinate axis on an unrotated
        /// node.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => localEuler = localEuler + axis * angle;
        public void Rotate(float x, float y, float z) => localEuler = localEuler + new Vector3(x, y, z);
        public void Translate(float x, float y, float z) => position = position + new Vector3(x, y, z);
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TranslateScale(position, lossyScale);

        // Component by component; a zero divisor gives 0.
        internal static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}
