using UnityEngine;

/// <summary>
/// Base of the tk2d scrolling lists (StatList, StoreList, StoreListUpgrades).
/// </summary>
public class ScrollableContainer : MonoBehaviour
{
    protected ContainedObject[] containedObjects = new ContainedObject[0];
    protected int contentIdx = 0;
    protected bool allowListUpdate = true;

    private int contentLength = 0;

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Scrolls back to the top of a list of n data rows.
    /// </summary>
    protected void SetContentLength(int n)
    {
        contentLength = n;
        contentIdx = 0;
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// Moves the offset by delta rows, kept between 0 and the last offset that fills every row.
    /// </summary>
    protected virtual void UpdateContentIdx(int delta)
    {
        int lastIdx = Mathf.Max(0, contentLength - containedObjects.Length);
        contentIdx = Mathf.Clamp(contentIdx + delta, 0, lastIdx);
    }
}
