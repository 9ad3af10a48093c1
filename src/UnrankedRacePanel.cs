/*
 * Lets the player pick an opponent difficulty, a race length, classic or bracket mode and, for two
 * of the difficulties, a hard-currency wager, then asks the Soaring server for an opponent and
 * opens the game panel once one arrives. HandleClick checks the wager against the player's
 * balance, builds the request with CreateRequestDataDictionary and sends it through
 * FuriousSoaring, then arms a 20-second timer. The reply comes back asynchronously through the
 * nested delegate to OnRetrieveCustomRaceComplete, which only records the outcome in shared
 * fields. Update polls those fields every frame: it counts the timer down and shows a waiting
 * dialog. Once a reply or a timeout ends the wait, it either stores the race info and opens the
 * Game panel, or shows a failure or timeout notice and resets the request state. Initialize
 * registers the delegate, TurnOff and the back button drop it, and TurnOn registers it again only
 * when it is missing.
 */
using System;
using UnityEngine;

public class UnrankedRacePanel : IBasePanel {

    #region S O A R I N G - C H A N N E L

    /*--------------------------------------------|
    |     S O A R I N G    V A R I A B L E S      |
    |--------------------------------------------*/
    #region SOARING KEY VARIABLES
    private const string Key_RaceMode = "raceMode";
    /// <summary>
    /// These strings are sent as the keys of the request dictionary, so changing one changes what
    /// the request carries.
    /// </summary>
    private const string Key_PlayerCarClass = "playerCarClass";
    private const string Key_CarID = "playerCarID";
    private const string Key_RaceLength = "raceLength";
    private const string Key_DifficultyChoice = "playerDifficultyChoice";
    private const string Key_DifficultyThresholdEasy = "difficultyThresholdEasy";
    private const string Key_DifficultyThresholdMedium = "difficultyThresholdMedium";
    private const string Key_DifficultyThresholdHard = "difficultyThresholdHard";
    private const string Key_Price = "playerCarPrice";

    #endregion

    /* STANDARD CALLBACK CLASS *///-------------------------------------------|
    private UnrankedSoaringDelegate m_dUnrankedSoaringDelegate;

    /*------------------------------------------------------|
    |     S O A R I N G    F U N C T I O N S      |
    |------------------------------------------------------*/

    private class UnrankedSoaringDelegate : FuriousSoaringDelegate {
        /// <summary>
        /// The signature matches Furious_OnRetrieveRaceComplete, so the panel's
        /// OnRetrieveCustomRaceComplete can be plugged in as the target.
        /// </summary>
        public delegate void OnRetrieveCustomRaceCompleteCallBack(bool success, string error, SoaringArray data);
        public OnRetrieveCustomRaceCompleteCallBack m_Callback;

        /// <summary>
        /// Forwards every race-retrieval result to m_Callback, which TurnOn and Initialize assign
        /// right after construction; invoking it while it is null would throw a
        /// NullReferenceException.
        /// </summary>
        public override void Furious_OnRetrieveRaceComplete(bool success, string error, SoaringArray data) {
            m_Callback(success, error, data);
        }
    }

    /// <summary>
    /// Runs when the server answers and only records the outcome; Update reads serverResponded and
    /// chosenSessionData on a later frame and decides whether to race.
    /// </summary>
    private void OnRetrieveCustomRaceComplete(bool success, string error, SoaringArray session_array_data) {
        if (error != null) {
            Debug.Log("UnrankedError: " + error);
        }
        Debug.Log("waiting on server timer: " + waitingOnServerTimer);
        // startedServerCall is false when no request is outstanding, either because none was sent
        // or because Update already gave up and reset it, so a late reply is dropped here instead
        // of starting a race.
        if (startedServerCall == false) {
            Debug.Log("Request has already timed out");
            return;
        }
        if (success) {
            Debug.Log("Request session success");
            // Only the first entry of the returned array is used; it becomes the opponent data
            // that Update hands to AICarData.CreateCarData.
            SoaringDictionary combined_data = (SoaringDictionary)session_array_data.objectAtIndex(0);
            chosenSessionData = combined_data;
            serverResponded = true;
        } else {
            Debug.Log("Request session failed");
            // A null result with serverResponded set makes Update show the "Unable to find match"
            // notice rather than the timeout notice.
            chosenSessionData = null;
            serverResponded = true;
        }
    }

    #endregion

