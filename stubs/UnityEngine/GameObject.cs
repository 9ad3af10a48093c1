// Stand-in for UnityEngine (the Unity engine runtime): GameObject, a named node that holds
// components, with the Unity 3.5 activation API (`active`, SetActiveRecursively). For the
// lifecycle an object counts as live when it and all its parents are active (activeInHierarchy).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver, DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool keepOnLoad;
        internal readonly bool isAsset;
        readonly Transform ownTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.buildingAsset;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            if (!isAsset)
                Engine.roots.Add(this);
        }

        /// <summary>
        /// Any string is accepted here, unlike Unity, which reports an error when the tag has not
        /// been defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Transform transform => ownTransform;
        public GameObject gameObject => this;
        public Renderer renderer => GetComponent<Renderer>();

        // Unity 3.5: the object's own flag; changing it (de)activates the subtree for the lifecycle.
        public bool active
        {
            get => activeSelf;
            set
            {
                if (activeSelf == value)
                    return;
                activeSelf = value;
                Engine.RefreshTree(this);
            }
        }

        internal bool activeInHierarchy
        {
            get
            {
                // A parent's flag also decides liveness here; in Unity 3.5 an inactive parent did
                // not deactivate its own active children.
                if (!activeSelf || isAsset || destroyed)
                    return false;
                Transform parent = ownTransform.parent;
                return (object)parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActiveRecursively(bool state)
        {
            SetFlags(this, state);
            Engine.RefreshTree(this);
        }

        static void SetFlags(GameObject go, bool state)
        {
            go.activeSelf = state;
            foreach (Transform child in go.transform.children)
                SetFlags(child.gameObject, state);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.roots.ToArray())
            {
                GameObject found = FindActive(root, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        static GameObject FindActive(GameObject go, string name)
        {
            if (!go.activeInHierarchy)
                return null;
            // Only the exact name is compared here; Unity also accepts a path of names joined by
            // slashes, which this stub treats as one plain name.
            if (go.name == name)
                return go;
            foreach (Transform child in go.transform.children)
            {
                GameObject found = FindActive(child.gameObject, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.requiredType) == null)
                    AddComponent(require.requiredType);
            }
            Component component = AddRaw(componentType);
            Engine.Refresh(component);
            return component;
        }

        // Creates and attaches the component without running any of its callbacks.
        internal Component AddRaw(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.behaviours.Add(behaviour);
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            }
            return null;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                    found.Add(t);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component => (T)FindInChildren(typeof(T), false);
        public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, found);
        }

        // Depth first, this object first; objects that are not live are skipped unless includeInactive.
        internal Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return null;
            Component found = GetComponent(type);
            if (found != null)
                return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.FindInChildren(type, includeInactive);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        // Calls the method (any visibility, no parameter or one) on every script of this object.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed && Engine.Call(mb, methodName, value))
                        received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
