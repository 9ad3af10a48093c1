/*
 * Shows and changes the upgrade levels of one player car. Initialize loads the car by ID and wires
 * the scroll list's selection to ButtonSelected. It also wires the Buy, Remove and Tune buttons to
 * OnClick with IDs 1, 2 and 3. A selection sets nCurrentButtonID, and UpdateDisplay then shows Buy
 * or Remove and the level ticks from car.Upgrades. Buy and Remove open a GUIManager confirm dialog
 * whose bring-up and dismiss callbacks lock and unlock input. Confirming changes the level in
 * memory, and OnBack writes the car back and saves it.
 */
using UnityEngine;

using EasyFramework;

using Extensions;

public class Screen_GarageUpgrade : IBaseScreen {
	/// <summary>
	/// Index into car.Upgrades and Constants.UPGRADE_NAMES for the selected upgrade. -1 means
	/// nothing is selected, and UpdateDisplay then hides Buy and Remove.
	/// </summary>
	private int nCurrentButtonID = -1;
	/// <summary>
	/// Levels stay in 0..5: buying stops at 5 and removing stops at 0.
	/// </summary>
	private const int nMaxUpgradeLevel = 5;
	
	private Vector2 dialogBuyPos = new Vector2( GUIManager.screenWidth *.5f, GUIManager.screenHeight *.45f );
	private Vector2 dialogSellPos = new Vector2( GUIManager.screenWidth *.5f, GUIManager.screenHeight *.45f );
	// UI Stuff
	public BaseButton moneyDisplay;
	public tk2dTextMesh hardMoneyText;
	public tk2dTextMesh softMoneyText;
	
	public tk2dSprite displayPart;
	public tk2dSprite displayMainDisplay;
	public tk2dTextMesh displayNamePrice;
	public tk2dTextMesh displayDescription;
	public tk2dTextMesh displayBenefits;
	
	public tk2dSprite displayProgressBar;
	public tk2dSprite[] displayLevelTicks;
	
	// TOP STATS - RELEVANT STATS, PIE GRAPHS, ETC?
	public tk2dTextMesh powerText;
	public tk2dTextMesh weightText;
	public tk2dTextMesh tractionText;
	
	public GameObject powerPie;
	public GameObject weightPie;
	public GameObject tractionPie;
	
	public tk2dSprite topBar;
	public tk2dSprite botBar;
	public tk2dTextMesh upgradeTitle;
	
	// Object Prefabs
	public SlicedButton button;
	public SelectedButton selectedBtn;
	private DataPlayerCars dataCars;
	private PlayerCar car;
	
	public tk2dTextMesh textMesh;
	public StoreListUpgrades scrollList;
	
	public Screen_GarageTuning tuningPrefab;
	private Screen_GarageTuning goTuning;
	
	// Buttons on the screen
	public BaseButton TuneButton;
	public BaseButton BuyButton;
	public BaseButton RemoveButton;
	
	private string selectedCarID;
	
	// Dialog stuff
	private DialogBoxDelegate dialogDelegate;
	/// <summary>
	/// Set by the bring-up callback and cleared by the dismiss callback. While it is true, OnClick
	/// opens no second dialog and OnBack dismisses the open one.
	/// </summary>
	private bool dialogIsUp;
	
	/// <summary>
	/// Reverses DialogOnBringUp, making every button and the scroll list respond again.
	/// </summary>
	public void DialogOnDismiss() {
		Debug.Log("GarageUpgrade: OnDismiss");
		dialogIsUp = false;
		TuneButton.bIsResponsive = true;
		BuyButton.bIsResponsive = true;
		RemoveButton.bIsResponsive = true;
		moneyDisplay.bIsResponsive = true;
		backButton.bIsResponsive = true;
		scrollList.UnlockList();
	}
	