    /*------------------------------------------------------|
    |     I N C O M I N G    C A L L B A C K S      |
    |------------------------------------------------------*/

    // -----[ t u r n   o n ]----
    public override void TurnOn() {
        Debug.Log("TurnOn");
        base.TurnOn();
        BringInTopBar(true, true);
        BringInBottomBar();
        BringInTip();
        // All request-tracking state is reset so that a request left over from an earlier visit
        // cannot carry into this one.
        goingToRace = false;
        startedServerCall = false;
        waitingOnServerTimer = 0;
        doneWaiting = false;
        serverResponded = false;
        chosenSessionData = null;
        chosenRaceType = "Random";
        // The hard-reward widgets are hidden each time the panel is shown.
        NGUITools.SetActive(m_pRewardHardLabel.gameObject, false);
        NGUITools.SetActive(m_pHardRewardSprite.gameObject, false);
        NGUITools.SetActive(m_pHardRewardTitleLabel.gameObject, false);

        // Initialize has already registered a delegate, so one is added here only after TurnOff or
        // the back button has removed it; the null check keeps a second one from being registered.
        if (m_dUnrankedSoaringDelegate == null) {
            m_dUnrankedSoaringDelegate = new UnrankedSoaringDelegate();
            m_dUnrankedSoaringDelegate.m_Callback = OnRetrieveCustomRaceComplete;
            FuriousSoaring.Instance.AddDelegate(m_dUnrankedSoaringDelegate);
        }
    }

    /****************************************
     * Delegate Data Being Destroyed
     ****************************************/
    // ----[ t u r n   o f f ]----
    public override void TurnOff() {
        base.TurnOff();
        // Unregistering stops replies from reaching this panel while it is hidden; clearing the
        // field lets TurnOn register a fresh delegate.
        if (m_dUnrankedSoaringDelegate != null) {
            Debug.Log("Destroying delegate");
            FuriousSoaring.Instance.RemoveDelegate(m_dUnrankedSoaringDelegate);
            m_dUnrankedSoaringDelegate = null;
        }
    }

    public override void TurnOff(TransitionOverCallback callback) {
        // Does the same cleanup as the parameterless TurnOff, but passes the transition callback
        // on to the base class.
        base.TurnOff(callback);
        if (m_dUnrankedSoaringDelegate != null) {
            Debug.Log("Destroying delegate");
            FuriousSoaring.Instance.RemoveDelegate(m_dUnrankedSoaringDelegate);
            m_dUnrankedSoaringDelegate = null;
        }
    }

    /*-----------------------------------------------|
    |     I N P U T    F U N C T I O N S            |
    |-----------------------------------------------*/
    private void DistanceToggleChange(bool isToggleOn) {
        // Only plays the sound; the toggle's state is read when a race is started.
        AudioManager.Play("button_tap");
    }

    private void OpponentSelectChange() {
        AudioManager.Play("button_tap");
        // The opponent grid's selection index is the difficulty index (0–4) that SetupCurrencyGrid
        // and HandleClick switch on.
        m_iSelectedDifficultyIndex = m_pOpponentGrid.currentSelectionIndex;
        // Setup currency selection.
        SetupCurrencyGrid(m_iSelectedDifficultyIndex);
    }

    private void CurrencyStateChange() {
        AudioManager.Play("button_tap");
        // Toggle 0 is the "None" entry, so subtracting 1 maps toggle 1 to iHardCurrency[0]. "None"
        // yields -1, which HandleClick turns into a wager of 0.
        m_iSelectedCurrencyIndex = m_pWagerGrid.currentSelectionIndex - 1;
    }

