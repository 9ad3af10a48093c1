/*
 * Runs the garage screen, where the player picks a car from a scrolling list, buys or sells it
 * through a confirmation dialog, or opens the upgrade, paint and currency sub-screens. Initialize
 * loads the player's cars, builds two button containers and prepares a shared dialog. Start hides
 * the action buttons and wires them up. The buy, sell and sub-screen actions all read the
 * selectedID set by OnClickCar. The dialog callbacks turn every button's responsiveness off and on
 * again and lock or unlock the list, and dialogIsUp tracks whether the dialog is showing.
 */
using UnityEngine;

public class Screen_GarageMain : IBaseScreen 
{
	/// <summary>
	/// These values are stored in the buttons' ID fields in Start and read back by OnClick's
	/// switch; OnClick also handles the bare value 1 as sell.
	/// </summary>
	public enum BUTTON_PRESS_ID
	{
		UPGRADE_ID	= 2,
		PAINT_ID	= 3,
		RACE_ID		= 4,
		MONEY_ID	= 5,
		CAR_ID		= 6
	};
	//sub-screens
	public IBaseScreen[]			linkScreens;
	
	public GameObject 				garageDialog;
	
	public StoreList				scrollList;
	public BaseButtonComp 			carButton, filterButton, buyButton, sellButton, 
										paintButton, upgradeButton, raceButton;
	public GameObject 				carDisplay;
	public tk2dTextMesh				carNameText, carLevelText, carPriceText;
	public tk2dTextMesh 			powerText, weightText, tractionText;
	public GameObject				powerPie, weightPie, tractionPie;
	
	public tk2dSprite				checkerFlagTL, checkerFlagBR;
	public tk2dTextMesh 			garageTitle;
	public tk2dSprite				topBarObj, botBarObj;
	
    public BaseButton     			moneyDisplay;
	public tk2dTextMesh				moneySoftDisplay;
	public tk2dTextMesh				moneyHardDisplay;	
	
	private Screen_GarageUpgrade	goUpgrade;
	private Screen_GaragePaint		goPaint;
	private Screen_CurrencyStore	goCurrency;
		
	/// <summary>
	/// Both containers are created in Initialize. UpdateSelection keeps exactly one of them active:
	/// the car container for an owned car, the buy container otherwise.
	/// </summary>
	private GameObject				CarButtonContainer;
	private GameObject				BuyButtonContainer;
	
	private DataPlayerCars			playerCars;
	private DialogBoxDelegate		dialogDelegate;
	/// <summary>
	/// Both positions are the screen centre, taken from GUIManager's screen size when the field
	/// initializers run.
	/// </summary>
	private Vector2					dialogBuyPos = new Vector2	(GUIManager.screenWidth * 0.5f,
																(GUIManager.screenHeight * 0.5f));
	private Vector2					dialogSellPos = new Vector2	(GUIManager.screenWidth * 0.5f,
																(GUIManager.screenHeight * 0.5f));	
	
	private bool					dialogIsUp = false;
	
	/// <summary>
	/// AnimateScrollList flips this and isScrollMoving together each time the car button is
	/// pressed.
	/// </summary>
	private bool					isScrollOut = false;
	private bool					isScrollMoving = false;
	/// <summary>
	/// Starts as "0" and is replaced by the sID of each tapped list item.
	/// </summary>
	private string					selectedID = "0";	
	
	#region Dialog Callback
	/// <summary>
	/// Undoes DialogOnBringUp button for button, so both methods must name the same set of
	/// controls.
	/// </summary>
	public void DialogOnDismiss() {
		Debug.Log("GarageUpgrade: OnDismiss");
		dialogIsUp = false;	
		
		carButton.bIsResponsive = true;
		filterButton.bIsResponsive = true;
		buyButton.bIsResponsive = true;
		sellButton.bIsResponsive = true;
		paintButton.bIsResponsive = true;
		upgradeButton.bIsResponsive = true;
		raceButton.bIsResponsive = true;
        moneyDisplay.bIsResponsive = true;
		backButton.bIsResponsive = true;
		
		scrollList.UnlockList();
	}
	
	/// <summary>
	/// Blocks every screen control and the list while the dialog is open, so taps go only to the
	/// dialog.
	/// </summary>
	public void DialogOnBringUp() {
		Debug.Log("GarageUpgrade: OnBringUp");
		dialogIsUp = true;
		
		carButton.bIsResponsive = false;	
		filterButton.bIsResponsive = false;
		buyButton.bIsResponsive = false;
		sellButton.bIsResponsive = false;
		paintButton.bIsResponsive = false;
		upgradeButton.bIsResponsive = false;
		raceButton.bIsResponsive = false;
        moneyDisplay.bIsResponsive = false;
		backButton.bIsResponsive = false;
		
		scrollList.LockList();
	}
	
