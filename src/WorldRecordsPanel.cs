/*
 * Shows the player's fastest quarter-mile and half-mile cars for the selected car's class next to
 * world-record holders fetched from the Soaring service, and starts a race against the chosen
 * holder. Initialize and TurnOn fill the player side from local car data and send two record
 * requests, one per distance. Each reply arrives through a private delegate registered with
 * FuriousSoaring and fills one record slot. HandleClick races the stored holder for the distance
 * picked on the radio button, and the back button unregisters the delegate. A notification dialog
 * opens when Soaring has timed out or a request fails.
 */
using UnityEngine;
using System;

/// <summary>
/// A panel hooked into PanelManager through the IBasePanel overrides Initialize, TurnOn, Update and
/// HandleClick.
/// </summary>
public class WorldRecordsPanel : IBasePanel {
	[System.Serializable]
    public class UserDisplay {
        public UISprite sprite;
        public UILabel timeLabel;
    }
	
	// Retrieve world records from Soaring.
	private const string Key_RaceMode = "raceMode";
	/// <summary>
	/// Keys of the request dictionary built in CreateRequestDataDictionary.
	/// </summary>
	private const string Key_PlayerCarClass = "playerCarClass";
	private const string Key_CarID = "playerCarID";
	private const string Key_RaceLength = "raceLength";
	
	/// <summary>
	/// Registered with FuriousSoaring in Initialize and removed, then set to null, on the back
	/// button.
	/// </summary>
	WorldRecordsSoaringDelegate m_dWorldSoaringDelegate;
	
	//Labels and Sprites to be set.
	public UserDisplay[] m_UserDisplay;
    public UISprite m_pCarSprite;
    /// <summary>
    /// Selection index 1 means quarter mile; any other index means half mile.
    /// </summary>
    public UIRadioButton m_pOpponentLengthRadio;
    public UISprite halfRecordCarSprite;
    public UISprite quarterRecordCarSprite;
    public UILabel halfRecordTimeLabel;
    public UILabel quarterRecordTimeLabel;
    public UILabel halfRecordNameLabel;
    public UILabel quarterRecordNameLabel;
    public UISprite halfRecordFlag;
    public UISprite quarterRecordFlag;
    public UILabel carName;
    public UILabel location;

    //Notification Dialog
    private NotificationDialogInfo m_WorldNotificationDialogInfo;
    private IDialog m_WorldNotificationDialog;
	
	//Data for the soaring call for 1/2 mile undefeated and 1/4 mile undefeated race records. (NPC DATA)
	private SoaringDictionary chosenSessionData;
	
	/// <summary>
	/// Session dictionaries of the last received record holders; each stays null until a reply for
	/// its distance arrives, which HandleClick treats as not ready.
	/// </summary>
	private SoaringDictionary quarterChamp = null;
	private SoaringDictionary halfChamp = null;
	
	private PlayerCar m_pCar;
	private DataCar m_dCar;

	/// <summary>
	/// Forwards FuriousSoaring's race-data callback to a panel method. m_Callback must be set
	/// before the delegate is registered, since Invoke on a null field throws.
	/// </summary>
	private class WorldRecordsSoaringDelegate : FuriousSoaringDelegate 
	{	
		public delegate void OnRetrieveCustomRaceCompleteCallBack(bool success, string error, SoaringArray data) ;
	
		public OnRetrieveCustomRaceCompleteCallBack m_Callback;
		
        public override void Furious_OnRetrieveRaceComplete(bool success, string error, SoaringArray data)
        {
            m_Callback.Invoke(success, error, data);
        }
	}

