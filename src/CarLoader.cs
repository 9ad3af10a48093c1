using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the big car models into two slots: Player1 for the player's car (garage, paint and race)
/// and Player2 for the race opponent. A car is the prefab in the asset bundle named after its
/// DataCar.Sprite, loaded through AssetManager2 and instantiated once per slot; the slot keeps the
/// copy and its CarBigController, so showing the same car again needs no load. Screens move the
/// controller's PlayerCar or AICar half under their own objects; ResetCarData puts the halves
/// back.
/// </summary>
public class CarLoader
{
    public enum Car
    {
        Player1,
        Player2
    }

    private class Slot
    {
        public string sprite;
        public bool loading;
        public AssetManager2.OnLoadStatus callback;
        public GameObject root;
        public CarBigController controller;
        /// <summary>The controller's PlayerCar and AICar as loaded, with their local placement.</summary>
        public GameObject[] halves = new GameObject[2];
        public Vector3[] halfPosition = new Vector3[2];
        public Vector3[] halfScale = new Vector3[2];
    }

    private static CarLoader sInstance;

    private Slot[] m_Slots = { new Slot(), new Slot() };
    private List<string> m_Requested = new List<string>();
    private GameObject m_Holder;

    public static CarLoader Get()
    {
        if (sInstance == null)
            sInstance = new CarLoader();
        return sInstance;
    }

    public void LoadPlayerCar(string sprite, AssetManager2.OnLoadStatus callback)
    {
        Load(Car.Player1, sprite, callback);
    }

    public void LoadCars(string playerSprite, string enemySprite)
    {
        Load(Car.Player1, playerSprite, null);
        Load(Car.Player2, enemySprite, null);
    }

    public bool IsLoading(Car car)
    {
        return m_Slots[(int)car].loading;
    }

    public bool CarAreLoaded()
    {
        return Controller(Car.Player1) != null && Controller(Car.Player2) != null;
    }

    public CarBigController PlayerCarController()
    {
        return Controller(Car.Player1);
    }

    public CarBigController AICarController()
    {
        return Controller(Car.Player2);
    }

    /// <summary>
    /// The root of the player's loaded car, which the paint screen parents to its hook.
    /// </summary>
    public GameObject PlayerCarData()
    {
        return Controller(Car.Player1) != null ? m_Slots[(int)Car.Player1].root : null;
    }

    /// <summary>
    /// Returns the car's halves to the loaded copy at their loaded placement, the copy to the
    /// loader, and stops its tyre and nitro effects.
    /// </summary>
    public void ResetCarData(Car car)
    {
        Slot slot = m_Slots[(int)car];
        if (Controller(car) == null)
            return;
        for (int i = 0; i < 2; ++i)
        {
            bool isPlayerHalf = i == 0;
            slot.controller.StopLeftWheelPFX(isPlayerHalf);
            slot.controller.StopRightWheelPFX(isPlayerHalf);
            slot.controller.StopNitroPFX(isPlayerHalf, null);
            GameObject half = slot.halves[i];
            if (half == null)
                continue;
            half.transform.parent = slot.root.transform;
            half.transform.localPosition = slot.halfPosition[i];
            half.transform.localScale = slot.halfScale[i];
        }
        slot.root.transform.parent = Holder().transform;
        slot.root.transform.localPosition = Vector3.zero;
    }

    public void HideCar(Car car)
    {
        Slot slot = m_Slots[(int)car];
        if (Controller(car) == null)
            return;
        slot.controller.SetCarActive(false, true);
        slot.controller.SetCarActive(false, false);
        slot.root.SetActiveRecursively(false);
    }

    private CarBigController Controller(Car car)
    {
        Slot slot = m_Slots[(int)car];
        if (slot.loading || slot.root == null || slot.controller == null)
            return null;
        // A half left under a screen that has been destroyed since is gone with it.
        if ((!ReferenceEquals(slot.halves[0], null) && slot.halves[0] == null) || (!ReferenceEquals(slot.halves[1], null) && slot.halves[1] == null))
            return null;
        return slot.controller;
    }