	/// <summary>
	/// UpdateSelection runs after the purchase is saved, so the selected car is now found as owned
	/// and the containers swap from the buy button to the owned-car buttons.
	/// </summary>
	public void DialogOnClickConfirmBuy() {
		AudioManager.Play("confirm");

		playerCars.BuyCar(selectedID);
		DataManager.Instance.SavePlayerCars();
		UpdateSelection();
		
		GUIManager.Instance.Dialog_OnDismiss();	
		UpdateMoneyCounters();
		
		scrollList.RedrawItems();
	}	
	
	/// <summary>
	/// Mirrors the buy path: after the sale GetCar returns null for the selection, so
	/// UpdateSelection brings the buy button back.
	/// </summary>
	public void DialogOnClickConfirmSell() {
		AudioManager.Play("confirm");

		playerCars.SellCar(selectedID);
		DataManager.Instance.SavePlayerCars();	
		UpdateSelection();
		
		GUIManager.Instance.Dialog_OnDismiss();
		UpdateMoneyCounters();
		
		scrollList.RedrawItems();
	}	
	
	public void DialogOnClickCancel() {
		AudioManager.Play("back_button");

		GUIManager.Instance.Dialog_OnDismiss();	
	}	
	#endregion
	
	/// <summary>
	/// Buy and sell get their own handlers. Upgrade, paint, race, money and car share OnClick and
	/// are told apart by the ID assigned here.
	/// </summary>
	public override void Start () 
	{	
		base.Start();
			
		buyButton.gameObject.SetActiveRecursively(false);
		sellButton.gameObject.SetActiveRecursively(false);	
		paintButton.gameObject.SetActiveRecursively(false);
		upgradeButton.gameObject.SetActiveRecursively(false);	
		raceButton.gameObject.SetActiveRecursively(false);
		
		buyButton.ButtonPressedEvent += OnClickBuy;
		sellButton.ButtonPressedEvent += OnClickSell;
		
		upgradeButton.ID		= (int)BUTTON_PRESS_ID.UPGRADE_ID;
		upgradeButton.ButtonPressedEvent += OnClick;
		
		paintButton.ID			= (int)BUTTON_PRESS_ID.PAINT_ID;
		paintButton.ButtonPressedEvent += OnClick;
		
		raceButton.ID			= (int)BUTTON_PRESS_ID.RACE_ID;
		raceButton.ButtonPressedEvent += OnClick;
		
		moneyDisplay.ID			= (int)BUTTON_PRESS_ID.MONEY_ID;
		moneyDisplay.ButtonPressedEvent += OnClick;
		
		carButton.transform.parent = offset.transform;
		carButton.ButtonPressedEvent += OnClick;
		carButton.ID			= (int)BUTTON_PRESS_ID.CAR_ID;

		filterButton.transform.parent = offset.transform;
		
		#region Title Parent
		garageTitle.transform.parent = offset.transform;
		#endregion
		
		#region Car Display Parent
		carDisplay.transform.parent = offset.transform;
		
		carNameText.transform.parent = offset.transform;
		carLevelText.transform.parent = offset.transform;
		carPriceText.transform.parent = offset.transform;
		
		checkerFlagTL.transform.parent = offset.transform;
		checkerFlagBR.transform.parent = offset.transform;
		#endregion
		#region Properties
		
		powerText.transform.parent = offset.transform;
		weightText.transform.parent = offset.transform;
		tractionText.transform.parent = offset.transform;
		
		powerPie.transform.parent = offset.transform;
		weightPie.transform.parent = offset.transform;
		tractionPie.transform.parent = offset.transform;
		// Each pie gets a fixed cutoff value here. The values are not derived from the selected
		// car.
		powerPie.renderer.material.SetFloat("_Cutoff",0.4f);
		weightPie.renderer.material.SetFloat("_Cutoff",0.7f);
		tractionPie.renderer.material.SetFloat("_Cutoff",0.23f);		
		#endregion
	
		
		// The containers exist only if Initialize ran before Start. Otherwise these buttons keep
		// their original parents.
		if(BuyButtonContainer) {
			buyButton.transform.parent = BuyButtonContainer.transform;
		}
		
		if(CarButtonContainer) {
			sellButton.transform.parent = CarButtonContainer.transform;
			paintButton.transform.parent = CarButtonContainer.transform;
			upgradeButton.transform.parent = CarButtonContainer.transform;
			raceButton.transform.parent = CarButtonContainer.transform;
		}	
	}
	
