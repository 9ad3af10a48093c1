// Stand-in for UnityEngine (the Unity engine runtime): the deep copy behind Object.Instantiate.
// As Unity's serializer does, it builds fresh component instances (field initialisers run) and
// copies the serialized fields: public or [SerializeField], not readonly, not [NonSerialized], not
// delegates. Arrays, List<T> and [Serializable] plain classes are copied deeply; references to
// engine objects inside the cloned hierarchy point to their copies, others stay as they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();

        // Clones the GameObject (or the component's GameObject) with its children; returns the
        // copy of `original`. The copy's scripts get Awake/OnEnable once it is complete.
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Engine.suspended++;
            try
            {
                copy = CopyObjects(source, null, map);
                copy.name = source.name + "(Clone)";
                copy.transform.localPos = source.transform.position;
                copy.transform.localEuler = source.transform.eulerAngles;
                foreach (KeyValuePair<object, object> pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, pair.Value, map, 0);
                }
            }
            finally
            {
                Engine.suspended--;
            }
            Engine.RefreshTree(copy);
            return (Object)map[original];
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.activeSelf = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPos = source.transform.localPos;
            go.transform.localEuler = source.transform.localEuler;
            go.transform.localScl = source.transform.localScl;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component added = go.AddRaw(c.GetType());
                if (c is Behaviour b)
                    ((Behaviour)added).enabledSelf = b.enabledSelf;
                map[c] = added;
            }
            foreach (Transform child in source.transform.children)
                CopyObjects(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)
                        || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    object value = CopyValue(f.GetValue(source), map, depth);
                    if (value != Skip)
                        f.SetValue(target, value);
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsValueType || value is string)
                return value;
            if (value is Delegate || depth > 8)
                return Skip;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Element(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(Element(item, map, depth));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.FullName.StartsWith("System."))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }

        static object Element(object item, Dictionary<object, object> map, int depth)
        {
            object copy = CopyValue(item, map, depth + 1);
            return copy == Skip ? null : copy;
        }
    }
}
