/*
 * Keeps the player's persistent stats, currencies, flag bits and class filter choices in
 * PlayerPrefs behind a lazily created singleton. The first read of Instance builds the object,
 * registers a callback wrapper with FuriousSoaring and calls Load, which fills every stat and, on
 * a first run, seeds starting money, street cred, rating and filters before saving. Stats live in
 * three parallel arrays: PP_Stat_Names gives the key, mStatTypes picks float or int storage and
 * mStatValues holds the live value, and the properties index them through StatNames. Most setters
 * change memory only, and Save writes everything back.
 */
using UnityEngine;
using MTools;

public class StatsManager
{
	
	private const string PP_FirstTime = "FirstTime";
	
	private const string PP_FilterSelected = "FilterSelection";

	/// <summary>
	/// Chooses whether Load and Save use the PlayerPrefs float calls or the int calls for a stat
	/// slot.
	/// </summary>
	enum StatTypes
	{
		STAT_FLOAT,STAT_INT
	};
	
	private UserSoaringDelegate	m_dSoaringDelegate;
	public bool	m_bNewUser = false;
	private bool isInited = false;
	private static StatsManager sInstance = null;
	
	/// <summary>
	/// Writes the flag bits, then each stat under its key using its type, then the filter choices
	/// and the first-run marker, and PlayerPrefs.Save flushes them to disk. Stat setters without
	/// their own Save call reach storage only through this method.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetInt("frIPSS",PlayerStateSettings);
		{
			float _f;
			int _i;
		    for(int _counter = 0; _counter < PP_Stat_Names.Length ; _counter++ ) 
		    {
				if( mStatTypes[_counter] == StatTypes.STAT_FLOAT ) 
				{					
					_f		= mStatValues[_counter].valueAsFloat();
					PlayerPrefs.SetFloat( PP_Stat_Names[ _counter ] , _f);
				}
				else if ( mStatTypes[_counter] == StatTypes.STAT_INT ) 
				{				
					_i		= mStatValues[ _counter ].valueAsInt();	
					PlayerPrefs.SetInt( PP_Stat_Names[ _counter ] , _i);
				}
			}	
		}
		
