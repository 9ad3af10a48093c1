/*
 * Lets the player adjust a selected car's tuning with sliders, load a stored tune into them, save
 * them to a slot, and start a single-car test race. Initialize looks up the car from
 * PlayerInfo.SelectedCarID, sets up each slider with its bounds from Constants and the car's
 * current value, and builds the load and save dialog infos. Slider changes come back through
 * CallbackOnSliderChange, which keeps the gear sliders in order. Slider values reach pCar.Tuning
 * only through KeepSliderValues, on GoBack and before a test race, while saving copies them into
 * TuneA, TuneB or TuneC and persists the player cars.
 */
using UnityEngine;


public class GarageTuningPanel : IBasePanel
{
    /// <summary>
    /// The car being tuned, set in Initialize and left null when no car ID is selected.
    /// </summary>
    PlayerCar pCar;

    /// <summary>
    /// Indexed by PlayerCar.eTuning value; index i also picks Constants.TUNING_MIN[i],
    /// TUNING_MAX[i] and pCar.Tuning[i].
    /// </summary>
    public GarageTuningScrollingItem[] m_pSliders;

    public GarageTuningButton m_LoadButton;
    public GarageTuningButton m_SaveButton;
    public GarageTuningButton m_HalfRace;
    public GarageTuningButton m_QuarterRace;

    /// <summary>
    /// The infos are built once in Initialize, while the dialog fields hold an open dialog and go
    /// back to null when a slot button closes it.
    /// </summary>
    TuneDialogInfo m_SaveDialogInfo;
    IDialog m_SaveDialog;
    TuneDialogInfo m_LoadDialogInfo;
    IDialog m_LoadDialog;

    void CallbackOnSliderChange(PlayerCar.eTuning type, float val)
    {
        // Only gear sliders are linked, and the rule keeps each gear at or above every later gear.
        if ((int)type >= (int)PlayerCar.eTuning.Gear1)		// < 3 not mine to touch
        {
            // Example: moving slider 6 to 2.5 raises sliders 3..5 that are below 2.5 up to 2.5.
            for (int i = (int)PlayerCar.eTuning.Gear1; i < (int)type; ++i)
			{
				if (val > m_pSliders[i].Value)
				{
					m_pSliders[i].SetSliderValue(val);
				}
			}
            // Later gears that sit above the new value are lowered to it.
            for (int i = (int)type + 1; i < (int)PlayerCar.eTuning.NumTuning; ++i)
			{
				if (val < m_pSliders[i].Value)
				{
					m_pSliders[i].SetSliderValue(val);
				}
			}
        }
    }
    
	public override void GoBack ()
	{
		// Commit the on-screen values only when there is a car to hold them.
		if (pCar != null)
        {
            KeepSliderValues();
        }

		// Player cars are saved even when no car was tuned.
		DataManager.Instance.SavePlayerCars();
       
		base.GoBack ();
	}

	// The slider values on screen become the car's tune (the test races run it too).
	private void KeepSliderValues()
	{
		// Bounded by NumTuning rather than m_pSliders.Length, so the array needs at least that
		// many sliders.
		for (int i = 0; i < (int)PlayerCar.eTuning.NumTuning; ++i)
		{
			pCar.Tuning[i] = m_pSliders[i].Value;
		}
	}
	
	public override void TurnOn ()
	{
		// The bars and tip are brought in on every show, as in Initialize.
		base.TurnOn ();
		
		BringInTopBar(true, true);
        BringInBottomBar();
        BringInTip();
	}
	
	public override void Initialize (PanelManager pPanelManager)
	{
		base.Initialize (pPanelManager);
		
		BringInTopBar(true, true);
        BringInBottomBar();
        BringInTip();
		
		if (PlayerInfo.SelectedCarID != null)
        {
            Debug.Log("Tuning Menu: Car found!");
            pCar = DataManager.Instance.GetPlayerCars().GetCar(PlayerInfo.SelectedCarID);
        }

        // Each slider gets its bounds before its value, since SetSliderValue clamps against the
        // min and max set here.
        for (int i = 0; i < m_pSliders.Length; ++i)
        {
            m_pSliders[i].Initialize(CallbackOnSliderChange, Constants.TUNING_MIN[i], Constants.TUNING_MAX[i]);
            if (pCar != null)
            {
                m_pSliders[i].SetSliderValue(pCar.Tuning[i]);
            }
        }

        m_LoadButton.Initialize(ClickCallback);
        m_SaveButton.Initialize(ClickCallback);
        m_HalfRace.Initialize(ClickCallback);
        m_QuarterRace.Initialize(ClickCallback);

        // Both dialogs use TuneDialogInfo and differ only in title and callback.
        m_SaveDialogInfo = new TuneDialogInfo();
        m_SaveDialogInfo.Initialize("Select Tune Slot to Save", SaveDialogButtonClicked);
        m_LoadDialogInfo = new TuneDialogInfo();
        m_LoadDialogInfo.Initialize("Select Tune Slot to Load", LoadDialogButtonClicked);
	}
	
	void SetSlidersValues(float[] tune)
    {
        // A null slot or one of the wrong length leaves the sliders unchanged.
        if (tune == null || tune.Length != m_pSliders.Length)
        {
            return;
        }
        
        for (int i = 0; i < m_pSliders.Length; ++i)
        {
            m_pSliders[i].SetSliderValue(tune[i]);
        }
    }