	public void DialogOnBringUp() {
		Debug.Log("GarageUpgrade: OnBringUp");
		dialogIsUp = true;
		TuneButton.bIsResponsive = false;
		BuyButton.bIsResponsive = false;
		RemoveButton.bIsResponsive = false;
		moneyDisplay.bIsResponsive = false;
		backButton.bIsResponsive = false;
		
		scrollList.LockList();
	}
	
	/// <summary>
	/// Clamped increment: level 4 becomes 5, and 5 stays 5. UpdateDisplay then hides Buy at 5, and
	/// the list is redrawn to show the new level.
	/// </summary>
	public void DialogOnClickConfirmBuy() {
		AudioManager.Play("wrench");
		
		// Increment upgrade level
		int nValue = car.Upgrades[nCurrentButtonID];
		if( nValue < nMaxUpgradeLevel ) {
			nValue++;
		}
		car.Upgrades[nCurrentButtonID] = nValue;
		
		UpdateDisplay();
		
		scrollList.RedrawItems();
		
		GUIManager.Instance.Dialog_OnDismiss();
	}
	/// <summary>
	/// Clamped decrement: level 1 becomes 0, and 0 stays 0, after which UpdateDisplay hides Remove.
	/// </summary>
	public void DialogOnClickConfirmRemove() {
 		AudioManager.Play("confirm");
		// Decrement upgrade level
		int nValue = car.Upgrades[nCurrentButtonID];
		if( nValue > 0 ) {
			nValue--;
		}
		car.Upgrades[nCurrentButtonID] = nValue;
		
		UpdateDisplay();
		
		scrollList.RedrawItems();
		
		GUIManager.Instance.Dialog_OnDismiss();
	}
	
	public void DialogOnClickCancel() {
		AudioManager.Play("back_button");
		
		GUIManager.Instance.Dialog_OnDismiss();
	}
	
	/// <summary>
	/// selectedCarID must be set first because Initialize uses it to look up the car and to set up
	/// the scroll list. Calling Initialize(parent) alone leaves it null at that point.
	/// </summary>
	public void Initialize( IBaseScreen parent, string selectedCar ) {
		selectedCarID = selectedCar;
		Initialize(parent);
	}
	
	/// <summary>
	/// Needs Initialize to have run first, since it parents every display object under offset. It
	/// hides Buy, Remove and all level ticks until the next UpdateDisplay. Reading
	/// renderer.material gives each pie its own material instance, so these fixed shader values do
	/// not touch the shared material.
	/// </summary>
	public override void Start() {
		base.Start();
		
		BuyButton.gameObject.SetActiveRecursively (false);
		RemoveButton.gameObject.SetActiveRecursively (false);
		
		moneyDisplay.transform.parent = offset.transform;
		hardMoneyText.transform.parent = offset.transform;
		softMoneyText.transform.parent = offset.transform;
		displayPart.transform.parent = offset.transform;
		displayMainDisplay.transform.parent = offset.transform;
		displayNamePrice.transform.parent = offset.transform;
		displayDescription.transform.parent = offset.transform;
		displayBenefits.transform.parent = offset.transform;
		displayProgressBar.transform.parent = offset.transform;
		
		for( int i = 0; i < displayLevelTicks.Length; i++ ) {
			displayLevelTicks[i].transform.parent = offset.transform;
			displayLevelTicks[i].gameObject.SetActiveRecursively(false);
		}
		
		powerText.transform.parent = offset.transform;
		weightText.transform.parent = offset.transform;
		tractionText.transform.parent = offset.transform;
		
		powerPie.transform.parent = offset.transform;
		weightPie.transform.parent = offset.transform;
		tractionPie.transform.parent = offset.transform;
		
		powerPie.renderer.material.SetFloat("_Cutoff", .4f);
		powerPie.renderer.material.SetFloat("_Cutoff2", .50f);
		powerPie.renderer.material.SetColor("_Color2", Color.blue);
		
		weightPie.renderer.material.SetFloat("_Cutoff", .7f);
		weightPie.renderer.material.SetFloat("_Cutoff2", .8f);
		weightPie.renderer.material.SetColor("_Color2", Color.blue);
		
		tractionPie.renderer.material.SetFloat("_Cutoff", .23f);
		tractionPie.renderer.material.SetFloat("_Cutoff2", .6f);
		tractionPie.renderer.material.SetColor("_Color2", Color.red);
		
		topBar.transform.parent = offset.transform;
		botBar.transform.parent = offset.transform;
		
		upgradeTitle.transform.parent = offset.transform;
	}
	
