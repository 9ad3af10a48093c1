/*
 * Shows the player's selected car, asks the server for ten ranked opponents near its pro rating,
 * and lists them with the player in an eleven-row standings grid. Initialize loads the car and
 * registers a callback delegate. TurnOn, and each flip of the length toggle that Update notices,
 * clears the rows and sends a request built by CreateRequestDataDictionary. The reply arrives
 * through RankedSoaringDelegate at OnRetrieveCustomRankedRaceComplete, which sorts the opponents,
 * fills the grid and LastRaceInformation, and keeps the top-rated session. HandleClick turns that
 * session into AI car data when the Game button is pressed, and unregisters the delegate when the
 * panel is left.
 */
using UnityEngine;

public class RankedRacePanel : IBasePanel 
{
	const string Key_RaceMode			= "raceMode";
	const string Key_PlayerCarClass		= "playerCarClass";
	/// <summary>
	/// Key_CarID also reads each opponent's car ID out of the reply dictionaries.
	/// </summary>
	const string Key_CarID				= "carID";			
	const string Key_RaceLength			= "raceLength";		    
	const string Key_ProRatingMax		= "proRatingMax";
	const string Key_ProRatingMin		= "proRatingMin";
	const string Key_NumRaces	= "sessionsToBeReturned";

    public UILabel  	m_pDialInLabel;
	public UIToggleButton	m_pRaceLengthToggle;
	public UIToggleButton	m_pClassicBracketToggle;
    public UIGrid       m_pRankingGrid;
	/// <summary>
	/// Row template that AddItem clones for each standing.
	/// </summary>
	public RankedItem	m_pRankedItem;
    /// <summary>
    /// Eleven slots, one for each of ten opponents plus one for the player, indexed by row so that
    /// RemoveAllItems can find them.
    /// </summary>
    RankedItem[] m_pRankedItems = new RankedItem[11];

	/// <summary>
	/// One info object is reused for every notification; only its title changes before a dialog
	/// opens.
	/// </summary>
	NotificationDialogInfo		m_NotificationDialogInfo;
	
	RankedSoaringDelegate m_dRankedSoaringDelegate;

    /// <summary>
    /// Highest-rated opponent from the last good reply, which HandleClick turns into the AI
    /// opponent; a failed reply leaves the previous value in place.
    /// </summary>
    SoaringDictionary chosenSessionData;

    /// <summary>
    /// The open notification, or null; the checks against it keep a second one from opening, and
    /// CloseNotification and TurnOff clear it.
    /// </summary>
    IDialog m_NotificationDialog;

	public UISprite m_pCarSprite;
	public UILabel	m_pCarBrand;
	public UILabel	m_pCarModel;
	
	/// <summary>
	/// Set only when Initialize finds the selected car; while it is null, no request is sent and no
	/// standings appear.
	/// </summary>
	PlayerCar		m_pCar;
	DataCar			m_dCar;
	
	/// <summary>
	/// 0 for a quarter mile and 1 for a half mile, the same values that requests send as
	/// raceLength.
	/// </summary>
	int 		m_iSelectedRaceLengthIndex;

    /// <summary>
    /// Text copies of what the last request asked for: the class, the rating bounds and a length
    /// such as "1/4 mile".
    /// </summary>
    public string classLevelAsked;
    public string minProAsked;
    public string maxProAsked;
    public string raceLengthAsked;

    /// <summary>
    /// Toggle value seen by the last request or frame; Update compares the toggle against it.
    /// </summary>
    private bool currentState;

