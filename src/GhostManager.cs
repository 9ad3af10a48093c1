/*
 * Loads recorded opponent cars from the GhostData sheet into a list on first access and serves
 * them by a 1-based index. Instance creates the single object and calls Initialize, which reads
 * each sheet row. CreateGhostCar maps the row's values to their column names and pulls out the
 * fixed fields, the stat arrays and an input sequence by name. It then builds an AICarData for the
 * car the row names. Initialize does its work once; later calls return at once.
 */
using UnityEngine;

public class GhostManager
{
	/// <summary>
	/// Holds one entry per sheet row in row order, so row 0 answers index 1.
	/// </summary>
	private BetterList<AICarData> m_GhostCars;
	private bool isInited = false;
	/* Singleton */
	private static GhostManager sInstance = null;
	public static GhostManager Instance {
		get {
			if (sInstance == null) {
				sInstance = new GhostManager();
				sInstance.Initialize();
			}
			return sInstance;
		}
	}
	
	public AICarData GetAICar(int index)
	{
		// The index is 1-based: GetAICar(1) returns the first row's car and GetAICar(rows) returns
		// the last.
		return m_GhostCars[index-1];
	}
	
	public void Initialize()
	{
		if (isInited == true) { return; }
		SheetInfo info = DatabaseManager.Instance.GetSheetInfo("GhostData");
		m_GhostCars = new BetterList<AICarData>();
		
		MTools.MArray row;
		int rows = info.numRow;
		AICarData tmpCar = null;
		for (int i = 0; i < rows; i++)
		{
			row = DatabaseManager.Instance.GetEntireRow("GhostData", i);
			// tmpCar is reassigned by each call before it is added.
			CreateGhostCar(row, info.typeInfo, ref tmpCar);
			m_GhostCars.Add(tmpCar);
		}
		
		isInited = true;
	}	
	
	void FillGhostStat(MTools.MDictionary dict, CSVTypeInfo[] typeList, ref int[] stat, int upgradeNameIdx, int max)
	{
		for (int i = 0; i < max; i++)
		{
			// Reads max consecutive column names starting at upgradeNameIdx. For example, index 11
			// with max 7 reads names 11 through 17 into stat[0] through stat[6]. stat must hold at
			// least max entries.
			stat[i] = ((dict.objectWithKey(Constants.AI_COLUMN_NAMES[upgradeNameIdx+i])) as MTools.MObject).valueAsInt();
		}
	}

	void FillGhostStat(MTools.MDictionary dict, CSVTypeInfo[] typeList, ref float[] stat, int upgradeNameIdx, int max)
	{
		for (int i = 0; i < max; i++)
		{
			// Walks the names the same way as the int overload, converting each cell to a float.
			stat[i] = ((dict.objectWithKey(Constants.AI_COLUMN_NAMES[upgradeNameIdx+i])) as MTools.MObject).valueAsFloat();
		}
	}
	
	void FillGhostStat(MTools.MDictionary dict, CSVTypeInfo[] typeList, ref string[] stat, int upgradeNameIdx, int max)
	{
		for (int i = 0; i < max; i++)
		{
			// Walks the names the same way as the int overload, keeping each cell as a string.
			stat[i] = ((dict.objectWithKey(Constants.AI_COLUMN_NAMES[upgradeNameIdx+i])) as MTools.MObject).valueAsString();
		}
	}

	/// <summary>
	/// Columns are read by name in a fixed order, so nameIndex must advance exactly as
	/// AI_COLUMN_NAMES is laid out: 11 single fields, then 7 upgrades, 10 tuning values, 3 colour
	/// channels, 10 input times and 10 input types.
	/// </summary>
	void CreateGhostCar(MTools.MArray rawGhostData, CSVTypeInfo[] typeList, ref AICarData car)
	{
		// Column names come from the sheet's type info in column order, so position i of the raw
		// row is stored under typeList[i].colName.
		MTools.MArray keyArr = new MTools.MArray(typeList.Length);
		for (int i = 0; i < typeList.Length; i++)
		{
			keyArr.addObject(typeList[i].colName);
		}
		MTools.MDictionary ghostDictData = new MTools.MDictionary(keyArr, rawGhostData);
		
		int nameIndex = 0;
		// The order of these reads decides which column name each variable gets; swapping two
		// lines swaps their values.
		int ghostID = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		string flagName = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsString();
		nameIndex++;
		string carID = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsString();
		nameIndex++;
		int classNum = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		float startRPM = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsFloat();
		nameIndex++;
		float quarterMileTime = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsFloat();
		nameIndex++;
		string playerName = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsString();
		nameIndex++;
		float halfMileTime = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsFloat();
		nameIndex++;
		int raceDistIdx = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		float dialInTime = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsFloat();
		nameIndex++;
		int proRating = (ghostDictData.objectWithKey(Constants.AI_COLUMN_NAMES[nameIndex]) as MTools.MObject).valueAsInt();
		nameIndex++;
		int[] upgrades = new int[Constants.MAX_AI_UPGRADES];
		FillGhostStat(ghostDictData, typeList, ref upgrades, nameIndex, Constants.MAX_AI_UPGRADES);
		nameIndex += Constants.MAX_AI_UPGRADES;
		// The tuning and colour counts are literals, 10 and 3, not constants, so they have to
		// change here if the sheet layout changes.
		float[] tuning = new float[10];
		FillGhostStat(ghostDictData, typeList, ref tuning, nameIndex, 10);
		nameIndex += 10;
		int[] color = new int[3];
		FillGhostStat(ghostDictData, typeList, ref color, nameIndex, 3);
		nameIndex += 3;
		float[] inputTimes = new float[Constants.MAX_AI_INPUT];
		FillGhostStat(ghostDictData, typeList, ref inputTimes, nameIndex, Constants.MAX_AI_INPUT);
		nameIndex += Constants.MAX_AI_INPUT;
		// InputType1~10
		string[] shiftPattern = new string[Constants.MAX_AI_INPUT];
		FillGhostStat(ghostDictData, typeList, ref shiftPattern, nameIndex, Constants.MAX_AI_INPUT);
		nameIndex += Constants.MAX_AI_INPUT;
		
		BetterList<int> shifts = new BetterList<int>();
		
		// Matching is exact and case-sensitive. Any other text, including an empty cell, becomes
		// NONE, so shifts always has MAX_AI_INPUT entries lined up with inputTimes.
		for (int i = 0; i < shiftPattern.Length; i++)
		{
			if (shiftPattern[i] == "Up")
			{
				shifts.Add((int)Constants.INPUT_TYPE_NAME.UP);
			}
			else if (shiftPattern[i] == "Down")
			{
				shifts.Add((int)Constants.INPUT_TYPE_NAME.DOWN);
			}
			else if (shiftPattern[i] == "Nitro")
			{
				shifts.Add((int)Constants.INPUT_TYPE_NAME.NITRO);				
			}
			else
			{	
				shifts.Add((int)Constants.INPUT_TYPE_NAME.NONE);				
			}
		}
		
		// carID has to exist in the car catalogue, because the result of GetCar goes straight into
		// CreateCarData.
		DataCar dataCar = DataManager.Instance.GetCars().GetCar(carID);
		
		car = AICarData.CreateCarData(0f, dataCar, upgrades, inputTimes, shifts.ToArray(), 
									tuning, startRPM, color, flagName, classNum, 
									raceDistIdx, proRating, dialInTime, 1f, quarterMileTime, 
									halfMileTime, 21f, 
									"WorldChamp", playerName, 0);
	}	
}