    public void SetupCurrencyGrid(int difficultyIdx) {
        // Indices above 4 fall back to 0. A negative index gets past this check and reaches the
        // default case, which leaves the panel as it was.
        if (difficultyIdx > 4) {
            Debug.Log("UnrankedRacePanel: invalid difficulty selected.");
            difficultyIdx = 0;
        }

        // Indices 0–2 show the reward box with a soft-currency reward. Indices 3 and 4 swap the
        // two boxes so that the wager grid is in view.
        switch (difficultyIdx) {
            case 0:
            case 1:
            case 2:
                m_pWagerMode.transform.localPosition = m_tOutView;
                m_pRewardMode.transform.localPosition = m_tInView;
                // softC keeps this difficulty's reward, so HandleClick can reuse it for easy and
                // medium. The hard label shows whatever hardC last held.
                softC = m_CurUnrankedInfo.iSoftCurrency[difficultyIdx];
                m_pRewardSoftLabel.text = softC.ToString();
                m_pRewardHardLabel.text = hardC.ToString();
                break;
            case 3:
            case 4:
                m_pWagerMode.transform.localPosition = m_tInView;
                m_pRewardMode.transform.localPosition = m_tOutView;
                // Wager modes pay no fixed reward; the amount comes from the wager that
                // HandleClick picks.
                softC = 0;
                hardC = 0;
                m_pWagerGrid.toggles[0].label.text = "None";

                // Each amount goes on the toggle one past its index; for example, iHardCurrency[0]
                // goes on toggles[1]. The bounds check skips any amount that has no toggle.
                for (int i = 0; i < Constants.MAX_UNRANKED_HARD_CURRENCY; i++) {
                    if (i + 1 < m_pWagerGrid.toggles.Count) {
                        m_pWagerGrid.toggles[i + 1].label.text = m_CurUnrankedInfo.iHardCurrency[i].ToString();
                    }
                }
                break;
            default:
                break;
        }
    }

