/*
 * Holds one recorded AI opponent run (the car, its upgrades and tuning, timed input events, paint,
 * flag and race results) and converts it to and from a SoaringDictionary. CreateCarDataDictionary
 * writes every field under the key constants. CreateCarData(SoaringDictionary) reads them back,
 * filling most missing entries from the static defaults and deriving total race time when it is
 * absent, then resolves the car ID through DataManager and passes all values to the field-by-field
 * CreateCarData overload. The private Convert helpers turn Soaring values and arrays into C#
 * numbers and arrays and back, and the getters return the stored values unchanged, except
 * getColor, which builds a Unity Color.
 */
using System;
using UnityEngine;
public class AICarData
{
	/// <summary>
	/// These keys are shared by CreateCarDataDictionary, CreateCarData(SoaringDictionary) and the
	/// static Get...FromDictionary readers. Renaming one leaves data written under the old key
	/// unseen by the reader, which then falls back to its default.
	/// </summary>
	private const string Key_CarID = "carID";
	private const string Key_Upgrades = "upgrades";
	private const string Key_InputTimes = "inputTimes";
	private const string Key_InputTypes = "inputTypes";
	private const string Key_Tuning = "tuning";
	private const string Key_Color = "color";
	private const string Key_StartRPM = "startRPM";
	private const string Key_FlagName = "flagName";
	private const string Key_Class = "class";
	private const string Key_RaceDistIdx = "raceDistIdx";
	private const string Key_ProRating = "proRating";
	private const string Key_DialInTime = "dialInTime";
	private const string Key_ReactionTime = "reactionTime";
	private const string Key_QuarterMileTime = "quarterMileTime";
	private const string Key_HalfMileTime = "halfMileTime";
	private const string Key_TotalRaceTime = "totalRaceTime";
	private const string Key_RaceModePlayed = "raceModePlayed";
	private const string Key_PlayerName = "playerName";
	private const string Key_PlayerCarPrice = "playerCarPrice"; 
	
	private const string Key_GameDataVersion = "gameDataVersion";
	
	/// <summary>
	/// Fields are set only through the CreateCarData overloads, and there are no setters. Arrays
	/// are stored by reference, so mutating an array that was passed in or returned by a getter
	/// changes this object's data.
	/// </summary>
	private DataCar							m_pCar;
	private int[]							m_pUpgrades;
	private float[]							m_pInputTimes;
	private int[]							m_pInputTypes;
	private float[]							m_pTuning;
	/// <summary>
	/// getColor reads elements 0 to 2 as red, green and blue in the range 0-255. The fourth element
	/// is stored and written out, but getColor ignores it.
	/// </summary>
	private int[]							m_pColor				= new int[]{ 127, 127, 127, 1 };
	private float							m_fStartRPM;
	private string							m_sFlagSpriteName;
	private int								m_iClass;
	private int								m_iRaceDistIndex;
	private float							m_fProRating;
	private float							m_fDialInTime;
	private float							m_fReactionTime;
	private float							m_fQuarterMileTime;
	private float							m_fHalfMileTime;
	private float							m_fTotalRaceTime;
	private string							m_sRaceModePlayed;
	private string							m_sPlayerName;
	private int							  	m_iPlayerCarPrice;
	
	private float							m_fGameDataVersion;
    
    /// <summary>
    /// Grey fallback used when a dictionary has no color array. ConvertStringsToInts returns this
    /// static array itself, so every AICarData built from such a dictionary shares the same
    /// instance.
    /// </summary>
    private static int[]					m_iDefaultColor = new int[]{ 127, 127, 127, 1 };
    private static string					m_sDefaultFlagSpriteName = "usa";
	private static int						m_iDefaultClass = 1;
	private static int						m_iDefaultRaceDistIdx = 0;
	/// <summary>
	/// A whole number; CreateCarData(SoaringDictionary) reads a stored pro rating as a float.
	/// </summary>
	private static int						m_iDefaultProRating = 1000; 
	private static float					m_fDefaultDialInTime = 0f;
	private static float                    m_fDefaultQuarterMileTime = 0;
	private static float                    m_fDefaultHalfMileTime = 0;
	private static string					m_sDefaultRaceModePlayed = "Unranked";
	private static string					m_sDefaultPlayerName = "none";
	private static int						m_iDefaultPlayerCarPrice = 0; 
	private static float					m_fDefaultVersion = 0f;
	