    /// <summary>
    /// Reply handler, reached through RankedSoaringDelegate. A null reply or one with fewer than 10
    /// sessions counts as a failure, so a reply with 7 opponents opens the notification and leaves
    /// the already-cleared grid empty.
    /// </summary>
    private void OnRetrieveCustomRankedRaceComplete(bool success, string error, SoaringArray session_array_data)
    {
        string NoMatchesFoundString = "Low connection or no info could be received from the server.";

        if(session_array_data != null)
        {
            if(session_array_data.count() < 10) 
                success = false;
            
        }
        else
            success = false;
        
        if(success)
        {
            Debug.Log("Request session success");
            if(session_array_data != null && session_array_data.count() != 0)
            {
                // The list is sorted in place, so index 0 is taken after this call: the
                // highest-rated opponent, the first one listed.
                PopulateRankedList(session_array_data);
                SoaringDictionary session_dict_data = (SoaringDictionary)session_array_data.objectAtIndex(0);

                chosenSessionData = session_dict_data;
                Debug.Log("Request session success complete");
            }
            else
                Debug.Log("Bad data from server");
            
        }
        else
        {
            Debug.Log("Request session failed");
            m_NotificationDialogInfo.m_sTitle = NoMatchesFoundString;
            // Skipped while a notification is already open.
            if(m_NotificationDialog == null)
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
        }
    }

	/// <summary>
	/// Each showing swaps in a new delegate, clears the rows and sends a fresh request for the
	/// current car and toggle.
	/// </summary>
	public override void TurnOn(){
        Debug.Log("Ranked Race Panel Turn On");

		base.TurnOn();
        BringInTopBar(true, true);
        BringInBottomBar();
        BringInTip();

		if(m_dRankedSoaringDelegate == null)
		{
			m_dRankedSoaringDelegate = new RankedSoaringDelegate ();
            m_dRankedSoaringDelegate.m_Callback = OnRetrieveCustomRankedRaceComplete;
			FuriousSoaring.Instance.AddDelegate(m_dRankedSoaringDelegate);
		}
		else
		{
			// The old delegate is removed first, then a new one with the same callback is added.
			FuriousSoaring.Instance.RemoveDelegate(m_dRankedSoaringDelegate);
			m_dRankedSoaringDelegate = null;
			m_dRankedSoaringDelegate = new RankedSoaringDelegate ();
            m_dRankedSoaringDelegate.m_Callback = OnRetrieveCustomRankedRaceComplete;
			FuriousSoaring.Instance.AddDelegate(m_dRankedSoaringDelegate);
		}
        // The rows of the last time shown go before the new request, as in OnChangeRaceLength.
        RemoveAllItems();
        // The request below is for the toggle as it is now, so Update asks again only when it changes.
        currentState = m_pRaceLengthToggle.isOn;
        // When offline or timed out, the panel only shows the notice, sends nothing and leaves the
        // grid empty.
        if (StatsManager.Instance.SoaringTimedOut() || !Soaring.IsOnline)
        {
            m_NotificationDialogInfo.m_sTitle = "No connection to the server.";
            if (m_NotificationDialog == null)
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
        }
        else if (m_pCar != null)
        {
            int raceLength = 0;

            // Toggle on means a quarter mile (0); toggle off means a half mile (1).
            if (m_pRaceLengthToggle.isOn)
            {

                raceLength = 0;

            }
            else
            {
                raceLength = 1;
            }

            SoaringDictionary requestData = CreateRequestDataDictionary(m_pCar, m_dCar, raceLength);
            FuriousSoaring.Instance.RequestCustomSessionRaceData(requestData);

            // These are read back from the request so the text matches what was sent: raceLength 0
            // gives "1/4 mile" and 1 gives "1/2 mile".
            classLevelAsked = requestData.objectWithKey(Key_PlayerCarClass).ToString();
            minProAsked = requestData.objectWithKey(Key_ProRatingMin).ToString();
            maxProAsked = requestData.objectWithKey(Key_ProRatingMax).ToString();

            if (requestData.objectWithKey(Key_RaceLength).ToString().Equals("0"))
            {
                raceLengthAsked = "1/4 mile";
            }
            else if (requestData.objectWithKey(Key_RaceLength).ToString().Equals("1"))
            {
                raceLengthAsked = "1/2 mile";
            }
            else
            {
                // Reached only when raceLength is neither 0 nor 1, a value the branch above never
                // produces.
                Debug.Log("race length was out of range");
                raceLengthAsked = "out of range";
            }
        }
    }