	public override void Initialize(IBaseScreen parent)
	{
		if(isInited) {
			Debug.Log("Screen_GarageMain: already inited");
			return;
		}
        	gameObject.name = "Screen GarageMain";
		defaultBackButtonPos = new Vector2(	GUIManager.screenWidth * 0.12f,
											GUIManager.screenHeight * 0.92f);
		
		// Every reparent onto offset in this method comes after this call.
		base.Initialize(parent); //important!
		
		moneyDisplay.transform.parent = offset.transform;
		moneyHardDisplay.transform.parent = offset.transform;
		moneySoftDisplay.transform.parent = offset.transform;		
		UpdateMoneyCounters();
		
		CarButtonContainer = new GameObject();
		CarButtonContainer.name = "CarButtonContainer";
		CarButtonContainer.transform.parent = offset.transform;
		
		BuyButtonContainer = new GameObject();
		BuyButtonContainer.name = "BuyButtonContainer";
		BuyButtonContainer.transform.parent = offset.transform;	

		topBarObj.transform.parent = offset.transform;
		botBarObj.transform.parent = offset.transform;

		// Called a second time after the bars are reparented. It only returns early when either
		// money text is missing.
		UpdateMoneyCounters();
		
		// OnClickCar becomes the list's item callback, which is how the selection reaches
		// selectedID.
		scrollList.Init(OnClickCar);
		scrollList.transform.parent = offset.transform;

		
		// The data is loaded before it is read, so playerCars holds the saved list.
		DataManager.Instance.LoadPlayerCars();
		playerCars = DataManager.Instance.GetPlayerCars();
		
		// Starts connected to the buy confirmation. OnClickBuy and OnClickSell reconnect it before
		// each showing, so the confirm callback always matches the button that was pressed.
		dialogDelegate = new DialogBoxDelegate();
		
		dialogDelegate.SetupDelegate("Title", "This is a message.", "Ok", "Cancel");	
		dialogDelegate.DialogConnectCallback(DialogOnBringUp, DialogOnDismiss, 
											DialogOnClickConfirmBuy, DialogOnClickCancel);
		
		GUIManager.Instance.SetupDialog(0, 0, 400, 300, 0.1f, 0, 0.4f, dialogDelegate);
		isInited = true;
	}
	
	public void UpdateMoneyCounters() {
		if(moneyHardDisplay == null || moneySoftDisplay == null) {
			return;
		}
	}
	
	/// <summary>
	/// Re-tints the car display from the selected car's stored colours. Each 0–256 channel is
	/// divided by 256, so 128 gives 0.5. If the car isn't owned, a fallback grey of 127/256 ≈ 0.496
	/// is used. Before Initialize, playerCars is null and nothing is tinted.
	/// </summary>
	public void OnEnable() {
		if (offset != null) {
			offset.SetActiveRecursively(true);
		}
		
		// Hidden on every enable; the next UpdateSelection decides which container shows.
		if (BuyButtonContainer != null) {
			BuyButtonContainer.gameObject.SetActiveRecursively(false);
		}

		if (playerCars != null)
		{
			var car = playerCars.GetCar(selectedID);
			
			if (car != null)
			{
				var carColor = new UnityEngine.Color(car.Colors[0] / 256.0f, car.Colors[1] / 256.0f, car.Colors[2] / 256.0f, 1f);
				carDisplay.renderer.material.SetColor("_Color" , carColor);
			}
			else
			{
				var carColor = new UnityEngine.Color(127 / 256.0f, 127 / 256.0f, 127 / 256.0f, 1f);
				carDisplay.renderer.material.SetColor("_Color", carColor);
			}
		}
	}
	
	#region Touch Events
    // Clicked the store button.
    public void OnClickBuy(tk2dButton button) 
	{
        AudioManager.Play("button_tap");	
		
		dialogDelegate.SetupDelegate("Buy Car", "Are you sure you want to spend MONEY?!", "Buy", "Cancel");	
		dialogDelegate.DialogConnectCallback(DialogOnBringUp, DialogOnDismiss, 
											DialogOnClickConfirmBuy, DialogOnClickCancel);
		
		GUIManager.Instance.SetupDialog(	dialogBuyPos.x, 
											dialogBuyPos.y, 
											400, 300, 0.1f, 0, 0.4f, dialogDelegate);
		GUIManager.Instance.Dialog_BringUp();
    }

