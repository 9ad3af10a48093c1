// Stand-in for UnityEngine (the Unity engine runtime): Component, Behaviour and MonoBehaviour,
// the base classes of every script. The engine finds the script's message methods (Awake, Start,
// Update ...) by name, of any visibility, as Unity does.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponent<T>() where T : Component => owner.GetComponent<T>();
        public T[] GetComponents<T>() where T : Component => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() where T : Component => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => owner.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => owner.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value)
                    return;
                enabledSelf = value;
                Engine.Refresh(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;     // Awake has run
        internal bool notified;   // OnEnable has run and OnDisable not since
        internal bool started;    // Start has run

        public static void print(object message) => Debug.Log(message);

        // Runs the routine to its first yield now; refused (null) on an object that is not live.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        // Calls the method (any visibility, no parameter) after `time` seconds of scaled time.
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }
}