    /// <summary>
    /// Drops the dialog reference so a later showing can open a new one, and unregisters the
    /// delegate; TurnOn creates a new one.
    /// </summary>
    public override void TurnOff()
    {
        Debug.Log("Ranked Race Panel Turn Off");
        base.TurnOff();

        if (m_NotificationDialog != null)
        {
            m_NotificationDialog = null;
        }

        if (m_dRankedSoaringDelegate != null)
        {
            FuriousSoaring.Instance.RemoveDelegate(m_dRankedSoaringDelegate);
            m_dRankedSoaringDelegate = null;
        }
    }
	/// <summary>
	/// One-time setup that loads the selected car into the display, registers the first delegate,
	/// builds the notification info and shows the first-time guide until it has been marked done.
	/// </summary>
	public override void Initialize(PanelManager pPanelManager){
        Debug.Log("Ranked Race Panel Initialize");
		base.Initialize(pPanelManager);
        BringInTopBar(true, true);
        BringInBottomBar();
        BringInTip();

        // Without a car (a selected car ID missing from the player's cars) m_pCar stays null and
        // no standings are asked for.
        string selectedCarID = PlayerInfo.SelectedCarID;

		PlayerCar haveCar = DataManager.Instance.GetPlayerCars().GetCar(selectedCarID);

		if(haveCar != null){
			// Each color channel is divided by 256, so a stored 128 gives 0.5 and 255 gives just
			// under 1.
			Color haveColor = new Color();
			haveColor.r = haveCar.Colors[0]/256.0f;
			haveColor.g = haveCar.Colors[1]/256.0f;
			haveColor.b = haveCar.Colors[2]/256.0f;
			haveColor.a = 1.0f;
			m_pCarSprite.color = haveColor;
			m_pCarSprite.spriteName = haveCar.dCar.Sprite;

			m_pCar 					= haveCar;
			m_dCar   				= haveCar.dCar;
			m_pCarBrand.text	  		= m_dCar.CarManufacturer;
			// The model name, then "Class 3" (for example) on a second line.
			m_pCarModel.text	  		= m_dCar.CarModel + "\nClass " + m_pCar.classLvl.ToString();

			Debug.Log("PlayerProRating: " + m_pCar.iProRating);
		}

        // TurnOn replaces this delegate each time the panel is shown.
        m_dRankedSoaringDelegate = new RankedSoaringDelegate ();
        m_dRankedSoaringDelegate.m_Callback = OnRetrieveCustomRankedRaceComplete;
        FuriousSoaring.Instance.AddDelegate(m_dRankedSoaringDelegate);

        // Built before any branch can open a notification; every later dialog reuses this object
        // with a different title.
        m_NotificationDialogInfo = new NotificationDialogInfo();
        m_NotificationDialogInfo.Initialize("Couldn't find ranked.", CloseNotification);


        // Only warns here; requests are sent from TurnOn and OnChangeRaceLength.
        if (StatsManager.Instance.SoaringTimedOut() || !Soaring.IsOnline)
        {
            m_NotificationDialogInfo.m_sTitle = "No connection to the server.";
            if (m_NotificationDialog == null)
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
        }


        // The guide keeps showing on later setups until FirstTimeCallback marks the event done.
        if (!InfoGuideManager.Instance.IsFirstTimeEventDone(Constants.FirstTimeEvents.Ranked))
            InfoGuideManager.Instance.DisplayFirstTimeEvent(Constants.FirstTimeEvents.Ranked, FirstTimeCallback, true);
    }

    private void FirstTimeCallback()
    {
        InfoGuideManager.Instance.SetFirstTimeEventDone(Constants.FirstTimeEvents.Ranked);
    }

