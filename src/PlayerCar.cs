/*
 * Data about a car the user owns.
 */
public class PlayerCar
{
	/// <summary>
	/// Catalog entry for this car, set by DataPlayerCars.BuyCar and read by GetCurrentPrice.
	/// Neither constructor, Copy nor Initialize assigns it.
	/// </summary>
	public DataCar dCar;

	public string ID = "0";
	
	public int isTuningPurchased = 0;

	public int classLvl = 0;

	public bool isAi;

	public bool isUsingAICarData;

	/// <summary>
	/// Each array is sized by its enum's Num member and indexed by that enum, so
	/// Upgrades[(int)eUpgrades.Tires] is slot 6.
	/// </summary>
	public int[] Upgrades = new int[(int)eUpgrades.NumUpgrades];

	public int[] Colors = new int[(int)eColors.NumColors];

	public float[] ColorSliders = new float[(int)eColorSliders.NumColorSliders];

	/// <summary>
	/// Tuning is the set in use. StockTuning and TuneA to TuneC share its layout, and BuyCar gives
	/// each of them its own array.
	/// </summary>
	public float[] Tuning = new float[(int)eTuning.NumTuning];
	public float[] StockTuning = new float[(int)eTuning.NumTuning];
	public float[] TuneA = new float[(int)eTuning.NumTuning];
	public float[] TuneB = new float[(int)eTuning.NumTuning];
	public float[] TuneC = new float[(int)eTuning.NumTuning];
	
	public int iStreetCredEarned = 0;
	/// <summary>
	/// The s-prefixed properties are read-only views of the matching i or f fields.
	/// </summary>
	public int sStreetCredEarned {
		get { return iStreetCredEarned; }
	}
	
	public float fDialInTime = 0;
	public float sDialInTime {
		get { return fDialInTime; }
	}
	
	public float fBestQuarterMile = 0;
	public float sBestQuarterMile {
		get { return fBestQuarterMile; }
	}
	
	public float fBestHalfMile = 0;
	public float sBestHalfMile {
		get { return fBestHalfMile; }
	}

	public float fAverageQuarterMile = 0;
	public float sAverageQuarterMile {
		get { return fAverageQuarterMile; }
	}
	
	public float fAverageHalfMile = 0;
	public float sAverageHalfMile {
		get { return fAverageHalfMile; }
	}

	public float fMaxSpeed = 0;
	public float sMaxSpeed {
		get { return fMaxSpeed; }
	}

	public int iNumberOfRacesHalf = 0;
	public int iNumberOfRacesQuarter = 0;

	public int iProRating = Constants.DEFAULT_PRO_RATING;

	public int sProRating
	{
		get { return iProRating; }
	}

	/// <summary>
	/// The order of these enums fixes the array indices, for example Weight is 5 and Tires is 6.
	/// The save file stores the arrays in this order, so reordering them misreads saved cars.
	/// </summary>
	public enum eUpgrades
	{
		Engine,
		Turbo,
		Efficiency,	
		Nitro,
		Intake,	
		Weight,
		Tires,
		NumUpgrades,
		/// <summary>
		/// None (8) lies past NumUpgrades (7), so it is never a valid index into Upgrades.
		/// </summary>
		None
	};
		
	public enum eColors
	{
		BodyR,
		BodyG,
		BodyB,
		BodyA,
		NumColors		
	};
	
	public enum eColorSliders
	{
		Hue,
		Luminance,
		Saturation,	
		NumColorSliders
	};

	public enum eTuning
	{
		Nitro,
		DownForce,
		FinalDrive,	
		Gear1,
		Gear2,
		Gear3,
		Gear4,
		Gear5,
		Gear6,
		Gear7,
		/// <summary>
		/// NumTuning is 10, and GearN sits at index N + 2, so Gear1 is at index 3.
		/// </summary>
		NumTuning
	};

	// COPY

