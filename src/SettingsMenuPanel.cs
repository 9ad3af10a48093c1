using UnityEngine;

public class SettingsMenuPanel : IBasePanel
{
    /**********************************************************
     * Callback and Deligate to attach to Furious Soaring
     *
     **********************************************************/
    class SettingSoaringDelegate : FuriousSoaringDelegate
    {
        /// <summary>
        /// Signature matches Furious_OnUpdateUserNameComplete so the result can be forwarded
        /// unchanged to the panel.
        /// </summary>
        public delegate void OnUpdateNameCompleteCallBack( bool success, string error, SoaringDictionary data );
        public OnUpdateNameCompleteCallBack m_Callback;
        
        /// <summary>
        /// m_Callback is assigned in Initialize before the delegate is registered; if it were left
        /// null this override would throw.
        /// </summary>
        public override void Furious_OnUpdateUserNameComplete(bool success, string error, SoaringDictionary data)
        {
            m_Callback( success, error, data);
        }
    }

    SettingSoaringDelegate m_dSoaringDelegate;

    /**********************************************************
     * Callback from the Setting Soaring Delegate
     * 
     * Info: Checks if the name change was successful.
     * Lets the user know if it wasn't
     **********************************************************/
    private void OnUpdateUserComplete(bool success, string error, SoaringDictionary data)
    {
        // The spinner is hidden on both success and failure because
        // ChangeNameDialogClickedCallback showed it before sending the request.
        this.BringInLoadSpinner(false);
        if(success)
        {
            Debug.Log("Name changed successful");
            // The reward is paid only while the stored flag is 0 and the name actually differs
            // from the one captured on OK, so resubmitting the same name earns nothing.
            if(m_iNameChangeReward == 0 && FuriousSoaring.Instance.UserName != formerName)
            {
                StatsManager.Instance.HardCurrency += Constants.NameChangeRewardAmount;
                UpdateMoneyReadout(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
                // Any nonzero value marks the reward as spent; 10 is what gets written to
                // PlayerPrefs.
                m_iNameChangeReward = 10;
            }
            // Written on every successful change, so the flag is persisted even when no reward was
            // paid this time.
            PlayerPrefs.SetInt(Constants.PP_NameChangeRewarded, m_iNameChangeReward);
        }
        else
        {
            Debug.Log("Name changed failed: " + error);
            // A null error, or one that looks like raw server data (braces, "attribute",
            // "entity"), is replaced with the fixed "name already picked" message.
            if(error == null)
                error = "Error, name already picked.";
            else if(error.Contains("{") || error.Contains("attribute") || error.Contains("entity"))
                error = "Error, name already picked.";

            m_NotificationDialogInfo.m_sTitle = error;
            // Only one notification dialog is opened at a time; a second failure while it is open
            // only updates the title text.
            if(m_NotificationDialog == null)
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification) as NotificationDialog;

        }
    }

    public override void TurnOn()
    {
        base.TurnOn();

        BringInTopBar(true, false);
        RemoveBottomBar();
    }
  

	/// <summary>
	/// Serializable so each toggle button and its setting type can be paired in the inspector.
	/// </summary>
	[System.Serializable]
	public class SettingToggle
	{
		public UIToggleButton toggleBtn;
		public Constants.eSettings type;
	}

	public SettingToggle[] toggles;
	public DataSettings settings;

	// Reward already granted for changing the name
	private int m_iNameChangeReward;
	/// <summary>
	/// Captured when OK is pressed and compared after the server replies, so a reward is only paid
	/// for a real change.
	/// </summary>
	private string formerName;