	/// <summary>
	/// These are used only when the reaction or total time key exists but its value is null. A
	/// missing key takes a separate path in CreateCarData(SoaringDictionary).
	/// </summary>
	private static float					m_fDefaultReactionTime = 1f;
	private static float					m_fDefaultTotalRaceTime = 1f;
    
    /// <summary>
    /// Reads the nested "profile" dictionary and returns its "tag" entry. Unlike the other readers
    /// it has no default, so both entries are expected to be present.
    /// </summary>
    public static string GetFriendNameFromDictionary(SoaringDictionary dic)
    {    	
        SoaringDictionary 	dicTemp = (SoaringDictionary)dic.objectWithKey("profile");
        return (string)dicTemp.soaringValue("tag");
    }
	
	/// <summary>
	/// Reads just the flag without building a whole AICarData, using the same "usa" fallback that
	/// CreateCarData(SoaringDictionary) applies.
	/// </summary>
	public static string GetFlagSpriteNameFromDictionary(SoaringDictionary dic)
	{
		return ConvertStringToString(dic.soaringValue(Key_FlagName), m_sDefaultFlagSpriteName);
	}
	
	/// <summary>
	/// Uses the same shared grey default array as CreateCarData(SoaringDictionary) when the color
	/// entry is absent.
	/// </summary>
	public static int[] GetColorFromDictionary(SoaringDictionary dic)
	{
		return ConvertStringsToInts((SoaringArray)dic.objectWithKey(Key_Color), m_iDefaultColor);
	}
    
    
	/// <summary>
	/// Stores every argument as given, with no checks or copies, so null arrays pass straight
	/// through. getColor needs color to hold at least three entries.
	/// </summary>
	public static AICarData CreateCarData(float gameDataVersion, DataCar   car, int[]   upgrades, float[]   inputTimes, int[]   inputTypes, float[]   tuning, float fStartRPM, int[]   color, string flagName, int classNum, int raceDistIdx, float proRating, float dialInTime, float reactionTime, float quarterMileTime, float halfMileTime, float totalRaceTime, string raceModePlayed, string playerName, int playerCarPrice)
	{
		return new AICarData
		{
			m_fGameDataVersion = gameDataVersion,   
			m_pCar = car,
			m_pUpgrades = upgrades,
			m_pInputTimes = inputTimes,
			m_pInputTypes = inputTypes,
			m_pTuning = tuning,
			m_fStartRPM = fStartRPM,
			m_pColor = color,
			m_sFlagSpriteName = flagName,
			m_iClass = classNum,
			m_iRaceDistIndex = raceDistIdx,
			m_fProRating = proRating,
			m_fDialInTime = dialInTime,
			m_fReactionTime = reactionTime,
			m_fQuarterMileTime = quarterMileTime,
			m_fHalfMileTime = halfMileTime,
			m_fTotalRaceTime = totalRaceTime,
			m_sRaceModePlayed = raceModePlayed,
			m_sPlayerName = playerName,
			m_iPlayerCarPrice = playerCarPrice
		};
	}
	