    public override void HandleClick(int nClick, int nValue) {
        // Play click sound.
        if (nClick == (int)Constants.CLICK_TYPE.CLICK_BUTTON)
        {
            AudioManager.Play("button_tap");

            // A click-button value of BLANK is the start-race button; any other value is passed to
            // the base panel.
            if (nValue == (int)PanelManager.PanelNames.BLANK)
            {
                // Start race.
                chosenRaceType = "Random";
                // These defaults mean an easy or medium race carries no hard currency and no
                // wager.
                wagerRace = false;
                hardC = 0;

                // assign difficulty params
                switch (m_iSelectedDifficultyIndex)
                {
                    // Easy and medium leave softC as SetupCurrencyGrid set it for the selected
                    // difficulty; hard sets it again explicitly.
                    case 0:
                        chosenRaceType = "Easy";
                        break;
                    case 1:
                        chosenRaceType = "Medium";
                        break;
                    case 2:
                        softC = m_CurUnrankedInfo.iSoftCurrency[m_iSelectedDifficultyIndex];
                        chosenRaceType = "Hard";
                        break;
                    case 3:
                        softC = 0;
                        // A "None" selection (-1) or an index past the array both give a wager of
                        // 0. For example, the third toggle gives index 1, so hardC is
                        // iHardCurrency[1].
                        if (m_iSelectedCurrencyIndex < m_CurUnrankedInfo.iHardCurrency.Length && m_iSelectedCurrencyIndex >= 0)
                        {
                            hardC = m_CurUnrankedInfo.iHardCurrency[m_iSelectedCurrencyIndex];
                        }
                        else
                        {
                            hardC = 0;
                        }
                        // Both wager modes set wagerRace; mode 3 asks for a "Random" opponent and
                        // mode 4 for an "Exact" one. The string is sent as the player's difficulty
                        // choice.
                        chosenRaceType = "Random";
                        wagerRace = true;
                        break;
                    case 4:
                        softC = 0;
                        if (m_iSelectedCurrencyIndex < m_CurUnrankedInfo.iHardCurrency.Length && m_iSelectedCurrencyIndex >= 0)
                        {
                            hardC = m_CurUnrankedInfo.iHardCurrency[m_iSelectedCurrencyIndex];
                        }
                        else
                        {
                            hardC = 0;
                        }
                        chosenRaceType = "Exact";
                        wagerRace = true;
                        break;
                }

                // With the toggle off, the race is Classic; with it on, Bracket.
                if (!m_pClassicBracketToggle.isOn)
                {
                    Constants.CurrentRaceCBD = Constants.CHOOSE_CAR_RACE_CBD.Classic;
                }
                else
                {
                    Constants.CurrentRaceCBD = Constants.CHOOSE_CAR_RACE_CBD.Bracket;
                }

                // With the toggle on, the length index is 0; with it off, 1. The side button uses
                // the same mapping.
                if(!m_pRaceLengthToggle.isOn)
                {
                    m_iSelectedRaceLengthIndex = 1;
                }
                else
                {
                    m_iSelectedRaceLengthIndex = 0;
                }


                // The wager is checked before anything is sent, so a bet above the balance stops
                // here; a wager of 0 never blocks.
                if (wagerRace && StatsManager.Instance.HardCurrency < hardC)
                {
                    // Notify player that there isn't enough hard currency to wager.
                    if (m_NoMoneyWagerDialog == null)
                    {
                        m_NoMoneyWagerDialog = m_pPanelManager.OpenDialog(m_NoMoneyWagerDialogInfo, DialogManager.DialogTypes.Notification);
                    }
                    return;
                }
                // If the Soaring connection has timed out, only the not-connected notice is shown
                // and no request is sent.
                if (StatsManager.Instance.SoaringTimedOut())
                {
                    if (m_NotConnectedNotificationDialog == null)
                    {
                        m_NotConnectedNotificationDialog = m_pPanelManager.OpenDialog(m_NotConnectedNotificationDialogInfo, DialogManager.DialogTypes.Notification);
                    }
                }
                // Without a car there is nothing to ask opponents for.
                else if (m_pCar != null)
                {
                    // -- make the call to soaring to query for custom race car data -- //
                    SoaringDictionary requestSessionDataDictionary = CreateRequestDataDictionary(m_pCar, m_dCar, m_iSelectedRaceLengthIndex, chosenRaceType);
                    // The reply arrives later through OnRetrieveCustomRaceComplete; setting the
                    // flag and the timer hands control to Update.
                    FuriousSoaring.Instance.RequestCustomSessionRaceData(requestSessionDataDictionary);
                    startedServerCall = true;
                    // 20 seconds of waiting. Update opens the waiting dialog once the timer drops
                    // below 18.5, that is, 1.5 seconds in.
                    waitingOnServerTimer = 20f;
                }
            }
            else
            {
                base.HandleClick(nClick, nValue);
            }
        }
        else if (nClick == (int)Constants.CLICK_TYPE.BACK_BUTTON)
        {
            AudioManager.Play("button_tap");
            // Removing the delegate here stops replies for this panel; TurnOn registers a new one
            // when the panel returns.
            GoBack();
            FuriousSoaring.Instance.RemoveDelegate(m_dUnrankedSoaringDelegate);
            m_dUnrankedSoaringDelegate = null;
        }
        else if (nClick == (int)Constants.CLICK_TYPE.SIDE_BUTTON)
        {
            // Set up dial-in duration.
            AudioManager.Play("button_tap");
            // Dial-in skips the server: it records an unranked race with the chosen length and
            // zero currency, then opens the panel named by nValue.
            Constants.CurrentRaceCBD = Constants.CHOOSE_CAR_RACE_CBD.DialIn;
            m_iSelectedRaceLengthIndex = m_pRaceLengthToggle.isOn ? 0 : 1;
            LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.UNRANKED, m_iSelectedRaceLengthIndex, 0, 0, null);
            // Go to dial-in page.
            PanelManager.PanelNames panelName = (PanelManager.PanelNames)nValue;
            Open(panelName);
        }

    }//-------------------------------------(  Handle Click  )-----|

    /*------------------------------------------------------|
    |     P R E - B U I L T    Q U E U E    C A L L B A C K S     |
    |------------------------------------------------------*/
    // -----[ i n i t i a l i z e ]----
    public override void Initialize(PanelManager pPanelManager) {
        Debug.Log("Initialize");
        base.Initialize(pPanelManager);

        // Bring out top and bottom bar
        BringInTopBar(true, true);
        BringInBottomBar();
        BringInTip();

        // Both positions are taken from the two boxes' starting spots. SetupCurrencyGrid then
        // swaps them, so difficulty 0 puts the reward box where the wager box started.
        m_tInView = m_pWagerMode.transform.localPosition;
        m_tOutView = m_pRewardMode.transform.localPosition;

        // init ui elements.
        m_pOpponentGrid.Init();
        m_pWagerGrid.Init();

        // dial toggle-boxes
        m_pRaceLengthToggle.onClickDelegate = DistanceToggleChange;
        // Grid selection changes drive m_iSelectedDifficultyIndex and m_iSelectedCurrencyIndex.
        m_pOpponentGrid.stateChange += OpponentSelectChange;
        m_pWagerGrid.stateChange += CurrencyStateChange;

        // Initializes player's current car.
        string curCarId = PlayerInfo.SelectedCarID;
        PlayerCar curCar = DataManager.Instance.GetPlayerCars().GetCar(curCarId);

        // Sets car icon
        if(curCar != null)
        {
            Color newColor;
            // Each color byte is divided by 256; for example, 128 gives 0.5 and 255 gives about
            // 0.996.
            newColor.r = (float)curCar.Colors[0] / 256;
            newColor.g = (float)curCar.Colors[1] / 256;
            newColor.b = (float)curCar.Colors[2] / 256;
            newColor.a = 1f;
            m_pCarSprite.color = newColor;
            m_pCarSprite.spriteName = curCar.dCar.Sprite;

            m_pCar = curCar;
            m_dCar = curCar.dCar;
            // The car's class level selects the unranked progression row used for the rewards and
            // the difficulty thresholds.
            m_iSelectCarClass = curCar.classLvl;
        }

        // Without a car the class stays 0, which GetUnrankedClassInfo answers with the first row.
        m_CurUnrankedInfo = ProgressionManager.Instance.GetUnrankedClassInfo(m_iSelectCarClass);
        // Builds the layout for difficulty 0, which matches the default value of
        // m_iSelectedDifficultyIndex.
        SetupCurrencyGrid(0);

        if (m_pCar != null)
        {
            m_pCarBrand.text = m_dCar.CarManufacturer;
            m_pCarModel.text = m_dCar.CarModel + "\nClass " + m_pCar.classLvl;
        }

        // First registration of the server delegate; TurnOn adds one again only after it has been
        // removed.
        m_dUnrankedSoaringDelegate = new UnrankedSoaringDelegate();
        m_dUnrankedSoaringDelegate.m_Callback = OnRetrieveCustomRaceComplete;
        FuriousSoaring.Instance.AddDelegate(m_dUnrankedSoaringDelegate);

        // Set up notification dialog.
        m_NotificationDialogInfo = new NotificationDialogInfo();
        // Each dialog info is built once and reused; its close callback clears the matching
        // IDialog field.
        m_NotificationDialogInfo.Initialize("Unable to find match.",
                                            CloseNotification);
        m_NotConnectedNotificationDialogInfo = new NotificationDialogInfo();
        m_NotConnectedNotificationDialogInfo.Initialize("You're not connected.",
                                                        CloseNotConnectedNotification);
        m_TimeoutNotificationDialogInfo = new NotificationDialogInfo();
        m_TimeoutNotificationDialogInfo.Initialize("Server timed out, your connection may be too slow.",
                                                        CloseTimeoutNotification);
        m_NoMoneyWagerDialogInfo = new NotificationDialogInfo();
        m_NoMoneyWagerDialogInfo.Initialize("You do not have enough SC to\nwager on the race!",
                                            CloseNoMoneyWagerDialog);

        // Set up check network dialog.
        m_CheckingNetworkDialogInfo = new NoBtnNotificationDialogInfo();
        // This dialog has no button; Update closes it through CloseCheckingNetworkDialog once the
        // wait ends.
        m_CheckingNetworkDialogInfo.Initialize("Trying to contact server...");

        if (!InfoGuideManager.Instance.IsFirstTimeEventDone(Constants.FirstTimeEvents.Unranked))
        {
            InfoGuideManager.Instance.DisplayFirstTimeEvent(Constants.FirstTimeEvents.Unranked, 
                                                            FirstTimeCallback, true);
        }
    }

    private void FirstTimeCallback()
    {
        // Marks the guide as done so that it is not shown on later visits.
        InfoGuideManager.Instance.SetFirstTimeEventDone(Constants.FirstTimeEvents.Unranked); 
    }

    public void CloseCheckingNetworkDialog()
    {
        m_pPanelManager.CloseDialog(m_CheckingNetworkDialog);
        m_CheckingNetworkDialog = null;
    }

    public void CloseNoMoneyWagerDialog(int nValue)
    {
        // Every Close method closes its dialog and nulls the field; the null field is what lets
        // HandleClick or Update open that dialog again, so at most one of each is open.
        m_pPanelManager.CloseDialog(m_NoMoneyWagerDialog);
        m_NoMoneyWagerDialog = null;
    }

    public void CloseNotification(int nValue)
    {
        m_pPanelManager.CloseDialog(m_NotificationDialog);
        m_NotificationDialog = null;
    }

    public void CloseTimeoutNotification(int nValue)
    {
        m_pPanelManager.CloseDialog(m_TimeoutNotificationDialog);
        m_TimeoutNotificationDialog = null;
    }

    public void CloseNotConnectedNotification(int nValue)
    {
        m_pPanelManager.CloseDialog(m_NotConnectedNotificationDialog);
        m_NotConnectedNotificationDialog = null;
    }

    // -----[ u p d a t e ]----
    public override void Update() {

        FadeUpdate();
        // The money readout is refreshed every frame from the current balances.
        UpdateMoneyReadout(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);

        // A dial-in time of 0 counts as none. Otherwise it is shown with three decimals; for
        // example, 9.87654 shows as "9.877 sec".
        if (m_pCar != null && m_pCar.fDialInTime != 0f)
        {
            m_pDialInLabel.text = m_pCar.fDialInTime.ToString("f3") + " sec";
        }

        if (serverResponded) {
            // -1 is the marker that the branch below uses to tell a reply that arrived from a
            // countdown that ran out.
            waitingOnServerTimer = -1.0f;
            doneWaiting = true;
        }

        if (startedServerCall) {
            // The timer counts down only while it is positive and no reply has come; once either
            // condition fails, the else branch decides the outcome once.
            if (waitingOnServerTimer > 0 && doneWaiting == false) {
                waitingOnServerTimer -= Time.deltaTime;
                // The waiting dialog appears 1.5 seconds in (20 down to 18.5) and opens only once,
                // because of the null check.
                if (waitingOnServerTimer < 18.5f && m_CheckingNetworkDialog == null) {
                    m_CheckingNetworkDialog = m_pPanelManager.OpenDialog(m_CheckingNetworkDialogInfo, DialogManager.DialogTypes.NoBtnNotification);
                }
            } else if (goingToRace == false) {
                // After a success goingToRace stays true, so the Game panel is opened only once;
                // the failure path clears it again.
                goingToRace = true;       // we don't want to enter this if again 

                if(m_CheckingNetworkDialog != null)
                    CloseCheckingNetworkDialog();

                Debug.Log("chosenSessionData is: " + chosenSessionData);
                // Non-null data means the server returned an opponent; the race info carries the
                // length, both currencies and the wager flag.
                if (chosenSessionData != null) {
                    AICarData opponentCar = AICarData.CreateCarData(chosenSessionData);
                    LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.UNRANKED, m_iSelectedRaceLengthIndex, hardC, softC, wagerRace, opponentCar);

                    // Only 1 driver avaiable for selection, so go to game panel
                    PanelManager.PanelNames panelNameToGo = PanelManager.PanelNames.Game;
                    Open(panelNameToGo);
                } else {
                    Debug.Log("Eeeek! Server timed out or Request failed!");
                    // A reply without data leaves exactly -1. A countdown that ran out stops at or
                    // just below zero, so it takes the timeout branch.
                    if (waitingOnServerTimer == -1.0f)
                    {
                        // We haven't timed out so it's a Request failed
                        if (m_NotificationDialog == null)
                        {
                            m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
                        }
                    }
                    else
                    {
                        // This is a timeout, so we need to tell them the connection is poor
                        if (m_TimeoutNotificationDialog == null)
                        {
                            m_TimeoutNotificationDialog = m_pPanelManager.OpenDialog(m_TimeoutNotificationDialogInfo, DialogManager.DialogTypes.Notification);
                        } 
                    }

                    // reset variables
                    goingToRace = false;
                    // Clearing startedServerCall makes OnRetrieveCustomRaceComplete ignore a reply
                    // that arrives after the timeout, and lets the player send a new request.
                    startedServerCall = false;
                    waitingOnServerTimer = 20f;
                    doneWaiting = false;
                    serverResponded = false;
                    chosenRaceType = "Random";
                    
                }
            }
        }

    }   //-------------------------------------(  Update  )-------|

    #region COORDINATE WITH SERVER

    /*
     * 
     * <race_mode, string, Unranked>
     * 
     * <class, int>
     * <car id, string>
     * 
     * <difficulty threshold easy, float>
     * <difficulty threshold medium, float>
     * <difficulty threshold hard, float>
     * 
     * <player difficulty choice, string>
     * 
     * <race length, int>
     * 
     * <player car price, int>
     * * 
    */

    private static SoaringDictionary CreateRequestDataDictionary(PlayerCar pcar, DataCar dcar, int raceLength, string playerDifficultyChoice) {
        // Nine key-value pairs are added, within the initial capacity of 10.
        SoaringDictionary query = new SoaringDictionary(10);
        // The thresholds come from the car's own class row, not from m_CurUnrankedInfo; for a car
        // that exists, the two come from the same class.
        UnrankedProgression unrankedInfo = ProgressionManager.Instance.GetUnrankedClassInfo(pcar.classLvl);
        float easy = unrankedInfo.fDifficulty[0];
        float medium = unrankedInfo.fDifficulty[1];
        float hard = unrankedInfo.fDifficulty[2];
        int price = pcar.GetCurrentPrice();

        // This dictionary takes pairs of <key, value>
        query.addValue("Unranked", Key_RaceMode);
        // addValue takes the value first and the key second.
        query.addValue(pcar.classLvl, Key_PlayerCarClass);
        query.addValue(dcar.ID.ToString(), Key_CarID);
        query.addValue(easy, Key_DifficultyThresholdEasy);
        query.addValue(medium, Key_DifficultyThresholdMedium);
        query.addValue(hard, Key_DifficultyThresholdHard);
        query.addValue(playerDifficultyChoice, Key_DifficultyChoice);
        query.addValue(raceLength, Key_RaceLength);
        query.addValue(price, Key_Price);

        return query;
    }

    #endregion

    #region U I - E L E M E N T S //----------------------|

    /// <summary>
    /// Unity serializes public fields, so these references are set on the panel in the inspector.
    /// </summary>
    public UIRadioButton m_pOpponentGrid;
    public UIRadioButton m_pWagerGrid;
    public UILabel m_pDialInLabel;

    // Car Info Box
    public UISprite m_pCarSprite;
    public UILabel m_pCarBrand;
    public UILabel m_pCarModel;

    public UIToggleButton m_pRaceLengthToggle;
    public UIToggleButton m_pClassicBracketToggle;

    public GameObject m_pWagerMode;
    public GameObject m_pRewardMode;

    public UILabel m_pRewardSoftLabel;
    public UILabel m_pRewardHardLabel;
    public UISprite m_pHardRewardSprite;
    public UILabel m_pHardRewardTitleLabel;
    /// <summary>
    /// The two positions captured in Initialize; SetupCurrencyGrid moves the wager and reward boxes
    /// between them.
    /// </summary>
    Vector3 m_tInView;
    Vector3 m_tOutView;

    #endregion    //------------------------------------|

    // ----( P R I V A T E   V A R I A B L E S )--------
    #region P R I V A T E   V A R I A B L E S //---------|

    PlayerCar pCar;

    /// <summary>
    /// Each dialog info is paired with an IDialog that is null while that dialog is closed.
    /// </summary>
    NotificationDialogInfo m_NotificationDialogInfo;
    IDialog m_NotificationDialog;

    NotificationDialogInfo m_TimeoutNotificationDialogInfo;
    IDialog m_TimeoutNotificationDialog;

    NotificationDialogInfo m_NotConnectedNotificationDialogInfo;
    IDialog m_NotConnectedNotificationDialog;

    NotificationDialogInfo m_NoMoneyWagerDialogInfo;
    IDialog m_NoMoneyWagerDialog;


    NoBtnNotificationDialogInfo m_CheckingNetworkDialogInfo;
    IDialog m_CheckingNetworkDialog;

    private PlayerCar m_pCar;
    private DataCar m_dCar;
    /// <summary>
    /// Holds the opponent data from the last successful reply, or null; Update reads it once the
    /// wait ends.
    /// </summary>
    private SoaringDictionary chosenSessionData;
    private string chosenRaceType;

    private int m_iSelectCarClass;
    // Need to know the current threshold for each difficulty.
    UnrankedProgression m_CurUnrankedInfo;

    /// <summary>
    /// These fields track one request: startedServerCall is set when it is sent,
    /// waitingOnServerTimer counts down, serverResponded and doneWaiting end the wait, and
    /// goingToRace keeps the outcome from being handled twice.
    /// </summary>
    private bool goingToRace;
    private bool startedServerCall;
    private float waitingOnServerTimer;
    private bool doneWaiting;
    private bool serverResponded;

    //wagering
    bool wagerRace;
    /// <summary>
    /// These are the soft reward and hard wager passed to SetRaceInfo; for wager modes softC is 0.
    /// </summary>
    int softC;
    int hardC;

    /// <summary>
    /// The difficulty index is 0–4. The currency index runs from -1 for "None" upward. The length
    /// index is 0 or 1, set from the race-length toggle.
    /// </summary>
    int m_iSelectedDifficultyIndex;
    int m_iSelectedCurrencyIndex;
    int m_iSelectedRaceLengthIndex;


    #endregion    //------------------------------------|

}   // end of UnrankedRacePanel Class