	/// <summary>
	/// Called from Update when the length toggle flips; it clears the rows and sends a new request
	/// for the new length.
	/// </summary>
	public void OnChangeRaceLength(){
        Debug.Log("OnChangeRaceLength was called!");

        RemoveAllItems();

        if (StatsManager.Instance.SoaringTimedOut())
        {
            m_NotificationDialogInfo.m_sTitle = "Soaring Timed Out.";
            if (m_NotificationDialog == null)
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
        }
        else if (m_pCar != null)
        {
            int raceLength = 0;

            if (m_pRaceLengthToggle.isOn)
            {

                raceLength = 0;

            }
            else
            {
                raceLength = 1;
            }

            SoaringDictionary requestData = CreateRequestDataDictionary(m_pCar, m_dCar, raceLength);
            FuriousSoaring.Instance.RequestCustomSessionRaceData(requestData);

            classLevelAsked = requestData.objectWithKey(Key_PlayerCarClass).ToString();
            minProAsked = requestData.objectWithKey(Key_ProRatingMin).ToString();
            maxProAsked = requestData.objectWithKey(Key_ProRatingMax).ToString();

            if (requestData.objectWithKey(Key_RaceLength).ToString().Equals("0"))
            {
                raceLengthAsked = "1/4 mile";
            }
            else if (requestData.objectWithKey(Key_RaceLength).ToString().Equals("1"))
            {
                raceLengthAsked = "1/2 mile";
            }
            else
            {
                raceLengthAsked = "out of range";
            }
            
        }
	}
    /// <summary>
    /// Close callback handed to the notification info in Initialize; nValue is ignored, and
    /// clearing the reference lets a later failure open a new dialog.
    /// </summary>
    public void CloseNotification(int nValue)
    {
        m_pPanelManager.CloseDialog(m_NotificationDialog);
        m_NotificationDialog = null;
    }

	/// <summary>
	/// Clones the row template under the grid, fills it, and stores it at its row index; the index
	/// also becomes the zero-padded object name.
	/// </summary>
	void AddItem(int index, int standing, string name, int rating, string flagSprite)
	{		
		GameObject newGameObj = NGUITools.AddChild(m_pRankingGrid.gameObject, m_pRankedItem.gameObject);
		RankedItem newItem = newGameObj.GetComponent<RankedItem >();
		newItem.Initialize(index, standing, name, rating, flagSprite);
        // The index must be 0 to 10 to fit the 11-slot array.
        m_pRankedItems[index] = newItem;
	}

    /// <summary>
    /// Entries are not set to null, but Unity's overloaded == makes destroyed components compare
    /// equal to null, so a later call skips them; Destroy takes effect at the end of the frame.
    /// </summary>
    void RemoveAllItems()
    {
        foreach (RankedItem it in m_pRankedItems)
        {
            if(it == null) continue;

            Destroy(it.gameObject);
        }
    }


