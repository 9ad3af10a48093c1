using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main asset of an asset bundle that lists the bundle's assets. AssetManager2 hands out the asset
/// named like the request (or the first one); with bundleType eInstantiate it first instantiates
/// every listed asset, so their Awake runs (AudioBundle registers its music and sounds that way).
/// </summary>
public class AssetBundleBase : MonoBehaviour
{
    public enum BundleType
    {
        eLoad,
        eInstantiate
    }

    public List<Object> assets = new List<Object>();

    /// <summary>
    /// A BundleType stored as an int, as the inspector kept it.
    /// </summary>
    public int bundleType = (int)BundleType.eLoad;
}