	private ChangeNameDialogInfo m_ChangeNameDialogInfo;
	private ChangeNameDialog m_ChangeNameDialog;
	private NotificationDialogInfo m_NotificationDialogInfo;
	private NotificationDialog m_NotificationDialog;
	private TwoBtnNotificationDialogInfo m_WorldChampDialogInfo;
	private TwoBtnNotificationDialog m_WorldChampDialog;
    /**********************************************************
     * Callback from the buttons on the a setting's menu.
     *
     * Info: Desginated setting's action will be executed on
     * callback
     **********************************************************/
	void HandleClickCallback(SettingsMenuButtons.SettingsMenuOptions action)
	{
		// Each dialog is opened only if its field is null; the field is cleared again in that
		// dialog's click callback.
		if(action == SettingsMenuButtons.SettingsMenuOptions.ResetWorldChamp)
		{
			AudioManager.Play("button_tap");
			if(m_WorldChampDialog == null)
			{
				m_WorldChampDialog = m_pPanelManager.OpenDialog(m_WorldChampDialogInfo, DialogManager.DialogTypes.TwoBtnNotification) as TwoBtnNotificationDialog;
			}
		}
		else if(action == SettingsMenuButtons.SettingsMenuOptions.ChangeName)
		{
			AudioManager.Play("button_tap");
			if(m_ChangeNameDialog == null)
				m_ChangeNameDialog = m_pPanelManager.OpenDialog(m_ChangeNameDialogInfo, DialogManager.DialogTypes.ChangeName) as ChangeNameDialog;
		}
		else if(action == SettingsMenuButtons.SettingsMenuOptions.Credits)
		{
			AudioManager.Play("button_tap");
			Open(PanelManager.PanelNames.Credits);
		}
	}
    /**********************************************************
     * Callback from the Change Name Dialog
     *
     * Info: Callback from the player after clicking change name.
     * If player enters new name, the FurioSoaring information will
     * be updated.
     **********************************************************/
	void ChangeNameDialogClickedCallback(int nButton)
	{
        switch(nButton)
        {
            case(0):        // OK Clicked
                AudioManager.Play("button_tap");
                this.BringInLoadSpinner( true );
                this.formerName = FuriousSoaring.Instance.UserName;
			    // The result arrives later through OnUpdateUserComplete; the dialog closes right
			    // away, whatever the outcome.
			    FuriousSoaring.Instance.UpdateUserName(m_ChangeNameDialog.m_pUserInput.text);
                break;
                
            case(1):        // Cancel clicked
                 AudioManager.Play("negative2");
                 Debug.Log("Cancel");
                break;

        }
		// Runs for every button index, including ones not handled by the switch, so the dialog
		// always closes.
		m_pPanelManager.CloseDialog(m_ChangeNameDialog);
		m_ChangeNameDialog = null;
	}
    /**********************************************************
     * Callback from the Notification Dialog
     *
     * Info: Callback from the Notifcation dialog manager after 
     * the user clicks close after attempting to change their name.
     **********************************************************/
	void NotificationClickCallback(int nButton)
	{
		AudioManager.Play("button_tap");
		m_pPanelManager.CloseDialog(m_NotificationDialog);
		m_NotificationDialog = null;
	}
    /**********************************************************
     * Callback from Two Button Notification Dialog
     *
     * Info: Callback from the UI if the user chooses to really
     * reset thier world champ title, or cancel out of it
     **********************************************************/
	void WorldChampResetClicked(int nButton)
	{
		if(nButton == 0)
		{
			AudioManager.Play("button_tap");
			// The cars are saved after the reset so the cleared world champ data persists; the
			// country ID is then set to 0 in StatsManager.
			ProgressionManager.Instance.ResetWorldChampInfo();
			DataManager.Instance.SavePlayerCars();
			StatsManager.Instance.WorldChampCountryID = 0;
		}
		else
		{
			AudioManager.Play("negative2");	
		}
		m_pPanelManager.CloseDialog(m_WorldChampDialog);
		m_WorldChampDialog = null;
	}

