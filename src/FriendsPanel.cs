/*
 * A friends screen that lists friends as toggle rows and lets the player add, remove, invite and
 * race a selected friend. Initialize builds the dialog infos and the car display, and registers a
 * nested FuriousSoaring delegate that routes each async completion to a panel method. Button and
 * dialog handlers start requests, often showing the load spinner. Completion handlers hide the
 * spinner, adjust soft currency and report results. m_sSelectedFriendName is shared state, set by
 * row toggles or list refreshes and read by the remove dialog and race requests. Only one
 * notification dialog is open at a time, because every opener checks m_NotificationDialog for null
 * and CloseNotification clears it.
 */
using System;
using UnityEngine;

public class FriendsPanel : IBasePanel
{
    public UIImageButton m_pDialInTimeButton;
    public UIToggleButton m_pRaceLengthToggle;
    public UIToggleButton m_pClassicBracketToggle;
    public UILabel m_pDialInLabel;

    public FriendButton m_pRefreshButton;
    public FriendButton m_pAddButton;
    public FriendButton m_pRemoveButton;
    public FriendButton m_pAddInviteButton;

    public UISprite m_pCarSprite;
    public UILabel m_pCarBrand;
    public UILabel m_pCarModel;

    /// <summary>
    /// The player's selected car, looked up once in Initialize; when null, the car display and
    /// dial-in label are never filled.
    /// </summary>
    PlayerCar pCar;

    public UIGrid m_pFriendGrid;
    public FriendToggleItem m_pScollListItem;
    /// <summary>
    /// Rows currently in the grid; torn down and rebuilt on every successful friends-list update.
    /// </summary>
    BetterList<FriendToggleItem> m_pCurrentFriends;

    /// <summary>
    /// Created in Initialize and registered with FuriousSoaring; HandleClick removes it on back and
    /// dial-in, and TurnOn adds it again.
    /// </summary>
    FriendSoaringDelegate m_dSoaringDelegate;

    /// <summary>
    /// Stays null until a row is toggled or a refreshed list contains at least one friend.
    /// </summary>
    string m_sSelectedFriendName;

    /// <summary>
    /// Set only by the Refresh button and cleared when any list update completes, so repeated
    /// Refresh presses start one request at a time.
    /// </summary>
    bool m_bFriendListUpdating;

    // Dialogs
    FriendDialogInfo m_AddFriendDialogInfo;
    FriendDialog m_AddFriendDialog;
    FriendDialogInfo m_RemoveFriendDialogInfo;
    FriendDialog m_RemoveFriendDialog;
    ChangeNameDialogInfo m_InviteDialogInfo;
    ChangeNameDialog m_InviteDialog;
    NotificationDialogInfo m_NotificationDialogInfo;
    IDialog m_NotificationDialog;
    /// <summary>
    /// Holds the code typed into the Add Friend dialog when it is confirmed.
    /// </summary>
    string m_sTempFriendName;
    /// <summary>
    /// Becomes 1 when the race-length toggle is off and 0 when it is on, and is passed to the race
    /// info as the length index.
    /// </summary>
    int m_iSelectedRaceLengthIndex = 0;

    /// <summary>
    /// Forwards each FuriousSoaring completion to the matching panel callback; Initialize assigns
    /// all five fields before registering an instance.
    /// </summary>
    class FriendSoaringDelegate : FuriousSoaringDelegate
    {
        public delegate void OnAddFriendCompleteCallBack(bool success, string error, SoaringDictionary data);
        public delegate void OnApplyInviteCodeCompleteCallback(bool success, string error, SoaringDictionary data);
        public delegate void OnCheckUserRewardsCompleteCallback(bool success, string error, SoaringArray rewards);
        public delegate void OnRequestSessionCompleteCallBack(bool success, string error, SoaringArray data);
        public delegate void OnUpdateFriendCompleteCallBack(bool success, string error, SoaringUser[] friends);
        
        public OnAddFriendCompleteCallBack m_Callback;
        public OnUpdateFriendCompleteCallBack m_OnUpdateCallback;
        public OnRequestSessionCompleteCallBack m_OnRequestSessionCallback;
        public OnApplyInviteCodeCompleteCallback OnApplyInviteCodeCallback;
        public OnCheckUserRewardsCompleteCallback OnCheckUserRewardsCallback;

        public override void Furious_OnAddFriendComplete(bool success, string error, SoaringDictionary data)
        {
            m_Callback(success, error, data);
        }