	/// <summary>
	/// Connects DialogOnClickConfirmSell as the confirm callback in place of the buy confirmation.
	/// </summary>
	public void OnClickSell(tk2dButton button) 
	{
        AudioManager.Play("button_tap");
		
		dialogDelegate.SetupDelegate("Sell Car", "Are you sure you want to lose your car?", "Sell", "Cancel");	
		dialogDelegate.DialogConnectCallback(DialogOnBringUp, DialogOnDismiss, 
											DialogOnClickConfirmSell, DialogOnClickCancel);
		
		GUIManager.Instance.SetupDialog(	dialogSellPos.x, 
											dialogSellPos.y, 
											400, 300, 0.1f, 0, 0.4f, dialogDelegate);
		GUIManager.Instance.Dialog_BringUp();
	}
	
    // Clicked a car in the list.
	public void OnClickCar(tk2dButton button)
	{
        AudioManager.Play("button_tap");
		BaseButton buttonComp = button as BaseButton;
		selectedID = buttonComp.sID;
		
		var car = playerCars.GetCar(selectedID);
		if (car != null)
		{
			PlayerInfo.SelectedCarID = selectedID;
		
			var carColor = new UnityEngine.Color(car.Colors[0] / 256.0f, car.Colors[1] / 256.0f, car.Colors[2] / 256.0f, 1f);
			carDisplay.renderer.material.SetColor("_Color" , carColor);
		}
		
		DataCar dataCar = DataManager.Instance.GetCars().GetCar(selectedID);
		carNameText.text = dataCar.Name;
		carNameText.Commit();
		carPriceText.text = "$" + dataCar.iBaseCost.ToString();
		carPriceText.Commit();
		
		UpdateSelection();
	}
	
    // Back button to return to the previous screen.
	public override void OnBack( tk2dButton button )
	{
		// Dismisses an open dialog first, so its DialogOnDismiss runs before the screen closes.
		if(dialogIsUp) {
			GUIManager.Instance.Dialog_OnDismiss();	
		}
		TK2DScreenManager.Instance.CloseScreen();
	}
	
	// Every other button.
	public void OnClick(tk2dButton button)
	{
        AudioManager.Play("button_tap");
		BaseButton buttonComp = button as BaseButton;
		
		switch (buttonComp.ID)
		{
		case 1: // sell
			OnClickSell(button);
			break;
		case (int)BUTTON_PRESS_ID.UPGRADE_ID: // upgrade
            // Each sub-screen opens the same way: hide this screen, clone the prefab, link it back
            // here, initialize it, parent it under this object and activate it.
            gameObject.SetActiveRecursively(false);
            goUpgrade = Instantiate(linkScreens[0]) as Screen_GarageUpgrade;
            goUpgrade.SetParent(this);
            
            goUpgrade.Initialize(this, selectedID);
			goUpgrade.gameObject.transform.parent = gameObject.transform;
			
            goUpgrade.gameObject.SetActiveRecursively(true);
            break;													
        case (int)BUTTON_PRESS_ID.PAINT_ID: // paint
            gameObject.SetActiveRecursively(false);
            goPaint = Instantiate(linkScreens[1]) as Screen_GaragePaint;
            goPaint.SetParent(this);
            
            // Paint receives the owned car object, not the ID.
            goPaint.Initialize(this, playerCars.GetCar(selectedID));
			goPaint.gameObject.transform.parent = gameObject.transform;
            goPaint.gameObject.SetActiveRecursively(true);
            break;
        case (int)BUTTON_PRESS_ID.RACE_ID: // race
		   break;
		case (int)BUTTON_PRESS_ID.MONEY_ID: // money
            gameObject.SetActiveRecursively(false);
            goCurrency = Instantiate(linkScreens[3]) as Screen_CurrencyStore;
            goCurrency.SetParent(this);
            
            goCurrency.Initialize(this);
			goCurrency.gameObject.transform.parent = gameObject.transform;
            goCurrency.gameObject.SetActiveRecursively(true);
            break;
		case (int)BUTTON_PRESS_ID.CAR_ID:
			AnimateScrollList();
			break;
		default:
            break;			
		}
	}
	#endregion
	
	#region Extras
    public override void Update()
    {
        base.Update();
    }
	
	private void AnimateScrollList() {
			isScrollMoving = !isScrollMoving;
			isScrollOut = !isScrollOut;
	}
	
	/// <summary>
	/// Chooses the containers by ownership of selectedID. It must run only after Initialize has
	/// created both containers.
	/// </summary>
	private void UpdateSelection() {
		if(playerCars.GetCar(selectedID) == null) {
			CarButtonContainer.SetActiveRecursively(false);
			BuyButtonContainer.SetActiveRecursively(true);
		}
		else {
			CarButtonContainer.SetActiveRecursively(true);
			BuyButtonContainer.SetActiveRecursively(false);
		}
	}
	#endregion
	
	public override void SceneUpdate() { }
	public override void Unload() { }
	

}
