/*
 * Runs the garage screen, where the player browses cars, buys and sells them, and repaints owned
 * cars. The car list is built from the saved class filter toggles, sorted by price and handed to
 * CarScrollList, whose selection callback CarSelected loads the car model, fills the pie charts
 * and labels, and shows either the owned or the not-owned option group. Buy, sell and paint go
 * through dialogs whose click handlers change currency and player car data, save them, and refresh
 * the list. In paint mode the bars tween into view, and Update recolours the car every frame from
 * the hue slider and colour box. Initialize must run before TurnOn or ButtonClicked, because it
 * fetches the scroll list, loads the filter state and builds the reusable dialog info objects that
 * those methods use.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// GarageButton clicks arrive through ButtonClicked and list selections arrive through CarSelected.
/// Both work on the shared selected car ID and on dialog handles that are non-null only while a
/// dialog is open.
/// </summary>
public class GaragePanel : IBasePanel
{
    /// <summary>
    /// True while the car scroll list is shown. It and m_bDisplayFilters are only flipped by
    /// ToggleCarList and ToggleFilterPanel, which keep at most one of the two panels open.
    /// </summary>
    private bool m_bDisplayCars = true;
    /// <summary>
    /// Starts true so that the first ToggleFilterPanel call in Initialize flips it to false and
    /// pushes the filter panel off screen.
    /// </summary>
    private bool m_bDisplayFilters = true;
    /// <summary>
    /// Indexed by ButtonSprites. Initialize fills it from the car button only, so the filter button
    /// reuses the car button's sprite names. If the car button is unassigned, the entries stay
    /// null.
    /// </summary>
    private string[] CarButtonSpriteNames = new string[(int)ButtonSprites.Total];

    public UILabel m_pTipText;
    public UISprite m_pTipSprite;
    public PieChart m_PowerChart;
    public PieChart m_WeightChart;
    public PieChart m_TractionChart;
    public UIImageButton m_pCarImageButton;
    public UIImageButton m_pFilterImageButton;
    public GameObject m_pCarOptions;
    public GameObject m_pOwnedOptions;
    public GameObject m_pNotOwnedOptions;
    public GarageCarDisplay m_pCarDisplay;
    public UILabel m_pSelectedCarModelLabel;
    public UILabel m_pSelectedCarBrandLabel;
    public UILabel m_pSelectedCarClassLabel;
    public GameObject m_pFilterPanel;

    /// <summary>
    /// Every filter toggle found under the filter panel. Each one reports changes to
    /// OnFilterStateChange.
    /// </summary>
    private GarageFilterToggleState[] m_cToggleStates;
    /// <summary>
    /// One int per filter type, indexed by the type cast to int: 1 means on, 0 means off. Index 0
    /// is the owned-cars filter. PopulateCarScrollList treats class 0 as "all player cars", and the
    /// flag at index 0 decides whether owned cars are also listed under their class.
    /// </summary>
    private int[] m_iLocalFilterState;

    public GameObject m_pCarScrollListPanel;
    private CarScrollList m_pCarScrollList;

    //Data of cars in the game
    private DataCars m_pDataCars;
    //The data of the selected car
    private string m_sSelectedCarID;
    /// <summary>
    /// Catalogue entry for m_sSelectedCarID. It is set only by CarSelected and read by the buy,
    /// sell and paint dialogs for names, costs and analytics.
    /// </summary>
    private DataCar m_SelectedDataCar;

    /// <summary>
    /// The dialog info objects are built once in Initialize and reused. Titles and item names are
    /// overwritten just before each open.
    /// </summary>
    private TwoBtnNotificationDialogInfo m_PurchasePaintDialogInfo;
    /// <summary>
    /// Each IDialog handle is non-null while its dialog is open. ButtonClicked checks the handle so
    /// a dialog is not opened twice, and each click handler sets it back to null after closing.
    /// </summary>
    private IDialog m_PurchasePaintDialog;
    private PurchaseDialogInfo m_PurchaseDialogInfo;
    private IDialog m_PurchaseDialog;
    private SellDialogInfo m_SellDialogInfo;
    private IDialog m_SellDialog;
    private NotificationDialogInfo m_NotificationDialogInfo;
    private IDialog m_NotificationDialog;

    /// <summary>
    /// Result of selecting the saved car in Initialize. TurnOn hides both option groups when it is
    /// false.
    /// </summary>
    bool m_isNotFilteredOut = false;

    //we may sell a car in change menus, this is to flag that the player should be prompted to select a new car upon back
    private bool m_bDidSellCar;

    /** 
     *Garage paint related vars
     **/

    //for in and out
    public GameObject garageBar;

    //For The paint screen the old color of the car (so we can cancel and revert to the original paint)
    private Color mCarInitialColor;

    //for in and our
    private bool m_bIsPainting = false;

    //gameobjects to animate in and out
    public GameObject paintBox;
    /// <summary>
    /// Paint box and paint bar are the targets TogglePaint tweens between the in-view and
    /// out-of-view positions below.
    /// </summary>
    public GameObject paintBar;

    //Positions to animate to.
    public Vector3 m_vInViewBotPos;
    /// <summary>
    /// Off-screen bottom position, used both for the paint bar on exit and for the garage bar on
    /// entering paint mode.
    /// </summary>
    public Vector3 m_vOutViewBotPos;
    public Vector3 m_vInViewLeftPos;
    public Vector3 m_vOutViewLeftPos;
    /// <summary>
    /// On-screen bottom position for the paint bar, kept separate from the garage bar's in-view
    /// position.
    /// </summary>
    public Vector3 m_vInViewPaintBotPos;

    //the slider that dictates the current colors in the colorbox
    public UISlider m_pHueSelection;

    //The color picking manager
    private ColorBox m_pColorPicker;

    /// <summary>
    /// Owned-car record being painted. InitializePaint sets it; paint confirm and revert write its
    /// Colors and ColorSliders. It stays null when the selected car is not owned.
    /// </summary>
    private PlayerCar m_pPlayerCar;

    //the color of the car before changing it
    private Color m_cOldCarColor;

    //the current hue selected in the color picker
    private float m_fCurrentHue;
    /// <summary>
    /// When true, CarSelected reloads the car model even if the same ID is already displayed. It is
    /// raised by Initialize, TurnOn, TurnOff and HandleCarScreenReset, and cleared by the first
    /// CarSelected that has a car display.
    /// </summary>
    bool m_bCarRequiresReset = true;

    public GaragePanel()
    {
    }

    //after the tween finishes
    private void BotTweenFinished()
    {
    }

    /// <summary>
    /// Every frame this keeps the colour box's active state in step with paint mode. While
    /// painting, it pushes the hue slider into the picker and tints the player car live, so the car
    /// shows the picked colour before any purchase.
    /// </summary>
    public override void Update()
    {
        base.Update();

        // If we're pinting the car, we want the colorbox to the the pressed sprite as well.
        if (m_pColorPicker != null)
        {
            m_pColorPicker.Active = m_bIsPainting;
        }

        //if the color box isnt null and the hue selection isnt null we actually paint the car
        //(if there is a car)
        if (m_bIsPainting && m_pHueSelection != null && m_pColorPicker != null)
        {
            // The slider value is stored as the current hue first, so the picker and the material
            // below read the same value.
            m_fCurrentHue = m_pHueSelection.sliderValue;
            m_pColorPicker.SetHue(m_fCurrentHue);
            // The shader property is set from the picker's own hue after SetHue, so the swatch
            // redraws for the new hue.
            m_pColorPicker.renderer.material.SetFloat("_Hue", m_pColorPicker.fHue);

            CarBigController pPlayerCar = CarLoader.Get().PlayerCarController();
            if (pPlayerCar != null)
            {
                // The three-argument Color has alpha 1, so any alpha in the picker colour is
                // dropped for the car frame.
                pPlayerCar.SetFrameColor(new Color(m_pColorPicker.mColor.r, m_pColorPicker.mColor.g, m_pColorPicker.mColor.b), true);
            }
        }
        // Refreshing the readout every frame lets currency changes made anywhere appear without an
        // explicit label update.
        UpdateCurrencyLabel(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
    }

    /// <summary>
    /// Prepares paint mode for the stored selected car. If that car is not owned it returns at
    /// once, leaving m_pPlayerCar null and the picker untouched.
    /// </summary>
    private void InitializePaint()
    {
        m_pPlayerCar = DataManager.Instance.GetPlayerCars().GetCar(PlayerInfo.SelectedCarID);
        if (m_pPlayerCar == null)
        {
            return;
        }

        // Picker is looked up under this panel each time paint mode opens.
        m_pColorPicker = GetComponentInChildren<ColorBox>();

        float fHue = 0;
        float fSat = 0;
        float fLum = 0;

        // Stored colour channels are 0 to 255 integers and are divided by 255 into Unity's 0 to 1
        // range. For example, 255, 128, 0 becomes 1, about 0.502, 0. TogglePaint restores this
        // colour when leaving paint mode.
        mCarInitialColor = new Color(m_pPlayerCar.Colors[0] / 255f,
                                       m_pPlayerCar.Colors[1] / 255f,
                                       m_pPlayerCar.Colors[2] / 255f, 1f);

        // Stored slider order is hue, saturation, luminance.
        fHue = m_pPlayerCar.ColorSliders[0];
        fSat = m_pPlayerCar.ColorSliders[1];
        fLum = m_pPlayerCar.ColorSliders[2];

        m_pHueSelection.sliderValue = fHue;
        // The picker takes hue, luminance, saturation in that argument order, so the saved values
        // are passed reordered.
        m_pColorPicker.Initialize(fHue, fLum, fSat);
    }

    //explicit initialize for main menu
    public override void Initialize(PanelManager pPanelManager)
    {
        // Every panel setup step here repeats on each Initialize call. The flags reset so the next
        // CarSelected reloads the car model.
        base.Initialize(pPanelManager);
        m_bCarRequiresReset = true;
        BringInTopBar(true, true);
        BringInBottomBar();
        RemoveTip();

        m_bDisplayCars = true;

        // Initialize our button text.
        if (m_pCarImageButton != null)
        {
            // Indices 0, 1 and 2 match ButtonSprites Hover, Pressed and Normal. The toggles later
            // swap between the Pressed and Normal entries.
            CarButtonSpriteNames[0] = m_pCarImageButton.hoverSprite;
            CarButtonSpriteNames[1] = m_pCarImageButton.pressedSprite;
            CarButtonSpriteNames[2] = m_pCarImageButton.normalSprite;
        }

        m_sSelectedCarID = PlayerInfo.SelectedCarID;

        // Every GarageButton child is given this panel. Null entries are skipped.
        GarageButton[] pButtons = gameObject.GetComponentsInChildren<GarageButton>();
        for (int i = 0; i < pButtons.Length; i++)
        {
            if (pButtons[i] != null)
            {
                pButtons[i].Initialize(this);
            }
        }

        //keep the thingy from turnin on
        NGUITools.SetActive(m_pOwnedOptions, false);
        NGUITools.SetActive(m_pNotOwnedOptions, false);

        m_pCarScrollList = gameObject.GetComponentInChildren<CarScrollList>();
        // CarSelected is registered as the list's selection callback, so picking a row runs the
        // same path as selecting a car in code.
        m_pCarScrollList.Initialize(new CarScrollList.CarSelectedCallback(CarSelected));

        //scan for filters?
        ToggleFilterPanel();
        m_cToggleStates = m_pFilterPanel.GetComponentsInChildren<GarageFilterToggleState>();
        m_iLocalFilterState = StatsManager.Instance.GetFilterSelection();
        foreach (GarageFilterToggleState pToggle in m_cToggleStates)
        {
            pToggle.Initialize(OnFilterStateChange);
            // Each toggle is restored from the saved selection, indexed by its type. The saved
            // array must therefore have a slot for every filter type.
            if (m_iLocalFilterState[(int)pToggle.m_Type] == 1)
            {
                pToggle.IsOn = true;
            }
            else
            {
                pToggle.IsOn = false;
            }
        }
        bool bAtleastOneFilter = false;

        // The catalogue must be loaded before CarSelected runs, since CarSelected reads
        // m_pDataCars.
        m_pDataCars = DataManager.Instance.GetCars();

        for (int i = 0; i < m_iLocalFilterState.Length; i++)
        {
            if (m_iLocalFilterState[i] == 1)
            {
                bAtleastOneFilter = true;
            }
        }
        //Set car data
        m_isNotFilteredOut = m_pCarScrollList.SelectCar(m_sSelectedCarID);

        m_pCarScrollList.Reposition();
        // This flips m_bDisplayCars from the true set above to false, so the scroll list starts
        // turned off.
        ToggleCarList();

        //Paint
        m_PurchasePaintDialogInfo = new TwoBtnNotificationDialogInfo();
        // The title is left empty here and filled with the paint price in ButtonClicked before
        // each open.
        m_PurchasePaintDialogInfo.Initialize(string.Empty,
                                 "YES",
                                 "CANCEL",
                                 PurchasePaintDialogClick);

        //Purchase car
        m_PurchaseDialogInfo = new PurchaseDialogInfo();
        m_PurchaseDialogInfo.Initialize("BUY",
                                       "Are you sure you want to buy",
                                       "BUY",
                                       "CANCEL",
                                       PurchaseDialogButtonClicked);

        //SELL
        m_SellDialogInfo = new SellDialogInfo();
        m_SellDialogInfo.Initialize("SELL",
                                   "Are you sure you want to sell",
                                   "YES",
                                   "NO",
                                   SellDialogButtonClicked);
        //NOTIFICATION
        m_NotificationDialogInfo = new NotificationDialogInfo();
        // The title is filled by whichever handler opens the notification.
        m_NotificationDialogInfo.Initialize(string.Empty,
                                            NotificationDialogButtonClicked);

        //Update labels
        UpdateCurrencyLabel(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
        // If no filter is on, CarSelected is called directly with null. It then falls back to the
        // saved car ID, so the labels and model are still set up.
        if (bAtleastOneFilter == false)
        {
            CarSelected(null);
        }

        // The first-time guide appears only until FirstTimeCallback marks the car shop event as
        // done.
        if (!InfoGuideManager.Instance.IsFirstTimeEventDone(Constants.FirstTimeEvents.CarShop))
        {
            InfoGuideManager.Instance.DisplayFirstTimeEvent(Constants.FirstTimeEvents.CarShop, FirstTimeCallback);
        }
    }

    void FirstTimeCallback()
    {
        InfoGuideManager.Instance.SetFirstTimeEventDone(Constants.FirstTimeEvents.CarShop);
    }

    //adds instances of the car prefab to the car scroll list
    private void PopulateCarScrollList(int classNum, bool playerCarsActive)
    {
        // The three lists are appended together for every car, so index i in each one describes
        // the same entry.
        DataPlayerCars playerCarsData = DataManager.Instance.GetPlayerCars();
        BetterList<DataCar> container = new BetterList<DataCar>();
        BetterList<bool> isOwned = new BetterList<bool>();

        BetterList<int> prices = new BetterList<int>();

        //if both filters are off add all player cars
        if (classNum == 0)
        {
            // Class 0 is the owned filter. Every non-null player car slot is added as owned,
            // priced at its current value, whatever its class.
            for (int i = 0; i < playerCarsData.PlayerCars.Length; i++)
            {
                if (playerCarsData.PlayerCars[i] != null)
                {
                    container.Add(playerCarsData.PlayerCars[i].dCar);
                    isOwned.Add(true);
                    prices.Add(playerCarsData.PlayerCars[i].GetCurrentPrice());
                }
            }
        }

        //Adds all cars of the specified class
        if (classNum != 0)
        {
            // For a real class, unowned catalogue cars are listed at base cost. An owned car of
            // that class is listed, from its player record, only when the owned filter is off, so
            // a car already added by class 0 does not appear twice.
            DataCar[] classCars = m_pDataCars.GetCars(classNum);

            if (classCars != null)
            {
                foreach (DataCar car in classCars)
                {
                    if (car == null)
                    {
                        continue;
                    }

                    if (ValidNotOwnedCar(playerCarsData, car.ID))
                    {
                        container.Add(car);
                        isOwned.Add(false);
                        prices.Add(car.iBaseCost);
                    }
                    else if (!playerCarsActive)
                    {
                        // A player record is matched by its catalogue car's ID, and its current
                        // price is listed rather than the base cost.
                        for (int count = 0; count < playerCarsData.PlayerCars.Length; count++)
                        {
                            if (playerCarsData.PlayerCars[count] != null && playerCarsData.PlayerCars[count].dCar.ID == car.ID)
                            {
                                container.Add(playerCarsData.PlayerCars[count].dCar);
                                isOwned.Add(true);
                                prices.Add(playerCarsData.PlayerCars[count].GetCurrentPrice());
                            }
                        }
                    }
                }
            }
        }

        // The lists are copied into arrays so they can be sorted in place. The three sizes are
        // equal because each add appends to all three.
        DataCar[] carData = new DataCar[container.size];
        int[] priceData = new int[prices.size];
        bool[] carDataOwned = new bool[isOwned.size];

        for (int count = 0; count < isOwned.size; ++count)
        {
            carData[count] = container[count];
            carDataOwned[count] = isOwned[count];
            priceData[count] = prices[count];
        }

        // Selection sort on price; cars, owned flags and prices are swapped together.
        int numPrices = priceData.Length;
        int j, pass, lowIndex;

        // This is an ascending selection sort on price, and each swap moves car, owned flag and
        // price together. Example: prices 300, 100, 200. On pass j = 0 the lowest is found at
        // index 1 and swapped in, giving 100, 300, 200. On pass j = 1 the swap gives 100, 200,
        // 300.
        for (j = 0; j < numPrices; j++)
        {
            lowIndex = j;
            for (pass = j + 1; pass < numPrices; pass++)
            {
                int iCompare = priceData[pass];
                int iLowest = priceData[lowIndex];
                if (iCompare < iLowest)
                {
                    lowIndex = pass;
                }
            }
            if (lowIndex != j)
            {
                swap(ref carData, j, lowIndex);
                swap(ref carDataOwned, j, lowIndex);
                int iPrice = priceData[j]; priceData[j] = priceData[lowIndex]; priceData[lowIndex] = iPrice;
            }
        }

        // Cars are appended in sorted order. Each call sorts only its own filter's cars, so when
        // several filters are on, the list is ordered within each filter group, not across groups.
        for (int count = 0; count < numPrices; ++count)
        {
            DataCar car = carData[count];
            if (car != null)
            {
                m_pCarScrollList.AddCar(car, carDataOwned[count]);
            }
        }
    }


    /// <summary>
    /// In-place swap used by the price sort to keep the car array aligned with the price array.
    /// </summary>
    void swap(ref DataCar[] array, int index1, int index2)
    {
        DataCar tmp = array[index1]; array[index1] = array[index2]; array[index2] = tmp;
    }
    void swap(ref bool[] array, int index1, int index2)
    {
        bool tmp = array[index1]; array[index1] = array[index2]; array[index2] = tmp;
    }

    /// <summary>
    /// Returns false as soon as a non-null player car has the given ID, and true otherwise,
    /// including when the player owns no cars.
    /// </summary>
    bool ValidNotOwnedCar(DataPlayerCars pCars, string checkCarID)
    {
        for (int count = 0; count < pCars.PlayerCars.Length; ++count)
        {
            if (pCars.PlayerCars[count] == null)
            {
                continue;
            }

            if (pCars.PlayerCars[count].ID.Equals(checkCarID))
            {
                return false;
            }
        }

        return true;
    }

    //handle the filters clicking
    private void OnFilterStateChange(GarageFilterToggleState.FilterType type, bool isOn)
    {
        //Application and handle the filter
        if (isOn)
        {
            // The toggle's type, cast to int, is the index into the saved filter array.
            m_iLocalFilterState[(int)type] = 1;
        }
        else
        {
            m_iLocalFilterState[(int)type] = 0;
        }
        // The list is cleared and rebuilt from scratch for every active filter in index order.
        // Each PopulateCarScrollList call appends to what earlier filters added.
        m_pCarScrollList.ClearList();
        for (int j = 0; j < m_iLocalFilterState.Length; j++)
        {
            if (m_iLocalFilterState[j] == 1)
            {
                // The owned filter's flag is passed so class populating can skip owned cars that
                // class 0 already listed.
                PopulateCarScrollList(j, m_iLocalFilterState[0] == 1);
            }
        }

        //Save the filter state
        StatsManager.Instance.SetFilterSelection(m_iLocalFilterState);
        StatsManager.Instance.Save();

    }

    //async initialization
    public override IEnumerator AsyncInit()
    {
        // No asynchronous setup: this waits one frame and finishes.
        yield return null;
    }

    //update currency labels
    private void UpdateCurrencyLabel(float soft, float hard)
    {
        // The cast truncates fractional currency, so 99.9 shows as 99.
        UpdateMoneyReadout((int)soft, (int)hard);
    }

    /*********************************
     * dialog clicks
     * ******************************/
    private void PurchasePaintDialogClick(int nButton)
    {
        // Button 0 confirms and button 1 cancels. The car is looked up by the selected ID to get
        // its paint cost.
        DataCar car = DataManager.Instance.GetCars().GetCar(m_sSelectedCarID);
        switch (nButton)
        {
            //confirm
            case 0:
                AudioManager.Play("button_press_positive");
                //If you have enough hard, can complete purchase
                if (StatsManager.Instance.HardCurrency >= car.iPaintCost)
                {
                    //save new color
                    if (m_pColorPicker != null)
                    {
                        // The picked colour becomes the initial colour before TogglePaint runs.
                        // Leaving paint mode writes the initial colour back to the car, so this
                        // makes the exit apply the new paint instead of reverting it.
                        mCarInitialColor = new Color(m_pColorPicker.mColor.r, m_pColorPicker.mColor.g, m_pColorPicker.mColor.b, 1f);
                    }

                    //Fix state
                    TogglePaint();
                    //Send DataManager changes
                    OnPaintConfirm();
                    //Update list
                    m_pCarScrollList.UpdateData();

                    // Paint-car achievement is triggered with a value of 1 and the achievements
                    // are saved at once.
                    Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { Achievements.TriggerID.ePaintCar }, 1f));
                    DataManager.Instance.SaveAchievements();
                }
                else
                {
                    // The title is set only when no notification is open. The dialog is opened and
                    // the handle replaced in either case.
                    if (m_NotificationDialog == null)
                    {
                        m_NotificationDialogInfo.m_sTitle = "Not enough SC.";
                    }
                    m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
                }

                break;
            //cancel
            case 1:
                // Cancel resets the slider and picker to the car's saved slider values but stays
                // in paint mode, so the live tint in Update follows the reset picker.
                AudioManager.Play("negative2");
                if (m_pColorPicker != null && m_pPlayerCar != null)
                {
                    float fHue = m_pPlayerCar.ColorSliders[0];
                    float fSat = m_pPlayerCar.ColorSliders[1];
                    float fLum = m_pPlayerCar.ColorSliders[2];

                    m_pHueSelection.sliderValue = fHue;
                    m_pColorPicker.Initialize(fHue, fLum, fSat);
                }
                break;
        }

        // The paint dialog is closed for any button value, including values other than 0 and 1.
        m_pPanelManager.CloseDialog(m_PurchasePaintDialog);
        m_PurchasePaintDialog = null;
    }

    private void NotificationDialogButtonClicked(int nButton)
    {
        // Any button closes the notification and clears its handle, so the next opener sets a
        // fresh title.
        AudioManager.Play("button_tap");
        m_pPanelManager.CloseDialog(m_NotificationDialog);
        m_NotificationDialog = null;
    }

    private void SellDialogButtonClicked(int nButton)
    {
        DataPlayerCars playerCarsData = DataManager.Instance.GetPlayerCars();
        switch (nButton)
        {
            //confirm
            case 0:
                AudioManager.Play("button_tap");
                // The flag makes GoBack take the HandleClick path once after a sale.
                m_bDidSellCar = true;
                StatsManager.Instance.CarsOwned -= 1;
                // The payout is 75% of the current price, rounded. For example, 1000 gives 750 and
                // 1001 gives 750.75, which rounds to 751. The price is read before SellCar removes
                // the car.
                StatsManager.Instance.SoftCurrency += Mathf.RoundToInt(playerCarsData.GetCar(m_sSelectedCarID).GetCurrentPrice() * 0.75f);

                Analytics.LogEvent("Garage_SellCar_" + m_SelectedDataCar.Sprite, "Session", FuriousSoaring.PlaySessionID.ToString());

                playerCarsData.SellCar(m_sSelectedCarID);
                DataManager.Instance.SavePlayerCars();
                // The display's colour is refreshed from the current player car controller after
                // the sale.
                m_pCarDisplay.UpdateColor(CarLoader.Get().PlayerCarController());

                m_pCarScrollList.UpdateData();
                // The list is refreshed first so SelectSoldCar works on data that no longer
                // includes the sold car.
                m_pCarScrollList.SelectSoldCar(m_sSelectedCarID);
                m_pCarScrollList.Reposition();
                StatsManager.Instance.Save();

                break;
            //cancel
            case 1:
                AudioManager.Play("negative2");
                break;
        }

        m_pPanelManager.CloseDialog(m_SellDialog);
        m_SellDialog = null;
    }

    private void PurchaseDialogButtonClicked(int nButton)
    {
        DataCar car = DataManager.Instance.GetCars().GetCar(m_sSelectedCarID);
        switch (nButton)
        {
            //confirm
            case 0:
                //If you have enough soft, can complete purchase
                if (StatsManager.Instance.SoftCurrency >= car.iBaseCost)
                {
                    AudioManager.Play("purchase_car2");

                    Analytics.LogEvent("Garage_BuyCar_" + m_SelectedDataCar.Sprite, "Session", FuriousSoaring.PlaySessionID.ToString());
                    // The owned count rises before the achievement below, which receives the new
                    // total as its value.
                    StatsManager.Instance.CarsOwned += 1; 
                    StatsManager.Instance.SoftCurrency -= car.iBaseCost;

                    UpdateCurrencyLabel(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
                    DataPlayerCars playerCarData = DataManager.Instance.GetPlayerCars();
                    // The car is added to the player's cars and saved before the list refreshes,
                    // so the new row shows as owned.
                    playerCarData.BuyCar(m_sSelectedCarID);
                    DataManager.Instance.SavePlayerCars();
                    m_pCarScrollList.UpdateData();
                    m_pCarScrollList.SelectBoughtCar(m_sSelectedCarID);
                    m_pCarScrollList.Reposition();
                    Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { Achievements.TriggerID.eAllCarOwned }, (float)StatsManager.Instance.CarsOwned));
                    DataManager.Instance.SaveAchievements();
                }
                else
                {//display not enough money notification
                    AudioManager.Play("negative2");
                    if (m_NotificationDialog == null)
                    {
                        m_NotificationDialogInfo.m_sTitle = "Not enough money.";
                    }
                    m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
                }
                break;
            //cancel
            case 1:
                AudioManager.Play("negative2");
                break;
        }

        // The purchase dialog is closed and its handle cleared for every button value.
        m_pPanelManager.CloseDialog(m_PurchaseDialog);
        m_PurchaseDialog = null;
    }

    private void ToggleFilterPanel()
    {
        // Opening the filters first closes the car list, so the two panels never overlap. The
        // panel is shown at x = 0 and hidden at x = -1000, keeping its y and z.
        m_bDisplayFilters = !m_bDisplayFilters;

        //display filters
        if (m_bDisplayFilters)
        {
            //close cars panel if its open
            if (m_bDisplayCars)
            {
                // The call cannot loop: ToggleCarList only calls back into ToggleFilterPanel when
                // opening, and here it is closing.
                ToggleCarList();
            }
            Vector3 vPos = m_pFilterPanel.transform.localPosition;
            m_pFilterPanel.transform.localPosition = new Vector3(0, vPos.y, vPos.z);
        }
        //Push filters away, not necessary but clean
        else
        {
            Vector3 vPos = m_pFilterPanel.transform.localPosition;
            m_pFilterPanel.transform.localPosition = new Vector3(-1000, vPos.y, vPos.z);
        }

        if (m_pFilterImageButton != null)
        {
            if (m_bDisplayFilters)
            {
                // Hover and normal both use the Pressed sprite while the panel is open, so the
                // button looks held down. The target sprite is updated at once rather than on the
                // next hover.
                m_pFilterImageButton.hoverSprite = CarButtonSpriteNames[(int)ButtonSprites.Pressed];
                m_pFilterImageButton.normalSprite = CarButtonSpriteNames[(int)ButtonSprites.Pressed];
            }
            else
            {
                m_pFilterImageButton.hoverSprite = CarButtonSpriteNames[(int)ButtonSprites.Normal];
                m_pFilterImageButton.normalSprite = CarButtonSpriteNames[(int)ButtonSprites.Normal];
            }
            m_pFilterImageButton.target.spriteName = m_pFilterImageButton.normalSprite;
        }
    }

    private void ToggleCarList()
    {
        // Mirrors ToggleFilterPanel. Opening the car list closes the filters first, and the list
        // is turned on or off through CarScrollList.
        m_bDisplayCars = !m_bDisplayCars;

        //display cars panel
        if (m_bDisplayCars)
        {
            //displaying the car panel so close the fitler one
            if (m_bDisplayFilters)
            {
                ToggleFilterPanel();
            }

            m_pCarScrollList.TurnOn();
        }
        else
        {
            m_pCarScrollList.TurnOff();
        }

        if (m_pCarImageButton != null)
        {
            if (m_bDisplayCars)
            {
                // Same sprite rule as the filter button: Pressed while open, Normal while closed.
                m_pCarImageButton.hoverSprite = CarButtonSpriteNames[(int)ButtonSprites.Pressed];
                m_pCarImageButton.normalSprite = CarButtonSpriteNames[(int)ButtonSprites.Pressed];
            }
            else
            {
                m_pCarImageButton.hoverSprite = CarButtonSpriteNames[(int)ButtonSprites.Normal];
                m_pCarImageButton.normalSprite = CarButtonSpriteNames[(int)ButtonSprites.Normal];
            }
            m_pCarImageButton.target.spriteName = m_pCarImageButton.normalSprite;
        }
    }

    public void CarSelected(string carID)
    {
        // A null ID falls back to the saved selected car, and an empty one falls back to the ID
        // "1".
        if (carID == null)
        {
            carID = PlayerInfo.SelectedCarID;
        }

        if (String.IsNullOrEmpty(carID))
        {
            carID = "1";
        }

        m_sSelectedCarID = carID;
        DataPlayerCars playerCarData = DataManager.Instance.GetPlayerCars();
        // The car is non-null only when the player owns it. Unowned cars are described by the
        // catalogue entry alone.
        PlayerCar car = playerCarData.GetCar(carID);
        m_SelectedDataCar = m_pDataCars.GetCar(carID);

        GeneralCarFunctions.UpdatePieCharts(m_SelectedDataCar, car, ref m_PowerChart, ref m_WeightChart, ref m_TractionChart);

        bool bExitEarly = false;

        if (m_pCarDisplay)
        {
            // The model reload is skipped only when no reset is pending, the display already shows
            // this ID, and a player car controller exists. Without a car display, the model is
            // reloaded on every selection.
            if (!m_bCarRequiresReset
                && m_pCarDisplay.CurrentSelectedCarID == m_sSelectedCarID
                && m_sSelectedCarID != null
                && CarLoader.Get().PlayerCarController() != null)
            {
                bExitEarly = true;
            }
            m_bCarRequiresReset = false;
            m_pCarDisplay.SetCarData(car, m_SelectedDataCar);
        }

        //set text info in display
        if (car != null)
        {
            // Owned cars show their current class level. Unowned cars show the catalogue base
            // class.
            m_pSelectedCarClassLabel.text = "Class " + car.classLvl;
        }
        else
        {
            m_pSelectedCarClassLabel.text = "Class " + m_SelectedDataCar.iBaseClassNumber;
        }
        m_pSelectedCarBrandLabel.text = m_SelectedDataCar.CarManufacturer;
        m_pSelectedCarModelLabel.text = m_SelectedDataCar.CarModel;

        //turn off older player car
        if (!bExitEarly)
        {
            // The old model is hidden and its data reset before loading the new one. OnLoadStatus
            // finishes the setup once loading reports success.
            CarLoader.Get().HideCar(CarLoader.Car.Player1);
            CarLoader.Get().ResetCarData(CarLoader.Car.Player1);
            CarLoader.Get().LoadPlayerCar(m_SelectedDataCar.Sprite, OnLoadStatus);
        }

        CarBigController newPlayerCar = CarLoader.Get().PlayerCarController();
        if (newPlayerCar != null)
        {
            // Wheel effects are stopped on whatever player car controller exists at this point.
            newPlayerCar.StopRightWheelPFX(true);
            newPlayerCar.StopLeftWheelPFX(true);
        }
        if (car != null)
        {
            NGUITools.SetActive(m_pOwnedOptions, true);
            NGUITools.SetActive(m_pNotOwnedOptions, false);
            // Only an owned car becomes the saved selection. Browsing unowned cars leaves
            // PlayerInfo.SelectedCarID unchanged.
            PlayerInfo.SelectedCarID = carID;
        }
        else
        {
            NGUITools.SetActive(m_pOwnedOptions, false);
            NGUITools.SetActive(m_pNotOwnedOptions, true);
        }
    }

    public void OnLoadStatus(string bundleName, System.Object data, int state)
    {
        // Only state 1 continues. Any other state is ignored.
        if (state != 1)
        {
            return;
        }

        if (m_pCarDisplay)
        {
            CarBigController carController = CarLoader.Get().PlayerCarController();
            // The freshly loaded controller is handed to the display, and reflection is turned on
            // for it.
            m_pCarDisplay.SetCarController(carController);
            carController.EnableReflection(true, true);
        }
    }

    //confirming the paint selection, send to datamanager
    public void OnPaintConfirm()
    {
        // Each channel is scaled to 0 to 255, truncated, then clamped. For example, 0.5 gives 127,
        // 1.2 gives 306 which clamps to 255, and -0.1 gives -25 which clamps to 0.
        m_pPlayerCar.Colors[0] = Mathf.Min((int)(m_pColorPicker.mColor.r * 255f), 255);
        m_pPlayerCar.Colors[0] = Mathf.Max(m_pPlayerCar.Colors[0], 0);

        m_pPlayerCar.Colors[1] = Mathf.Min((int)(m_pColorPicker.mColor.g * 255f), 255);
        m_pPlayerCar.Colors[1] = Mathf.Max(m_pPlayerCar.Colors[1], 0);

        m_pPlayerCar.Colors[2] = Mathf.Min((int)(m_pColorPicker.mColor.b * 255f), 255);
        m_pPlayerCar.Colors[2] = Mathf.Max(m_pPlayerCar.Colors[2], 0);

        // Stored slider index 0 comes from the hue slider, index 1 from picker slider 1, and index
        // 2 from picker slider 0.
        m_pPlayerCar.ColorSliders[0] = m_pHueSelection.sliderValue;
        m_pPlayerCar.ColorSliders[1] = m_pColorPicker.m_pSliders[1].sliderValue;
        m_pPlayerCar.ColorSliders[2] = m_pColorPicker.m_pSliders[0].sliderValue;

        DataCar car = DataManager.Instance.GetCars().GetCar(m_sSelectedCarID);
        // The paint cost is taken from hard currency here. The caller checked the balance before
        // calling.
        StatsManager.Instance.HardCurrency -= car.iPaintCost;
        DataManager.Instance.GetPlayerCars().UpdateCar(m_pPlayerCar);
        DataManager.Instance.SavePlayerCars();

        // The analytics event records the catalogue sprite of the selected car as the player car
        // ID.
        Analytics.LogEvent("Garage_PaintCar", "Session", FuriousSoaring.PlaySessionID.ToString(), "PlayerCarID", m_SelectedDataCar.Sprite);
    }

    //animate the paint area/button in and out
    private void TogglePaint()
    {
        //backout of painting screen
        m_bIsPainting = !m_bIsPainting;
        // m_bIsPainting flips first. Update reads it every frame to decide whether to tint the car
        // live.
        if (!m_bIsPainting)
        {
            // On leaving, the paint bar and paint box slide out and the garage bar slides back,
            // each over 0.5 seconds.
            TweenPosition tween = TweenPosition.Begin(paintBar, 0.5f, m_vOutViewBotPos);
            tween.callWhenFinished = "BotTweenFinished";
            tween.eventReceiver = gameObject;

            tween = TweenPosition.Begin(garageBar, 0.5f, m_vInViewBotPos);
            tween.callWhenFinished = "BotTweenFinished";
            tween.eventReceiver = gameObject;

            tween = TweenPosition.Begin(paintBox, 0.5f, m_vOutViewLeftPos);
            tween.callWhenFinished = "BotTweenFinished";
            tween.eventReceiver = gameObject;

            //revert to original colour
            if (m_pPlayerCar != null)
            {
                // The car record and frame go back to the initial colour. After a confirmed paint,
                // that colour is already the new one. Truncation means 0.502 * 255 = 128.01 stores
                // 128.
                m_pPlayerCar.Colors[0] = (int)(mCarInitialColor.r * 255f);
                m_pPlayerCar.Colors[1] = (int)(mCarInitialColor.g * 255f);
                m_pPlayerCar.Colors[2] = (int)(mCarInitialColor.b * 255f);

                CarBigController player1 = CarLoader.Get().PlayerCarController();
                if (player1 != null)
                {
                    player1.SetFrameColor(mCarInitialColor, true);
                }
            }
        }
        //painting screen
        else
        {
            // Entering paint mode shows the next tip in the tip label.
            m_pTipText.text = InfoGuideManager.Instance.GetNextTip();

            // The paint bar and paint box slide in while the garage bar slides out, each over 0.5
            // seconds.
            TweenPosition tween = TweenPosition.Begin(paintBar, 0.5f, m_vInViewPaintBotPos);
            tween.callWhenFinished = "BotTweenFinished";
            tween.eventReceiver = gameObject;

            tween = TweenPosition.Begin(garageBar, 0.5f, m_vOutViewBotPos);
            tween.callWhenFinished = "BotTweenFinished";
            tween.eventReceiver = gameObject;

            tween = TweenPosition.Begin(paintBox, 0.5f, m_vInViewLeftPos);
            tween.callWhenFinished = "BotTweenFinished";
            tween.eventReceiver = gameObject;

        }
    }


    /// <summary>
    /// Hover, Pressed and Normal index CarButtonSpriteNames, and Total sizes that array.
    /// </summary>
    private enum ButtonSprites
    {
        Hover,
        Pressed,
        Normal,
        Total
    }

    /***********************
     * OVERRIDING IBASEPANEL'S FUNCTIONS*
     * ********************/
    public void ButtonClicked(GarageButton.GarageButtonOptions clicked)
    {
        //Disable clicks while loading car.
        if (CarLoader.Get().IsLoading(CarLoader.Car.Player1) == true)
        {
            // Every click is ignored while the player car is loading, so dialogs and paint mode
            // cannot act on a half-loaded car.
            return;
        }

        //Buy the current selected car.
        if (clicked == GarageButton.GarageButtonOptions.Buy)
        {
            AudioManager.Play("button_press_positive");
            if (m_PurchaseDialog == null)
            {
                // The purchase dialog shows the catalogue name and base cost, with the hard amount
                // fixed at "0".
                m_PurchaseDialogInfo.m_sItemName = m_SelectedDataCar.Name;
                m_PurchaseDialogInfo.m_sSoftAmount = m_SelectedDataCar.iBaseCost.ToString();
                m_PurchaseDialogInfo.m_sHardAmount = "0";
                m_PurchaseDialog = m_pPanelManager.OpenDialog(m_PurchaseDialogInfo, DialogManager.DialogTypes.PurchaseDialog);
            }
        }

        //sell the current selected car
        if (clicked == GarageButton.GarageButtonOptions.Sell)
        {
            DataPlayerCars playerCarsData = DataManager.Instance.GetPlayerCars();
            AudioManager.Play("button_press_negative");
            if (m_SellDialog == null)
            {
                // The sell prompt shows the same rounded 75% of current price that
                // SellDialogButtonClicked pays out.
                m_SellDialogInfo.m_sItemName = m_SelectedDataCar.Name + " for $" + 
                                                                         (Mathf.RoundToInt(playerCarsData.GetCar(m_sSelectedCarID).GetCurrentPrice() * 0.75f)) + "?";
                m_SellDialog = m_pPanelManager.OpenDialog(m_SellDialogInfo, DialogManager.DialogTypes.Sell);
            }
        }

        //ask to buy the new paint
        if (clicked == GarageButton.GarageButtonOptions.PaintAccept)
        {
            AudioManager.Play("button_tap");
            // The balance is checked before the confirmation dialog, and PurchasePaintDialogClick
            // checks it again when the player confirms.
            if (StatsManager.Instance.HardCurrency >= m_SelectedDataCar.iPaintCost)
            {
                if (m_PurchasePaintDialog == null)
                {
                    m_PurchasePaintDialogInfo.m_sTitle = "Would you like to paint your car for\n" + m_SelectedDataCar.iPaintCost +
                                                          "SC?";
                    m_PurchasePaintDialog = m_pPanelManager.OpenDialog(m_PurchasePaintDialogInfo, DialogManager.DialogTypes.TwoBtnNotification);
                }
            }
            else
            {//display not enough money notification

                if (m_NotificationDialog == null)
                {
                    m_NotificationDialogInfo.m_sTitle = "Not enough SC.";
                }
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
            }
        }

        //enter the paint screen
        if (clicked == GarageButton.GarageButtonOptions.Paint)
        {
            AudioManager.Play("button_tap");

            //helps close the car panel so that the paint ones dont overlap
            if (m_bDisplayCars)
            {
                // Whichever panel is open is closed first, so the paint bar and box do not overlap
                // it.
                ToggleCarList(); //superhacks
            }
            else if (m_bDisplayFilters)
            {
                ToggleFilterPanel();
            }
            // InitializePaint loads the colours before TogglePaint flips into paint mode.
            InitializePaint();
            TogglePaint();

        }
        //toggle the cars panel
        if (clicked == GarageButton.GarageButtonOptions.Cars)
        {
            AudioManager.Play("button_tap");
            // The scroll panel's y position and clip y are reset to 0 so the list opens scrolled
            // to the top.
            Vector3 vContentPos = m_pCarScrollListPanel.transform.localPosition;
            vContentPos.y = 0.0f;
            m_pCarScrollListPanel.transform.localPosition = vContentPos;
            UIPanel pContentPanel = m_pCarScrollListPanel.GetComponent<UIPanel>();
            Vector4 vContentClipping = pContentPanel.clipRange;
            vContentClipping.y = 0.0f;
            pContentPanel.clipRange = vContentClipping;
            m_pCarScrollList.Reposition();
            ToggleCarList();
        }

        //toggle the filters panel
        if (clicked == GarageButton.GarageButtonOptions.Filter)
        {
            AudioManager.Play("button_tap");
            ToggleFilterPanel();
        }
    }

    //this is more like a "backPressed" function
    public override void GoBack()
    {
        //back out of paint preview screen
        if (m_bIsPainting == false)
        {
            // When not painting, an unowned saved car or a completed sale sends back through
            // HandleClick(6, 0) instead of base.GoBack. The sale flag is cleared so this happens
            // once per sale.
            if (DataManager.Instance.GetPlayerCars().GetCar(PlayerInfo.SelectedCarID) == null)
            {
                HandleClick(6, 0);
            }
            else if (m_bDidSellCar)
            {
                m_bDidSellCar = false;
                HandleClick(6, 0);
            }
            else
            {
                // Normal back: the car is hidden and reset before the base panel leaves.
                HandleCarScreenReset();
                base.GoBack();
            }
        }
        //revert colour
        else
        {
            // While painting, back leaves paint mode, which reverts the car to its initial colour.
            TogglePaint();
        }
    }

    //this is the outro of the panel
    public override void TurnOff()
    {
        // The player car is hidden and reset whenever the panel turns off.
        HandleCarScreenReset();
        base.TurnOff();
    }

    //this is the outro of the panel
    public override void TurnOff(TransitionOverCallback callback)
    {
        // Same reset as the parameterless TurnOff before handing the callback to the base class.
        HandleCarScreenReset();

        m_bCarRequiresReset = true;
        base.TurnOff(callback);
    }

    //reset the position of the car in the mini screen display
    public void HandleCarScreenReset()
    {
        // The reset flag is raised before the loading check, so the next CarSelected reloads the
        // model even if hide and reset are skipped because a load is still running.
        m_bCarRequiresReset = true;
        if (CarLoader.Get().IsLoading(CarLoader.Car.Player1) == true)
        {
            return;
        }

        CarLoader.Get().ResetCarData(CarLoader.Car.Player1);
        CarLoader.Get().HideCar(CarLoader.Car.Player1);
    }

    //the intro of the panel
    public override void TurnOn()
    {
        base.TurnOn();
        m_bCarRequiresReset = true;
        BringInTopBar(true, true);
        BringInBottomBar();
        RemoveTip();

        // Both option groups are hidden when the saved car was not selectable in the list.
        if (m_isNotFilteredOut == false)
        {
            NGUITools.SetActive(m_pOwnedOptions.gameObject, false);
            NGUITools.SetActive(m_pNotOwnedOptions.gameObject, false);
        }

        // The list is rebuilt from the saved filter state each time the panel turns on, so
        // purchases and sales made elsewhere appear.
        m_pCarScrollList.ClearList();
        for (int i = 0; i < m_iLocalFilterState.Length; i++)
        {
            if (m_iLocalFilterState[i] == 1)
            {
                PopulateCarScrollList(i, m_iLocalFilterState[0] == 1);
            }
        }

        // The car list starts closed on every TurnOn.
        if (m_bDisplayCars)
        {
            ToggleCarList();
        }

        // The data is refreshed and the current selection re-selected before the final reposition.
        m_pCarScrollList.UpdateData();
        m_pCarScrollList.SelectCar(m_sSelectedCarID);
        m_pCarScrollList.Reposition();
    }

    private bool IsMetric()
    {
        // The saved settings array is indexed by the metric-units setting.
        bool[] settings = DataManager.Instance.LoadSettings().settings;

        return settings[(int)Constants.eSettings.MetricUnits];
    }
}
