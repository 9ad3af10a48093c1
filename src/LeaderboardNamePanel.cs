/*
 * Shows the top entries of the leaderboard picked in LeaderboardPanel. Initialize reads that
 * static choice, registers a delegate with FuriousSoaring and sends a request naming the search
 * and car class. The reply returns through the delegate into OnRetrieveLeaderboardComplete, which
 * fills the row arrays. The length field, set before the request, tells the callback which time to
 * read, and failures and timeouts share one notification dialog.
 */
using UnityEngine;

public class LeaderboardNamePanel : IBasePanel
{
    private const string Key_Name = "name";
    private const string Key_PlayerCarClass = "playerCarClass";

    /// <summary>
    /// Registered in Initialize; the back button unregisters it before GoBack so later replies stop
    /// reaching this panel.
    /// </summary>
    private LeaderboardSoaringDelegate m_dSoaringDelegate;

	public UILabel m_pLeaderboardTitleLabel;
	
	NotificationDialogInfo m_NotificationDialogInfo;	
	IDialog m_NotificationDialog;
	
	/// <summary>
	/// Parallel per-row arrays; row i of each one is written from result i.
	/// </summary>
	public UILabel[] times;
	public UILabel[] names;
	public UILabel[] ranks;
	public UISprite[] flags;
	
	/// <summary>
	/// 0 means quarter mile and 1 means half mile; Initialize sets it from the parity of the
	/// leaderboard index.
	/// </summary>
	public int length;
	
	private void OnRetrieveLeaderboardComplete(bool success, string error, SoaringArray session_array_data)
     {
       if (success)
       {
           Debug.Log("Request session success");
           if (session_array_data != null)
           {
               // Results are written in server order, so the row index sets the rank: the first
               // result gets rank 1.
               for (int i = 0; i < session_array_data.count(); i++)
               {
                   SoaringDictionary session_result = (SoaringDictionary)session_array_data.objectAtIndex(i);
				   
				   string time;
				   if(length == 0)
				   	time = session_result.objectWithKey("quarterMileTime").ToString();
				   else
				   	time = session_result.objectWithKey("halfMileTime").ToString();
				   
                   string name = session_result.objectWithKey("playerName").ToString();
				   string flag = session_result.objectWithKey("flagName").ToString();
				   int ranking = i + 1;
				   times[i].text = time;
				   ranks[i].text = ranking.ToString();
				   flags[i].spriteName = flag;
				   names[i].text = name;
               }
           }

       }
       else
       {
           Debug.Log("Request session failed");
		   // The shared info object is retitled here; if the dialog is already open it is not
		   // opened again.
		   m_NotificationDialogInfo.m_sTitle = "No race data from server.";
	       if(m_NotificationDialog == null)
	       {
	           m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
	       }
       }
    }

    public override void TurnOn()
    {
        base.TurnOn();
        BringInTopBar(true, false);
        RemoveBottomBar();
    }

    public override void Initialize(PanelManager pPanelManager) {
        base.Initialize(pPanelManager);		
		BringInTopBar( true, false );
		RemoveBottomBar();
		
		m_pLeaderboardTitleLabel.text = Constants.LEADERBOARD_NAMES[LeaderboardPanel.SelectedLeaderboard];
		
		m_dSoaringDelegate = new LeaderboardSoaringDelegate();
		m_dSoaringDelegate.m_Callback = OnRetrieveLeaderboardComplete;
		FuriousSoaring.Instance.AddDelegate(m_dSoaringDelegate);

        m_NotificationDialogInfo = new NotificationDialogInfo();
        m_NotificationDialogInfo.Initialize("Couldn't find Leaderboard cars.", this.CloseNotification);

        // After a timeout the panel shows the notification and sends no request.
        if (StatsManager.Instance.SoaringTimedOut())
        {
            if (m_NotificationDialog == null)
            {
                m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
            }
            return;
        }
		
		int leaderboardNum = LeaderboardPanel.SelectedLeaderboard;

		Debug.Log("leaderboardNum: " + leaderboardNum);

        string name = "bestQuarterMileTimeSearchAll";

		Debug.Log("leaderboard % 2: " + (leaderboardNum % 2) );
		
		// Even indexes are quarter-mile boards and odd ones half-mile; for example, 4 is quarter
		// mile and 5 is half mile.
		if(leaderboardNum % 2 != 0)
		{
		name = "bestHalfMileTimeSearchAll";
		length = 1;
		}
		else
		{
		name = "bestQuarterMileTimeSearchAll";
		length = 0;
		}
		
		// Maps each quarter/half pair to one class: 0 gives 0.55 and 1 gives 1.05, so both round
		// to 1, while 2 and 3 round to 2.
		int playerCarClass = Mathf.RoundToInt((leaderboardNum + 1.1f) / 2);

		SoaringDictionary requestDataDictionary = CreateRequestDataDictionary(playerCarClass, name);
        FuriousSoaring.Instance.RequestLeaderboardSessionRaceData(requestDataDictionary);
    }

    public void CloseNotification(int nValue)
    {
        m_pPanelManager.CloseDialog(m_NotificationDialog);
        // Clearing the field lets a later failure open the dialog again.
        m_NotificationDialog = null;
    }

    public override void HandleClick(int nClick, int nValue)
    {
        // Every click plays the tap sound, even for codes the switch ignores; the base HandleClick
        // is not called, so its home and replace cases do not apply here.
        AudioManager.Play( "button_tap" );
        
        switch (nClick)
        {
            case PanelButton.BUTTON_PANEL:
                {
                }
                break;

            case PanelButton.BUTTON_BACK:
                {
                    FuriousSoaring.Instance.RemoveDelegate(m_dSoaringDelegate);
					m_dSoaringDelegate = null;
                    GoBack();
                }
                break;
        }
    }
	
	private static SoaringDictionary CreateRequestDataDictionary(int classInt, string searchName)
     {
         SoaringDictionary requestData = new SoaringDictionary(4);

         requestData.addValue(searchName, Key_Name);
         requestData.addValue(classInt, Key_PlayerCarClass);

         return requestData;
     }

    /// <summary>
    /// Forwards FuriousSoaring's race-data reply to m_Callback, which Initialize sets right after
    /// construction.
    /// </summary>
    private class LeaderboardSoaringDelegate : FuriousSoaringDelegate
    {
        public delegate void OnRetrieveLeaderboardCompleteCallBack(bool success, string error, SoaringArray data);

        public OnRetrieveLeaderboardCompleteCallBack m_Callback;

        public override void Furious_OnRetrieveRaceComplete(bool success, string error, SoaringArray data)
        {
            m_Callback(success, error, data);
        }
    }

}