        public override void Furious_OnUpdateFriendsListComplete(bool success, string error, SoaringDictionary data, SoaringUser[] friends)
        {
            // The dictionary argument is dropped; only the friend array reaches the panel.
            m_OnUpdateCallback(success, error, friends);
        }

        public override void Furious_OnRetrieveRaceComplete(bool success, string error, SoaringArray data)
        {
            m_OnRequestSessionCallback(success, error, data);
        }

        public override void Furious_OnApplyInviteCodeComplete(bool success, string error, SoaringDictionary data)
        {
            OnApplyInviteCodeCallback(success, error, data);
        }

        public override void Furious_OnCheckUserRewards(bool success, string error, SoaringArray rewards)
        {
            OnCheckUserRewardsCallback(success, error, rewards);
        }
    }
    /// <summary>
    /// The reward is the receiver payout times the reward count, e.g. 3 rewards at 500 each add
    /// 1500 soft currency before saving. A failed check does nothing.
    /// </summary>
    void OnCheckUserRewardsComplete(bool success, string error, SoaringArray rewards)
    {
        Debug.Log("=====OnCheckUserRewardsComplete called");
        if (success)
        {
            if (rewards.count() > 0)
            {
                int iFormulaPayout = PanelManager.Instance.designerTools.InviteFriendReceiverPayoutSoft; // amount someone who gets invited receives
                int iPayout = iFormulaPayout * rewards.count();

                StatsManager.Instance.SoftCurrency += iPayout;
                StatsManager.Instance.Save();
                UpdateMoneyReadout(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);

                // Notify the player
                m_NotificationDialogInfo.m_sTitle = rewards.count().ToString() + " Drivers have added your invite code. You have been rewarded $" + iPayout.ToString();
                if (m_NotificationDialog == null)
                    m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
            }
        }
        else
        {
        }
    }
    /// <summary>
    /// Besides the delegate, the dialog handlers call this directly with success false when
    /// ApplyFriendCode refuses a code; data is null then and is read only on success. A failure
    /// always shows the fixed not-found text and ignores the error string.
    /// </summary>
    void OnApplyInviteComplete(bool success, string error, SoaringDictionary data)
    {
        BringInLoadSpinner(false);
        if (success)
        {
            Debug.Log("Apply code successful");
            string sFriendName = AICarData.GetFriendNameFromDictionary(data);
            int iPayout = PanelManager.Instance.designerTools.InviteFriendCodePayoutSoft;
            StatsManager.Instance.SoftCurrency += iPayout;
            StatsManager.Instance.Save();
            UpdateMoneyReadout(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
            m_NotificationDialogInfo.m_sTitle = sFriendName + " is now your friend!\nYou've received $" + iPayout.ToString() + ".";
            if (m_NotificationDialog == null)
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
        }
        else
        {
            Debug.Log("Apply code failed: " + error);
            m_NotificationDialogInfo.m_sTitle = "Invitation Code:\n####*####\nNot Found.";
            if (m_NotificationDialog == null)
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
        }
    }

    void OnRequestSessionCompleteCallBack(bool success, string error, SoaringArray session_array_data)
    {
        if (success)
        {
            Debug.Log("Request session sucess");

                // Only the first entry of the returned array is used to build the opponent.
                SoaringDictionary data = (SoaringDictionary)session_array_data.objectAtIndex(0);
                // The bracket toggle off means Classic and on means Bracket.
                if( m_pClassicBracketToggle.isOn == false )
                    Constants.CurrentRaceCBD = Constants.CHOOSE_CAR_RACE_CBD.Classic;
                else
                    Constants.CurrentRaceCBD = Constants.CHOOSE_CAR_RACE_CBD.Bracket;

                if (m_pRaceLengthToggle.isOn == false)
                    m_iSelectedRaceLengthIndex = 1;
                else
                    m_iSelectedRaceLengthIndex = 0;

                AICarData csAIData = AICarData.CreateCarData(data);
                LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.FRIEND, m_iSelectedRaceLengthIndex, 0, 0, csAIData);

            // Opening the Game panel happens only after the race info has been stored.
            Open(PanelManager.PanelNames.Game);
        }
        else
        {
            Debug.Log("Request session failed: " + error);
            m_NotificationDialogInfo.m_sTitle = "No race data from friend.";
            if (m_NotificationDialog == null)
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
        }
    }