	/// <summary>
	/// Reads a record in the shape written by CreateCarDataDictionary. Missing scalars take the
	/// static defaults, missing arrays other than color become null, and a missing car ID becomes
	/// "1" before the car is looked up through DataManager.
	/// </summary>
	public static AICarData CreateCarData(SoaringDictionary dic)
	{
        float 			gameDataVersion 	= ConvertStringToFloat(dic.soaringValue(Key_GameDataVersion), m_fDefaultVersion);
        string          carID               = ConvertStringToString(dic.soaringValue(Key_CarID), "1");
        int[]           upgrades            = ConvertStringsToInts((SoaringArray)dic.objectWithKey(Key_Upgrades), null);
        float[]         inputTimes          = ConvertStringsToFloats((SoaringArray)dic.objectWithKey(Key_InputTimes), null);
        int[]           inputTypes          = ConvertStringsToInts((SoaringArray)dic.objectWithKey(Key_InputTypes), null);
        float[]         tuning              = ConvertStringsToFloats((SoaringArray)dic.objectWithKey(Key_Tuning), null);
		// Start RPM has no default here, so the dictionary is expected to carry this key.
		float 			fStartRPM			= float.Parse((string)dic.soaringValue(Key_StartRPM));
        int[]           color               = ConvertStringsToInts((SoaringArray)dic.objectWithKey(Key_Color), m_iDefaultColor);
        string          flagName            = ConvertStringToString(dic.soaringValue(Key_FlagName), m_sDefaultFlagSpriteName);
		int				classNum			= ConvertStringToInt(dic.soaringValue(Key_Class), m_iDefaultClass);
		int				raceDistIdx			= ConvertStringToInt(dic.soaringValue(Key_RaceDistIdx), m_iDefaultRaceDistIdx);
		// Parsed as float, as the field and the writer hold it, so "1000.5" reads back.
		float			proRating			= ConvertStringToFloat(dic.soaringValue(Key_ProRating), m_iDefaultProRating);
		float			dialInTime			= ConvertStringToFloat(dic.soaringValue(Key_DialInTime),m_fDefaultDialInTime);
		
		// Reaction time is 1 when the key is absent. The total race time below can be derived from
		// it, so it must be settled first.
		float 			reactionTime		= 1f;
		if(dic.containsKey(Key_ReactionTime))
		{
			reactionTime	= ConvertStringToFloat(dic.soaringValue(Key_ReactionTime), m_fDefaultReactionTime);
		}

		float 			quarterMileTime		= ConvertStringToFloat(dic.soaringValue(Key_QuarterMileTime), m_fDefaultQuarterMileTime);
		float 			halfMileTime		= ConvertStringToFloat(dic.soaringValue(Key_HalfMileTime), m_fDefaultHalfMileTime);
		
		float 			totalRaceTime		= 20f;

		// Without a stored total, the time is rebuilt for the race distance. Index 0 uses the
		// quarter-mile time and any other index the half-mile time, each plus reaction time. For
		// example, raceDistIdx 0, quarterMileTime 11.2 and reactionTime 0.5 give 11.7.
		if(dic.containsKey(Key_TotalRaceTime))
		{
			totalRaceTime	= ConvertStringToFloat(dic.soaringValue(Key_TotalRaceTime), m_fDefaultTotalRaceTime);
		}
		else if(raceDistIdx == 0)
		{
			totalRaceTime	= quarterMileTime + reactionTime;
		}
		else
		{
			totalRaceTime	= halfMileTime + reactionTime;
		}
		
		string 			raceModePlayed		= ConvertStringToString(dic.soaringValue(Key_RaceModePlayed), m_sDefaultRaceModePlayed);
		string 			playerName			= ConvertStringToString(dic.soaringValue(Key_PlayerName), m_sDefaultPlayerName);
		int 			playerCarPrice		= ConvertStringToInt(dic.soaringValue(Key_PlayerCarPrice), m_iDefaultPlayerCarPrice);

        DataCar         car                 = DataManager.Instance.GetCars().GetCar(carID);


		return CreateCarData( gameDataVersion,   car, upgrades, inputTimes, inputTypes, tuning, fStartRPM, color, flagName, classNum, raceDistIdx, proRating, dialInTime, reactionTime, quarterMileTime, halfMileTime, totalRaceTime, raceModePlayed, playerName, playerCarPrice);
    }
	
