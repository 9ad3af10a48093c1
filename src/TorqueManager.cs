/*
 * Builds one torque curve per row of the Torque sheet on first access and serves the curves by a
 * 1-based ID, clamped to the available range.
 */
using UnityEngine;

public class TorqueManager {
	
	private TorqueCurve[] torqueCurve;
	private bool isInited = false;
	/* Singleton */
	private static TorqueManager sInstance = null;
	public static TorqueManager Instance {
		get {
			if (sInstance == null) {
				sInstance = new TorqueManager();
				sInstance.Initialize();
			}
			return sInstance;
		}
	}
	
	public void Initialize()
	{
		if (isInited == true) { return; }
		SheetInfo info = DatabaseManager.Instance.GetSheetInfo("Torque");
		torqueCurve = new TorqueCurve[info.numRow];
		MTools.MArray row;
		int pointCounter = 0;
		int cols = info.numCol;
		
		BetterList<TorqueCurveDataPoint> dataList = new BetterList<TorqueCurveDataPoint>();
		float rpm;
		float torque;
		MTools.MObject tempValue;
		
		for (int i = 0; i < info.numRow; i++)
		{
			row = DatabaseManager.Instance.GetEntireRow("Torque", i);
			pointCounter = 0;
			// Columns from index 2 onward are read as rpm and torque pairs. Pairs with rpm 0 are
			// skipped, so a row may hold fewer points than its columns allow. The number of
			// columns after the first two must be even.
			for (int j = 2; j < cols; j+=2)
			{
				tempValue = (MTools.MObject)row.objectAtIndex(j);
				rpm = tempValue.valueAsInt();
				tempValue = (MTools.MObject)row.objectAtIndex(j+1);
				torque = tempValue.valueAsInt();
				if (rpm == 0)
				{
					continue;
				}
				
				dataList.Add(new TorqueCurveDataPoint(rpm, torque));
				
				pointCounter++;
			}
			torqueCurve[i] = new TorqueCurve();
			// The collected points are turned into an array before the list is cleared and reused
			// for the next row.
			torqueCurve[i].AddDataPoints(dataList.ToArray());
			dataList.Clear();
		}
		isInited = true;
	}
	
	public TorqueCurve GetTorqueCurve(int id)
	{
		// IDs are 1-based and clamped: with 4 curves, ID 1 gives index 0, ID 7 gives index 3 and
		// ID 0 gives index 0.
		id = Mathf.Clamp(id - 1, 0, torqueCurve.Length - 1);
		return torqueCurve[id];
	}
}