    float[] GetSlidersValues()
    {
        // A fresh array each call, so a saved slot never shares storage with another slot.
        float[] vals = new float[m_pSliders.Length];

        for (int i = 0; i < m_pSliders.Length; ++i)
        {
            vals[i] = m_pSliders[i].GetSliderValue();
        }

        return vals;
    }

    /// <summary>
    /// Button indices map to Stock, A, B and C. Any other index, or no selected car, only closes
    /// the dialog.
    /// </summary>
    void LoadDialogButtonClicked(int nButton)
    {
        switch (nButton)
        {
            case 0:		// Stock Tune
            {
                AudioManager.Play("button_tap");
                if (pCar != null) SetSlidersValues(pCar.StockTuning);
            }
            break;

            case 1:		// Tune A
            {
                AudioManager.Play("button_tap");
                if (pCar != null) SetSlidersValues(pCar.TuneA);
            }
            break;

            case 2:		// Tune B
            {
                AudioManager.Play("button_tap");
                if (pCar != null) SetSlidersValues(pCar.TuneB);
            }
            break;

            case 3:		// Tune C
            {
                AudioManager.Play("button_tap");
                if (pCar != null) SetSlidersValues(pCar.TuneC);
            }
            break;

            default: break;
        }

        // Whatever button was pressed, the dialog closes and its field is cleared so Load can open
        // it again.
        m_pPanelManager.CloseDialog(m_LoadDialog);
        m_LoadDialog = null;
        Debug.Log("LoadTuneDialog: " + nButton);
    }

    /// <summary>
    /// Slot 0 is never written, so the stock tune stays read-only, but the event is still logged
    /// and the cars saved. With no selected car no slot is written either.
    /// </summary>
    void SaveDialogButtonClicked(int nButton)
    {
        // Values are read for every button, even stock or unknown ones, because they are also
        // logged.
        float[] vals = GetSlidersValues();
        string saveLocation = string.Empty;

        switch (nButton)
        {
            case 0:		// Stock Tune
            {
                AudioManager.Play("button_tap");
                saveLocation = "Stock";
            }
            break;

            case 1:		// Tune A
            {
                AudioManager.Play("button_tap");
                if (pCar != null) pCar.TuneA = vals;
                saveLocation = "TuneA";
            }
            break;

            case 2:		// Tune B
            {
                AudioManager.Play("button_tap");
                if (pCar != null) pCar.TuneB = vals;
                saveLocation = "TuneB";
            }
            break;

            case 3:		// Tune C
            {
                AudioManager.Play("button_tap");
                if (pCar != null) pCar.TuneC = vals;
                saveLocation = "TuneC";
            }
            break;

            default: break;
        }

        string playerCar = "??";
        // Values are joined with no separator, e.g. 3.1 and 2.5 give "3.12.5".
        string saveVals = string.Empty;
        if (vals != null)
            for (int i = 0; i < vals.Length; ++i)	saveVals = saveVals + vals[i];
        // The car is named by its sprite, else by "#" and its ID, else "??".
        if (PlayerInfo.CarData != null)
            playerCar = PlayerInfo.CarData.Sprite;
        else if (PlayerInfo.SelectedCarID != null)
            playerCar = "#" + PlayerInfo.SelectedCarID;

        // For an unknown button saveLocation stays empty, so the event name ends at
        // "Tunning_TuneCar_".
        Analytics.LogEvent("Tunning_TuneCar_" + saveLocation, "Session", FuriousSoaring.PlaySessionID.ToString(), 
								"PlayerCarID", playerCar, "Values", saveVals);
        // Runs for every button, so cars are persisted even when no slot changed.
        DataManager.Instance.SavePlayerCars();

        m_pPanelManager.CloseDialog(m_SaveDialog);
        m_SaveDialog = null;
        Debug.Log("SaveTuneDialog: " + nButton);
    }
	
	public void ClickCallback(GarageTuningButton.TuningActions actions)
    {
        if (actions == GarageTuningButton.TuningActions.Load)      // Load
        {
            AudioManager.Play("button_tap");
            // Repeated taps while a dialog is open do not stack another one.
            if (m_LoadDialog == null)
            {
                m_LoadDialog = m_pPanelManager.OpenDialog(m_LoadDialogInfo, DialogManager.DialogTypes.Tune);
            }
        }
        else if (actions == GarageTuningButton.TuningActions.Save)  // Save
        {
            AudioManager.Play("button_tap");
            if (m_SaveDialog == null)
            {
                m_SaveDialog = m_pPanelManager.OpenDialog(m_SaveDialogInfo, DialogManager.DialogTypes.TuneSave);
            }
        }
        else if (actions == GarageTuningButton.TuningActions.RaceHalf)  // Half Race
        {
			AudioManager.Play ("button_tap");
			
            // The race runs on the car's tune, so the slider values are committed first.
            KeepSliderValues();
            // The second argument picks the distance: 1 for the half race and 0 for the quarter
            // race below.
            LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.NONE, (int)Constants.RACE_DISTANCE.HALF, 0, 0, null);
            // Marks the test race as a single-car race before the Game panel opens.
            LastRaceInformation.Instance.SetSingleCarRace(true);
			
            Open(PanelManager.PanelNames.Game);
        }
        else if (actions == GarageTuningButton.TuningActions.RaceQuarter)    // Quarter Race 
        {
			AudioManager.Play ("button_tap");
			
            KeepSliderValues();
            LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.NONE, (int)Constants.RACE_DISTANCE.QUARTER, 0, 0, null);
            LastRaceInformation.Instance.SetSingleCarRace(true);
			
            Open(PanelManager.PanelNames.Game);
        }
	}
}