	public void UpdateMoneyCounters() {
		if( hardMoneyText == null || softMoneyText == null ) {
			return;
		}
	}
	
	/// <summary>
	/// The isInited guard makes repeated calls harmless, so buttons and event handlers are not
	/// added twice.
	/// </summary>
	public override void Initialize( IBaseScreen parent ) {
		if( isInited ) {
			Debug.Log( "Screen_GaragePaint: already inited" );
			return;
		}
		
		base.Initialize( parent );
		
		dataCars = DataManager.Instance.GetPlayerCars();
		car = dataCars.GetCar(selectedCarID);
		
		UpdateMoneyCounters();
		
		// ButtonSelected becomes the list's selection callback, which is how a pick in the list
		// reaches UpdateDisplay.
		scrollList.Init( selectedCarID, new StoreListUpgrades.OnSelection( ButtonSelected ), car );
		scrollList.transform.parent = offset.transform;
		
		// These IDs must match the OnClick cases. The buttons use ButtonPressedEvent, unlike the
		// base back button's ButtonUpEvent.
		if( BuyButton != null ) {
			BuyButton.ID = 1;
			
			BuyButton.transform.parent = offset.transform;
			BuyButton.ButtonPressedEvent += OnClick;
			BuyButton.gameObject.SetActiveRecursively(false);
		}
		if( RemoveButton != null ) {
			RemoveButton.ID = 2;
			
			RemoveButton.transform.parent = offset.transform;
			RemoveButton.ButtonPressedEvent += OnClick;
			RemoveButton.gameObject.SetActiveRecursively(false);
		}
		if( TuneButton != null ) {
			TuneButton.ID = 3;
			
			TuneButton.transform.parent = offset.transform;
			TuneButton.ButtonPressedEvent += OnClick;
			TuneButton.gameObject.SetActiveRecursively(true);
		}
		
		dialogDelegate = new DialogBoxDelegate();
		
		UpdateDisplay();
		
		isInited = true;
	}
	
	/// <summary>
	/// offset is null until Initialize runs, so an enable before that does nothing. On return from
	/// the tuning screen, which cleared the selection, this re-reads the list's selected index and
	/// refreshes.
	/// </summary>
	public void OnEnable() {
		if( offset != null ) {
			offset.SetActiveRecursively( true );
			nCurrentButtonID = scrollList.GetSelectedIndex();
			UpdateDisplay();
		}
	}
	
	public override void Unload() {}
	
	public override void SceneUpdate() {}
	
	/// <summary>
	/// The car is written back and saved before the base call may destroy this screen. An open
	/// dialog is dismissed so that it does not stay up after leaving.
	/// </summary>
	public override void OnBack(tk2dButton button) {
		if( dataCars != null ) {
			if( car != null ) {
				dataCars.UpdateCar( car );
				DataManager.Instance.SavePlayerCars();
			}
		}
		if(dialogIsUp == true){
			GUIManager.Instance.Dialog_OnDismiss();
		}
		base.OnBack( button );
	}
	