    /// <summary>
    /// Called once per reply. Only the first array element is read, and its raceDistIdx picks the
    /// slot: 0 fills the quarter-mile record, 1 the half-mile record, and any other value changes
    /// nothing on screen.
    /// </summary>
    private void OnRetrieveCustomRaceComplete(bool success, string error, SoaringArray session_array_data)
    {
        if (success)
        {
			Debug.Log("Request session success");
			
			// The first data entry is the session data
			SoaringDictionary session = (SoaringDictionary)session_array_data.objectAtIndex(0);			
			
			AICarData aidata = AICarData.CreateCarData(session);
			
			// color
			var color = new Color(0f, 0f, 0f, 1f);
			// Channels are scaled by 1/256, so 255 becomes about 0.996; with no colour array the
			// car stays opaque black.
			int[] c = AICarData.GetColorFromDictionary(session);
			if ( c != null ) {
				color.r = (float)c[0]/256.0f;
				color.g = (float)c[1]/256.0f;
				color.b = (float)c[2]/256.0f;
				color.a = 1f;
			}

	        if ( session.objectWithKey("raceDistIdx").ToString().Equals("0") ) {
	            quarterChamp = session;

	            quarterRecordFlag.spriteName = AICarData.GetFlagSpriteNameFromDictionary(session);
	            quarterRecordCarSprite.spriteName = aidata.getCar().Sprite;
	            quarterRecordCarSprite.color = color;
				// The time is shown with three decimals, so 9.8765 appears as 9.877.
				float tot = TypeConversions.ConvertStringToFloat(session.soaringValue("totalRaceTime"),1.0f);
	            quarterRecordTimeLabel.text = tot.ToString("f3");
	            quarterRecordNameLabel.text = (string)session.soaringValue("playerName");
	        } else if ( session.objectWithKey("raceDistIdx").ToString().Equals("1") ) {
	            halfChamp = session;

	            halfRecordFlag.spriteName = AICarData.GetFlagSpriteNameFromDictionary(session);
				halfRecordCarSprite.spriteName = aidata.getCar().Sprite;
	            halfRecordCarSprite.color = color;
				float tot = TypeConversions.ConvertStringToFloat(session.soaringValue("totalRaceTime"),1.0f);
	            halfRecordTimeLabel.text = tot.ToString("f3");
	            halfRecordNameLabel.text = (string)session.soaringValue("playerName");
	        }
		}
		else
		{
			Debug.Log("Request session failed");

            // Opens at most one failure dialog at a time; CloseNotification clears the field so a
            // later failure can open another.
            if (m_WorldNotificationDialog == null)
            {
                m_WorldNotificationDialog = m_pPanelManager.OpenDialog(m_WorldNotificationDialogInfo, DialogManager.DialogTypes.Notification);
            }
		}

	}

    /// <summary>
    /// Each time the panel turns on, the player's times are recomputed and both records are
    /// requested again, unless Soaring has timed out.
    /// </summary>
    public override void TurnOn()
    {
        base.TurnOn();
        BringInTopBar(true, true);
        BringInBottomBar();
		if(m_pCar!= null)
			UpdateUserFastestCars(m_pCar.classLvl);

        if (StatsManager.Instance.SoaringTimedOut())
        {
            if (m_WorldNotificationDialog == null)
            {
                m_WorldNotificationDialog = m_pPanelManager.OpenDialog(m_WorldNotificationDialogInfo, DialogManager.DialogTypes.Notification);
            }
        }
        else if (m_pCar != null)
        {
            Debug.Log("Updating cars");
            
		    SoaringDictionary requestData = CreateRequestDataDictionary(m_pCar, m_dCar, 0);
		    FuriousSoaring.Instance.RequestCustomSessionRaceData(requestData);

		    SoaringDictionary requestData2 = CreateRequestDataDictionary(m_pCar, m_dCar, 1);
		    FuriousSoaring.Instance.RequestCustomSessionRaceData(requestData2);
        }

    }

