// Stand-in for NGUI 2.x (the Unity UI plug-in): NGUITools (adding a child from a prefab,
// activating a subtree) and BetterList<T>, NGUI's list with a public size.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // Instantiates prefab under parent; the copy keeps the prefab's local position and scale.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = prefab.transform.localPosition;
            t.localScale = prefab.transform.localScale;
        }
        return go;
    }

    // Activates or deactivates the object and everything below it (Unity 3.5 SetActiveRecursively).
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActiveRecursively(state);
    }
}

public class BetterList<T>
{
    readonly List<T> items = new List<T>();

    public int size
    {
        get { return items.Count; }
    }

    public T this[int i]
    {
        get { return items[i]; }
    }

    public void Add(T item)
    {
        items.Add(item);
    }

    public void Clear()
    {
        items.Clear();
    }

    public T[] ToArray()
    {
        return items.ToArray();
    }

    // By index, so that adding while iterating does not throw.
    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < items.Count; ++i)
            yield return items[i];
    }
}