	public void OnClick( tk2dButton button ) {
		AudioManager.Play("button_tap");
		
		BaseButton tButton = button as BaseButton;
		switch( tButton.ID ) {
		case 0:
			break;
		case 1:
			// Display buy dialog
			if(dialogIsUp == false){
				// Buy is only visible after UpdateDisplay saw a selection, so the index here is a
				// valid upgrade.
				dialogDelegate.SetupDelegate( "Upgrade " + Constants.UPGRADE_NAMES[nCurrentButtonID], "Do you really want to upgrade this part?", "Buy", "Cancel" );
				dialogDelegate.DialogConnectCallback( new DialogBoxDelegate.DialogCallbackType( DialogOnBringUp ), new DialogBoxDelegate.DialogCallbackType( DialogOnDismiss ), new DialogBoxDelegate.DialogCallbackType( DialogOnClickConfirmBuy ), new DialogBoxDelegate.DialogCallbackType( DialogOnClickCancel ) );
				GUIManager.Instance.SetupDialog( dialogBuyPos.x, dialogBuyPos.y, 450, 325, .1f, 0f, .35f, dialogDelegate, false);
				GUIManager.Instance.Dialog_BringUp();
			}
			break;
		case 2:
			if(dialogIsUp == false){
				dialogDelegate.SetupDelegate( "Remove " + Constants.UPGRADE_NAMES[nCurrentButtonID], "Do you really want to remove this part?", "Remove", "Cancel" );
				dialogDelegate.DialogConnectCallback( new DialogBoxDelegate.DialogCallbackType( DialogOnBringUp ), new DialogBoxDelegate.DialogCallbackType( DialogOnDismiss ), new DialogBoxDelegate.DialogCallbackType( DialogOnClickConfirmRemove ), new DialogBoxDelegate.DialogCallbackType( DialogOnClickCancel ) );
				GUIManager.Instance.SetupDialog( dialogSellPos.x, dialogSellPos.y, 450, 325, .1f, 0f, .35f, dialogDelegate, false);
				GUIManager.Instance.Dialog_BringUp();
			}
			break;
		case 3:
			// Clearing the selection lets OnEnable re-read it from the list when the tuning screen
			// returns here as its parent.
			nCurrentButtonID = -1;
			gameObject.SetActiveRecursively( false );
			
			goTuning = Instantiate( tuningPrefab ) as Screen_GarageTuning;
			goTuning.SetParent( this );	// make this screen the parent of the tuning screen
			goTuning.Initialize( this );
			goTuning.gameObject.transform.parent = gameObject.transform;
			goTuning.gameObject.SetActiveRecursively(true);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Called by the scroll list with the index of the chosen upgrade.
	/// </summary>
	private void ButtonSelected( int nID ) {
		AudioManager.Play("button_tap");
		
		nCurrentButtonID = nID;
		
		UpdateDisplay();
	}
	
	/// <summary>
	/// Example: level 3 shows both Buy and Remove and turns on ticks 0 to 2, with the rest off.
	/// Level 5 hides Buy, and level 0 hides Remove. Without a car, nothing changes.
	/// </summary>
	private void UpdateDisplay() {
		if( car == null ) {
			Debug.Log( "GarageUpgradeScreen: Car is null!" );
			return;
		}
		
		if( nCurrentButtonID == -1 ) {
			BuyButton.gameObject.SetActiveRecursively( false );
			RemoveButton.gameObject.SetActiveRecursively( false );
			return;
		}
		
		int nValue = car.Upgrades[nCurrentButtonID];
		
		if( nValue < nMaxUpgradeLevel ) {
			BuyButton.gameObject.SetActiveRecursively( true );
		}
		else {
			BuyButton.gameObject.SetActiveRecursively( false );
		}
		
		if( nValue > 0 ) {
			RemoveButton.gameObject.SetActiveRecursively( true );
		}
		else {
			RemoveButton.gameObject.SetActiveRecursively( false );
		}
		
		displayNamePrice.text = car.Name() + " / " + Constants.UPGRADE_NAMES[nCurrentButtonID];
		displayNamePrice.Commit();
		
		for( int i = 0; i < displayLevelTicks.Length; i++ ) {
			if( i < nValue ) {
				displayLevelTicks[i].gameObject.SetActiveRecursively(true);
			}
			else {
				displayLevelTicks[i].gameObject.SetActiveRecursively(false);
			}
		}
	}
}
