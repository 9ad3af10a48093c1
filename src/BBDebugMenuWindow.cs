/*
 * Menu debug window whose buttons run test actions. These include granting currency, starting
 * races, clearing PlayerPrefs, sending Facebook invites and switching the logged-in user, plus one
 * button per database sheet showing its timestamp. Switching user is a chain: a name dialog opens,
 * its OK button calls Login with the typed name, and on failure the login delegate opens a
 * notification that its own callback closes. The dialog fields double as open flags, so each
 * dialog is open at most once at a time.
 */
using System.Collections.Generic;
using MTools;
using UnityEngine;

public class BBDebugMenuWindow : BBDebugBaseWindow
{
    /// <summary>
    /// Looping test-sound state for the play, stop and pitch handlers; null means no sound is
    /// playing.
    /// </summary>
    private AudioSource audioSource = null;
    private string AudioName = "camaro_idle";
    private float pitch = 1f;
    public BBDebugMenuWindow() : base()
    {
    }

		public override void RegisterDebugOptions ()
		{
        // BBDebugButton ignores the first argument, so these IDs have no effect on saving.
        RegisterDebugOption(new BBDebugButton("PP_FacebookDialog", "Open Facebook Dialog", string.Empty, Debug_OpenFacebookDialog));
        RegisterDebugOption(new BBDebugButton("PP_QuickRace", "Quick Race", string.Empty, Debug_QuickRace));
        RegisterDebugOption(new BBDebugButton("PP_Tutorial Race", "Tutorial Race", string.Empty, Debug_TutorialOn));
        RegisterDebugOption(new BBDebugButton("PP_Login", "Switch User", string.Empty, Debug_OpenLoginDialog));
        RegisterDebugOption(new BBDebugButton("PP_Clear", "Clear PlayerPrefs", string.Empty, Debug_Clear_PlayerPrefs));
        RegisterDebugOption(new BBDebugButton("PP_Money", "Show me the money", string.Empty, Debug_GlitteringPrizes));
        RegisterDebugOption(new BBDebugButton("SR_Upd", "Update a User", string.Empty, Debug_RegisterSoaringUser));
        RegisterDebugOption(new BBDebugButton("SR_Gen", "Generate User Name", string.Empty, Debug_GeneratingSoaringUserName));       
        RegisterDebugOption(new BBDebugButton("SR_Wrr", "Request World Record Data", string.Empty, Debug_WorldRecordRequest));
        RegisterDebugOption(new BBDebugButton("SR_IFC", "Give Infinit Cash", string.Empty, Debug_GiveInfiniteCash));
        RegisterDebugOption(new BBDebugButton("SR_IFSC", "Give Infinit Street Cred", string.Empty, Debug_GiveInfiniteSC));
		   
    // If the database is not ready, registration stops here. The sheet buttons, dialog infos and
    // login delegate are then skipped, and Switch User only closes the window.
    if (!DatabaseManager.Instance.IsInited())
    {
      return;
    }
    for (int i = 0; i < Constants.SHEET_LIST.Length; i++)
    {
      string timestamp = DatabaseManager.Instance.GetSheetTimestamp(Constants.SHEET_LIST[i]);
      // Sheet buttons pass a null click delegate, so they only display each sheet name and its
      // timestamp.
      RegisterDebugOption(new BBDebugButton("DB_KY" + i.ToString(), Constants.SHEET_LIST[i] + ": " + timestamp, timestamp, null));
    }

		m_ChangeNameDialogInfo = new ChangeNameDialogInfo();
		// The name dialog is pre-filled with the current user name, and its button presses go to
		// ChangeNameDialogClickedCallback.
		m_ChangeNameDialogInfo.Initialize(FuriousSoaring.Instance.UserName, ChangeNameDialogClickedCallback, "Switch User", null);
		m_NotificationDialogInfo = new NotificationDialogInfo();
		m_NotificationDialogInfo.Initialize("Invalid Credentials", CloseNotification);

		m_dSoaringDelegate = new LoginSoaringDelegate();
		m_dSoaringDelegate.m_Callback = OnLoginCompleteCallBack;
		// Login results from FuriousSoaring reach OnLoginCompleteCallBack through this delegate.
		FuriousSoaring.Instance.AddDelegate(m_dSoaringDelegate);

		}
		
		
		/// <summary>
		/// Forwards FuriousSoaring's login-complete event to m_Callback, which must be set before a
		/// login completes.
		/// </summary>
		private class LoginSoaringDelegate : FuriousSoaringDelegate
		{
				public delegate void OnLoginCompleteCallBack(bool success, string error, SoaringDictionary data);
				