    /// <summary>
    /// On success, old rows are destroyed and new ones added in server order, then the grid is laid
    /// out again. On failure, the old rows stay. In both cases the first row, if any, becomes the
    /// selection and the busy flag clears.
    /// </summary>
    void OnUpdateFriendCompleteCallBack(bool success, string data, SoaringUser[] friends)
    {
        BringInLoadSpinner(false);

        if (success)
        {
            for (int i = 0; i < m_pCurrentFriends.size; ++i)
            {
                Destroy(m_pCurrentFriends[i].gameObject);
            }

            m_pCurrentFriends.Clear();
            foreach(SoaringUser friend in friends)
            {
                // Rows get null AI data, so their toggle callbacks report null for it.
                AddItem(friend.UserTag, null);
            }
            m_pFriendGrid.Reposition();
        }

        if (m_pCurrentFriends.size > 0)
        {
            m_sSelectedFriendName = m_pCurrentFriends[0].m_sFriendName;
            m_pCurrentFriends[0].IsOn = true;
        }

        m_bFriendListUpdating = false;
    }

    void OnAddFriendComplete(bool success, string error, SoaringDictionary data)
    {
        BringInLoadSpinner(false);
        if (success)
        {
            Debug.Log("Add Friend successful ");
        }
        else
        {
            Debug.Log("Add Friend failed: " + error);
            // An empty server error is replaced with a default message before display.
            if (string.IsNullOrEmpty(error))
                error = "Couldn't find friend.";
            m_NotificationDialogInfo.m_sTitle = error;
            if (m_NotificationDialog == null)
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
        }
    }

    /// <summary>
    /// Pairs with TurnOn, which registers the same delegate again.
    /// </summary>
    public override void TurnOff()
    {
        base.TurnOff();
        FuriousSoaring.Instance.RemoveDelegate(m_dSoaringDelegate);
    }

    public override void TurnOn()
    {
        base.TurnOn();
        BringInTopBar(true, true);
        BringInBottomBar();
        RemoveTip();
        FuriousSoaring.Instance.AddDelegate(m_dSoaringDelegate);
    }

    public void CloseNotification(int nValue)
    {
        AudioManager.Play("button_tap");
        m_pPanelManager.CloseDialog(m_NotificationDialog);
        // Clearing the reference lets the next result open a fresh notification.
        m_NotificationDialog = null;
    }

    /// <summary>
    /// Button 0 applies the typed text as a friend code. A false return is reported as a failure at
    /// once, which also hides the spinner. Any button closes the dialog and clears the reference so
    /// ButtonClicked can reopen it.
    /// </summary>
    private void AddFriendDialogButtonClicked(int nButton)
    {
        if (nButton == 0) {
            AudioManager.Play("button_tap");
            BringInLoadSpinner(true);
            m_sTempFriendName = m_AddFriendDialog.m_pUserInput.text;
            if (FuriousSoaring.Instance.ApplyFriendCode(m_sTempFriendName) == false) {
                OnApplyInviteComplete(false, "Invalid Friend Code", null);
            }
        }
       
        else if (nButton == 1) {
           
            AudioManager.Play("button_tap");
        }
        m_pPanelManager.CloseDialog(m_AddFriendDialog);
        m_AddFriendDialog = null;
    }

    private void RemoveFriendDialogButtonClicked(int nButton)
    {
        if (nButton == 0)
        {
            AudioManager.Play("button_tap");
            BringInLoadSpinner(true);
            if (m_RemoveFriendDialog != null)
            {
                // The name comes from the dialog's text, prefilled by ButtonClicked with the
                // selected friend; no completion callbacks are passed.
                Soaring.RemoveFriendship(m_RemoveFriendDialog.Text, null, null);
            }
        }
        // Cancel
        else if (nButton == 1)
        {
            AudioManager.Play("button_tap");
        }

        m_pPanelManager.CloseDialog(m_RemoveFriendDialog);
        m_RemoveFriendDialog = null;
    }

    /// <summary>
    /// Like the add dialog, but empty input sends no request. Input containing '*' is upper-cased,
    /// e.g. "ab*cd" becomes "AB*CD", and any other input is sent exactly as typed.
    /// </summary>
    private void InviteDialogClickedCallback(int nButton)
    {
        if (nButton == 0)
        {
            AudioManager.Play("button_tap");
            BringInLoadSpinner(true);
            string tempName = m_InviteDialog.m_pUserInput.text;
            if( !string.IsNullOrEmpty(tempName) )
            {
                if (tempName.Contains("*"))
                {
                    tempName = tempName.ToUpper();
                }

                if( FuriousSoaring.Instance.ApplyFriendCode( tempName ) == false )
                {
                    OnApplyInviteComplete(false, "Invalid Friend Code", null);
                }
            }
        }
        else if (nButton == 1)
        {
            AudioManager.Play("button_tap");
            Debug.Log("Cancel");
        }

        m_pPanelManager.CloseDialog(m_InviteDialog);
        m_InviteDialog = null;
    }