	public static SoaringDictionary CreateCarDataDictionary(float version, DataCar car, int[] upgrades, float[] inputTimes, int[] inputTypes, float[] tuning, float fStartRPM, int[] color, string flagName, int classNum, int raceDistIdx, float proRating, float dialInTime, float reactionTime, float quarterMileTime, float halfMileTime, float totalRaceTime, string raceModePlayed, string playerName, int playerCarPrice    )
	{
        SoaringDictionary dic = new SoaringDictionary(16);
        dic.addValue(version, Key_GameDataVersion);
        // car.ID is read here and ConvertToSoaringArray reads each array's Length, so car and all
        // five arrays must be non-null.
        dic.addValue(car.ID, Key_CarID);
        dic.addValue(ConvertToSoaringArray(upgrades), Key_Upgrades);
        dic.addValue(ConvertToSoaringArray(inputTimes), Key_InputTimes);
        dic.addValue(ConvertToSoaringArray(inputTypes), Key_InputTypes);
        dic.addValue(ConvertToSoaringArray(tuning), Key_Tuning);
        dic.addValue(fStartRPM, Key_StartRPM);
        dic.addValue(ConvertToSoaringArray(color), Key_Color);
        dic.addValue(flagName, Key_FlagName);
		dic.addValue(classNum, Key_Class);
		dic.addValue(raceDistIdx, Key_RaceDistIdx);
		dic.addValue(proRating, Key_ProRating);
		dic.addValue(dialInTime, Key_DialInTime);
		dic.addValue(reactionTime, Key_ReactionTime);
		dic.addValue(quarterMileTime, Key_QuarterMileTime);
		dic.addValue(halfMileTime, Key_HalfMileTime);
		dic.addValue(totalRaceTime, Key_TotalRaceTime);
		dic.addValue(raceModePlayed, Key_RaceModePlayed);
		dic.addValue(playerName, Key_PlayerName);
		dic.addValue(playerCarPrice, Key_PlayerCarPrice);
		
		return dic;
    }
    
    /// <summary>
    /// Only a null value yields the default; any present value is cast to string and returned as
    /// is.
    /// </summary>
    private static string ConvertStringToString(SoaringValue data, string defaultValue)
    {
        if (data == null)
        {            
            return defaultValue;
        }

        return (string)data;
    }


    /// <summary>
    /// A present value is cast to string and parsed with int.Parse. Only a null value yields the
    /// default, and text that does not parse has no fallback.
    /// </summary>
    private static int ConvertStringToInt(SoaringValue data, int defaultValue)
    {
        if (data == null)
        {            
            return defaultValue;
        }

        return int.Parse((string)data);
    }
	
	/// <summary>
	/// Same rule as the int helper, using float.Parse. CreateCarData(SoaringDictionary) passes the
	/// int pro rating default here, and it widens to float.
	/// </summary>
	private static float ConvertStringToFloat(SoaringValue data, float defaultValue)
    {
        if (data == null)
        {            
            return defaultValue;
        }

        return float.Parse((string)data);
    }
    
    /// <summary>
    /// A null array returns defaultValues itself, not a copy. Each element is converted by its
    /// Soaring type: String and Float entries are parsed from their string form and other types are
    /// cast directly. A null entry leaves 0 at that index.
    /// </summary>
    private static int[] ConvertStringsToInts(SoaringArray data, int[] defaultValues = null)
    {
        if (data == null)
        {            
            return defaultValues;
        }

        int[] tempValues = new int[data.count()];
        SoaringValue  tempString = null;
        for (int i = 0; i < data.count(); i++)
        {
            tempString = (SoaringValue)data.objectAtIndex(i);
            
            if (tempString != null)
            {
            	if(tempString.Type == SoaringObjectBase.IsType.String || tempString.Type == SoaringObjectBase.IsType.Float)
				{
					tempValues[i] = int.Parse((string)tempString);
				}
				else
				{
					tempValues[i] = (int) tempString;
				}
	
	        }
        }

        return tempValues;
    }
    
    
    /// <summary>
    /// String entries are parsed directly, Int entries are parsed from their ToString text, and any
    /// other type is cast to float. A null entry leaves 0 at that index, and a null array returns
    /// defaultValues unchanged.
    /// </summary>
    private static float[] ConvertStringsToFloats(SoaringArray data, float[] defaultValues = null)
    {
        if (data == null)
        {
            return defaultValues;
        }
        
        

        float[] tempValues = new float[data.count()];
        SoaringValue  tempString = null;
        for (int i = 0; i < data.count(); i++)
        {
            tempString = (SoaringValue)data.objectAtIndex(i);
            
            if(tempString != null)
            {
            	if(tempString.Type == SoaringObjectBase.IsType.String)
            	{
                	tempValues[i] = float.Parse((string)tempString);
				}
				else if(tempString.Type == SoaringObjectBase.IsType.Int)
				{
					string tempValue = tempString.ToString();
					tempValues[i] = float.Parse(tempValue); 
				}
				else
				{
					tempValues[i] = (float) tempString;
				}
			}
        }

        return tempValues;
    }
    
