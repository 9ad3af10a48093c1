using UnityEngine;

/// <summary>
/// Base of the tk2d scrolling lists (StatList, StoreList, StoreListUpgrades). SetContentLength
/// builds the rows from itemPrefab, at most visibleItems of them, each heightPx below the last;
/// row i then shows data row i + contentIdx. Drags (OnDrag) move contentIdx a row per heightPx
/// dragged, unless allowListUpdate is off.
/// </summary>
public class ScrollableContainer : MonoBehaviour
{
    public ContainedObject itemPrefab;
    public int visibleItems = 5;

    protected ContainedObject[] containedObjects = new ContainedObject[0];
    protected int contentIdx = 0;
    protected bool allowListUpdate = true;

    private int contentLength = 0;
    private float dragDistance = 0.0f;

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Replaces the rows for a list of n data rows and scrolls back to the top.
    /// </summary>
    protected void SetContentLength(int n)
    {
        foreach (ContainedObject co in containedObjects)
        {
            if (co != null)
            {
                Destroy(co.gameObject);
            }
        }

        contentLength = n;
        contentIdx = 0;
        dragDistance = 0.0f;
        if (itemPrefab == null)
        {
            Debug.Log("ScrollableContainer: no item prefab set");
            containedObjects = new ContainedObject[0];
            return;
        }

        containedObjects = new ContainedObject[Mathf.Min(n, visibleItems)];
        for (int i = 0; i < containedObjects.Length; ++i)
        {
            ContainedObject co = Instantiate(itemPrefab) as ContainedObject;
            co.transform.parent = transform;
            co.transform.localPosition = new Vector3(0, -co.heightPx * i, 0);
            co.transform.localScale = itemPrefab.transform.localScale;
            containedObjects[i] = co;
        }
    }

    protected virtual void Update()
    {
        if (!allowListUpdate || containedObjects.Length == 0)
        {
            return;
        }

        // Dragging up by one row height shows the next data row.
        float rowHeight = containedObjects[0].heightPx;
        int rows = (int)(dragDistance / rowHeight);
        if (rows != 0)
        {
            dragDistance -= rows * rowHeight;
            UpdateContentIdx(rows);
        }
    }

    /// <summary>
    /// Moves the offset by delta rows, kept between 0 and the last offset that fills every row.
    /// </summary>
    protected virtual void UpdateContentIdx(int delta)
    {
        int lastIdx = Mathf.Max(0, contentLength - containedObjects.Length);
        contentIdx = Mathf.Clamp(contentIdx + delta, 0, lastIdx);
    }

    void OnDrag(Vector2 delta)
    {
        if (allowListUpdate)
        {
            dragDistance += delta.y;
        }
    }
}