	public PlayerCar (PlayerCar car)
	{
		// Copies every array element by element, so the new car shares no array with the source.
		// dCar, isAi and isUsingAICarData are left at their defaults.
		ID = car.ID;

		isTuningPurchased = car.isTuningPurchased;

		classLvl = car.classLvl;

		for ( int i = 0; i < (int)eUpgrades.NumUpgrades; ++i )
		{
			Upgrades[ i ] = car.Upgrades[ i ];
		}

		for ( int i = 0; i < (int)eColors.NumColors; ++i )
		{
			Colors[ i ] = car.Colors[ i ];
		}

		for ( int i = 0; i < (int)eColorSliders.NumColorSliders; ++i )
		{
			ColorSliders[ i ] = car.ColorSliders[ i ];
		}

		for ( int i = 0; i < (int)eTuning.NumTuning; ++i )
		{
			Tuning[ i ] = car.Tuning[ i ];
			StockTuning[ i ] = car.StockTuning[ i ];
			TuneA[ i ] = car.TuneA[ i ];
			TuneB[ i ] = car.TuneB[ i ];
			TuneC[ i ] = car.TuneC[ i ];
		}

		// Progress
		iStreetCredEarned = car.iStreetCredEarned;
		fDialInTime = car.fDialInTime;
		fBestQuarterMile = car.fBestQuarterMile;
		fBestHalfMile = car.fBestHalfMile;
		fAverageQuarterMile = car.sAverageQuarterMile;
		fAverageHalfMile = car.fAverageHalfMile;
		fMaxSpeed = car.fMaxSpeed;
		iNumberOfRacesHalf = car.iNumberOfRacesHalf;
		iNumberOfRacesQuarter = car.iNumberOfRacesQuarter;
		iProRating = car.iProRating;
	}

	/// <summary>
	/// Final drive and all seven gears start at 1.0, nitro and downforce start at their tuning
	/// constants, and all four colour channels start at 127. Every tuning set gets these same
	/// values.
	/// </summary>
	public PlayerCar()
	{
		ID = "0";
		
		isTuningPurchased = 0;

		classLvl = 0;

		for ( int i = 0; i <  (int)eUpgrades.NumUpgrades; ++i )
		{
			Upgrades[ i ] = 0;
		}

		for ( int i = 0; i < (int)eColors.NumColors; ++i )
		{
			Colors[ i ] = 127;
		}

		ColorSliders[ (int)eColorSliders.Hue ] = 0.0f;
		ColorSliders[ (int)eColorSliders.Luminance ] = 1.0f;
		ColorSliders[ (int)eColorSliders.Saturation ] = 0.5f;

		for ( int i = 0; i < (int)eTuning.NumTuning; ++i )
		{
			if ( i == (int)eTuning.Nitro )
			{
				Tuning[i] = Constants.TUNING_INITIAL_NITRO;
				StockTuning[i] = Constants.TUNING_INITIAL_NITRO;
				TuneA[i] = Constants.TUNING_INITIAL_NITRO;
				TuneB[i] = Constants.TUNING_INITIAL_NITRO;
				TuneC[i] = Constants.TUNING_INITIAL_NITRO;
			}
			else
			if ( i == (int)eTuning.DownForce )
			{
				Tuning[i] = Constants.TUNING_INITIAL_AERO;
				StockTuning[i] = Constants.TUNING_INITIAL_AERO;
				TuneA[i] = Constants.TUNING_INITIAL_AERO;
				TuneB[i] = Constants.TUNING_INITIAL_AERO;
				TuneC[i] = Constants.TUNING_INITIAL_AERO;
			}
			else
			{
				Tuning[i] = 1.0f;
				StockTuning[i] = 1.0f;
				TuneA[i] = 1.0f;
				TuneB[i] = 1.0f;
				TuneC[i] = 1.0f;
			}
		}

		// Progress
		iStreetCredEarned = 0;
		fDialInTime = 0;
		fBestQuarterMile = 0;
		fBestHalfMile = 0;
		fAverageQuarterMile = 0;
		fAverageHalfMile = 0;
		fMaxSpeed = 0;
		iNumberOfRacesHalf = 0;
		iNumberOfRacesQuarter = 0;
		iProRating = Constants.DEFAULT_PRO_RATING;
	}
		
