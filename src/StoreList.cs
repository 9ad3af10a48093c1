/*
 * Shows the car list from DataManager as scrolled StoreListItem rows and tracks one selected car
 * by its ID. Init wires each row twice: its StoreSelectedCallback goes to ItemPicked, which
 * records the ID, and its button event goes to the caller's OnClickCar. Scrolling redraws the
 * visible rows, and Update reapplies the highlight every frame by comparing button IDs, so the
 * highlight follows the car rather than the slot. LockList and UnlockList switch row
 * responsiveness and the base allowListUpdate flag together.
 */
using System;
using UnityEngine;

/// <summary>
/// Scrolled list of cars, 1 item is the selected item.
/// </summary>
public class StoreList : ScrollableContainer
{
    /// <summary>
    /// Holds the car ID chosen by tapping a row or by SelectWithID. Update compares each row's
    /// button ID against it every frame.
    /// </summary>
    private string selectedCarID;

    /// <summary>
    /// Non-null after Init, and also the guard that makes Init run only once.
    /// </summary>
    private DataCars carList = null;

    private DataPlayerCars playerCars = null;
    /// <summary>
    /// Set on each pick; nothing in this class clears it.
    /// </summary>
    public bool bIsDirty = true;

    public StoreList()
    {
    }

    public void LockList()
    {
        foreach (ContainedObject co in containedObjects)
        {
            if (co == null)
                continue;
            StoreListItem li = co as StoreListItem;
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
            StoreListItem li = co as StoreListItem;
            if (li != null)
            {
                li.selectedBtn.bIsResponsive = true;
            }
        }
        allowListUpdate = true;
    }

    public void Init(tk2dButton.ButtonHandlerDelegate OnClickCar)
    {
        // A second Init returns at once, so OnClickCar is never subscribed twice to the same rows.
        if (carList != null)
            return;
        carList = DataManager.Instance.GetCars();
        playerCars = DataManager.Instance.GetPlayerCars();

        int carCount = carList.Count();
        SetContentLength(carCount);

        //set data
        int count = 0;
        foreach (ContainedObject co in containedObjects)
        {
            if (co == null)
                continue;
            StoreListItem li = co as StoreListItem;
            if (li != null)
            {
                li.StoreSelectedCallback = new StoreListItem.ButtonSelected(ItemPicked);
                DataCar dataCar = carList.GetCar(count);
                string carID = dataCar.ID;
                bool bOwned = (playerCars.GetCar(carID) != null);

                // Slot n shows car n; a car counts as owned when the player's cars contain its ID.
                li.SetContent(carList.GetCar(count).Name, carList.GetCar(count).iBaseCost, carID, (selectedCarID == carID), bOwned);
                li.selectedBtn.ButtonPressedEvent += OnClickCar;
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
            // With contentIdx 3, slot 0 shows car 3; slots past the last car are hidden.
            int index = i + contentIdx;
            StoreListItem co = containedObjects[i] as StoreListItem;
            if (index < 0 || index >= carList.Count())
            {
                co.gameObject.SetActiveRecursively(false);
                continue;
            }
            else
            {
                co.gameObject.SetActiveRecursively(true);
                DataCar dataCar = carList.GetCar(index);
                string carID = dataCar.ID;
                bool bOwned = (playerCars.GetCar(carID) != null);
                co.SetContent(carList.GetCar(index).Name, carList.GetCar(index).iBaseCost,carID , (selectedCarID == carID), bOwned);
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

        // Every row is deselected, then selected again if its ID matches; while selectedCarID is
        // null, no row matches.
        foreach (ContainedObject co in containedObjects)
        {
            StoreListItem li = co as StoreListItem;
            li.Deselect();
            if (li.selectedBtn.sID.Equals(selectedCarID))
                li.Select();
        }
    }

    private void ItemPicked(string carID)
    {
        selectedCarID = carID;

        bIsDirty = true;
    }

    /// <summary>
    /// An empty or null ID is ignored. The ID is kept as the selection, so Update keeps its row
    /// highlighted; only currently visible rows can match.
    /// </summary>
    public void SelectWithID(string carID)
    {
        if (carID == null || carID == string.Empty)
            return;
        selectedCarID = carID;

        foreach (ContainedObject co in containedObjects)
        {
            if (co == null)
                continue;

            StoreListItem li = co as StoreListItem;
            if (li != null && li.selectedBtn.sID == carID)
            {
                // Highlights at once, ahead of the next Update, which reapplies it.
                li.Select();
                return;
            }
        }
    }
}