    /// <summary>
    /// Picks, among the player's cars of the given class, the one with the lowest nonzero half-mile
    /// time and the one with the lowest nonzero quarter-mile time; zero means no time. Example:
    /// half-mile times 0, 12.4, 11.9 make 12.4 the first best, then 11.9 replaces it. On a tie the
    /// earlier car stays.
    /// </summary>
    private void UpdateUserFastestCars(int classRestriction)
    {
        PlayerCar bestHalfMile = null;
        PlayerCar bestQuarter = null;

        DataPlayerCars playerCars = DataManager.Instance.GetPlayerCars();
        PlayerCar[] playerCarArray = playerCars.PlayerCars;

        bestHalfMile = null;
        bestQuarter = null;

        //Iterate through values to find best half mile and quarter mile.
        foreach (PlayerCar playerCar in playerCarArray)
        {
            // Null entries and cars of other classes are ignored.
            if (playerCar == null || classRestriction != playerCar.classLvl)
                continue;

            //Set intial values if best times are nonzero && variables are currently null.
            if (playerCar.fBestHalfMile != 0 && bestHalfMile == null)
            {
                // The comparisons below run only for a nonzero time, which has just set the best
                // if none existed, so they never read a null best.
                bestHalfMile = playerCar;            
            }

            if (playerCar.fBestQuarterMile != 0 && bestQuarter == null)
            {
                bestQuarter = playerCar;   
            }

            //Set values quarter or half mile is is nonzero && less then the current best.
            if(playerCar.fBestHalfMile !=0 && playerCar.fBestHalfMile < bestHalfMile.fBestHalfMile)
            {
                bestHalfMile = playerCar;
            }

            if(playerCar.fBestQuarterMile != 0 && playerCar.fBestQuarterMile < bestQuarter.fBestQuarterMile)
            {
                bestQuarter = playerCar;
            }
        }

        Color color;

        if (bestHalfMile != null)
        {
            color.r = (float)bestHalfMile.Colors[0] / 256.0f;
            color.g = (float)bestHalfMile.Colors[1] / 256.0f;
            color.b = (float)bestHalfMile.Colors[2] / 256.0f;
            color.a = 1.0f;
            m_UserDisplay[0].sprite.color = color;
            m_UserDisplay[0].sprite.spriteName = bestHalfMile.dCar.Sprite;
            m_UserDisplay[0].timeLabel.text = bestHalfMile.fBestHalfMile.ToString();
        }

        else
        {
            // With no qualifying car, the slot's sprite and time label are hidden.
            NGUITools.SetActive(m_UserDisplay[0].sprite.gameObject, false);
            NGUITools.SetActive(m_UserDisplay[0].timeLabel.gameObject, false);
        }

        if (bestQuarter != null)
        {
            color.r = (float)bestQuarter.Colors[0] / 256.0f;
            color.g = (float)bestQuarter.Colors[1] / 256.0f;
            color.b = (float)bestQuarter.Colors[2] / 256.0f;
            color.a = 1.0f;
            m_UserDisplay[1].sprite.color = color;
            m_UserDisplay[1].sprite.spriteName = bestQuarter.dCar.Sprite;
            m_UserDisplay[1].timeLabel.text = bestQuarter.fBestQuarterMile.ToString();
        }

        else
        {
            NGUITools.SetActive(m_UserDisplay[1].sprite.gameObject, false);
            NGUITools.SetActive(m_UserDisplay[1].timeLabel.gameObject, false);
        }
    }

	/// <summary>
	/// Sets up the panel from the currently selected car: its colour, sprite, manufacturer, model
	/// and class, plus the fastest-car slots for that class. m_pCar and m_dCar are set only when
	/// the car exists, so a missing car means no record requests are sent.
	/// </summary>
	public override void Initialize( PanelManager pPanelManager )
	{
		//Initial soaring call and set intial data on start.
		base.Initialize(pPanelManager);
        BringInTopBar(true, true);
        BringInBottomBar();

        string playerUserCarID = PlayerInfo.SelectedCarID;

        PlayerCar car = DataManager.Instance.GetPlayerCars().GetCar(playerUserCarID);
        
        if (car != null)
        {
            Color color;
            color.r = (float)car.Colors[0] / 256.0f;
            color.g = (float)car.Colors[1] / 256.0f;
            color.b = (float)car.Colors[2] / 256.0f;
            color.a = 1.0f;
            m_pCarSprite.color = color;
            m_pCarSprite.spriteName = car.dCar.Sprite;
            //Default Setting for fastest user cars.
            UpdateUserFastestCars(car.classLvl); 

            m_pCar = car;
            m_dCar = car.dCar;
            carName.text = m_dCar.CarManufacturer;

            location.text = m_dCar.CarModel + "\n" + "Class " + car.classLvl;
        }      
       
		//Set soaring delegate for retrieving list of race data.
		m_dWorldSoaringDelegate = new WorldRecordsSoaringDelegate();
		// The callback is attached and the delegate registered before any request goes out, so
		// replies to the requests below reach OnRetrieveCustomRaceComplete.
		m_dWorldSoaringDelegate.m_Callback = OnRetrieveCustomRaceComplete;
		FuriousSoaring.Instance.AddDelegate(m_dWorldSoaringDelegate);

        // Request world records from Soaring
        m_WorldNotificationDialogInfo = new NotificationDialogInfo();
        // Built before the timeout check below, which may open the dialog at once;
        // CloseNotification is its close handler.
        m_WorldNotificationDialogInfo.Initialize("Couldn't find world record holders.", CloseNotification);

        if (StatsManager.Instance.SoaringTimedOut())
        {
            if (m_WorldNotificationDialog == null)
            {
                m_WorldNotificationDialog = m_pPanelManager.OpenDialog(m_WorldNotificationDialogInfo, DialogManager.DialogTypes.Notification);
            }
        }
        // Without a car there is no class to ask records for.
        else if (m_pCar != null)
        {
            // One request per distance, raceLength 0 and then 1. The replies are told apart by
            // their own raceDistIdx, not by the order they arrive in.
            SoaringDictionary requestData = CreateRequestDataDictionary(m_pCar, m_dCar, 0);
            FuriousSoaring.Instance.RequestCustomSessionRaceData(requestData);

            SoaringDictionary requestData2 = CreateRequestDataDictionary(m_pCar, m_dCar, 1);
            FuriousSoaring.Instance.RequestCustomSessionRaceData(requestData2);
        }

        //First Time Guide
        if (!InfoGuideManager.Instance.IsFirstTimeEventDone(Constants.FirstTimeEvents.WorldRecord))
            InfoGuideManager.Instance.DisplayFirstTimeEvent(Constants.FirstTimeEvents.WorldRecord, FirstTimeCallback, true);
	}

