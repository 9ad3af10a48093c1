using System;
using UnityEngine;

/// <summary>
/// A category of items in the store
/// </summary>
[System.Serializable]
public class StoreCategory
{
    /// <summary>
    /// The store screens use each value as a category key; reordering the values changes their
    /// serialized integers.
    /// </summary>
    public enum StoreCategories
    {
        Melee,
        Gauge, 
        Currency,
        HeavyWeapons,
        Supplies,

    }
    public StoreCategories category;
    public string selectedSprite = string.Empty;
    public string unselectedSprite = string.Empty;
    public string overlaySprite = string.Empty;
}