				public OnLoginCompleteCallBack m_Callback = null;
				public override void Furious_OnLoginComplete(bool success, string error, SoaringDictionary data)
				{
					m_Callback(success, error, data);
				}
		};
		
		private LoginSoaringDelegate	m_dSoaringDelegate = null;

		private NotificationDialogInfo m_NotificationDialogInfo ;
		private IDialog m_NotificationDialog;
		
		private ChangeNameDialogInfo m_ChangeNameDialogInfo;
		private ChangeNameDialog m_ChangeNameDialog;
		
		/// <summary>
		/// Success does nothing. A failure opens the notification only if m_NotificationDialog is
		/// null, meaning none is open yet.
		/// </summary>
		private void OnLoginCompleteCallBack(bool success, string error,  SoaringDictionary data)
		{
				if (success == true)
				{
				}
				else
				{
						if(m_NotificationDialog == null)
						{
							m_NotificationDialog = PanelManager.Instance.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
						}
				}
		}
		
		// Callback pattern to look like C#/Unity
		public void CloseNotification(int nValue)
		{
			// Clearing the field lets a later login failure open a fresh notification.
			PanelManager.Instance.CloseDialog(m_NotificationDialog);
			m_NotificationDialog = null;
		}
		
		/// <summary>
		/// The typed text is read for button 0 before the dialog is closed below. Every button
		/// index then closes the dialog and clears the field so it can be opened again.
		/// </summary>
		private void ChangeNameDialogClickedCallback(int nButton)
		{
			switch(nButton)
			{
				case 0:
					// User pressed "OK", so we're good!
					FuriousSoaring.Instance.Login(m_ChangeNameDialog.m_pUserInput.text, string.Empty);
					break;
				case 1:
					// User pressed "Cancel", so do nothing.
					Debug.Log("Cancel");
					break;
				default://Added for error checking in case more buttons are added later
					break;
			}
			
			PanelManager.Instance.CloseDialog(m_ChangeNameDialog);
			m_ChangeNameDialog = null;
		}
		
		private void Debug_OpenLoginDialog(BBDebugOption obj)
		{
				if(m_ChangeNameDialog == null && m_ChangeNameDialogInfo != null)
				{
					// Opens only when no name dialog is open and the info was built during
					// registration; the debug window closes either way.
					m_ChangeNameDialog = (ChangeNameDialog)PanelManager.Instance.OpenDialog(m_ChangeNameDialogInfo, DialogManager.DialogTypes.ChangeName);
				}
				
				BBDebug.instance().CloseDebugWindow();
		}
		
		private void Debug_WorldRecordRequest(BBDebugOption obj)
		{
       Soaring.CheckUnreadMessages();//Reads inbox
		}
		
		private void Debug_Clear_PlayerPrefs(BBDebugOption obj)
		{
				PlayerPrefs.DeleteAll();
		}
    private void Debug_Up_Pitch(BBDebugOption obj)
    {
        audioSource.pitch += 1;
        Debug.Log("Pitch: " + audioSource.pitch.ToString());
    }
    private void Debug_Down_Pitch(BBDebugOption obj)
    {
        // Lowers the pitch by 1 only while it is above zero, so 0.5 can drop to -0.5 but no
        // further.
        if ((audioSource != null) && (!(audioSource.pitch <= 0)))
        {
            audioSource.pitch -= 1;
            Debug.Log("Pitch: " + audioSource.pitch.ToString());
        }
    }