    /// <summary>
    /// Marks the world-record guide as done, so the check in Initialize skips it from then on.
    /// </summary>
    private void FirstTimeCallback()
    {
        InfoGuideManager.Instance.SetFirstTimeEventDone(Constants.FirstTimeEvents.WorldRecord);
    }

	
	public override void Update()
	{
		//Update color changes with basepanel fade.
		FadeUpdate();
	}

    /// <summary>
    /// Closes the dialog opened on timeout or failure and clears the field; nValue is ignored.
    /// </summary>
    public void CloseNotification(int nValue)
    {
        m_pPanelManager.CloseDialog(m_WorldNotificationDialog);
        m_WorldNotificationDialog = null;
    }
	
	//User Selects Level and presses race button. This is where the race and time is set.
	public override void HandleClick( int nClick, int nValue )
	{
        AudioManager.Play("button_tap");
        if (nClick == (int)Constants.CLICK_TYPE.CLICK_BUTTON)
        {
            // PanelNames.BLANK is the race button's value; other button values go to the base
            // panel.
            if (nValue == (int)PanelManager.PanelNames.BLANK) //Race button clicked.
            {
                // This index follows the reply convention: 0 is the quarter mile, 1 the half mile.
                int raceDistIdx = 0;
                // selected quarter or half?
                if (m_pOpponentLengthRadio.currentSelectionIndex == 1)
                {
                    //Do quarter mile
                    chosenSessionData = quarterChamp;
                    raceDistIdx = 0;
                }
                else
                {
                    //Do half mile
                    chosenSessionData = halfChamp;
                    raceDistIdx = 1;
                }

                // If the chosen record has not arrived yet, the click only logs and no race
                // starts.
                if (chosenSessionData != null)
                {
                    AICarData aidata = AICarData.CreateCarData(chosenSessionData);

                    // Race type, distance index and the holder's car data are stored before the
                    // game panel opens.
                    LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.WORLD_RECORD, raceDistIdx, 0, 0, aidata);
                    Open(PanelManager.PanelNames.Game);

                }
                else
                {
                    Debug.Log("Ahhhh! Session data was null!");
                }

            }
            else
            {
                base.HandleClick(nClick, nValue);
            }

        }
        else if (nClick == (int)Constants.CLICK_TYPE.BACK_BUTTON)
        {                   
			// Unregistering before leaving stops later replies from updating this panel.
			FuriousSoaring.Instance.RemoveDelegate(m_dWorldSoaringDelegate);
			m_dWorldSoaringDelegate = null;

            GoBack();
		}
	}	

	/// <summary>
	/// Builds the four-entry request. addValue takes the value first and the key second; the car
	/// class goes in as a number and the car ID as a string.
	/// </summary>
	private static SoaringDictionary CreateRequestDataDictionary(PlayerCar pcar, DataCar dcar, int raceLength)
	{
		SoaringDictionary requestData = new SoaringDictionary(4);
		requestData.addValue("WorldRecords", Key_RaceMode );
		requestData.addValue(pcar.classLvl, Key_PlayerCarClass);
		requestData.addValue(dcar.ID.ToString(), Key_CarID );
		requestData.addValue(raceLength, Key_RaceLength);
		
		return requestData;
	}
}