    private GameObject Holder()
    {
        if (m_Holder == null)
        {
            m_Holder = new GameObject("CarLoader");
            Object.DontDestroyOnLoad(m_Holder);
        }
        return m_Holder;
    }

    private void Load(Car car, string sprite, AssetManager2.OnLoadStatus callback)
    {
        Slot slot = m_Slots[(int)car];
        if (!slot.loading && slot.sprite == sprite && Controller(car) != null)
        {
            Show(car, slot);
            if (callback != null)
                callback(sprite, slot.root, (int)AssetManager2.AssetLoadState.Loaded);
            return;
        }
        Discard(slot);
        slot.sprite = sprite;
        slot.loading = true;
        slot.callback = callback;
        // The other slot may already be waiting for the same bundle; its arrival fills both.
        if (m_Requested.Contains(sprite))
            return;
        m_Requested.Add(sprite);
        // The car is the bundle's main asset (no asset name), whatever its root is called.
        object asset = AssetManager2.Instance.LoadAssetBundle(sprite, null, delegate(string bundleName, object data, int state)
        {
            OnBundleLoaded(sprite, data, state);
        });
        // An already loaded bundle answers at once instead of calling back.
        if (asset != null)
            OnBundleLoaded(sprite, asset, (int)AssetManager2.AssetLoadState.Loaded);
    }

    private void OnBundleLoaded(string sprite, object data, int state)
    {
        m_Requested.Remove(sprite);
        GameObject prefab = data as GameObject;
        for (int i = 0; i < m_Slots.Length; ++i)
        {
            Slot slot = m_Slots[i];
            if (!slot.loading || slot.sprite != sprite)
                continue;
            slot.loading = false;
            if (state == (int)AssetManager2.AssetLoadState.Loaded && prefab != null)
                Attach((Car)i, slot, (GameObject)Object.Instantiate(prefab));
            if (slot.controller == null)
            {
                Debug.LogError("CarLoader: could not load the car model " + sprite);
                slot.sprite = null;
                state = (int)AssetManager2.AssetLoadState.Failed;
            }
            AssetManager2.OnLoadStatus callback = slot.callback;
            slot.callback = null;
            if (callback != null)
                callback(sprite, slot.root, state);
        }
    }

    private void Attach(Car car, Slot slot, GameObject root)
    {
        root.name = slot.sprite;
        root.transform.parent = Holder().transform;
        root.transform.localPosition = Vector3.zero;
        slot.root = root;
        slot.controller = root.GetComponent<CarBigController>();
        if (slot.controller == null)
            slot.controller = root.GetComponentInChildren<CarBigController>();
        if (slot.controller == null)
        {
            Object.Destroy(root);
            slot.root = null;
            return;
        }
        slot.halves[0] = slot.controller.PlayerCar;
        slot.halves[1] = slot.controller.AICar;
        for (int i = 0; i < 2; ++i)
        {
            if (slot.halves[i] == null)
                continue;
            slot.halfPosition[i] = slot.halves[i].transform.localPosition;
            slot.halfScale[i] = slot.halves[i].transform.localScale;
        }
        Show(car, slot);
    }

    /// <summary>
    /// Activates the copy with the half its slot uses; the screen that takes the car shows that
    /// half (CarBigController.SetCarActive).
    /// </summary>
    private void Show(Car car, Slot slot)
    {
        slot.root.SetActiveRecursively(true);
        slot.controller.SetCarActive(false, car != Car.Player1);
    }

    private void Discard(Slot slot)
    {
        foreach (GameObject half in slot.halves)
        {
            if (half != null)
                Object.Destroy(half);
        }
        if (slot.root != null)
            Object.Destroy(slot.root);
        slot.root = null;
        slot.controller = null;
        slot.halves = new GameObject[2];
        slot.sprite = null;
        slot.loading = false;
        slot.callback = null;
    }
}