    /**********************************************************
     * Initialize the settings menu panel/screen
     *
     * Info: Setting the callbacks and delegates to use within
     * the setting's current menu.
     **********************************************************/
	public override void Initialize(PanelManager pPanelManager)
	{
        base.Initialize(pPanelManager);
        BringInTopBar(true, false);
        RemoveBottomBar();

		// GetInt returns 0 when the key is absent, which counts as "reward not yet granted".
		m_iNameChangeReward = PlayerPrefs.GetInt(Constants.PP_NameChangeRewarded);

		// Set up all SettingsMenuButtons with the proper callback for this panel
		SettingsMenuButtons[] pButtons = gameObject.GetComponentsInChildren<SettingsMenuButtons>();
		foreach(SettingsMenuButtons pButton in pButtons)
		{
			pButton.Initialize(new SettingsMenuButtons.HandleClickCallback(HandleClickCallback));
		}

        // Set up change name information
		m_ChangeNameDialogInfo = new ChangeNameDialogInfo();
		// The current name is read once here, so the dialog's starting text is the name at the
		// time the panel was initialized.
		m_ChangeNameDialogInfo.Initialize(FuriousSoaring.Instance.UserName, new IDialogInfo.DialogButtonClicked(ChangeNameDialogClickedCallback), null, null);

		// set up notification information
		m_NotificationDialogInfo = new NotificationDialogInfo();
		m_NotificationDialogInfo.Initialize("Error, name already picked.", new IDialogInfo.DialogButtonClicked(NotificationClickCallback));

		// setup worldchamp dialog information
		m_WorldChampDialogInfo = new TwoBtnNotificationDialogInfo();
		m_WorldChampDialogInfo.Initialize("Are you sure you want to reset?", new IDialogInfo.DialogButtonClicked(WorldChampResetClicked));

		// The callback is assigned before the delegate is added to FuriousSoaring, so a reply can
		// never arrive with a null callback.
		m_dSoaringDelegate = new SettingSoaringDelegate();
		m_dSoaringDelegate.m_Callback = OnUpdateUserComplete;

		FuriousSoaring.Instance.AddDelegate( m_dSoaringDelegate );
	}
    /**********************************************************
     * User wants to leave this screen, save and close
     *
     * Info: Save the current settings, and close
     * this screen
     **********************************************************/
    public override void GoBack()
    {
    	// Unregistered on leaving, so name results are no longer delivered to this panel after
    	// GoBack.
    	FuriousSoaring.Instance.RemoveDelegate( m_dSoaringDelegate );
        m_dSoaringDelegate = null;

		// based off of new setting enum
		for(int i=0; i < toggles.Length; ++i)
		{
			SettingToggle tTemp = toggles[i];
			switch(tTemp.type)
			{
			// Each enum value doubles as its index into settings.settings, so the array must be at
			// least as long as the largest handled value.
			case(Constants.eSettings.Music):settings.settings[(int)tTemp.type] = tTemp.toggleBtn.isOn;
				break;
			case(Constants.eSettings.SoundEffects):settings.settings[(int)tTemp.type] = tTemp.toggleBtn.isOn;
				break;
			case(Constants.eSettings.ShiftIndicator):settings.settings[(int)tTemp.type] = tTemp.toggleBtn.isOn;
				break;
			case(Constants.eSettings.MetricUnits):settings.settings[(int)tTemp.type] = tTemp.toggleBtn.isOn;
				break;
			case(Constants.eSettings.Vibration):settings.settings[(int)tTemp.type] = tTemp.toggleBtn.isOn;
				break;
			default:
				break;
			}
		}
		// Settings are saved only here, so toggle changes made without going back through GoBack
		// are not persisted.
		DataManager.Instance.SaveSettings(settings);

		base.GoBack();
    }
   
	private void OnMusicToggle(bool isOn)
	{
		AudioManager.Play("button_tap");
		// Music and SFX take effect at once when toggled; the other settings only change their
		// stored value in GoBack.
		AudioManager.Instance.EnableMusic(isOn);

	}
	private void OnSoundToggle(bool isOn)
	{
		AudioManager.Play("button_tap");
		AudioManager.Instance.EnableSFX(isOn);

        AudioManager.Play("button_tap");
	}
	private void OnShiftToggle(bool isOn)
	{
		AudioManager.Play("button_tap");
	}
	private void OnMetricToggle(bool isOn)
	{
		AudioManager.Play("button_tap");
	}
	private void OnVibrationToggle(bool isOn)
	{
		AudioManager.Play("button_tap");
	}

    /**********************************************************
     * Initialize the settings menu panel/screen
     *
     * Info: Setting the callbacks and delegates to use within
     * the setting's current menu.
     **********************************************************/
	public override void Start () 
	{
		// get settings first, so that way we can set all the toggles
		settings = DataManager.Instance.LoadSettings();

		for(int i=0; i < toggles.Length; ++i)
		{
			SettingToggle tTemp = toggles[i];
			switch(tTemp.type)
			{
			case(Constants.eSettings.Music):
				tTemp.toggleBtn.onClickDelegate = OnMusicToggle;
				// ChangeState sets the button from the saved value, so the settings must be loaded
				// before this loop runs.
				tTemp.toggleBtn.ChangeState(settings.settings[(int)Constants.eSettings.Music]);
				break;
			case(Constants.eSettings.SoundEffects):
				tTemp.toggleBtn.onClickDelegate = OnSoundToggle;
				tTemp.toggleBtn.ChangeState(settings.settings[(int)Constants.eSettings.SoundEffects]);
				break;
			case(Constants.eSettings.ShiftIndicator):
				tTemp.toggleBtn.onClickDelegate = OnShiftToggle;
				tTemp.toggleBtn.ChangeState(settings.settings[(int)Constants.eSettings.ShiftIndicator]);
				break;
			case(Constants.eSettings.MetricUnits):
				tTemp.toggleBtn.onClickDelegate = OnMetricToggle;
				tTemp.toggleBtn.ChangeState(settings.settings[(int)Constants.eSettings.MetricUnits]);
				break;
			case(Constants.eSettings.Vibration):
				tTemp.toggleBtn.onClickDelegate = OnVibrationToggle;
				tTemp.toggleBtn.ChangeState(settings.settings[(int)Constants.eSettings.Vibration]);
				break;
			default:
				break;
			}
		}
	}
}
