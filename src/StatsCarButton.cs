/*
 * Holds inspector-assigned UILabel references for one car's stats; this class never writes to
 * them.
 */
using UnityEngine;

public class StatsCarButton : MonoBehaviour {
	
	public UILabel carName;
	public UILabel cashValue;
	public UILabel streetCredEarned;
	public UILabel bestQuarterMileTime;
	public UILabel bestHalfMileTime;
	public UILabel averageQuarterMileTime;
	public UILabel averageHalfMileTime;
	public UILabel maxSpeed;
}