    /// <summary>
    /// The friend list must exist before any list-update completion runs, since that callback reads
    /// and clears it. The four friend buttons are handed this panel, which receives their presses
    /// in ButtonClicked.
    /// </summary>
    public override void Initialize(PanelManager pPanelManager)
    {
        base.Initialize(pPanelManager);

        BringInTopBar(true, true);
        BringInBottomBar();
        RemoveTip();

        m_pRefreshButton.Initialize(this);
        m_pAddButton.Initialize(this);
        m_pRemoveButton.Initialize(this);
        m_pAddInviteButton.Initialize(this);

        m_pCurrentFriends = new BetterList<FriendToggleItem>();
        FuriousSoaring.Instance.UpdateFriendsList();

        m_AddFriendDialogInfo = new FriendDialogInfo();
        m_AddFriendDialogInfo.Initialize(AddFriendDialogButtonClicked);

        m_RemoveFriendDialogInfo = new FriendDialogInfo();
        m_RemoveFriendDialogInfo.Initialize(RemoveFriendDialogButtonClicked);

        m_InviteDialogInfo = new ChangeNameDialogInfo();
        m_InviteDialogInfo.Initialize(string.Empty, InviteDialogClickedCallback, "INVITE FRIEND BY CODE", "ADD");


        m_NotificationDialogInfo = new NotificationDialogInfo();
        // This title is a default that each result handler overwrites before opening the dialog.
        m_NotificationDialogInfo.Initialize("COULDN'T FIND FRIEND.", CloseNotification);

        string playerCarID = PlayerInfo.SelectedCarID;
        pCar = DataManager.Instance.GetPlayerCars().GetCar(playerCarID);
        if (pCar != null)
        {
            Color tmp;
            // Each channel byte is divided by 256, e.g. 128 gives 0.5 and 255 gives about 0.996,
            // with full alpha.
            tmp.r = pCar.Colors[0] / 256f;
            tmp.g = pCar.Colors[1] / 256f;
            tmp.b = pCar.Colors[2] / 256f;
            tmp.a = 1.0f;
            m_pCarSprite.color = tmp;
            m_pCarSprite.spriteName = pCar.dCar.Sprite;
            m_pCarBrand.text = pCar.dCar.CarManufacturer;
            // Produces two lines: the model name, then "Class" followed by the class level.
            m_pCarModel.text = pCar.dCar.CarModel + "\nClass " + pCar.classLvl.ToString();
        }
        m_dSoaringDelegate = new FriendsPanel.FriendSoaringDelegate();
        m_dSoaringDelegate.m_Callback = OnAddFriendComplete;
        m_dSoaringDelegate.m_OnUpdateCallback = OnUpdateFriendCompleteCallBack;
        m_dSoaringDelegate.m_OnRequestSessionCallback = OnRequestSessionCompleteCallBack;
        m_dSoaringDelegate.OnApplyInviteCodeCallback = OnApplyInviteComplete;
        m_dSoaringDelegate.OnCheckUserRewardsCallback = OnCheckUserRewardsComplete;
        FuriousSoaring.Instance.AddDelegate(m_dSoaringDelegate);

        // On a first visit the guide runs first and FirstTimeCallback marks it done and then
        // checks rewards; otherwise rewards are checked immediately.
        if (!InfoGuideManager.Instance.IsFirstTimeEventDone(Constants.FirstTimeEvents.Friends))
        {
            InfoGuideManager.Instance.DisplayFirstTimeEvent(Constants.FirstTimeEvents.Friends, FirstTimeCallback);
        }
        else
        {
            FuriousSoaring.Instance.CheckUserRewards();
        }
        
    }

    private void FirstTimeCallback()
    {
        InfoGuideManager.Instance.SetFirstTimeEventDone(Constants.FirstTimeEvents.Friends);
        FuriousSoaring.Instance.CheckUserRewards();
    }

    /// <summary>
    /// Runs every frame; the dial-in label is rewritten only for a nonzero time, with three
    /// decimals, e.g. 6.5 shows "6.500 sec".
    /// </summary>
    public override void Update()
    {
        FadeUpdate();
        if (pCar != null)
            if (pCar.fDialInTime != 0)
            {
                m_pDialInLabel.text = pCar.fDialInTime.ToString("f3") + " sec";
            }
    }

