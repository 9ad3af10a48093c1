/*
 * Holds the fixed catalog values for one car model: drivetrain and aerodynamic constants, gear
 * ratios, and six-entry cost and stat tables for each upgrade. Several read-only properties only
 * alias a backing field (fMass returns fBaseMass, for example), so setting the field changes the
 * property. PlayerCar prices a car by reading these tables through its dCar reference.
 * DataPlayerCars.BuyCar copies the gear ratios, final drive, body colour and base class into a
 * newly bought car. GetGearRatio turns a one-based gear number into an index into fGearTransStat.
 */
using UnityEngine;

/*
 * Data template for car stats.
 */
public class DataCar
{
	public string ID = "0";
	public string Name = "default_car";
	public string Sprite = "default_sprite";

	public string CarManufacturer = string.Empty;
	public string CarModel = string.Empty;
	public int EngineSound;
	public int Stats;

	public float fEngineDriveTrainEfficiency = .7f;
	public float fMass { 
		get { return fBaseMass; }
	}

	public float fAirDragCoefficient {
		get { return fBaseDrag; }
	}

	/// <summary>
	/// These are the values for iWheelDrive. Any other value leaves all three is* checks false and
	/// iWheelCount at 2.
	/// </summary>
	public const int kDriveWheelFront = 0;
	public const int kDriveWheelBack = 1;
	public const int kDriveWheelAll = 2;

	// Name of the sprite used on various views
	public string sSprite;

	// Stock Drag Values
	public float fBaseDrag;
	public float fRollingResist;
	
	public float fCarFrontalArea {
		get { return fFront; }
	}
	public float fFront;
	
	public float fAxleDistance;
	
	public float fAxleDistanceToFrontAxle {
		get { return fFrontAxle; }
	}
	public float fAxleDistanceToRearAxle {
		get { return fRearAxle; }
	}
	
	public float fRearAxle;
	public float fFrontAxle;
	
	public float fCarHeight {
		get { return fHeight; }
	}
	public float fHeight;
	
	// Default Wheel Values
	public float fWheelRadius;
	public int iWheelDrive;
	
	// The driven wheels: two for front or back drive, four for all-wheel drive.
	public int iWheelCount {
		get { return (iWheelDrive == kDriveWheelAll) ? 4 : 2; }
	}
	
	public bool isFrontWheelDrive {
		get { return (iWheelDrive == kDriveWheelFront); }
	}
	public bool isBackWheelDrive {
		get { return (iWheelDrive == kDriveWheelBack); }
	}
	public bool isAlltWheelDrive {
		get { return (iWheelDrive == kDriveWheelAll); }
	}

	public float fGearDiff;
	
	public float fGearRatioDifferential {
		get { return fGearDiff; }
	}
	
	// Engine Statistics
	public float idealRPMs = 6000;
	public float fClutchDisengage;
	public float fClutchReengage;
	public float fClutchReengageFirstGear;
	public float fInitialShiftStartDelay;
	public float fInitialShiftRPM;
	public int iNitroAtGear;
	
	// Handling Stats
	public float fDownOffset;
	
	// Logic G^2
	public int iMaxGear;
	public float[] fAI_ShiftTimes = new float[10];
	public int[] fAI_ShiftTypes = new int[10];
	public float[] fRPMToShiftGear = new float[7];

	// UI
	public int[] iMassSoftCost = new int[6];

	public int[] iMassHardCost = new int[6];
	
	/// <summary>
	/// Each cost table holds one entry per upgrade level, and PlayerCar.GetCurrentPrice adds the
	/// soft costs below the owned level, so Engine level 2 adds iEngineSoftCost[0] and
	/// iEngineSoftCost[1].
	/// </summary>
	public int[] iEngineSoftCost = new int[6];

	public int[] iEngineHardCost = new int[6];

	public int[] iTurboSoftCost = new int[6];

	public int[] iTurboHardCost = new int[6];
	
	public int[] iIntakeSoftCost = new int[6];
	
	public int[] iIntakeHardCost = new int[6];
	
	public int[] iNitrousSoftCost = new int[6];
	
	public int[] iNitrousHardCost = new int[6];
	
	public int[] iEfficiencySoftCost = new int[6];
	
	public int[] iEfficiencyHardCost = new int[6];
	
	public int[] iWheelSoftCost = new int[6];
	
	public int[] iWheelHardCost = new int[6];

	public float[] fMassStat = new float[6];

	public float[] fFrictionStat = new float[6];

	public float[] fTurbochargerStat = new float[6];

	public float[] fIntakeExhaustStat = new float[6];

	public float[] fNOStat = new float[6];

	public float[] fEngineStat = new float[6];

	public float[] fEfficiencyStat = new float[6];
	
	public float fDriveWheelMass;
	
	/// <summary>
	/// Holds one ratio per forward gear: GetGearRatio reads gear n at index n - 1, and BuyCar
	/// copies the seven entries into the Gear1 to Gear7 tuning slots.
	/// </summary>
	public float[] fGearTransStat = new float[7];
	
	public float fDownForce;
	public float fMinDown;
	public float fMaxDown;
	
	public float fTorqueMultiplier;
	public float fMinEngineRPMs;
	public float fMaxEngineRPMs;
	public float fMinDrag;
	public float fMaxDrag;
	
	public int iTorqueID;
	
	public int iBaseCost;
	
	public int iTuningCost;
	
	public int iPaintCost;
	
	public float fBaseMass;
	public float fBaseFriction;

	/// <summary>
	/// Copied into PlayerCar.classLvl when the car is bought.
	/// </summary>
	public int iBaseClassNumber;

	public DataCar()
	{
		ID = "0";
	}

	/// <summary>
	/// Default body colour channels; BuyCar rounds each one to an int for the car's Colors and
	/// fixes alpha at 127.
	/// </summary>
	public float fBodyR = 127;

	public float fBodyG = 127;

	public float fBodyB = 127;

	public float GetGearRatio( int gear )
	{
		// Gear numbers start at 1. A gear of 0, a negative gear or one above iMaxGear logs a
		// warning and yields 1.0 instead of a ratio, while gear 3 of a 6-gear car reads
		// fGearTransStat[2].
		if ( gear > iMaxGear || gear <= 0 )
		{
			Debug.LogWarning( string.Format( "{0} tried to get {1} gear ratio, but it only has {2} gears.", Name, gear, iMaxGear ) );
			return 1.0f;
		}
		
		return fGearTransStat[ gear - 1 ];
	}
}