	/// <summary>
	/// Runs every frame: the fade, the money readout, the dial-in text and the toggle watch.
	/// </summary>
	public override void Update(){
		FadeUpdate();
		UpdateMoneyReadout(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
		// A dial-in time of 0 counts as none; 10.5 is shown as "10.500 sec".
		if(m_pCar != null && m_pCar.fDialInTime != 0.0f)
		{
			m_pDialInLabel.text = m_pCar.fDialInTime.ToString("f3") + " sec";
		}

		// A change in the toggle since the last frame (or since TurnOn's request) triggers a new
		// request.
		if(currentState != m_pRaceLengthToggle.isOn)
		{
			OnChangeRaceLength();
		}

		// Recorded every frame, so a single flip sends exactly one request.
		currentState = m_pRaceLengthToggle.isOn;
	}
	

	/// <summary>
	/// Handles three kinds of click. A plain button with the Game value starts a race against the
	/// stored session, and other plain buttons go to the base handler; back and the dial-in side
	/// button leave the panel. Each path unregisters the delegate.
	/// </summary>
	public override void HandleClick(int nClick, int nValue){
		if(nClick == (int)Constants.CLICK_TYPE.CLICK_BUTTON){
			AudioManager.Play("button_tap");
			if(nValue == (int)PanelManager.PanelNames.Game){
                PanelManager.PanelNames destination = (PanelManager.PanelNames)nValue;

                // Bracket toggle off chooses Classic; on chooses Bracket.
                if(m_pClassicBracketToggle.isOn == false)
                {
                    Constants.CurrentRaceCBD = Constants.CHOOSE_CAR_RACE_CBD.Classic;
                }
                else
                {
                    Constants.CurrentRaceCBD = Constants.CHOOSE_CAR_RACE_CBD.Bracket;
                }

				// Same mapping as the request: toggle on gives 0 (quarter mile) and toggle off
				// gives 1.
				if(m_pRaceLengthToggle.isOn == false)
				{
					m_iSelectedRaceLengthIndex = 1;
				}
				else
				{
					m_iSelectedRaceLengthIndex = 0;
				}

                //Soaring dictionary should not be null. Create ai car data
                if (chosenSessionData != null)
                {
                    // The opponent comes from the session the reply handler kept, which is the
                    // highest-rated one.
                    AICarData ai_car_data = AICarData.CreateCarData(chosenSessionData);
                    LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.RANKED, m_iSelectedRaceLengthIndex, 0, 0, ai_car_data);
                    Open(destination);
                }
                else
                    Debug.Log("Oh no! Session data was null!");

			} 
			else {
				base.HandleClick (nClick, nValue);
			}

			// Runs for every plain button click, whether or not a race was opened.
			FuriousSoaring.Instance.RemoveDelegate(m_dRankedSoaringDelegate);
			m_dRankedSoaringDelegate = null;
		}
		if(nClick == (int)Constants.CLICK_TYPE.BACK_BUTTON){// back button
			AudioManager.Play("button_tap");
			FuriousSoaring.Instance.RemoveDelegate(m_dRankedSoaringDelegate);
			m_dRankedSoaringDelegate = null;
			
			GoBack();

		}else if(nClick == (int)Constants.CLICK_TYPE.SIDE_BUTTON){//dial in button

			AudioManager.Play("button_tap");
			// nValue names the panel to open.
			PanelManager.PanelNames destination = (PanelManager.PanelNames)nValue;
            Constants.CurrentRaceCBD = Constants.CHOOSE_CAR_RACE_CBD.DialIn;

			FuriousSoaring.Instance.RemoveDelegate(m_dRankedSoaringDelegate);
			m_dRankedSoaringDelegate = null;
            //5/2/2013: Added the default params as there are no AI car stats. All the stats will be randomized
            m_iSelectedRaceLengthIndex = m_pRaceLengthToggle.isOn ? 0 : 1;
            LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.RANKED, m_iSelectedRaceLengthIndex, 0, 0, null);
            Open(destination);
		}
	}

    /// <summary>
    /// Builds the ranked request: the mode, the car class, the car ID, the length (0 for a quarter
    /// mile, 1 for a half mile), a count of ten sessions, and a pro-rating window around the car's
    /// rating whose widths come from the designer tools.
    /// </summary>
    static SoaringDictionary CreateRequestDataDictionary(PlayerCar pcar, DataCar dcar, int raceLength)
    {

        SoaringDictionary data = new SoaringDictionary(4);
        data.addValue("Ranked", Key_RaceMode);
        data.addValue(pcar.classLvl, Key_PlayerCarClass);
        data.addValue(dcar.ID.ToString(), Key_CarID);
        data.addValue(raceLength, Key_RaceLength);//1 or 0

        // The reply handler treats fewer sessions than this as a failure.
        data.addValue(10, Key_NumRaces);

        // Both ends are clamped to 0..5000. For example, a rating of 150 with 200 below and 300
        // above gives -50, clamped to 0, and 450.
        int pMin = pcar.iProRating - PanelManager.Instance.designerTools.proRatingDeltaBelow;
        int pMax = pcar.iProRating + PanelManager.Instance.designerTools.proRatingDeltaAbove;

        if (pMin <= 0) pMin = 0;
        if (pMax <= 0) pMax = 0;

        if (pMin >= 5000) pMin = 5000;
        if (pMax >= 5000) pMax = 5000;

        data.addValue(pMin, Key_ProRatingMin);
        data.addValue(pMax, Key_ProRatingMax);

        return data;
    }

    /// <summary>
    /// Sorts the reply by rating and stores the opponents' ratings and times in
    /// LastRaceInformation. It then builds 11 rows: higher-rated opponents first, then the player,
    /// then the rest.
    /// </summary>
    private void PopulateRankedList(SoaringArray data)
    {
        // One slot per requested opponent, filled in sorted order.
        float[] opponentRatings = new float[10];
        float[] opponentQuarterTime = new float[10];
        float[] opponentHalfTime = new float[10];
        SoaringArray sortedData = SortRankedList(data);
        // One tag per sorted opponent plus a final "none". With ten opponents, row 10 is never
        // "Greater", so the player always gets a row.
        string[] lessOrGreater = new string[11];
        if (sortedData == null)
            Debug.Log("SortRankedList() failed to return anything");

        for (int i = 0; i < sortedData.count(); i++)
        {
            SoaringDictionary curDic = (SoaringDictionary)sortedData.objectAtIndex(i);
            int oppRating =
                TypeConversions.ConvertStringToInt((SoaringValue)curDic.objectWithKey("proRating").ToString(), 1);
            float oppRatingF = TypeConversions.ConvertStringToFloat((SoaringValue)curDic.objectWithKey("proRating").ToString(), 1.0f);
            opponentRatings[i] = oppRatingF;

            float qt = TypeConversions.ConvertStringToFloat((SoaringValue)curDic.objectWithKey("quarterMileTime").ToString(), 1.0f);
            float ht = TypeConversions.ConvertStringToFloat((SoaringValue)curDic.objectWithKey("halfMileTime").ToString(), 1.0f);
            opponentQuarterTime[i] = qt;
            opponentHalfTime[i] = ht;

            // Ties count as "Less", so the player is listed above opponents with the same rating.
            if (oppRating <= m_pCar.iProRating)
            {
                lessOrGreater[i] = "Less";
            }
            else
            {
                lessOrGreater[i] = "Greater";
            }
        }

        lessOrGreater[sortedData.count()] = "none";

        LastRaceInformation.Instance.SetRankedInfo(opponentRatings, opponentQuarterTime, opponentHalfTime);

        RankedResult[] newRankedResults = new RankedResult[11];

        // sortedIndex walks the sorted opponents and skips the player's row. Example: with the
        // player at 1000 and opponents at 1500, 1200, 1000 and so on, rows 0 and 1 are the two
        // higher opponents, row 2 is the player with standing 3, and rows 3 to 10 are opponents 2
        // to 9.
        bool playerAdded = false;
        int sortedIndex = 0;

        for (int i = 0; i < 11; i++)
        {
            RankedResult result = new RankedResult();

            int[] extras = { 127, 127, 127 };

            // An opponent rated above the player; the checks below only log when a field is
            // missing.
            if (lessOrGreater[i] == "Greater")
            {
                if (m_pRankingGrid == null)
                {
                    Debug.Log("Grid doesn't exist");
                }
                SoaringDictionary lessDic = (SoaringDictionary)sortedData.objectAtIndex(sortedIndex);

                if (lessDic == null)
                {
                    Debug.Log("lessDic doesn't exist");
                }
                if (!lessDic.containsKey("playerName"))
                {
                    Debug.Log("playername doesn't exist");
                }
                if (!lessDic.containsKey(Key_CarID))
                {
                    Debug.Log("carID doesn't exist");
                }
                // Standing is the row number plus 1, and the class suffix comes from the player's
                // car, as in "Name (C3)".
                AddItem(i, i + 1, lessDic.objectWithKey("playerName").ToString() + " (C" + m_pCar.classLvl + ")", TypeConversions.ConvertStringToInt((SoaringValue)lessDic.objectWithKey("proRating").ToString(), 1), lessDic.objectWithKey("flagName").ToString());
                m_pRankingGrid.Reposition();
                sortedIndex++;
                float quarterTime = 0.0f;
                if (lessDic.containsKey("quarterMileTime"))
                {
                    quarterTime = TypeConversions.ConvertStringToFloat((SoaringValue)lessDic.objectWithKey("quarterMileTime").ToString(), 1.0f);
                }
                else
                {
                    Debug.Log("quarter doesn't exist");
                }
                float halfTime = 0.0f;
                if (lessDic.containsKey("halfMileTime"))
                {
                    halfTime = TypeConversions.ConvertStringToFloat((SoaringValue)lessDic.objectWithKey("halfMileTime").ToString(), 1.0f);
                }
                else
                {
                    Debug.Log("half doesn't exist");
                }
                int proRating = 0;
                if (lessDic.containsKey("proRating"))
                {
                    proRating = TypeConversions.ConvertStringToInt((SoaringValue)lessDic.objectWithKey("proRating").ToString(), 1);
                }
                else
                {
                    Debug.Log("rating doesn't exist");
                }
                int[] color = new int[3];
                if (lessDic.containsKey("color"))
                {
                    color = TypeConversions.ConvertStringsToInts((SoaringArray)lessDic.objectWithKey("color"), extras);
                }
                else
                {
                    Debug.Log("color doesn't exist");
                }

                if (newRankedResults == null)
                {
                    Debug.Log("results doesn't exist");
                }
                result.Initialize(lessDic.objectWithKey("playerName").ToString(), lessDic.objectWithKey(Key_CarID).ToString(), color, quarterTime, halfTime, proRating, false);

            }
            else if (playerAdded == false)
            {
                playerAdded = true;
                // The flag comes from the country sprite table at the world-championship country
                // ID.
                AddItem(i, i + 1, FuriousSoaring.Instance.UserName + " (C" + m_pCar.classLvl + ")", m_pCar.iProRating, Constants.RACE_COUNTRY_SPRITE_NAME[StatsManager.Instance.WorldChampCountryID]);
                m_pRankingGrid.Reposition();
                result.Initialize(FuriousSoaring.Instance.UserName, m_pCar.dCar.ID, m_pCar.Colors, 0.0f, 0.0f, m_pCar.iProRating, true);
            }
            else
            {
                SoaringDictionary greatDic = (SoaringDictionary)sortedData.objectAtIndex(sortedIndex);
                AddItem(i, i + 1, greatDic.objectWithKey("playerName").ToString() + " (C" + m_pCar.classLvl + ")", TypeConversions.ConvertStringToInt((SoaringValue)greatDic.objectWithKey("proRating").ToString(), 1), greatDic.objectWithKey("flagName").ToString());
                m_pRankingGrid.Reposition();
                sortedIndex++;
                float quarterTime = TypeConversions.ConvertStringToFloat((SoaringValue)greatDic.objectWithKey("quarterMileTime").ToString(), 1.0f);
                float halfTime = TypeConversions.ConvertStringToFloat((SoaringValue)greatDic.objectWithKey("halfMileTime").ToString(), 1.0f);
                int proRating = TypeConversions.ConvertStringToInt((SoaringValue)greatDic.objectWithKey("proRating").ToString(), 1);
                int[] color = TypeConversions.ConvertStringsToInts((SoaringArray)greatDic.objectWithKey("color"), extras);
                result.Initialize(greatDic.objectWithKey("playerName").ToString(), greatDic.objectWithKey(Key_CarID).ToString(), color, quarterTime, halfTime, proRating, false);
            }

            newRankedResults[i] = result;
            result = null;
        }

        // All 11 results go to LastRaceInformation in row order.
        LastRaceInformation.Instance.SetRankedResultsInfo(newRankedResults);

    }

    /// <summary>
    /// Selection sort, highest proRating first, done in place on the given array, which is then
    /// returned. On a tie the earlier entry wins, since only a strictly greater rating moves
    /// highest. Example: 900, 1500, 1200 becomes 1500, 900, 1200, then 1500, 1200, 900.
    /// </summary>
    private SoaringArray SortRankedList(SoaringArray data)
    {
        int n = data.count();

        for (int i = 0; i < n; i++)
        {
            int highest = i;

            for (int j = i + 1; j < n; j++)
            {
                SoaringDictionary a = (SoaringDictionary)data.objectAtIndex(j);
                int aP = TypeConversions.ConvertStringToInt((SoaringValue)a.objectWithKey("proRating").ToString(), 1);

                SoaringDictionary b = (SoaringDictionary)data.objectAtIndex(highest);
                int bP = TypeConversions.ConvertStringToInt((SoaringValue)b.objectWithKey("proRating").ToString(), 1);

                if (aP > bP)
                    highest = j;
            }
            if (highest != i)
                data.swapObjects(i, highest);
        }

        return data;
    }

    /// <summary>
    /// Sums each opponent's expected score, 1 / (1 + 10^((opponent - player) / 500)). An equal
    /// rating gives 0.5, and an opponent 500 higher gives 1/11, about 0.09.
    /// </summary>
    private float CalculateExpectedScore(float[] opponentRatings, float playerRating)
    {
        float tempVal = 0.0f;

        for (int i = 0; i < opponentRatings.Length; i++)
        {
            tempVal += (1.0f / (1.0f + Mathf.Pow(10.0f, (opponentRatings[i] - playerRating) / 500.0f)));
        }

        return tempVal;
    }

    /// <summary>
    /// Counts opponents whose time is at least 0.001 s slower than the player's: a player at 10.2 s
    /// beats 10.5 s, but a 10.2 s tie is not a win.
    /// </summary>
    private float CalculateActualScore(float[] opponentTime, float playerTime)
    {
        float wins = 0.0f;

        for (int i = 0; i < opponentTime.Length; i++)
        {
            if (opponentTime[i] >= playerTime + 0.001f)
            {
                wins++;
            }
        }

        return wins;
    }

    /// <summary>
    /// The new rating is the old rating plus K times (wins minus expected wins).
    /// </summary>
    private float CalculateNewRating(float[] opponentRatings, float[] opponentTime, float playerTime, float playerRating)
    {
        DesignerTools.DesignerKFactor[] kFactorArray = PanelManager.Instance.designerTools.K_FactorTable;

        float selectedK = 0.0f;

        // Keeps the K of the last table entry whose Rating the player exceeds; if there is none, K
        // stays 0 and the rating is unchanged.
        for (int i = 0; i < kFactorArray.Length; i++)
        {
            if (playerRating > kFactorArray[i].Rating)
            {
                selectedK = kFactorArray[i].K_Factor;
            }
        }

        float expectedScore = CalculateExpectedScore(opponentRatings, playerRating);
        float actualScore = CalculateActualScore(opponentTime, playerTime);

        // Example: with K 32, an expected score of 5 and 7 wins, the rating rises by 64.
        return (playerRating + selectedK * (actualScore - expectedScore));
    }

    /// <summary>
    /// Adapter that passes the race-data reply straight to the panel's m_Callback.
    /// </summary>
    private class RankedSoaringDelegate : FuriousSoaringDelegate
    {
        public delegate void OnRetrieveCustomRaceCompleteCallBack(bool success, string error, SoaringArray data);

        public OnRetrieveCustomRaceCompleteCallBack m_Callback;

        public override void Furious_OnRetrieveRaceComplete(bool success, string error, SoaringArray data)
        {
            m_Callback(success, error, data);
        }
    }
}
