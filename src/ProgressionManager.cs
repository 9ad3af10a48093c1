/*
 * Loads reward and difficulty tables for unranked classes, ranked standings and the world
 * championship ladder from database sheets. It also keeps the player's current championship and
 * ranked levels in PlayerPrefs. Instance builds the single object, runs Initialize to parse the
 * Unranked, Ranked, Champ and Backgrounds sheets, then runs Load to read the saved levels. Each
 * parser turns a row into a dictionary keyed by the sheet's column names and reads fields by
 * stepping through a constant list of names. Lookups take 1-based class or standing numbers and
 * fall back to the first row when the number is out of range.
 */
using UnityEngine;
// Data structure classes
[System.Serializable]
public class UnrankedProgression {
	public int iClass;
	public int iXpThreshold;
	public int iBaseRaceBonus;
	/// <summary>
	/// The arrays are sized from constants at construction, and the parsers fill exactly that many
	/// entries from consecutive columns.
	/// </summary>
	public int[] iHardCurrency 	= new int[Constants.MAX_UNRANKED_HARD_CURRENCY];
	public int[] iSoftCurrency 	= new int[Constants.MAX_UNRANKED_SOFT_CURRENCY];
	public int[] iShiftBonus 	= new int[Constants.MAX_UNRANKED_SHIFT_BONUS];
	
	public float[] fDifficulty 	= new float[Constants.MAX_UNRANKED_DIFFICULTY];
	public float[] fPace 		= new float[Constants.MAX_UNRANKED_PACE];
}

[System.Serializable]
public class RankedProgression {
	public int iStanding;
	public int[] iHardCurrency = new int[Constants.MAX_RANKED_CURRENCY];
	public int[] iSoftCurrency = new int[Constants.MAX_RANKED_CURRENCY];
}

[System.Serializable]
public class ChampProgression {
	public string sID;
	public int iClass;
	public string sBackground;
	public int iRaceNumber;
	public int iHardReward;
	public int iSoftReward;
	public int iAICarDataID;
	public int iTrackLength;
}

public class ProgressionManager {
	
	/// <summary>
	/// PlayerPrefs keys for the two saved levels.
	/// </summary>
	private const string m_sWorldChampLevel = "WorldChampLevel";
	private const string m_sRankedLevel = "RankedLevel";
	
	private bool isInited = false;
	
	private AICarData[] m_aiCars;
	
	/// <summary>
	/// CurWorldLevel sets this when the level becomes 1 while m_bMainTutorialShown is false;
	/// nothing in this class clears either flag.
	/// </summary>
	public bool m_bShowMainTutorial;
	public bool m_bMainTutorialShown;
	
	/* Singleton */
	private static ProgressionManager sInstance = null;
	public static ProgressionManager Instance {
		get {
			if (sInstance == null) {
				sInstance = new ProgressionManager();
				sInstance.Initialize();
				// Initialize runs before Load, so the Champ table exists before any level is
				// restored.
				sInstance.Load();
			}
			return sInstance;
		}
	}
	
	private UnrankedProgression[] m_Unranked;
	private RankedProgression[] m_Ranked;
	private ChampProgression[] m_Champ;
	
	private MTools.MDictionary m_BGLookUp;
	
	private int m_iCurWorldChampLevel = 0;
	public int CurWorldLevel
	{
		get
		{
			return m_iCurWorldChampLevel;
		}
		set
		{
			// Levels at or past the number of Champ rows are ignored: with 20 rows, setting 20
			// leaves the level unchanged. An accepted value is not written to PlayerPrefs until
			// Save is called.
			if(value >= m_Champ.Length)
			{
				return;
			}
			
			Debug.Log("value: " + value + ", mainTutorialShown: "+ m_bMainTutorialShown);
			
			if(value == 1 && m_bMainTutorialShown == false)
			{
				m_bShowMainTutorial = true;
			}
			
			m_iCurWorldChampLevel = value;
		}
	}
	
	private int m_iCurRankedLevel = 0;
	public int CurRankedLevel
	{
		get
		{
			return m_iCurRankedLevel;
		}
	}
	
	public ChampProgression GetCurWorldChampInfo(int idx)
	{
		// Falls back to the first row when idx is past the end.
		if(idx < m_Champ.Length)
		{
			return m_Champ[idx];
		}
		
		return m_Champ[0];
	}
	
