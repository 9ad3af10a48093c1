/*
 * Scrolled list of upgrade rows for one PlayerCar, with Constants.MAX_NUM_UPGRADES rows, where row
 * n shows upgrade n. A press on a row reaches ItemPicked, which notifies the caller's onSelection
 * and then stores the index. Update highlights the matching row every frame, and GetSelectedIndex
 * returns it. Scrolling redraws rows from the same car, and LockList/UnlockList switch row
 * responsiveness and allowListUpdate together.
 */
using UnityEngine;

/// <summary>
/// Scrolled list of items
/// </summary>
public class StoreListUpgrades : ScrollableContainer
{
    public delegate void OnSelection(int nID);
    public OnSelection onSelection = null;

    private DataCars carList = null;
    private PlayerCar car = null;
    /// <summary>
    /// Stays -1 until the first pick, so no row matches and GetSelectedIndex returns -1.
    /// </summary>
    private int selectedUpgradeIdx = -1;

    public StoreListUpgrades()
    {
    }

    public void LockList()
    {
        foreach (ContainedObject co in containedObjects)
        {
            if (co == null)
                continue;
            StoreListUpgradesItem li = co as StoreListUpgradesItem;
            if (li != null)
            {
                li.selectedBtn.bIsResponsive = false;
            }
        }
        allowListUpdate = false;
    }

    public void UnlockList()
    {
        foreach (ContainedObject co in containedObjects)
        {
            if (co == null)
                continue;
            StoreListUpgradesItem li = co as StoreListUpgradesItem;
            if (li != null)
            {
                li.selectedBtn.bIsResponsive = true;
            }
        }
        allowListUpdate = true;
    }

    public void Init(string carID, OnSelection onSelectionCallback, PlayerCar pCar)
    {
        // Rejects a second Init or a null car with a log and no change; carList also serves as the
        // once-only guard.
        if (carList != null || pCar == null)
        {
            Debug.Log("StoreUpgradeList init error");
            return;
        }
        onSelection = onSelectionCallback;

        carList = DataManager.Instance.GetCars();
        car = pCar;

        SetContentLength(Constants.MAX_NUM_UPGRADES);

        //set data
        int count = 0;
        foreach (ContainedObject co in containedObjects)
        {
            if (co == null)
                continue;
            StoreListUpgradesItem li = co as StoreListUpgradesItem;
            if (li != null)
            {
                li.StoreSelectedCallback = new StoreListUpgradesItem.ButtonSelected(ItemPicked);
                // Slot n shows upgrade n at its current level on car.
                li.SetContent(Constants.UPGRADE_NAMES[count], count, car);
                ++count;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public void RedrawItems()
    {
        for (int i = 0; i < containedObjects.Length; ++i)
        {
            int index = i + contentIdx;
            StoreListUpgradesItem co = containedObjects[i] as StoreListUpgradesItem;
            // Indices outside 0..MAX_NUM_UPGRADES-1 hide the slot.
            if (index < 0 || index >= Constants.MAX_NUM_UPGRADES)
            {
                co.gameObject.SetActiveRecursively(false);
                continue;
            }
            else
            {
                co.gameObject.SetActiveRecursively(true);
                co.SetContent(Constants.UPGRADE_NAMES[index], index, car);
            }
        }
    }

    protected override void UpdateContentIdx(int delta)
    {
        base.UpdateContentIdx(delta);

        if (delta != 0)
        {
            RedrawItems();
        }

    }   

    protected override void Update()
    {
        base.Update();

        foreach (ContainedObject co in containedObjects)
        {
            StoreListUpgradesItem li = co as StoreListUpgradesItem;
            li.Deselect();
            if (li.selectedBtn.ID == selectedUpgradeIdx)
            {
                li.Select();
            }
        }
    }

    private void ItemPicked(int upgradeIdx)
    {
        // onSelection runs before selectedUpgradeIdx changes, so a callback that calls
        // GetSelectedIndex still sees the previous index.
        if (onSelection != null)
        {
            onSelection(upgradeIdx);
        }

        selectedUpgradeIdx = upgradeIdx;

    }

    public int GetSelectedIndex()
    {
        return selectedUpgradeIdx;
    }
}