		// Keys run from FilterSelection0 to FilterSelection plus MAX_CLASS_LEVEL, so the array
		// needs at least MAX_CLASS_LEVEL+1 entries, even after SetFilterSelection swaps it.
		for( int i = 0 ; i < Constants.MAX_CLASS_LEVEL+1 ; i++) {
			PlayerPrefs.SetInt(PP_FilterSelected + i.ToString(),m_iFilterSelction[i]);
		}
		PlayerPrefs.SetInt(PP_FirstTime,m_iFirstTime);
		PlayerPrefs.Save();
	}
	
	public static int RewardedStreetCred = 0;

    private void OnRetrieveInvitationCodeCallBack(bool success, string error, string code) {
        m_bGenInviteCodeDone = success;
    }
    
    /// <summary>
    /// m_bNewUser is set whatever success is, and only m_bGenUserProfileDone records the outcome.
    /// </summary>
    private void OnNewUserCompleteCallBack(bool success, string error, string userName) {
        m_bGenUserProfileDone = success;
        Debug.Log("Setting new user to true");
        m_bNewUser = true; 
    }
	
	/// <summary>
	/// The first caller triggers construction, FuriousSoaring registration and PlayerPrefs loading
	/// through Initialize.
	/// </summary>
	public static StatsManager Instance{
		get
		{if(sInstance == null){
			sInstance=new StatsManager();
			sInstance.Initialize();
		}
		return sInstance;}
	}
	
	/// <summary>
	/// True only once the timer is below zero. The timer moves only while SoaringIsLoading is read,
	/// so this stays false if nothing polls that property.
	/// </summary>
	public bool SoaringTimedOut()
	{
		if (m_fLoadingEndTimer < 0)
			return true;
		return false;
	}

	/// <summary>
	/// Seconds left to wait for the FuriousSoaring callbacks. Read once per frame, it runs out
	/// after about 15 seconds, for example about 900 frames at 60 fps.
	/// </summary>
	float m_fLoadingEndTimer = 15.0f;
	/// <summary>
	/// Each read takes one frame's Time.deltaTime off the timer. Returns false when time has run
	/// out, or when both the profile and the invite-code callbacks have succeeded, and in that
	/// second case it also unregisters the wrapper.
	/// </summary>
	public bool	SoaringIsLoading
	{
		get
		{
			m_fLoadingEndTimer -= Time.deltaTime;
			if (m_fLoadingEndTimer <= 0)
				return false;
			if (m_bGenUserProfileDone == true && m_bGenInviteCodeDone == true)
			{
				FuriousSoaring.Instance.RemoveDelegate(m_dSoaringDelegate);
				return false;
			}
			return true;
		}
	}
	
	public void Initialize()
	{
		// Repeat calls do nothing, so registration and loading happen once.
		if (isInited)
			return;
		
		// Both callback fields are set before AddDelegate, because the wrapper's overrides call
		// them without a null check.
		m_dSoaringDelegate = new UserSoaringDelegate();
		m_dSoaringDelegate.m_Callback = new UserSoaringDelegate.OnRetrieveInvitationCodeCallBack(OnRetrieveInvitationCodeCallBack);
		m_dSoaringDelegate.m_OnNewUserCallback =new UserSoaringDelegate.OnNewUserCompleteCallBack(OnNewUserCompleteCallBack);
		FuriousSoaring.Instance.AddDelegate(m_dSoaringDelegate);
		// Sized from PP_Stat_Names so each key has a slot, and Load, which runs next, fills every
		// slot.
		mStatValues		= new MTools.MObject[PP_Stat_Names.Length];
		Load();
		isInited = true;
	}
	
	/// <summary>
	/// Forwards FuriousSoaring completion events to the two private handlers through stored
	/// delegates.
	/// </summary>
	private class UserSoaringDelegate : FuriousSoaringDelegate
	{	
		public delegate void OnRetrieveInvitationCodeCallBack(bool success, string error, string code);
		public OnRetrieveInvitationCodeCallBack m_Callback;
		
		public delegate void OnNewUserCompleteCallBack(bool success, string error, string userName);
		public OnNewUserCompleteCallBack m_OnNewUserCallback;
		
		override public void Furious_OnRetrieveInviteCodeComplete(bool success, string error, string code) {
			m_Callback(success, error, code);
		}
		
		override public void Furious_OnNewUserNameComplete(bool success, string error, string userName) {
			m_OnNewUserCallback(success, error, userName);
		}
	}
	
	/// <summary>
	/// Reads the flag bits and every stat, with a missing key giving 0, then asks FuriousSoaring to
	/// create a user if none is logged in.
	/// </summary>
	public void Load()
	{
		PlayerStateSettings		= PlayerPrefs.GetInt("frIPSS",0);
		{
			float _f;
			int _i;
		    for(int _counter = 0; _counter < PP_Stat_Names.Length ; _counter++ ) 
		    {
				if( mStatTypes[_counter] == StatTypes.STAT_FLOAT ) 
				{					
					_f		= PlayerPrefs.GetFloat( PP_Stat_Names[ _counter ] );
					mStatValues[_counter]	= new MObject( _f );	
				}
				else if ( mStatTypes[_counter] == StatTypes.STAT_INT ) 
				{				
					_i		= PlayerPrefs.GetInt( PP_Stat_Names[ _counter ] );		
					mStatValues[_counter]	= new MObject( _i );						
				}
			}	
		}
		
		if( ! FuriousSoaring.Instance.IsLoggedIn() ) {
			FuriousSoaring.Instance.CreateNewUser();	
		}
		m_iFirstTime 			= PlayerPrefs.GetInt(PP_FirstTime);
		// A FirstTime of 0 means there is no earlier save. Starting soft and hard currency come
		// from the designer tools, rating is 1000 and every filter is 1, and all of it is saved at
		// once so later launches take the else branch.
		if(m_iFirstTime == 0) {
			mStatValues[ (int)StatNames.eSoftCurrency ].setValueAsInt(
				PanelManager.Instance.designerTools.initialMoney);
			mStatValues[ (int)StatNames.eHardCurrency ].setValueAsInt(
				PanelManager.Instance.designerTools.initialStreetCred);	
			mStatValues[ (int)StatNames.ePlayerRating ].setValueAsFloat(
				1000f);					
				
			for( int i = 0 ; i < Constants.MAX_CLASS_LEVEL+1 ; i++) {
				m_iFilterSelction[i] = 1;	
			}
			
			m_iFirstTime 			= 1;
			PlayerPrefs.SetInt(PP_FirstTime,m_iFirstTime);
			Save();
	 	}
		else {
			// Returning players skip the wait in SoaringIsLoading because both callbacks are
			// marked done, and filters missing from storage default to 1.
			m_bGenUserProfileDone = true;
			m_bGenInviteCodeDone = true;
			for( int i = 0 ; i < Constants.MAX_CLASS_LEVEL+1 ; i++) {
				m_iFilterSelction[i] = PlayerPrefs.GetInt(PP_FilterSelected + i.ToString(),1);
			}
		}
	}

	private int m_iFirstTime = 0;
    private bool m_bGenUserProfileDone = false;
    private bool m_bGenInviteCodeDone = false;
	public int PlayerStateSettings = 0;
	/// <summary>
	/// Key order sets slot order, and mStatTypes and the StatNames values used as indices must
	/// follow the same positions. Each key's i or f prefix matches its type, with 19 entries in
	/// each array.
	/// </summary>
	private string[] PP_Stat_Names 	= { 		
		"iRacesWonTotal",
		"iRacesChampWon",
		"iRacesUnrankedWon",
		"iRacesRankedWon",
		"fBestQuarterTime",
		"fBestHalfTime",
		"iTotalCashEarned",
		"iCarsOwned",
		"iTotalSCEarned",
		"iWageredSC",
		"iUpgradesInstalled",
		"fTimeSpentPlaying",
		"fTimeSpentGarage",
		"iPerfectStarts",
		"iPerfectShifts",
		"iSoftCurrency",
		"iHardCurrency",
		"fPlayerRating",
		"iWorldChampCountryID"
	};
		
	private StatTypes[ ] mStatTypes		= {
		StatTypes.STAT_INT,
		StatTypes.STAT_INT,
		StatTypes.STAT_INT,
		StatTypes.STAT_INT,
		StatTypes.STAT_FLOAT,
		StatTypes.STAT_FLOAT,
		StatTypes.STAT_INT,
		StatTypes.STAT_INT,
		StatTypes.STAT_INT,
		StatTypes.STAT_INT,
		StatTypes.STAT_INT,
		StatTypes.STAT_FLOAT,
		StatTypes.STAT_FLOAT,
		StatTypes.STAT_INT,
		StatTypes.STAT_INT,
		StatTypes.STAT_INT,
		StatTypes.STAT_INT,
		StatTypes.STAT_FLOAT,
		StatTypes.STAT_INT
	};	

	
	private MObject[ ] mStatValues;
	
	/// <summary>
	/// One filter entry per class level, from 0 to MAX_CLASS_LEVEL.
	/// </summary>
	private int[] m_iFilterSelction = new int[ Constants.MAX_CLASS_LEVEL+1 ];
	/// <summary>
	/// Returns the live array, so a caller's edits change stored state and are written on the next
	/// Save.
	/// </summary>
	public int[] GetFilterSelection() {
		return m_iFilterSelction;	
	}
	/// <summary>
	/// Replaces the reference without copying.
	/// </summary>
	public void SetFilterSelection(int[] newFilterSelection) {
		m_iFilterSelction = newFilterSelection;
	}
	public int RacesWonTotal{
		get{return mStatValues[(int)StatNames.eRacesWon].valueAsInt();}
		set{mStatValues[(int)StatNames.eRacesWon].setValueAsInt(value);}
	}
	
	/// <summary>
	/// Any assignment also adds one to RacesWonTotal, whatever the value, so RacesWonChampion++
	/// from 3 to 4 raises the total by one too. The unranked and ranked setters do the same.
	/// </summary>
	public int RacesWonChampion{
		get{return mStatValues[(int)StatNames.eRacesWonChamp].valueAsInt();}
		set{mStatValues[(int)StatNames.eRacesWonChamp].setValueAsInt(value);RacesWonTotal++;}
	}
	
	public int RacesWonUnranked{
		get{return mStatValues[(int)StatNames.eRacesWonUnranked].valueAsInt();}
		set{mStatValues[(int)StatNames.eRacesWonUnranked].setValueAsInt(value);RacesWonTotal++;}
	}
	
	public int RacesWonRanked{
		get{return mStatValues[(int)StatNames.eRacesWonRanked].valueAsInt();}
		set{mStatValues[(int)StatNames.eRacesWonRanked].setValueAsInt(value);RacesWonTotal++;}
	}
	
	public float BestQuarterTime{
		get{return mStatValues[(int)StatNames.eBestQuarterTime].valueAsFloat();}
		set{mStatValues[(int)StatNames.eBestQuarterTime].setValueAsFloat(value);}
	}
	
	public float BestHalfTime{
		get{return mStatValues[(int)StatNames.eBestHalfTime].valueAsFloat();}
		set{mStatValues[(int)StatNames.eBestHalfTime].setValueAsFloat(value);}
	}
	
	public int TotalCashEarned{
		get{return mStatValues[(int)StatNames.eTotalCashEarned].valueAsInt();}
		set{mStatValues[(int)StatNames.eTotalCashEarned].setValueAsInt(value);}
	}
	
	public int CarsOwned{
		get{return mStatValues[(int)StatNames.eCarsOwned].valueAsInt();}
		set{mStatValues[(int)StatNames.eCarsOwned].setValueAsInt(value);}
	}
	
	public int TotalSCEarned{
		get{return mStatValues[(int)StatNames.eTotalSCEarned].valueAsInt();}
		set{mStatValues[(int)StatNames.eTotalSCEarned].setValueAsInt(value);}
	}
	
	public int WageredSC{
		get{return mStatValues[(int)StatNames.eWageredSC].valueAsInt();}
		set{mStatValues[(int)StatNames.eWageredSC].setValueAsInt(value);}
	}
	
	public int UpgradesInstalled{
		get{return mStatValues[(int)StatNames.eUpgrades].valueAsInt();}
		set{mStatValues[(int)StatNames.eUpgrades].setValueAsInt(value);}
	}
	
	public float TimeSpentPlaying{
		get{return mStatValues[(int)StatNames.ePlayTime].valueAsFloat();}
		set{mStatValues[(int)StatNames.ePlayTime].setValueAsFloat(value);}
	}
	
	public float TimeSpentGarage{
		get{return mStatValues[(int)StatNames.eGarageTime].valueAsFloat();}
		set{mStatValues[(int)StatNames.eGarageTime].setValueAsFloat(value);}
	}
	
	public int PerfectStarts{
		get{return mStatValues[(int)StatNames.ePerfectStarts].valueAsInt();}
		set{mStatValues[(int)StatNames.ePerfectStarts].setValueAsInt(value);}
	}

	public int PerfectShifts{
		get{return mStatValues[(int)StatNames.ePerfectShifts].valueAsInt();}
		set{mStatValues[(int)StatNames.ePerfectShifts].setValueAsInt(value);}
	}

	/// <summary>
	/// Writes are dropped while the infinite soft currency bit is set, and otherwise they are saved
	/// at once.
	/// </summary>
	public int SoftCurrency{
		get
		{
			return mStatValues[(int)StatNames.eSoftCurrency].valueAsInt();
		}
		set{
			if (!PlayerHasInfiniteSoftCurrency)
			{
				mStatValues[(int)StatNames.eSoftCurrency].setValueAsInt(value);
				Save();
			}
		}
	}
	
	/// <summary>
	/// The getter tests the INFINITE_MONEY bit. Any assignment, true or false, turns the bit on,
	/// and HardCurrency is written before the bit because afterwards its setter ignores writes.
	/// </summary>
	public bool PlayerHasInfiniteHardCurrency{
		get
		{
			return ((PlayerStateSettings & (int)PlayerStateSettingsEnum.INFINITE_MONEY) > 0);
		}
		set
		{
			HardCurrency = 999999; //we also make hard currency 999999 just in case.
			PlayerStateSettings |= (int)PlayerStateSettingsEnum.INFINITE_MONEY;
			Save();
		}
	}
	/// <summary>
	/// Same order for soft currency: SoftCurrency gets 999999999 before INFINITE_SOFT_MONEY is set.
	/// </summary>
	public bool PlayerHasInfiniteSoftCurrency{
		get
		{
			return ((PlayerStateSettings & (int)PlayerStateSettingsEnum.INFINITE_SOFT_MONEY) > 0);
		}
		set
		{
			SoftCurrency = 999999999;
			PlayerStateSettings |= (int)PlayerStateSettingsEnum.INFINITE_SOFT_MONEY;
			Save();
		}
	}
	/// <summary>
	/// Writes are skipped while the infinite bit is on, and otherwise they are saved immediately.
	/// </summary>
	public int HardCurrency{
		get{
			
			return mStatValues[(int)StatNames.eHardCurrency].valueAsInt();}
		set{
			if (!PlayerHasInfiniteHardCurrency)
			{
				mStatValues[(int)StatNames.eHardCurrency].setValueAsInt(value);
				Save();
			}
		}
	}
	
	/// <summary>
	/// This setter and the WorldChampCountryID setter save on every assignment, unlike the plain
	/// stat setters.
	/// </summary>
	public float PlayerRating{
		get{return mStatValues[(int)StatNames.ePlayerRating].valueAsFloat();}
		set{mStatValues[(int)StatNames.ePlayerRating].setValueAsFloat(value);Save();}
	}

	public int WorldChampCountryID{
		get{return mStatValues[(int)StatNames.WorldChampCountryID].valueAsInt();}
		set{mStatValues[(int)StatNames.WorldChampCountryID].setValueAsInt(value);Save();}
	}
}