	public int[] GetCurStageDistances()
	{
		int[] distances = new int[5];
		// Counts how many blocks of five lie below the level. Levels 0 to 5 give block 0 (rows 0
		// to 4), 6 to 10 give block 1 (rows 5 to 9), and 11 gives block 2.
		int stagedLevel = m_iCurWorldChampLevel;
		int counter = 0;
		while(stagedLevel > 5)
		{
			stagedLevel -= 5;
			counter++;
		}
		
		int minID = counter * 5;
		int maxID = (counter * 5) + 5;
		int idx = 0;

		// Reads five rows from minID, so the Champ table needs at least maxID rows for the current
		// block.
		while(minID < maxID)
		{
			distances[idx] = m_Champ[minID].iTrackLength;
			minID++;
			idx++;
		}
		
		return distances;
	}
	
	public ChampProgression GetCurWorldChampInfo()
	{
		if(m_iCurWorldChampLevel < m_Champ.Length)
		{
			return m_Champ[m_iCurWorldChampLevel];
		}
		
		return m_Champ[0];
	}
	
	public void ResetWorldChampInfo()
	{
		m_iCurWorldChampLevel = 0;
		// The level is written here and again by Save, which also writes the ranked level.
		PlayerPrefs.SetInt(m_sWorldChampLevel, m_iCurWorldChampLevel);
		Save ();
	}
	
	public UnrankedProgression GetUnrankedClassInfo(int classNum)
	{
		// classNum is 1-based: with three rows, class 3 returns index 2, while 0, negative values
		// or 4 return row 0.
		if(classNum-1 < m_Unranked.Length && classNum > 0)
		{
			return m_Unranked[classNum-1];
		}
		
		return m_Unranked[0];
	}
	
	public RankedProgression GetRankedStandingInfo(int standing)
	{
		if(standing-1 < m_Ranked.Length && standing > 0)
		{
			return m_Ranked[standing-1];
		}
		
		return m_Ranked[0];
	}
	
	public float[] GetPaceTime(int classNum)
	{
		if(classNum-1 < m_Unranked.Length && classNum > 0)
		{
			return m_Unranked[classNum-1].fPace;
		}
		
		return m_Unranked[0].fPace;
	}
	
	public int GetBaseRaceBonus(int classNum)
	{
		if(classNum-1 < m_Unranked.Length && classNum > 0)
		{
			return m_Unranked[classNum-1].iBaseRaceBonus;
		}
		
		return m_Unranked[0].iBaseRaceBonus;
	}
	
	public int GetGreatBonus(int classNum)
	{
		if(classNum-1 < m_Unranked.Length && classNum > 0)
		{
			// Index 0 of iShiftBonus serves the great bonus and index 1 the perfect bonus, so
			// MAX_UNRANKED_SHIFT_BONUS must be at least 2.
			return m_Unranked[classNum-1].iShiftBonus[0];
		}
		
		return m_Unranked[0].iShiftBonus[0];
	}
	
	public int GetPerfectBonus(int classNum)
	{
		if(classNum-1 < m_Unranked.Length && classNum > 0)
		{
			return m_Unranked[classNum-1].iShiftBonus[1];
		}
		
		return m_Unranked[0].iShiftBonus[1];
	}
	
	

	public void Save()
	{
		// Writes both levels under their keys; the ranked level goes back exactly as loaded, since
		// nothing in this class changes it.
		PlayerPrefs.SetInt(m_sWorldChampLevel, m_iCurWorldChampLevel);
		PlayerPrefs.SetInt(m_sRankedLevel, m_iCurRankedLevel);
	}
	
	// Load player data from saved data
	public void Load()
	{
		// GetInt returns 0 for a missing key, so a player with no saved data starts at level 0.
		m_iCurWorldChampLevel = PlayerPrefs.GetInt(m_sWorldChampLevel);
		m_iCurRankedLevel = PlayerPrefs.GetInt(m_sRankedLevel);
		
		// A designer setting other than -1 replaces the saved championship level. This needs
		// PanelManager and its designer tools to exist when Instance is first read.
		int debugLevel = PanelManager.Instance.designerTools.RaceSetup.m_DebugWorldChampLevel;
		if(debugLevel != -1)
		{
			m_iCurWorldChampLevel = debugLevel;
		}
	}
	
