/*
 * Row view for one upgrade. SetContent puts the upgrade index on the button, shows its name, picks
 * the bar sprite from the car's level for that upgrade and chooses the max or regular icon. A
 * press sends the index to StoreSelectedCallback; Select and Deselect only toggle the overlay and
 * reset the button's own selection.
 */
using UnityEngine;

/// <summary>
/// Container Item for StoreListUpgrades
/// </summary>
public class StoreListUpgradesItem : ContainedObject
{
    public SelectedButton selectedBtn;

    public tk2dSprite icon;

    public tk2dSprite upgradeBar;

    public tk2dSprite selectedOverlay;

    private int MaxUpgradeSpriteID = -1;

    public void Select()
    {
        selectedOverlay.gameObject.SetActiveRecursively(true);
        selectedBtn.Deselect();
    }

    public void Deselect()
    {
        selectedOverlay.gameObject.SetActiveRecursively(false);
        selectedBtn.Deselect();
    }

    public delegate void ButtonSelected(int nID);
    public ButtonSelected StoreSelectedCallback;

    void Awake()
    {
        selectedBtn.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(ButtonPressed);
    }

    void Start()
    {
        selectedOverlay.gameObject.SetActiveRecursively(false);
    }

    private void ButtonPressed(tk2dButton button)
    {
        if(StoreSelectedCallback == null)
        {
            Debug.Log("SelectedButton: missing callback function to the StoreList.");
            return;
        }
        StoreSelectedCallback.Invoke(selectedBtn.ID);
    }
    public void SetContent(string upgradeName, int id, PlayerCar car)
    {
        selectedBtn.ID = id;
        selectedBtn.SetText(upgradeName);

        // level indexes SpriteNamesOfUpgradeBar, so it must lie inside that array.
        int level = car.Upgrades[id];
        upgradeBar.spriteId = upgradeBar.GetSpriteIdByName(Constants.SpriteNamesOfUpgradeBar[level]);

        MaxUpgradeSpriteID = icon.GetSpriteIdByName(Constants.SpriteNamesOfMaxUpgrades[id]);        
        // Level 5 or more shows the max icon; level 4 still shows the regular one.
        if (level >= 5)
        {
            icon.spriteId = MaxUpgradeSpriteID;
        }
        else
        {
            icon.spriteId = icon.GetSpriteIdByName(Constants.SpriteNamesOfRegUpgrades[id]);
        }

        this.selectedOverlay.gameObject.SetActiveRecursively(false);
    }
}
