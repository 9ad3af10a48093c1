/*
 * Keeps the achievement records in two tables keyed by numerical ID, one whose records take
 * progress from trigger events and one whose records are set aside, and routes gameplay events to
 * them. The singleton's constructor builds every record and every trigger list, so triggers and
 * lookups work before any save is read. TriggerEvent passes each event through HandleTrigger to
 * the records listed for its trigger values, and only records in the unlocked table that are not
 * yet complete receive it. Read and Write persist each record's multiplier and which table it sits
 * in, and FileLoaded turns true once a load attempt has ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Achievements: IGameFile 
{
    /// <summary>
    /// Each value is an index into achievmentIDsForTriggers, and eNumTriggers must stay last
    /// because the constructor makes one list per value below it. Some values, such as eTotalSC or
    /// eSpeed, get no record in the constructor, so events on them reach nothing.
    /// </summary>
    public enum TriggerID
    {
        eDefeatBoss1 = 0,
        eDefeatBoss2,
        eDefeatBoss3,
        eDefeatBoss4,
        eDefeatBoss5,
        eDefeatBoss6,
        eDefeatBoss7,
        eDefeatBoss8,
        eDefeatBoss9,
        eDefeatBoss10,
        eBeatQuarterMile1,
        eBeatQuarterMile2,
        eBeatQuarterMile3,
        eBeatHalfMile1,
        eBeatHalfMile2,
        eBeatHalfMile3,
        eTotalSC,
        eTotalHC,
        ePerfectShifts,
        eTotalMiles,
        eSpeed,
        eFullUpgrade,
        eAllCarUpgraded,
        eAllCarOwned,
        eAllPerfectShifts,
        ePaintCar,
        ePerfectStarts,
        eAddFriend,
        eNumTriggers
    }

	/// <summary>
	/// Maps a trigger value, stored as an int, to the numerical IDs of the records that respond to
	/// it.
	/// </summary>
	private Hashtable achievmentIDsForTriggers;

    /// <summary>
    /// An ID lives in at most one of these tables, because AddAchievement rejects IDs already in
    /// either and SetAchievementCanBeCompleted moves entries rather than copying them.
    /// </summary>
    public Hashtable mLockedAchievements = null;
    public Hashtable mUnlockedAchievements = null;

    /// <summary>
    /// Set by Read and by OnFailToLoad, so it means a load attempt finished, not that save data was
    /// found.
    /// </summary>
    private bool fileLoaded;
    private GameFile file;

    #region SINGLETON

    private static Achievements g_instance = null;
    private static readonly object padlock = new object();
	
    /// <summary>
    /// Private constructor that initializes all achievements
    /// </summary>
	private Achievements() 
	{
    #region SAVE
        // The save path is built by ResourceUtils for Achievements.sav in a Saves folder, and this
        // instance registers itself with that GameFile.
        file = new GameFile(ResourceUtils.GetVersionedWritePath("Achievements.sav", "Saves"));
        file.RegisterInterface(this);

        mLockedAchievements = new Hashtable();
        mUnlockedAchievements = new Hashtable();

        fileLoaded = false;

    #endregion
        
		// Gives every trigger value from 0 to eNumTriggers - 1 an empty list, so
		// AddTriggerForAchievement's ContainsKey check passes for any valid trigger.
		achievmentIDsForTriggers = new Hashtable();
		
		for( int i = 0; i < (int)TriggerID.eNumTriggers; ++i )
		{
			achievmentIDsForTriggers.Add( i, new List<int>() );
		}
		
		// uid is the next record's numerical ID. It equals the trigger value for IDs 0 to 15 but
		// not after that.
		int uid = 0;
		
		Achievement tempAch = null;
		
		for( int i = 1; i <= 10; ++i )
		{
			// For boss i, the record gets uid i - 1 and listens on that same trigger value, which
			// is eDefeatBoss1 to eDefeatBoss10. For example, i = 3 gives uid 2, string ID
			// beatBoss3 and trigger eDefeatBoss3.
			tempAch = new Achievement(uid,
				"beatBoss"+i,
				"Beat Boss "+i,
				"Defeat Boss "+i,
				"Defeated Boss "+i,
				1,
				0,
				Achievement.eMultiplierType.eConditionsMetIncrementOnce,
				10);
			
			AddTriggerForAchievement( tempAch, (TriggerID)uid );
			AddAchievement( tempAch, true );
		
			++uid;
		}
		
		// The quarter-mile and half-mile records take IDs 10 to 15, the same numbers as their
		// trigger values. Each title takes its time from the matching Constants array entry.
		tempAch = new Achievement(uid,
			"beatQuarterMile1",
			"Beat Quarter Mile in " + Constants.ACHIEVEMENT_QUARTER_TIMES[0] + " seconds",
			"",
			"",
			1,
			0,
			Achievement.eMultiplierType.eConditionsMetIncrementOnce,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.eBeatQuarterMile1 );
		AddAchievement( tempAch, true );
					
		++uid;
		
		tempAch = new Achievement(uid,
			"beatQuarterMile2",
			"Beat Quarter Mile in " + Constants.ACHIEVEMENT_QUARTER_TIMES[1] + " seconds",
			"",
			"",
			1,
			0,
			Achievement.eMultiplierType.eConditionsMetIncrementOnce,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.eBeatQuarterMile2 );
		AddAchievement( tempAch, true );
					
		++uid;
		
		tempAch = new Achievement(uid,
			"beatQuarterMile3",
			"Beat Quarter Mile in " + Constants.ACHIEVEMENT_QUARTER_TIMES[2] + " seconds",
			"",
			"",
			1,
			0,
			Achievement.eMultiplierType.eConditionsMetIncrementOnce,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.eBeatQuarterMile3 );
		AddAchievement( tempAch, true );
					
		++uid;
		
		tempAch = new Achievement(uid,
			"beatHalfMile1",
			"Beat Half Mile in " + Constants.ACHIEVEMENT_HALF_TIMES[0] + " seconds",
			"",
			"",
			1,
			0,
			Achievement.eMultiplierType.eConditionsMetIncrementOnce,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.eBeatHalfMile1 );
		AddAchievement( tempAch, true );
					
		++uid;
		
		tempAch = new Achievement(uid,
			"beatHalfMile2",
			"Beat Half Mile in " + Constants.ACHIEVEMENT_HALF_TIMES[1] + " seconds",
			"",
			"",
			1,
			0,
			Achievement.eMultiplierType.eConditionsMetIncrementOnce,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.eBeatHalfMile2 );
		AddAchievement( tempAch, true );
					
		++uid;
		
		tempAch = new Achievement(uid,
			"beatHalfMile3",
			"Beat Half Mile in " + Constants.ACHIEVEMENT_HALF_TIMES[2] + " seconds",
			"",
			"",
			1,
			0,
			Achievement.eMultiplierType.eConditionsMetIncrementOnce,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.eBeatHalfMile3 );
		AddAchievement( tempAch, true );
					
		++uid;
		
		// Gets ID 16 but listens on ePerfectShifts, whose value is 18. From here on, IDs and
		// trigger values differ.
		tempAch = new Achievement(uid,
			"perfectShifts",
			"Get 7500 perfect shifts",
			"Get 7500 perfect shifts",
			"Performed 7500 perfect shifts",
			7500,
			0,
			Achievement.eMultiplierType.eIncrementByTriggerValue,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.ePerfectShifts );
		AddAchievement( tempAch, true );
					
		++uid;
		
		// The second increment leaves ID 17 unused, so upgrade1 gets 18. Saved files store these
		// IDs, so renumbering would make Read give old progress to other records.
		++uid;
		
		tempAch = new Achievement(uid,
			"upgrade1",
			"Fully upgrade a car",
			"Fully upgrade a car",
			"Fully upgrade a car",
			Constants.MAX_NUM_UPGRADES_ONE_CAR,
			0,
			Achievement.eMultiplierType.eEqualOrGreaterThanTrigger,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.eFullUpgrade );
		AddAchievement( tempAch, true );
					
		++uid;
		
		tempAch = new Achievement(uid,
			"ownAll",
			"Own all cars",
			"Own all cars",
			"Owned all cars",
			42,
			0,
			Achievement.eMultiplierType.eEqualOrGreaterThanTrigger,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.eAllCarOwned );
		AddAchievement( tempAch, true );
					
		++uid;
		
		tempAch = new Achievement(uid,
			"allPerfectShift",
			"1 Race, All Perfect Shifts(at least 4)",
			"",
			"",
			1,
			0,
			Achievement.eMultiplierType.eConditionsMetIncrementOnce,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.eAllPerfectShifts );
		AddAchievement( tempAch, true );
					
		++uid;
		
		tempAch = new Achievement(uid,
			"paintCar",
			"Paint your car",
			"Paint your car",
			"Painted your car",
			1,
			0,
			Achievement.eMultiplierType.eConditionsMetIncrementOnce,
			10);
		
		AddTriggerForAchievement( tempAch, TriggerID.ePaintCar );
		AddAchievement( tempAch, true );
					
		++uid;
	}

    public bool FileLoaded
    {
        get
        {
            return( fileLoaded );
        }
    }
	
	/// <summary>
	/// Creation happens under padlock, so concurrent first reads still build only one instance. The
	/// constructor reads no save data, so saved progress comes in only through LoadFile.
	/// </summary>
	public static Achievements Instance
	{
		get 
		{
			lock (padlock) 
			{
				if (g_instance == null) 
				{
					g_instance = new Achievements();
				}
				return g_instance;
			}
		}
	}

    public void SaveFile()
    {
        if ( null != file )
        {
            file.SaveFile();
        }
    }

    public void LoadFile()
    {
        if ( null != file )
        {
            file.LoadFile();
        }
    }

    #endregion

	/// <summary>
	/// Carries one event to TriggerEvent, and every value in triggerIDs gets the same val, name and
	/// nameList. The shorter constructors leave name empty and nameList null.
	/// </summary>
	public class AchievementTriggerEventData
	{
		public TriggerID[] triggerIDs;
		public float val;
		public string name;
		public List<string> nameList;
		
		/// <summary>
        /// Constructs AchievementTriggerEventData
        /// </summary>
        /// <param name="inTriggerIDs">
        /// A TriggerID[]
        /// </param>
        /// <param name="inVal">
        /// A float
        /// </param>
		public AchievementTriggerEventData( TriggerID[] inTriggerIDs, float inVal )
		{
			triggerIDs = inTriggerIDs; val = inVal;
			name = string.Empty; nameList = null;
		}
		
        /// <summary>
        /// Constructs AchievementTriggerEventData
        /// </summary>
        /// <param name="inTriggerIDs">
        /// A TriggerID[]
        /// </param>
        /// <param name="inVal">
        /// A float
        /// </param>
        /// <param name="inName">
        /// A string
        /// </param>
		public AchievementTriggerEventData( TriggerID[] inTriggerIDs, float inVal, string inName )
		{
			triggerIDs = inTriggerIDs; val = inVal; name = inName;
			nameList = null;
		}
		
        /// <summary>
        /// Constructs AchievementTriggerEventData
        /// </summary>
        /// <param name="inTriggerIDs">
        /// A TriggerID[]
        /// </param>
        /// <param name="inVal">
        /// A float
        /// </param>
        /// <param name="inName">
        /// A string
        /// </param>
        /// <param name="inNameList">
        /// A list of strings
        /// </param>
		public AchievementTriggerEventData( TriggerID[] inTriggerIDs, float inVal, string inName, List<string> inNameList )
		{
			triggerIDs = inTriggerIDs; val = inVal; name = inName;
			nameList = null;
			if( null != inNameList )
			{
				// Copies the caller's list, so later changes to that list do not reach the event.
				nameList = new List<string>(inNameList.Count);
				for( int i = 0; i < inNameList.Count; ++i )
				{
					nameList.Add( inNameList[i] );
				}
			}
		}
	}
	
    /// <summary>
    /// Handles the achievement trigger
    /// </summary>
    /// <param name="triggerID">
    /// A TriggerID
    /// </param>
    /// <param name="val">
    /// A float
    /// </param>
    /// <param name="name">
    /// A string
    /// </param>
    /// <param name="nameList">
    /// A list of strings
    /// </param>
	void HandleTrigger( TriggerID triggerID, float val, string name, List<string> nameList )
	{
		// A trigger value outside the table, such as eNumTriggers itself, is ignored.
		if( !achievmentIDsForTriggers.ContainsKey( (int)triggerID ) )
		{
			return;
		}

		List<int> achIDs = (List<int>)achievmentIDsForTriggers[ (int)triggerID ];
		
		// Holds the IDs already handled in this call, so an ID that appears twice in a list is
		// triggered only once.
		List<int> ignoreList = new List<int>();
		
		for( int i = 0; i < achIDs.Count; ++i )
		{
			// Records in the locked table gain no progress until SetAchievementCanBeCompleted
			// moves them back.
			if( !mUnlockedAchievements.ContainsKey( achIDs[i] ) )
			{
				continue;
			}
			else if( ignoreList.Contains( achIDs[i] ) )
			{
				continue;
			}
			
			Achievement tempAch = (Achievement)mUnlockedAchievements[ achIDs[i] ];
			
			if( null == tempAch )
			{
				continue;
			}
			
			//if it isn't complete, have it check the trigger event
			if( !tempAch.IsAchievementComplete() )
			{
				tempAch.AchievementTriggered( val, name, nameList );
			}
			
			ignoreList.Add( achIDs[i] );
		}
	}
	
    /// <summary>
    /// Gets the achievement with local ID
    /// </summary>
    /// <param name="achievementID">
    /// A int
    /// </param>
    /// <returns>
    /// A Achievement
    /// </returns>
	public Achievement GetAchievementWithID( int achievementID )
	{
		// Checks the unlocked table, then the locked one, and returns null if the ID is in
		// neither.
		Achievement theAchievement = null;
		
		if( mUnlockedAchievements.ContainsKey( achievementID ) )
		{
			theAchievement = (Achievement)mUnlockedAchievements[ achievementID ];
		}
		else if( mLockedAchievements.ContainsKey( achievementID ) )
		{
			theAchievement = (Achievement)mLockedAchievements[ achievementID ];
		}
		
		return theAchievement;
	}
	
    /// <summary>
    /// Gets the achievement with string ID
    /// </summary>
    /// <param name="achievementID">
    /// A string
    /// </param>
    /// <returns>
    /// A Achievement
    /// </returns>
	public Achievement GetAchievementWithID( string achievementID )
	{
		// Scans both tables in a straight line, unlocked first, and compares StringID with ordinal
		// string equality. It returns the first match, or null if none matches.
		Achievement theAchievement = null;
		
		foreach( DictionaryEntry entry in mUnlockedAchievements )
		{
			theAchievement = (Achievement)entry.Value;
			if( theAchievement.StringID == achievementID )
			{
				return theAchievement;
			}
		}		
		foreach( DictionaryEntry entry in mLockedAchievements )
		{
			theAchievement = (Achievement)entry.Value;
			if( theAchievement.StringID == achievementID )
			{
				return theAchievement;
			}
		}
		
		return null; //we didn't find a match, return null
	}
	
    /// <summary>
    /// Adds the trigger for achievement
    /// </summary>
    /// <param name="achievement">
    /// A Achievement
    /// </param>
    /// <param name="triggerID">
    /// A TriggerID
    /// </param>
	public void AddTriggerForAchievement( Achievement achievement, TriggerID triggerID )
	{
		// Ignores a null record and any trigger value outside 0 to eNumTriggers - 1. Each ID is
		// added to a list at most once, so registering beatQuarterMile1 twice on eBeatQuarterMile1
		// leaves one entry, 10.
		if( null != achievement &&
        	(int)triggerID >= 0 &&
        	(int)triggerID < (int)TriggerID.eNumTriggers &&
        	achievmentIDsForTriggers.ContainsKey( (int)triggerID ) )
		{
			//get the list for that particular trigger ID
			List<int> achIDs = (List<int>)achievmentIDsForTriggers[ (int)triggerID ];
			if( !achIDs.Contains( achievement.NumericalID ) )//if that event doesn't handle this achievement ID already
			{
				//add the achievement
				achIDs.Add( achievement.NumericalID );
			}
		}
	}
	
	
    /// <summary>
    /// Adds the achievement to the appropriate list
    /// </summary>
    /// <param name="achievement">
    /// A Achievement
    /// </param>
    /// <param name="isUnlocked">
    /// A bool
    /// </param>
	public void AddAchievement( Achievement achievement, bool isUnlocked )
	{
		// A null record, or one whose ID is already in either table, is ignored, so the first
		// record added under an ID keeps its place.
		if( null == achievement ||
		    mLockedAchievements.ContainsKey( achievement.NumericalID ) ||
		    mUnlockedAchievements.ContainsKey( achievement.NumericalID ) )
		{
			return;
		}
		
		if( isUnlocked )
		{
			mUnlockedAchievements.Add( achievement.NumericalID, achievement );
		}
		else
		{
			mLockedAchievements.Add( achievement.NumericalID, achievement );	
		}
	}
	
	
    /// <summary>
    /// Sets whether this achievement can be completed
    /// </summary>
    /// <param name="achievementID">
    /// A int
    /// </param>
    /// <param name="canBeCompleted">
    /// A bool
    /// </param>
	public void SetAchievementCanBeCompleted( int achievementID, bool canBeCompleted )
	{
		// false moves the record from the unlocked table to the locked one, and true moves it the
		// other way. An ID that is unknown or already in the target table is left alone.
		if( !canBeCompleted )
		{
			if( mUnlockedAchievements.ContainsKey( achievementID ) )
			{
				Achievement theAchievement = (Achievement)mUnlockedAchievements[ achievementID ];
				mUnlockedAchievements.Remove( achievementID );
				mLockedAchievements.Add( achievementID, theAchievement );
			}
		}
		else
		{
			if( mLockedAchievements.ContainsKey( achievementID ) )
			{
				Achievement theAchievement = (Achievement)mLockedAchievements[ achievementID ];
				mLockedAchievements.Remove( achievementID );
				mUnlockedAchievements.Add( achievementID, theAchievement );
			}
		}
	}
	
	
    /// <summary>
    /// A triggered event, used by other classes
    /// </summary>
    /// <param name="data">
    /// A AchievementTriggerEventData
    /// </param>
	public void TriggerEvent( AchievementTriggerEventData data )
	{
		// A null event is ignored. Otherwise its trigger values are handled in array order.
		if( null == data )
		{
			return;
		}
		
		for( int i = 0; i < data.triggerIDs.Length; ++i )
		{
			HandleTrigger( data.triggerIDs[i], data.val, data.name, data.nameList );
		}
	}

    #region File
    public string FileID()
    {
        return( "ACHIEVEMENTS" );
    }
	
    /// <summary>
    /// Reads two sections in the order Write makes them, each a count followed by that many ID and
    /// multiplier pairs: first the records for the unlocked table, then those for the locked table.
    /// For example, counts 2 and 1 read three pairs in all.
    /// </summary>
    public void Read( GameFile.GameFileReader file ) 
    {
        fileLoaded = true;
        
        int size = file.ReadInt();
        Achievement ach;
        float multip;

        for( int i = 0; i < size; ++i )
        {
            // The float is read even when the ID matches no record, which keeps the reader lined
            // up with the next pair.
            ach = GetAchievementWithID( file.ReadInt() );
            multip = file.ReadFloat();

            if ( null != ach )
            {
                ach.CurrentMultiplier = multip;
                // Records missing from the file keep the unlocked state and the multiplier the
                // constructor gave them.
                SetAchievementCanBeCompleted( ach.NumericalID, true );
            }
        }

        size = file.ReadInt();
        for( int i = 0; i < size; ++i )
        {
            ach = GetAchievementWithID( file.ReadInt() );
            multip = file.ReadFloat();

            if ( null != ach )
            {
                ach.CurrentMultiplier = multip;
                SetAchievementCanBeCompleted( ach.NumericalID, false );
            }
        }
    }

    /// <summary>
    /// This order must match Read: the unlocked count and pairs come first, then the locked ones.
    /// The order of pairs inside a section follows Hashtable enumeration, and Read does not depend
    /// on it.
    /// </summary>
    public void Write( GameFile.GameFileWriter file )
    {
        // Write UnLocked achievements
        int size = mUnlockedAchievements.Count;
        file.Write( size );

        Achievement ach;

        foreach( DictionaryEntry entry in mUnlockedAchievements )
        {
            file.Write( (int)entry.Key );
            ach = (Achievement)entry.Value;
            file.Write( ach.CurrentMultiplier );
        }

        // Write Locked achievements
        size = mLockedAchievements.Count;
        file.Write( size );

        foreach( DictionaryEntry entry in mLockedAchievements )
        {
            file.Write( (int)entry.Key );
            ach = (Achievement)entry.Value;
            file.Write( ach.CurrentMultiplier );
        }
    }
	
    /// <summary>
    /// A failed load still counts as finished, so FileLoaded turns true and the records keep their
    /// constructor state.
    /// </summary>
    public void OnFailToLoad() 
    {
        fileLoaded = true;
    }

    public void OnFailToSave() {}
    #endregion
}