	// Initialization
	public void Initialize()
	{
		if (isInited == true) { return; }
		
		LoadUnrankedProgression();
		LoadRankedProgression();
		LoadChampProgression();
		
		//Makes a lookup dictionary for backgrounds
		SheetInfo info = DatabaseManager.Instance.GetSheetInfo("Backgrounds");
		
		// Pairs the text in each Backgrounds row's second column with the integer in its first
		// column, converted to a string.
		m_BGLookUp = new MTools.MDictionary(info.numRow);
		MTools.MArray row;
		for (int i = 0; i < info.numRow; i++)
		{
			row = DatabaseManager.Instance.GetEntireRow("Backgrounds", i);
			
			MTools.MObject first = (MTools.MObject)row.objectAtIndex(0);
			MTools.MObject second = (MTools.MObject)row.objectAtIndex(1);
			
			m_BGLookUp.addValue(second.valueAsString(), first.valueAsInt().ToString());
		}
		
		isInited = true;
	}
	
	/* Load unranked progression data from database */
	private void LoadUnrankedProgression()
	{
		SheetInfo info = DatabaseManager.Instance.GetSheetInfo("Unranked");
		m_Unranked = new UnrankedProgression[info.numRow];
		MTools.MArray row;
		for (int i = 0; i < info.numRow; i++)
		{
			row = DatabaseManager.Instance.GetEntireRow("Unranked", i);
			// Rows keep sheet order, so index i-1 holds class i only if the sheet lists classes in
			// order starting at 1.
			m_Unranked[i] = ParseUnrankedRow(row, info.typeInfo);
		}
	}
	