	/// <summary>
	/// These properties only name slots. The two tire indices read the same Tires upgrade, and the
	/// downforce and aero-drag multipliers and fNitroBurnTime read the active Tuning set, never the
	/// saved ones.
	/// </summary>
	public int iMassUpgradeIndex {
		get { return Upgrades[(int)eUpgrades.Weight]; }
	}

	public float fDragAerodynamicsMultiplier {
		get { return Tuning[(int)eTuning.DownForce]; }
	}

	public int iTireStaticFrictionCoefficientUpgradeIndex
	{
		get { return Upgrades[(int)eUpgrades.Tires]; }
	}
	
	public float fDownForceUpgradeMultiplier {
		get { return Tuning[(int)eTuning.DownForce]; }
	}

	public int iWheelUpgradeIndex {
		get { return Upgrades[(int)eUpgrades.Tires]; }
	}

	public int iTurbochargerUpgradeIndex {
		get { return Upgrades[(int)eUpgrades.Turbo]; }
	}

	public int iIntakeExhaustUpgradeIndex {
		get { return Upgrades[(int)eUpgrades.Intake]; }
	}

	public int iNitrousUpgradeIndex {
		get { return Upgrades[(int)eUpgrades.Nitro]; }
	}
	
	public float fNitroBurnTime {
		get { return Tuning[(int)eTuning.Nitro]; }
	}

	public int iEngineUpgradeIndex {
		get { return Upgrades[(int)eUpgrades.Engine]; }
	}

	public int iEfficiencyUpgradeIndex {
		get { return Upgrades[(int)eUpgrades.Efficiency]; }
	}

	/// <summary>
	/// Has side effects: it fires the full-upgrade achievement with the upgrade total and saves
	/// achievements on every call. MAX_NUM_UPGRADES_ONE_CAR (35) is 7 upgrades times 5 levels.
	/// </summary>
	public bool IsFullyUpgraded()
	{
		int total = 0;

		for ( int i = 0; i < Upgrades.Length; ++i )
		{
			total += Upgrades[ i ];
		}

		// The event carries the raw total whether or not the car is full, and the save follows at
		// once.
		Achievements.Instance.TriggerEvent( new Achievements.AchievementTriggerEventData( new Achievements.TriggerID[] { Achievements.TriggerID.eFullUpgrade }, (float)total ) );
		DataManager.Instance.SaveAchievements();

		// Counts levels, not upgrades, so levels 5,5,5,5,5,5,4 total 34 and return false.
		return total >= Constants.MAX_NUM_UPGRADES_ONE_CAR;
	}

	public int GetCurrentPrice()
	{
		// Starts from the catalog base cost and adds each upgrade's soft cost for every level
		// owned; hard costs never count. For Engine 2 and Tires 1 the price is iBaseCost +
		// iEngineSoftCost[0] + iEngineSoftCost[1] + iWheelSoftCost[0]. dCar must be set first.
		int price = dCar.iBaseCost;

		for ( int level = 0; level < Upgrades[ (int)eUpgrades.Engine ]; ++level )
			price += dCar.iEngineSoftCost[ level ];

		for ( int level = 0; level < Upgrades[ (int)eUpgrades.Turbo ]; ++level )
			price += dCar.iTurboSoftCost[ level ];

		for ( int level = 0; level < Upgrades[ (int)eUpgrades.Efficiency ]; ++level )
			price += dCar.iEfficiencySoftCost[ level ];

		for ( int level = 0; level < Upgrades[ (int)eUpgrades.Nitro ]; ++level )
			price += dCar.iNitrousSoftCost[ level ];

		for ( int level = 0; level < Upgrades[ (int)eUpgrades.Intake ]; ++level )
			price += dCar.iIntakeSoftCost[ level ];

		// Weight levels are priced from the mass table and Tires levels from the wheel table.
		for ( int level = 0; level < Upgrades[ (int)eUpgrades.Weight ]; ++level )
			price += dCar.iMassSoftCost[ level ];

		for ( int level = 0; level < Upgrades[ (int)eUpgrades.Tires ]; ++level )
			price += dCar.iWheelSoftCost[ level ];

		return price;
	}

