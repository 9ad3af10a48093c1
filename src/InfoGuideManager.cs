/*
 * Holds one-time guide messages and rotating tips loaded from the InfoGuide sheet. On first
 * access, the lazily created singleton reads each event's done flag and the saved tip index from
 * PlayerPrefs. Events appear in a single notification dialog, whose close handler runs the
 * caller's callback and frees the dialog for the next event.
 */
using UnityEngine;

public class InfoGuideManager {
	[System.Serializable]
	public class FirstTimeInfo {
		public string 	sID;
		public int	  	iType;
		public string 	sText;
	}

	public delegate void FirstTimeDialogCallback();
	
	private FirstTimeDialogCallback firstTimeCallback;
	
	private static InfoGuideManager sInstance = null;
	public static InfoGuideManager Instance {
		get {
			if (sInstance == null) {
				sInstance = new InfoGuideManager();
				sInstance.Initialize();
			}
			return sInstance;
		}
	}
	
	private bool				isInited = false;
	private bool[]				m_IsFirstTimeDone;
	/// <summary>
	/// Flag keys are this prefix plus the event's index, storing 1 for done and 0 otherwise.
	/// </summary>
	private string 				PP_IsFirstTimeDone = "FirstTimeEventDone_";
	private string 				PP_CurrentTipIndex = "CurrentTipIndex";

	/// <summary>
	/// First-time texts in the sheet order of type-0 rows; the event enum value indexes this list
	/// directly.
	/// </summary>
	private BetterList<FirstTimeInfo>	m_FirstTimeInfo;
	private BetterList<string> 		m_TipList;
	private int						m_iCurrentTipIndex;
	
	private GuideNotificationDialogInfo	m_NotificationDialogInfo;
	private IDialog						m_NotificationDialog;
	
	public bool IsFirstTimeEventDone(Constants.FirstTimeEvents firstTimeEvent) {
		return m_IsFirstTimeDone[(int) firstTimeEvent];
	}
	
	public void SetFirstTimeEventDone(Constants.FirstTimeEvents firstTimeEvent) {
		m_IsFirstTimeDone[(int) firstTimeEvent] = true;
		Save();
	}
	
	public void Save() {
		for(int i = 0; i < m_IsFirstTimeDone.Length; i++) {
			// Every flag is rewritten, not just the one that changed.
			if(m_IsFirstTimeDone[i])
				PlayerPrefs.SetInt(PP_IsFirstTimeDone + i.ToString(), 1);
			else
				PlayerPrefs.SetInt(PP_IsFirstTimeDone + i.ToString(), 0);
		}
	}
	
	public void DisplayFirstTimeEvent(Constants.FirstTimeEvents firstTimeEvent, FirstTimeDialogCallback callback) {
		DisplayFirstTimeEvent(firstTimeEvent, callback, false);
	}
	
	public void DisplayFirstTimeEvent(Constants.FirstTimeEvents firstTimeEvent, FirstTimeDialogCallback callback, bool moveBehindTip) {
		firstTimeCallback = callback;
		int iEvent = (int)firstTimeEvent;
		
		// Event values outside the loaded rows are logged and ignored, but the callback has
		// already been stored.
		if(iEvent < 0 || iEvent >= m_FirstTimeInfo.size) {
			Debug.Log("InfoGuideManager: Invalid request of first time event");
			return;
		}
		
		m_NotificationDialogInfo.Initialize(m_FirstTimeInfo[iEvent].sText, new IDialogInfo.DialogButtonClicked(CloseDialog), moveBehindTip);
		// When a guide dialog is already open, no second one opens; the shared info object and
		// callback are still replaced.
		if(m_NotificationDialog == null) {
			m_NotificationDialog = PanelManager.Instance.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.GuideNotification);	
		}
		
	}
	
	//Tip
	public string GetNextTip() {
		// The index wraps to 0 once it passes the end; with 5 tips, index 5 yields tip 0. The
		// advanced index is saved right away.
		if(m_iCurrentTipIndex < 0 || m_iCurrentTipIndex >= m_TipList.size)
			m_iCurrentTipIndex = 0;
		
		var nextTip = m_TipList[m_iCurrentTipIndex];
		
		m_iCurrentTipIndex++;
		PlayerPrefs.SetInt(PP_CurrentTipIndex, m_iCurrentTipIndex);
		PlayerPrefs.Save();
		
		return nextTip;
	}
	
	private void CloseDialog(int button)
	{
		// The callback runs before the dialog closes. Both references are then cleared so the next
		// event starts fresh.
		if(firstTimeCallback != null) {
			firstTimeCallback();
		}
		
		AudioManager.Play("button_tap");
		
		if(m_NotificationDialog != null) {
			PanelManager.Instance.CloseDialog(m_NotificationDialog);
		}
		m_NotificationDialog = null;

		firstTimeCallback = null;
	}
	
	public void Initialize() {
		// The Instance getter calls this once; later calls do nothing.
		if(isInited) return;
		
		m_NotificationDialogInfo = new GuideNotificationDialogInfo(); 
		
		m_IsFirstTimeDone = new bool[(int)Constants.FirstTimeEvents.Total];
		for(int i = 0; i < m_IsFirstTimeDone.Length; i++) {
			if(PlayerPrefs.GetInt(PP_IsFirstTimeDone + i.ToString()) == 1)
				m_IsFirstTimeDone[i]	= true;
			else
				m_IsFirstTimeDone[i]	= false;
		}
		
		// Rows hold the id in column 0, the type in column 1 and the text in column 2. Type-0 rows
		// become first-time events and type-1 rows become tips; other types are skipped.
		var theInfoTable = DatabaseManager.Instance.GetSheetInfo("InfoGuide");
		
		m_FirstTimeInfo = new BetterList<FirstTimeInfo>();
		m_TipList = new BetterList<string>();
		MTools.MArray infoEntry;
		FirstTimeInfo firstInfo = null;
		
		for(int i = 0; i < theInfoTable.numRow; i++) {
			infoEntry = DatabaseManager.Instance.GetEntireRow("InfoGuide", i);
			
			int iType = (infoEntry.objectAtIndex(1) as MTools.MObject).valueAsInt();
			
			if(iType == 0) { 	//First-Time-Event
				firstInfo = new FirstTimeInfo();
				firstInfo.iType = iType;
				firstInfo.sID   = (infoEntry.objectAtIndex(0) as MTools.MObject).valueAsString();
				firstInfo.sText = (infoEntry.objectAtIndex(2) as MTools.MObject).valueAsString();
				m_FirstTimeInfo.Add(firstInfo);
			}
			else if(iType == 1) {				//Tip
				string text = (infoEntry.objectAtIndex(2) as MTools.MObject).valueAsString();
				
				m_TipList.Add(text);
			}
		}
		
		//Load Current Tip Index
		m_iCurrentTipIndex = PlayerPrefs.GetInt(PP_CurrentTipIndex);
		
		isInited = true;
	}
}