    /// <summary>
    /// Each dialog opens only while its reference is null, and its button handler resets that
    /// reference on close, so repeated presses never stack dialogs.
    /// </summary>
    public void ButtonClicked(FriendButton.FriendButtonOptions action)
    {
        if (action == FriendButton.FriendButtonOptions.AddFriend)
        {
            AudioManager.Play("button_press_positive");
            if (m_AddFriendDialog == null)
                m_AddFriendDialog = m_pPanelManager.OpenDialog(m_AddFriendDialogInfo, DialogManager.DialogTypes.AddFriend) as FriendDialog;
        }
        else if (action == FriendButton.FriendButtonOptions.RemoveFriend)
        {
            if (m_RemoveFriendDialogInfo != null)
            {
                // Prefills the remove dialog with the current selection, which may be null.
                m_RemoveFriendDialogInfo.DefaultInputText = m_sSelectedFriendName;
            }
            AudioManager.Play("button_press_negative");
            if (m_RemoveFriendDialog == null)
                m_RemoveFriendDialog = m_pPanelManager.OpenDialog(m_RemoveFriendDialogInfo, DialogManager.DialogTypes.RemoveFriend) as FriendDialog;
        }
        else if (action == FriendButton.FriendButtonOptions.Refresh)
        {
            AudioManager.Play("button_tap");
            if (m_bFriendListUpdating == false)
            {
                m_bFriendListUpdating = true;
                FuriousSoaring.Instance.UpdateFriendsList();
            }
        }
        else if (action == FriendButton.FriendButtonOptions.AddInviteCode)
        {
            AudioManager.Play("button_tap");
            if (m_InviteDialog == null)
                m_InviteDialog = m_pPanelManager.OpenDialog(m_InviteDialogInfo, DialogManager.DialogTypes.ChangeName) as ChangeNameDialog;
        }
    }
    /// <summary>
    /// Every click plays the tap sound first. A Game button press requests race data for the
    /// selected friend and defers opening the Game panel to OnRequestSessionCompleteCallBack; other
    /// buttons go to the base panel. Back and side clicks both unregister the delegate, and the
    /// side click first marks the race as DialIn.
    /// </summary>
    public override void HandleClick(int nClick, int nValue)
    {
        AudioManager.Play("button_tap");

        if (nClick == (int)Constants.CLICK_TYPE.CLICK_BUTTON)
        {
            if (nValue == (int)PanelManager.PanelNames.Game)
            {
                FuriousSoaring.Instance.RequestRaceData(m_sSelectedFriendName, "0");
            }
            else
            {
                base.HandleClick(nClick, nValue);
            }
        }
        if (nClick == (int)Constants.CLICK_TYPE.BACK_BUTTON)
        {
            GoBack();
            FuriousSoaring.Instance.RemoveDelegate(m_dSoaringDelegate);
        }
        if (nClick == (int)Constants.CLICK_TYPE.SIDE_BUTTON)
        {
            Constants.CurrentRaceCBD = Constants.CHOOSE_CAR_RACE_CBD.DialIn;
            FuriousSoaring.Instance.RequestRaceData(m_sSelectedFriendName, "0");
            FuriousSoaring.Instance.RemoveDelegate(m_dSoaringDelegate);
        }
    }

    /// <summary>
    /// Clones the template row under the grid, wires its toggle to OnToggleStateChange and appends
    /// it to the tracked rows.
    /// </summary>
    private void AddItem(string friendName, AICarData aiData)
    {
        GameObject go = NGUITools.AddChild(m_pFriendGrid.gameObject, m_pScollListItem.gameObject);
        FriendToggleItem item = go.GetComponent<FriendToggleItem>();
        item.Initialize(friendName, aiData, OnToggleStateChange);
        m_pCurrentFriends.Add(item);
    }

    /// <summary>
    /// Radio-style selection: the row with the given name is switched on and every other non-null
    /// row off, whatever isOn says. Toggling a row off therefore switches it back on and keeps it
    /// selected.
    /// </summary>
    void OnToggleStateChange(string friendName, AICarData aiData, bool isOn)
    {
        for (int i = 0; i < m_pCurrentFriends.size; ++i)
        {
            if (m_pCurrentFriends[i] != null)
            {
                if (m_pCurrentFriends[i].m_sFriendName.Equals(friendName))
                {
                    m_pCurrentFriends[i].IsOn = true;
                }
                else
                {
                    m_pCurrentFriends[i].IsOn = false;
                }
            }
        }
        m_sSelectedFriendName = friendName;
        Debug.Log("Selected: " + friendName);
    }
}
