// Stand-in for UnityEngine (the Unity engine runtime): UnityEngine.Object, the base of every
// engine object, with Unity's "a destroyed object equals null" comparison, Destroy (at the end of
// the frame), DestroyImmediate, Instantiate (deep clone, see Cloner.cs), DontDestroyOnLoad and
// the scene searches.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly ConditionalWeakTable<Object, object> all = new ConditionalWeakTable<Object, object>();
        internal bool destroyed;
        string objectName = string.Empty;

        public Object() => all.AddOrUpdate(this, null);

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Destroyed at the end of the frame (OnDisable, OnDestroy); until then it is still there.
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Engine.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj) => Engine.Kill(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
                return Cloner.Clone(original);
            Object copy = (Object)original.MemberwiseClone();
            all.AddOrUpdate(copy, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // The first component of the type on an active object, searching the scene depth first.
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject root in Engine.roots.ToArray())
            {
                Component found = root.FindInChildren(type, false);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public static class Resources
    {
        // Every live engine object of the type, in the scene or not (templates, materials, clips ...).
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (KeyValuePair<Object, object> entry in Object.all)
            {
                if (!entry.Key.destroyed && type.IsInstanceOfType(entry.Key))
                    found.Add(entry.Key);
            }
            return found.ToArray();
        }
    }
}