	public void Copy( PlayerCar car )
	{
		// Overwrites this object in place with the same fields the copy constructor takes. It
		// writes element by element into the arrays this car already holds, and after Initialize
		// those may be arrays the caller passed in.
		ID = car.ID;
		isTuningPurchased = car.isTuningPurchased;
		classLvl = car.classLvl;

		for ( int i = 0; i < (int)eUpgrades.NumUpgrades; ++i )
			Upgrades[ i ] = car.Upgrades[ i ];

		for ( int i = 0; i < (int)eColors.NumColors; ++i )
			Colors[ i ] = car.Colors[ i ];

		for ( int i = 0; i < (int)eColorSliders.NumColorSliders; ++i )
			ColorSliders[ i ] = car.ColorSliders[ i ];

		for ( int i = 0; i < (int)eTuning.NumTuning; ++i )
		{
			Tuning[ i ] = car.Tuning[ i ];
			StockTuning[ i ] = car.StockTuning[ i ];
			TuneA[ i ] = car.TuneA[ i ];
			TuneB[ i ] = car.TuneB[ i ];
			TuneC[ i ] = car.TuneC[ i ];
		}

		// Progress
		iStreetCredEarned = car.iStreetCredEarned;
		fDialInTime = car.fDialInTime;
		fBestQuarterMile = car.fBestQuarterMile;
		fBestHalfMile = car.fBestHalfMile;
		fAverageQuarterMile = car.sAverageQuarterMile;
		fAverageHalfMile = car.fAverageHalfMile;
		fMaxSpeed = car.fMaxSpeed;
		iNumberOfRacesHalf = car.iNumberOfRacesHalf;
		iNumberOfRacesQuarter = car.iNumberOfRacesQuarter;
		iProRating = car.iProRating;
	}

	/// <summary>
	/// Lists only the upgrade levels and active tuning values, not colours, saved sets or progress.
	/// </summary>
	public override string ToString()
	{
		string text = "PlayerCar: ";

		for ( int i = 0; i < (int)eUpgrades.NumUpgrades; ++i )
		{
			text += " Upgrades[" + i + "]=" + Upgrades[ i ];
		}

		for ( int i = 0; i < (int)eTuning.NumTuning; ++i )
		{
			text += " Tuning[" + i + "]=" + Tuning[ i ];
		}

		return text;
	}

	public string Name()
	{
		// Looks the name up in the DataManager catalog by ID instead of through dCar, so it does
		// not depend on dCar, which copies never receive.
		return DataManager.Instance.GetCars().GetCar( ID ).Name;
	}

	public void Initialize( string sID, int iIsTuningPurchased = 0, int lvl = 0, int[] nUpgrades = null, int[] nColors = null, float[] nTuning = null, float[] nStock = null, float[] nTuneA = null, float[] nTuneB = null, float[] nTuneC = null, int proRating = Constants.DEFAULT_PRO_RATING )
	{
		// Null arrays keep the current ones, and non-null arrays are stored by reference rather
		// than copied, which is why BuyCar passes a clone for each saved tuning set. ColorSliders
		// and dCar are left untouched. Progress fields are always reset to zero, while the pro
		// rating comes from proRating.
		ID = sID;
		isTuningPurchased = iIsTuningPurchased;
		classLvl = lvl;

		if ( nUpgrades != null )
			Upgrades = nUpgrades;

		if ( nColors != null )
			Colors = nColors;

		if ( nTuning != null )
			Tuning = nTuning;

		if ( nStock != null )
			StockTuning = nStock;

		if ( nTuneA != null )
			TuneA = nTuneA;

		if ( nTuneB != null )
			TuneB = nTuneB;

		if ( nTuneC != null )
			TuneC = nTuneC;

		// Progress
		iStreetCredEarned = 0;
		fDialInTime = 0;
		fBestQuarterMile = 0;
		fBestHalfMile = 0;
		fAverageQuarterMile = 0;
		fAverageHalfMile = 0;
		fMaxSpeed = 0;
		iNumberOfRacesHalf = 0;
		iNumberOfRacesQuarter = 0;
		iProRating = proRating;
	}
}