    private void Debug_Play_Audio(BBDebugOption obj)
    {
        // The early return keeps a single looping source, so pressing play while one exists does
        // nothing.
        if (audioSource != null)
        {
            return;
        }
        audioSource = AudioManager.Play(AudioName, -1, 0.0f, pitch, false);
        audioSource.loop = true;
    }
    private void Debug_End_Audio(BBDebugOption obj)
    {
        if (audioSource == null)
        {
            return;
        }
        AudioManager.OnClipCompleted(audioSource);
        // Clearing the field lets Debug_Play_Audio start a new source.
        audioSource = null;
    }

    private void Debug_Upload_Sessions(BBDebugOption obj)
    {
        FuriousSessionInfo.UploadSessonData();
    }
		
		private void Debug_GlitteringPrizes(BBDebugOption obj)
		{
			StatsManager.Instance.SoftCurrency = 9000000;
			StatsManager.Instance.HardCurrency = 9000000;
		}
		
		private void Debug_QuickRace(BBDebugOption obj)
		{
				// Both race handlers set debug race info before opening the Game panel; the
				// tutorial variant also marks the player as new first.
				LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.DEBUG, 1, 777, 777, null);
				PanelManager.Instance.OpenPanel(PanelManager.PanelNames.Game);
				BBDebug.instance().CloseDebugWindow();
		}
		
		private void Debug_TutorialOn(BBDebugOption obj)
		{
		    StatsManager.Instance.m_bNewUser = true;
				LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.DEBUG, 1, 777, 777, null);
				PanelManager.Instance.OpenPanel(PanelManager.PanelNames.Game);
				BBDebug.instance().CloseDebugWindow();
		}
		
		private void Debug_RegisterSoaringUser(BBDebugOption obj)
		{
				FuriousSoaring.Instance.Login();
		}
		
		private void Debug_GeneratingSoaringUserName(BBDebugOption obj)
		{
				FuriousSoaring.Instance.CreateNewUser();
		}
		
		private void FBSendFriendAppRequests()
		{
				Debug.Log("======================= FBSendFriendAppRequests");
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("message", "check out my cool app");
				SocialNetworkFacebook.Instance.ShowDialog("apprequests", dic);
		}
		
		private void FBLoginOnInviteFriendsSuccess()
		{
				Debug.Log("======================= FBLoginOnInviteFriendsSuccess");
				// Each login outcome removes both handlers, so the subscriptions added for one
				// login attempt are gone once it finishes, whichever way it ends.
				FacebookManager.loginSucceededEvent -= FBLoginOnInviteFriendsSuccess;
				FacebookManager.loginFailedEvent -= FBLoginOnInviteFriendsFail;
				FBSendFriendAppRequests();
		}
		
		private void FBLoginOnInviteFriendsFail(string error)
		{
				Debug.Log("======================= FBLoginOnInviteFriendsFail: " + error);
				FacebookManager.loginSucceededEvent -= FBLoginOnInviteFriendsSuccess;
				FacebookManager.loginFailedEvent -= FBLoginOnInviteFriendsFail;
		}
		
		private void Debug_OpenFacebookDialog(BBDebugOption obj)
		{
				// Without a valid session, this starts a login asking for publish_stream, and the
				// invite dialog opens later from FBLoginOnInviteFriendsSuccess instead of here.
				if (!SocialNetworkFacebook.Instance.IsSessionValid())
				{
						Debug.Log("======================= Facebook not valid");
						SocialNetworkFacebook.Instance.LoginWithRequestedPermissions(new string[] { "publish_stream" });
						FacebookManager.loginSucceededEvent += FBLoginOnInviteFriendsSuccess;
						FacebookManager.loginFailedEvent += FBLoginOnInviteFriendsFail;
						return;
				}
				
				Debug.Log("======================= Facebook is valid");
				FBSendFriendAppRequests();
		}
		
		private void Debug_GiveInfiniteCash(BBDebugOption obj)
		{
		   // The infinite-currency flags are only ever set to true in this window.
		   StatsManager.Instance.PlayerHasInfiniteSoftCurrency = true;
		}
		private void Debug_GiveInfiniteSC(BBDebugOption obj)
		{
		   StatsManager.Instance.PlayerHasInfiniteHardCurrency = true;
		}
    public override void OnOpen()
    {

    }

    public override void OnClose()
    {

    }

}