    /// <summary>
    /// Adds elements in order, so index i of the C# array becomes index i of the SoaringArray, and
    /// the Convert readers restore the same positions.
    /// </summary>
    private static SoaringArray ConvertToSoaringArray(float[] val)
    {
        SoaringArray soaringArray = new SoaringArray();

        for (int i = 0; i < val.Length; i++)
        {   
            soaringArray.addObject(val[i]);
        }

        return soaringArray;
    }

    private static SoaringArray ConvertToSoaringArray(int[] val)
    {
        SoaringArray soaringArray = new SoaringArray();

        for (int i = 0; i < val.Length; i++)
        {
            soaringArray.addObject(val[i]);
        }

        return soaringArray;
    }
    
    public float getVersion()
    {
        return m_fGameDataVersion;
    }
	
	public DataCar getCar()
    {
        return m_pCar;
    }
    
    /// <summary>
    /// Input times and input types are stored, read and written as separate arrays. Nothing here
    /// checks that their lengths match.
    /// </summary>
    public float[] getInputTimes()
    {
        return m_pInputTimes;
    }
    
    public int[] getInputTypes()
    {
        return m_pInputTypes;
    }
	
	public float getStartRPM()
	{
		return m_fStartRPM;
	}
	
    public int[] getUpgrades()
    {
        return m_pUpgrades;
    }
    
    public float[] getTuning()
    {
        return m_pTuning;
    }
    
    /// <summary>
    /// Scales the first three entries from 0-255 to 0-1 and fixes alpha at 1 whatever the fourth
    /// entry holds. The default 127 gives about 0.498 per channel.
    /// </summary>
    public UnityEngine.Color getColor()
    {    
        return new UnityEngine.Color(m_pColor[0]/255f,m_pColor[1]/255f, m_pColor[2]/255f, 1f);
    }
    
    public string GetFlagSpriteName()
    {
        return m_sFlagSpriteName;
    }
	
	public int GetClassNum()
    {
        return m_iClass;
    }
	
	/// <summary>
	/// 0 selects the quarter-mile time when CreateCarData(SoaringDictionary) derives a missing
	/// total race time, and any other value selects the half-mile time.
	/// </summary>
	public int RaceDistIndex()
	{
		return m_iRaceDistIndex;
	}
		
	public float ProRating()
	{
		return m_fProRating;
	}
	
	public float DialInTime()
	{
		return m_fDialInTime;
	}
	
	public float GetReactionTime()
	{
		return m_fReactionTime;
	}

	public float GetQuarterMileTime()
	{
		return m_fQuarterMileTime;
	}
	
	public float GetHalfMileTime()
	{
		return m_fHalfMileTime;
	}
	
	/// <summary>
	/// Returns either the stored total or, for records without one, the quarter- or half-mile time
	/// plus reaction time computed in CreateCarData(SoaringDictionary).
	/// </summary>
	public float GetTotalRaceTime()
	{
		return m_fTotalRaceTime;
	}

	public string GetRaceModePlayed()
	{
		return m_sRaceModePlayed;
	}
	
	public string GetPlayerName()
	{
		return m_sPlayerName;
	}
	
	public int GetPlayerCarPrice()
	{
		return m_iPlayerCarPrice;
	}	
}
