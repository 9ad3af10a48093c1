// Stand-in for UnityEngine (the Unity engine runtime): the engine's internal bookkeeping, i.e. the
// scene roots, the script lifecycle (Awake, OnEnable/OnDisable, OnDestroy), message calls by
// name, Invoke and destruction. The frame loop itself is in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int suspended;      // > 0 while a scene, a bundle or a clone is being built
        internal static bool buildingAsset; // objects created now are bundle assets, outside the scene

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Report(Exception e)
        {
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
            Console.WriteLine(e.StackTrace);
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int index = list.FindIndex(x => ReferenceEquals(x, item));
            if (index >= 0)
                list.RemoveAt(index);
        }

        // The script's instance method of that name with no parameter or one, most derived first.
        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        // Calls a message method; false if the script has none. Exceptions are printed, not thrown;
        // a method returning IEnumerator runs as a coroutine (as `IEnumerator Start()` does in Unity).
        internal static bool Call(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
                return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                object result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (result is IEnumerator routine)
                    target.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        // Brings a script's lifecycle in line with its object's state: Awake the first time the
        // object is live, OnEnable/OnDisable as (live and enabled) changes; coroutines stop when the
        // object stops being live.
        internal static void Refresh(Component c)
        {
            if (suspended > 0 || c.destroyed || !(c is MonoBehaviour mb))
                return;
            if (!mb.awoken && mb.gameObject.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool live = mb.gameObject.activeInHierarchy && !mb.destroyed;
            if (live && mb.enabled && mb.awoken && !mb.notified)
            {
                mb.notified = true;
                Call(mb, "OnEnable");
            }
            else if ((!live || !mb.enabled) && mb.notified)
            {
                mb.notified = false;
                Call(mb, "OnDisable");
            }
            if (!live)
                Coroutines.StopAll(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (suspended > 0)
                return;
            foreach (Component c in go.components.ToArray())
                Refresh(c);
            foreach (Transform child in go.transform.children.ToArray())
                RefreshTree(child.gameObject);
        }

        // Destroys now: OnDisable and OnDestroy for the scripts, children included, then unlinks.
        internal static void Kill(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                KillTree(go);
                Transform parent = go.transform.parent;
                if ((object)parent != null)
                    RemoveRef(parent.children, go.transform);
                else
                    RemoveRef(roots, go);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            else if (obj is Component c)
            {
                KillComponent(c);
                RemoveRef(c.gameObject.components, c);
            }
            else
                obj.destroyed = true;
        }

        static void KillTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                KillComponent(c);
            foreach (Transform child in go.transform.children.ToArray())
                KillTree(child.gameObject);
            go.destroyed = true;
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour mb)
            {
                if (mb.notified)
                {
                    mb.notified = false;
                    Call(mb, "OnDisable");
                }
                Coroutines.StopAll(mb);
                RemoveRef(behaviours, mb);
                if (mb.awoken)
                    Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                    Kill(obj);
            }
        }

        internal static void RunDueInvokes()
        {
            var due = invokes.FindAll(i => i.due <= Time.time);
            invokes.RemoveAll(i => i.due <= Time.time);
            foreach (var i in due)
            {
                if (i.target != null && !Call(i.target, i.method))
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // Start for every live, enabled script that has not started, until none is left.
        internal static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && IsRunning(mb, false))
                    {
                        mb.started = true;
                        any = true;
                        Call(mb, "Start");
                    }
                }
            }
        }

        internal static bool IsRunning(MonoBehaviour mb, bool mustHaveStarted)
        {
            return !mb.destroyed && mb.enabled && mb.notified && (mb.started || !mustHaveStarted) && mb.gameObject.activeInHierarchy;
        }

        // The per-frame messages go to started scripts; the application ones to every live script.
        internal static void Broadcast(string method, bool startedOnly)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (startedOnly ? IsRunning(mb, true) : mb.awoken && mb.gameObject.activeInHierarchy)
                    Call(mb, method);
            }
        }
    }
}