	/* Parse unranked raw row data */
	private UnrankedProgression ParseUnrankedRow(MTools.MArray rawRowData, CSVTypeInfo[] typeList)
	{
		//Create column names array
		MTools.MArray keyArr = new MTools.MArray(typeList.Length);
		for (int i = 0; i < typeList.Length; i++)
		{
			keyArr.addObject(typeList[i].colName);
		}
		
		// Position i of rawRowData is looked up under typeList[i].colName.
		MTools.MDictionary rowDictData = new MTools.MDictionary(keyArr, rawRowData);
		
		int nameIndex = 0;
		UnrankedProgression temp = new UnrankedProgression();
		//ID
		temp.iClass = (rowDictData.objectWithKey(Constants.UNRANKED_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		// Base info
		temp.iXpThreshold = (rowDictData.objectWithKey(Constants.UNRANKED_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		temp.iBaseRaceBonus = (rowDictData.objectWithKey(Constants.UNRANKED_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		// Hard Currency
		FillStatArrayInt(rowDictData, ref temp.iHardCurrency, nameIndex, Constants.MAX_UNRANKED_HARD_CURRENCY, Constants.UNRANKED_COLUMN_NAMES);
		nameIndex += Constants.MAX_UNRANKED_HARD_CURRENCY;
		// Soft Currency
		FillStatArrayInt(rowDictData, ref temp.iSoftCurrency, nameIndex, Constants.MAX_UNRANKED_SOFT_CURRENCY, Constants.UNRANKED_COLUMN_NAMES);
		nameIndex += Constants.MAX_UNRANKED_SOFT_CURRENCY;
		// Shift Bonus
		FillStatArrayInt(rowDictData, ref temp.iShiftBonus, nameIndex, Constants.MAX_UNRANKED_SHIFT_BONUS, Constants.UNRANKED_COLUMN_NAMES);
		nameIndex += Constants.MAX_UNRANKED_SHIFT_BONUS;
		
		// Difficulties
		FillStatArrayFloat(rowDictData, ref temp.fDifficulty, nameIndex, Constants.MAX_UNRANKED_DIFFICULTY, Constants.UNRANKED_COLUMN_NAMES);
		nameIndex += Constants.MAX_UNRANKED_DIFFICULTY;
		
		// Pace
		FillStatArrayFloat(rowDictData, ref temp.fPace, nameIndex, Constants.MAX_UNRANKED_PACE, Constants.UNRANKED_COLUMN_NAMES);
		nameIndex += Constants.MAX_UNRANKED_PACE;
		
		return temp;
	}
	
	/* Load ranked progression data from database */
	private void LoadRankedProgression()
	{
		SheetInfo info = DatabaseManager.Instance.GetSheetInfo("Ranked");
		m_Ranked = new RankedProgression[info.numRow];
		MTools.MArray row;
		for (int i = 0; i < info.numRow; i++)
		{
			row = DatabaseManager.Instance.GetEntireRow("Ranked", i);
			// Standing lookups subtract one from the standing, so the sheet must list standings in
			// order starting at 1.
			m_Ranked[i] = ParseRankedRow(row, info.typeInfo);
		}
	}
	
	/* Parse ranked raw row data */
	private RankedProgression ParseRankedRow(MTools.MArray rawRowData, CSVTypeInfo[] typeList)
	{
		//Create column names array
		MTools.MArray keyArr = new MTools.MArray(typeList.Length);
		for (int i = 0; i < typeList.Length; i++)
		{
			keyArr.addObject(typeList[i].colName);
		}
		
		MTools.MDictionary rowDictData = new MTools.MDictionary(keyArr, rawRowData);
		
		int nameIndex = 0;
		RankedProgression temp = new RankedProgression();
		//ID
		temp.iStanding = (rowDictData.objectWithKey(Constants.RANKED_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		// Hard Currency
		FillStatArrayInt(rowDictData, ref temp.iHardCurrency, nameIndex, Constants.MAX_RANKED_CURRENCY, Constants.RANKED_COLUMN_NAMES);
		nameIndex += Constants.MAX_RANKED_CURRENCY;
		// Soft Currency
		FillStatArrayInt(rowDictData, ref temp.iSoftCurrency, nameIndex, Constants.MAX_RANKED_CURRENCY, Constants.RANKED_COLUMN_NAMES);
		nameIndex += Constants.MAX_RANKED_CURRENCY;
		
		return temp;
	}
	
	/* Load champ progression data from database */
	private void LoadChampProgression()
	{
		SheetInfo info = DatabaseManager.Instance.GetSheetInfo("Champ");
		m_Champ = new ChampProgression[info.numRow];
		MTools.MArray row;
		for (int i = 0; i < info.numRow; i++)
		{
			row = DatabaseManager.Instance.GetEntireRow("Champ", i);
			// Champ rows are indexed directly by championship level, starting at 0.
			m_Champ[i] = ParseChampRow(row, info.typeInfo);
		}
	}
	
	/* Parse champ raw row data */
	private ChampProgression ParseChampRow(MTools.MArray rawRowData, CSVTypeInfo[] typeList)
	{
		//Create column names array
		MTools.MArray keyArr = new MTools.MArray(typeList.Length);
		for (int i = 0; i < typeList.Length; i++)
		{
			keyArr.addObject(typeList[i].colName);
		}
		
		MTools.MDictionary rowDictData = new MTools.MDictionary(keyArr, rawRowData);
		
		int nameIndex = 0;
		ChampProgression temp = new ChampProgression();
		//ID
		temp.sID = (rowDictData.objectWithKey(Constants.CHAMP_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsString();;
		nameIndex++;
		// Base info
		temp.iClass = (rowDictData.objectWithKey(Constants.CHAMP_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		temp.iRaceNumber = (rowDictData.objectWithKey(Constants.CHAMP_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		temp.iHardReward = (rowDictData.objectWithKey(Constants.CHAMP_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		temp.iSoftReward = (rowDictData.objectWithKey(Constants.CHAMP_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		temp.iAICarDataID = (rowDictData.objectWithKey(Constants.CHAMP_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		temp.iTrackLength = (rowDictData.objectWithKey(Constants.CHAMP_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		
		return temp;
	}
	
	void FillStatArrayInt(MTools.MDictionary dict, ref int[] stat, int dataNameIdx, 
							int maxNumData, string[] columnNames)
	{
		object tempValue;
		for (int i = 0; i < maxNumData; i++)
		{
			// dataNameIdx plus i walks consecutive names: with dataNameIdx 3 and maxNumData 4,
			// names 3 to 6 fill stat[0] to stat[3].
			tempValue = dict.objectWithKey(columnNames[dataNameIdx+i]);
			if(tempValue == null)
			{
				// The log names the column that is absent from the row, so that column can be
				// found.
				Debug.Log("AICarData: Failed to find column name: " + columnNames[dataNameIdx+i]);
			}
			stat[i] = (tempValue as MTools.MObject).valueAsInt();
		}
	}

	void FillStatArrayFloat(MTools.MDictionary dict, ref float[] stat, int dataNameIdx, 
							int maxNumData, string[] columnNames)
	{
		object tempValue;
		for (int i = 0; i < maxNumData; i++)
		{
			// Walks the names the same way as FillStatArrayInt, converting each cell to a float.
			tempValue = dict.objectWithKey(columnNames[dataNameIdx+i]);
			if(tempValue == null)
			{
				Debug.Log("AICarData: Failed to find column name: " + columnNames[dataNameIdx+i]);
			}
			stat[i] = (tempValue as MTools.MObject).valueAsFloat();
		}
	}
}
