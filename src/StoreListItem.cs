/*
 * Row view for one car in StoreList. SetContent stores the car ID on the button and whether the
 * player owns the car, looks up the car sprite, tints it with the player's colours (grey when not
 * owned) and writes the car name into costTxt. A press goes through ButtonPressed to
 * StoreSelectedCallback with the stored ID. Select and Deselect differ only in the selected
 * background; both reset the button's own selection and show the owned sprites again from isOwned.
 */
using UnityEngine;

/// <summary>
/// Container Item for StoreList
/// </summary>
public class StoreListItem : ContainedObject
{
    public SelectedButton selectedBtn;

    public tk2dTextMesh costTxt;

    public tk2dSprite OwnedSprite;

    public tk2dSprite CarSprite;

    public tk2dSprite SeperatorSprite;

    public tk2dSprite SelectedBackground;

    public tk2dSprite OwnedFrameSprite;

    private bool isOwned;

    public void Select()
    {
        SelectedBackground.gameObject.SetActiveRecursively(true);
        selectedBtn.Deselect();
        OwnedFrameSprite.gameObject.SetActiveRecursively(isOwned);
        OwnedSprite.gameObject.SetActiveRecursively(isOwned);
    }

    public void Deselect()
    {
        SelectedBackground.gameObject.SetActiveRecursively(false);
        selectedBtn.Deselect();
        OwnedFrameSprite.gameObject.SetActiveRecursively(isOwned);
        OwnedSprite.gameObject.SetActiveRecursively(isOwned);
    }

    public delegate void ButtonSelected(string carID);
    public ButtonSelected StoreSelectedCallback;

    void Awake()
    {
        selectedBtn.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(ButtonPressed);
    }

    void Start()
    {
        // If SetContent ran earlier, this hides its owned sprite; the next Select or Deselect
        // restores it from isOwned.
        OwnedSprite.gameObject.SetActiveRecursively(false);
        OwnedFrameSprite.gameObject.SetActiveRecursively(false);
        SelectedBackground.gameObject.SetActiveRecursively(false);
    }

    private void ButtonPressed(tk2dButton button)
    {
        if (StoreSelectedCallback == null)
        {
            Debug.Log("SelectedButton: missing callback function to the StoreList.");
            return;
        }
        StoreSelectedCallback.Invoke(selectedBtn.sID);
    }
    public void SetContent(string carName, int cost, string id, bool bSelected, bool bOwned)
    {
        isOwned = bOwned;
        selectedBtn.sID = id;
        OwnedSprite.gameObject.SetActiveRecursively(bOwned);
        SelectedBackground.gameObject.SetActiveRecursively(false);

        DataCar dataCar = DataManager.Instance.GetCars().GetCar(id);
        CarSprite.spriteId = CarSprite.GetSpriteIdByName(dataCar.Sprite);
        PlayerCar playerCar = DataManager.Instance.GetPlayerCars().GetCar(id);
        // Colour components are divided by 256, so 128 becomes 0.5 and 255 about 0.996.
        if (playerCar != null)
            CarSprite.renderer.material.SetColor("_Color", new Color(playerCar.Colors[0] / 256.0f, playerCar.Colors[1] / 256.0f, playerCar.Colors[2] / 256.0f, 1));
        else
        {
            CarSprite.renderer.material.SetColor("_Color", new Color(0.5f, 0.5f,0.5f, 1));
        }
        costTxt.text = carName;
        costTxt.Commit();
    }

}
