/*
 * Holds the game's shared settings, lookup tables and enums as static members of one class. These
 * cover reward amounts, car scales, database sheet and column names, upgrade descriptions and
 * icons, country and currency tables, and default settings. Many arrays are parallel tables
 * indexed by an enum value or an upgrade level, so their order and length must stay in step with
 * that enum. The non-const static fields can be changed at runtime, and CurrentRaceMode,
 * CurrentRaceCBD and TEMP_CURRENT_CAR act as shared state. The one method, ValidateVector, sets
 * near-zero vector components to exactly zero using EPSILON.
 */
using UnityEngine;

public class Constants 
{
	public static int CopyCodeRewardAmount = 10;
	public static string PP_CopyCodeRewarded = "CopyCodeReward";
	public static string PP_NameChangeRewarded = "NameChangeReward";
	public static int NameChangeRewardAmount = 10;
	
	/// <summary>
	/// Opaque mid grey, with RGB each 0.5 and alpha 1.
	/// </summary>
	public static Color DefaultCarColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	
	/// <summary>
	/// Three ascending values for the quarter distance; the half-distance array below also has
	/// three.
	/// </summary>
	public static float[] ACHIEVEMENT_QUARTER_TIMES = {7f, 8f, 9f};
	public static float[] ACHIEVEMENT_HALF_TIMES = {13f, 14f, 15f};

	public const float Server_Timeout_Time = 20f; //seconds
	/// <summary>
	/// The player's car is drawn larger than AI cars (0.75 against 0.65).
	/// </summary>
	public const float PlayerCarScale = 0.75f;
	public const float AICarScale = 0.65f;
    public const float CarShadowHeight_Garage = 4.4f;
    public const float CarShadowHeight_Game = 2.7f;

	/// <summary>
	/// Ten inputs, the same as MAX_AI_INPUT and the InputTime1..10 / InputType1..10 columns in
	/// AI_COLUMN_NAMES.
	/// </summary>
	public const int iMaxInputs = 10;
	//current version of the game
    public const string ServerVersion = "1.0.1";
	public const string DatabaseVersion = "1.1.8";
	/// <summary>
	/// This can refer to string constants declared further down because const values are fixed at
	/// compile time. It lists eight of the ten sheet names; GhostData and InfoGuide are not
	/// included.
	/// </summary>
	public static string[] SHEET_LIST = {CAR_SHEET_NAME, ECON_SHEET_NAME, TORQUE_SHEET_NAME, AICARS_SHEET_NAME, UNRANKED_SHEET_NAME, RANKED_SHEET_NAME, CHAMP_SHEET_NAME, BACKGROUNDS_SHEET_NAME};
	public const string LocalDatabasePath = "databases";
	
	public const string PlayerPrefsName = "Player_Name";
	public const string PlayerSelectedCarID = "Player_SelectedCarID";
	
	public const string CAR_SHEET_NAME = "Cars";
    public const string ECON_SHEET_NAME = "Economy";
    public const string TORQUE_SHEET_NAME = "Torque";
    public const string AICARS_SHEET_NAME = "AICars";
    public const string UNRANKED_SHEET_NAME = "Unranked";
    public const string RANKED_SHEET_NAME = "Ranked";
    public const string CHAMP_SHEET_NAME = "Champ";
    public const string BACKGROUNDS_SHEET_NAME = "Backgrounds";
	public const string GHOSTDATA_SHEET_NAME = "GhostData";
	public const string INFOGUIDE_SHEET_NAME = "InfoGuide";
	
	/// <summary>
	/// Per-level groups use suffixes 0-5, six levels, matching MAX_UPGRADE_COUNT. Mass and Friction
	/// have an unsuffixed base column plus 1-5. GearTrans1..7 and ShiftRPM1..7 give one entry per
	/// gear, up to MAX_GEARS.
	/// </summary>
	public static string[] CARS_COLUMN_NAMES = {"ID","CarName","Sprite","Drag","RollingResist","Front","AxleDistance","RearAxle","FrontAxle","Height","WheelRadius","WheelDrive","DriveWheelMass",
                                               "GearDiff","ClutchDisengage","ClutchReengage","FirstGearEngage","MinDrag","MaxDrag","GearTrans1","GearTrans2","GearTrans3","GearTrans4","GearTrans5","GearTrans6","GearTrans7",
                                               "Mass","Mass1","Mass2","Mass3","Mass4","Mass5","Friction","Friction1","Friction2","Friction3","Friction4","Friction5",
                                               " Turbocharger0","Turbocharger1","Turbocharger2","Turbocharger3","Turbocharger4","Turbocharger5","IntakeExhaust0","IntakeExhaust1","IntakeExhaust2","IntakeExhaust3","IntakeExhaust4","IntakeExhaust5",
                                               "NO20","NO21","NO22","NO23","NO24","NO25","Engine0","Engine1","Engine2","Engine3","Engine4","Engine5","Efficiency0","Efficiency1","Efficiency2","Efficiency3","Efficiency4","Efficiency5",
                                               "MaxGears","MinEngineRPMs","MaxEngineRPMs","TorqueID","DownForce","MinDown","MaxDown","InitialShiftStartDelay","InitialShiftRPM","ShiftRPM1","ShiftRPM2","ShiftRPM3","ShiftRPM4","ShiftRPM5","ShiftRPM6",
                                               "ShiftRPM7","DownOffset","NitroAtGear","TorqueMultiplier","ColorR","ColorG","ColorB","CarManufacturer","CarModel","EngineSound"};
	
    /// <summary>
    /// Each of the seven upgrade groups has names built from two digits. The first digit is 1-5,
    /// one per price level (MAX_UPGRADE_PRICE_COUNT), and the second is 1 or 2, giving two columns
    /// per level. That makes 7 × 5 × 2 = 70 upgrade columns after ID, Base, Tuning and Paint.
    /// </summary>
    public static string[] ECON_COLUMN_NAMES = {"ID","Base","Tuning","Paint","Mass11","Mass12","Mass21","Mass22","Mass31","Mass32","Mass41","Mass42","Mass51","Mass52","Engine11","Engine12","Engine21","Engine22","Engine31","Engine32","Engine41","Engine42","Engine51","Engine52",
                                                "Turbo11","Turbo12","Turbo21","Turbo22","Turbo31","Turbo32","Turbo41","Turbo42","Turbo51","Turbo52","Intake11","Intake12","Intake21","Intake22","Intake31","Intake32","Intake41","Intake42","Intake51","Intake52","Nitrous11","Nitrous12","Nitrous21","Nitrous22","Nitrous31","Nitrous32","Nitrous41","Nitrous42","Nitrous51","Nitrous52",
                                                "Efficiency11","Efficiency12","Efficiency21","Efficiency22","Efficiency31","Efficiency32","Efficiency41","Efficiency42","Efficiency51","Efficiency52","Wheels11","Wheels12","Wheels21","Wheels22","Wheels31","Wheels32","Wheels41","Wheels42","Wheels51","Wheels52"};
    
	/// <summary>
	/// 35 = 7 upgrade kinds × 5 price levels.
	/// </summary>
	public const int MAX_NUM_UPGRADES_ONE_CAR = 35;
	public const int MAX_NUM_UPGRADES = 7;
	public const int MAX_GEARS = 7;
	/// <summary>
	/// Levels 0-5 are six values, matching the six entries in each UPGRADE_*_DESC array and in
	/// SpriteNamesOfUpgradeBar.
	/// </summary>
	public const int MAX_UPGRADE_COUNT = 6;
    public const int MAX_UPGRADE_PRICE_COUNT = 5;
	public const int MAX_STAT_COUNT = 6;
	public const int MAX_TUNE_TOGGLE = 2;
	
	public static int MAX_AI_INPUT = 10;
	public static int MAX_AI_TUNING = 9;
	/// <summary>
	/// Seven upgrades, matching the Upgrades1..7 columns in AI_COLUMN_NAMES.
	/// </summary>
	public static int MAX_AI_UPGRADES = 7;
	
    /// <summary>
    /// Each InputTimeN column pairs with InputTypeN, ten of each.
    /// </summary>
    public static string[] AI_COLUMN_NAMES = {"Key","FlagIcon","CarID","Class","StartRPM","QuarterTime","Name","HalfTime","RaceDistance","DialinTime","ProRating","Upgrades1","Upgrades2","Upgrades3","Upgrades4","Upgrades5","Upgrades6","Upgrades7","Tuning1","Tuning2","Tuning3","Tuning4","Tuning5","Tuning6","Tuning7","Tuning8","Tuning9","Tuning10",
                                             "ColorR","ColorG","ColorB","InputTime1","InputTime2","InputTime3","InputTime4","InputTime5","InputTime6","InputTime7","InputTime8","InputTime9","InputTime10","InputType1","InputType2","InputType3","InputType4","InputType5","InputType6","InputType7","InputType8","InputType9","InputType10"};
    
    /// <summary>
    /// Each maximum equals the number of matching UNRANKED_COLUMN_NAMES columns: Hard1-3, Soft1-5,
    /// ShiftBonus1-2, Difficulty1-3 and Pace1-3.
    /// </summary>
    public static int MAX_UNRANKED_HARD_CURRENCY = 3;
    public static int MAX_UNRANKED_SOFT_CURRENCY = 5;
    public static int MAX_UNRANKED_SHIFT_BONUS = 2;
    public static int MAX_UNRANKED_DIFFICULTY = 3;
    public static int MAX_UNRANKED_PACE = 3;
    
    public static string[] UNRANKED_COLUMN_NAMES = {"Class","XpThreshold","BaseBonus","Hard1","Hard2","Hard3","Soft1","Soft2","Soft3","Soft4","Soft5","ShiftBonus1","ShiftBonus2","Difficulty1","Difficulty2","Difficulty3","Pace1","Pace2","Pace3"};
    
	/// <summary>
	/// Ten, matching Hard1..10 and Soft1..10 in RANKED_COLUMN_NAMES.
	/// </summary>
	public static int MAX_RANKED_CURRENCY = 10;
	
	public static string[] RANKED_COLUMN_NAMES = {"Standing","Hard1","Hard2","Hard3","Hard4","Hard5","Hard6","Hard7","Hard8","Hard9","Hard10","Soft1","Soft2","Soft3","Soft4","Soft5","Soft6","Soft7","Soft8","Soft9","Soft10"};

    public static string[] CHAMP_COLUMN_NAMES = {"ID","Class","RaceNumber","HardReward","SoftReward","AICarDataID","TrackLength"};
	
	/// <summary>
	/// Seven names. The two upgrade icon arrays below follow the same order: engine, turbo,
	/// efficiency, nitrous, intake, weight, tires.
	/// </summary>
	public static string[] UPGRADE_NAMES = {"Engine","Turbo","Efficiency","Nitros","Intake/Exhaust","Weight","Tires"};
	
	/// <summary>
	/// Each description array holds six entries, one per level index 0-5.
	/// </summary>
	public static string[] UPGRADE_ENGINE_DESC = {"High Performance Ignition System","Upgraded fuel system","Forged Pistons","High Performance fuel system","Forged internals and ECU tuning", "No description on svn"};
	public static string[] UPGRADE_TURBO_DESC  = {"Stage 0 Turbo Kit (No IC)", "Stage 1 Turbo Kit (FMIC)", "Stage 2 Turbo Kit (Larger turbo, Larger FMIC core)", "Stage 3 Turbo Kit (Lightly ported, optimized/ smoother IC piping)", "Stage 4 Turbo Kit (Largest turbo - Professionally ported - Atmospheric blow-off valve)", "No description on svn"};
	public static string[] UPGRADE_EFFICIENCY_DESC = {"Efficiency Tune-up Stage 1", "Efficiency Tune-up Stage 2", "Efficiency Tune-up Stage 3", "Efficiency Tune-up Stage 4", "Efficiency Tune-up Stage 5", "No description on svn"};
	public static string[] UPGRADE_NITRO_DESC = {"Nitrous Oxide Injection Stage 1","Nitrous Oxide Injection Stage 2","Nitrous Oxide Injection Stage 3","Nitrous Oxide Injection Stage 4","Nitrous Oxide Injection Stage 5", "No description on svn"};
	public static string[] UPGRADE_INTAKE_DESC = {"Cold Air Intake","Performance Intake Manifold","Performance Exhaust Manifold","Race Pipe (removes cat, but leaves muffler intact)", "Header-Back/Turbo-Back depending on if car is turbo'd or not", "No description on svn"};
	public static string[] UPGRADE_WEIGHT_DESC = {"Weight Reduction Stage 1","Weight Reduction Stage 2","Weight Reduction Stage 3","Weight Reduction Stage 4","Weight Reduction Stage 5", "No description on svn"};	
	public static string[] UPGRADE_TIRES_DESC = {"Racing Tires Stage 1","Racing Tires Stage 2","Racing Tires Stage 3","Racing Tires Stage 4","Racing Tires Stage 5", "No description on svn"};
		
	public static string[] SpriteNamesOfRegUpgrades = {"icon_upg_engine_reg",  "icon_upg_turbo_reg",  "icon_upg_efficiency_reg",  "icon_upg_n2o_reg",  "icon_upg_intake_reg",  "icon_upg_weight_reg",  "icon_upg_tires_reg"};
	public static string[] SpriteNamesOfMaxUpgrades = {"icon_upg_engine_max",  "icon_upg_turbo_max", "icon_upg_efficiency_max",   "icon_upg_n2o_max",  "icon_upg_intake_max",  "icon_upg_weight_max",  "icon_upg_tires_max"};
	
	/// <summary>
	/// Indexed by upgrade level: 0 is blank and 5 is full.
	/// </summary>
	public static string[] SpriteNamesOfUpgradeBar = {"drawer_levelbars_blank", "drawer_levelbars_lv1", "drawer_levelbars_lv2", "drawer_levelbars_lv3", "drawer_levelbars_lv4", "drawer_levelbars_full"};

	//For display in Settings screen
    public enum eSettings
    {
        /// <summary>
        /// Values run from 0 to 4, and NumSettings (5) gives the count.
        /// </summary>
        Music = 0,
        SoundEffects,
        ShiftIndicator,
        MetricUnits,
        Vibration,
        NumSettings
    }
	
	/// <summary>
	/// Indexed by eSettings: Music, SoundEffects and ShiftIndicator default to on, and MetricUnits
	/// and Vibration to off. The sixth entry sits at index NumSettings.
	/// </summary>
	public static bool[] SETTINGS_DEFAULT = {true, true, true, false, false, false};
	
	//to store the tuning variables
	public static float[] TUNING_MIN = {2.0f, 0f, 2.0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f};
	/// <summary>
	/// Pairs with TUNING_MIN by index, with ten entries each. Index 0 ranges 2-5, index 1 ranges
	/// 0-1, index 2 ranges 2-6, and indexes 3-9 range 0-5.
	/// </summary>
	public static float[] TUNING_MAX = {5.0f, 1f, 6.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f};
	public static float TUNING_INITIAL_AERO = 0.5f;
	public static float TUNING_INITIAL_NITRO = 3f;
	
	//Race modes of choose garage
	
	public enum CHOOSE_CAR_RACE_MODE
	{
		None = 0,
		WorldChamp,
		Unranked,
		Ranked,
		WorldRecords,
		Friends,
	}
	/// <summary>
	/// Shared and mutable, and it starts as None (0) until some code assigns it.
	/// </summary>
	public static CHOOSE_CAR_RACE_MODE CurrentRaceMode;
	
	public enum CHOOSE_CAR_RACE_CBD
	{
		Classic = 0,
		Bracket,
		DialIn,
	}
	
	// Click kinds a PanelButton reports to HandleClick: the panel button, back, and the side (dial-in) button.
	public enum CLICK_TYPE
	{
		/// <summary>
		/// The values are not contiguous: SIDE_BUTTON is 5. Any code that casts an int to this enum
		/// must use these exact numbers.
		/// </summary>
		CLICK_BUTTON = 0,
		BACK_BUTTON = 1,
		SIDE_BUTTON = 5
	}
	
	public enum INPUT_TYPE_NAME
	{
		UP = 0,
		DOWN,
		NITRO,
		/// <summary>
		/// NONE is 3, after the three real input kinds.
		/// </summary>
		NONE
	}
	
	/// <summary>
	/// Starts as Classic (0) until assigned.
	/// </summary>
	public static CHOOSE_CAR_RACE_CBD CurrentRaceCBD;
    public static int TEMP_CURRENT_CAR = 0;
    //Race distances
    public static string[] RACE_LENGTH_TEXT = { "1/4", "1/2", "1" };
    /// <summary>
    /// Parallel to RACE_LENGTH_TEXT and indexed by RACE_DISTANCE: QUARTER gives 0.25 and "1/4",
    /// HALF gives 0.5 and "1/2", and ONE gives 1.0 and "1".
    /// </summary>
    public static float[] RACE_LENGTH_TABLE = { 0.25f, 0.5f, 1.0f };
    public enum RACE_DISTANCE
    {
        QUARTER = 0,
        HALF,
        ONE
    }
    //World Champ Class Levels
    public static int MAX_CLASS_LEVEL = 10;
    /// <summary>
    /// Sized MAX_CLASS_LEVEL + 1 = 11, so indexes 0-10 are valid. The size is fixed when the class
    /// initialises, so later changes to MAX_CLASS_LEVEL do not resize it. All slots start at zero
    /// and are not filled here.
    /// </summary>
    public static int[] CLASS_MAX_XP_LOOKUP = new int[MAX_CLASS_LEVEL + 1];
	
	public enum RACE_COUNTRY
	{
		/// <summary>
		/// NONE (0) maps to the empty string in the country tables. TOTAL is 25, which equals the
		/// length of RACE_COUNTRY_TEXT and RACE_COUNTRY_SPRITE_NAME.
		/// </summary>
		NONE = 0,
		USA,
		AUSTRALIA,
		CANADA,
		CHINA,
		BRAZIL,
		MALAYSIA,
		PORTUGAL,
		UAE,
		RUSSIA,
		JAPAN,
		EGYPT,
		FRANCE,
		GERMANY,
		ITALY,
		MEXICO,
		SINGAPORE,
		SPAIN,
		UK,
		SWEDEN,
		SOUTHAFRICA,
		SWITZERLAND,
		NORWAY,
		NETHERLANDS,
		SOUTHKOREA,
		TOTAL
	}
	
	public static string[] RACE_COUNTRY_TEXT = {"", "USA", "Australia", "Canada", "China", "Brazil", "Malaysia", "Portugal", "UAE", "Russia",
		"Japan", "Egypt", "France", "Germany", "Italy", "Mexico", "Singapore", "Spain", "United Kingdom", 
		"Sweden", "South Africa", "Switzerland", "Norway", "Netherlands", "South Korea"};
	
	/// <summary>
	/// Only 11 entries, covering NONE through JAPAN (indexes 0-10); later countries have no entry
	/// here.
	/// </summary>
	public static string[] RACE_COUNTRY_CITY = {"", "Palm Beach", "Sydney", "Toronto", "Shanghai", "Rio de Janeiro", "Kuala Lumpur", 
												"Lisbon", "Dubai", "St. Petersburg", "Tokyo"};
	
	public static string[] RACE_COUNTRY_SPRITE_NAME = {"", "United_States", "Australia", "Canada", "China", "Brazil", "Malaysia", "Portugal", "UAE", "Russia",
		"Japan", "Egypt", "France", "Germany", "Italy", "Mexico", "Singapore", "Spain", "United_Kingdom", 
		"Sweden", "South_Africa", "Switzerland", "Norway", "Netherlands", "South_Korea"};
	
	/// <summary>
	/// Also 11 entries, NONE through JAPAN, so only the first ten countries have a prefab name.
	/// </summary>
	public static string[] RACE_COUNTRY_PREFAB_NAME = {"", "usa_prefab", "australia_prefab", "canada_prefab", "china_prefab", "brazil_prefab",
		"malaysia_prefab", "portugal_prefab", "uae_prefab", "russia_prefab", "japan_prefab"}; 
	

	// Currencies that are for sale in the game
    public enum CURRENCY_ID    
    {
		/// <summary>
		/// TOTAL is 12. CURRENCY_STRINGS, CURRENCY_SPRITENAMES and CURRENCY_DOLLAR_AMOUNTS each
		/// hold 12 entries in this order.
		/// </summary>
		CASH_30 = 0,
        CASH_60,
        CASH_120,
        CASH_250,
        CASH_500,
        CASH_INF,
		CASH_SC_30,
		CASH_SC_60,
		CASH_SC_120,
		CASH_SC_250,
		CASH_SC_500,
		CASH_SC_INF,
        TOTAL,
	}
	
	/// <summary>
	/// Five entries, matching CASH_30 through CASH_500 (indexes 0-4). For example, CASH_120 gives
	/// 1000000, matching "1000000 CASH" at index 2 of CURRENCY_STRINGS.
	/// </summary>
	public static int[] CURRENCY_SOFT_AMOUNT = { 250000, 500000, 1000000, 2500000, 7500000 };
	
	public static string[] CURRENCY_STRINGS = { "250000 CASH", "500000 CASH", "1000000 CASH", "2500000 CASH", "7500000 CASH", "INFINITE CASH", 
		"1000 SC", "2500 SC", "5000 SC", "15000 SC", "50000 SC", "INFINITE SC" };
	
	/// <summary>
	/// Each INF entry reuses the sprite of the entry before it.
	/// </summary>
	public static string[] CURRENCY_SPRITENAMES = {"cash_1", "cash_2", "cash_3", "cash_4", "cash_5", "cash_5",
		"Icon_30sc", "Icon_60sc", "Icon_120sc", "Icon_250sc", "Icon_500sc", "Icon_500sc"};
	
	public static string[] CURRENCY_DOLLAR_AMOUNTS = { "$1.99", "$2.99", "$4.99", "$9.99", "$19.99", "$49.99",
            "$1.99", "$2.99", "$4.99", "$9.99", "$19.99", "$49.99" };
	
	//Special offers type
	public enum SpecialOfferTypes
	{
		OFFER_UPGRADE = 0,
		OFFER_CAR,
		OFFER_MONEY,
		/// <summary>
		/// OFFER_TOTAL (3) counts the three offer kinds, and NONE (4) comes after it.
		/// </summary>
		OFFER_TOTAL,
		NONE
	}
	
	/// <summary>
	/// There are 20 names, two per class, with the quarter mile first. Class c and distance d (0
	/// quarter, 1 half) sit at index (c-1)*2+d. For example, class 3 half mile gives (3-1)*2+1 = 5.
	/// </summary>
	public static string[] LEADERBOARD_NAMES = {"Best Quarter Mile Time - Class 1", "Best Half Mile Time - Class 1", "Best Quarter Mile Time - Class 2", 
			"Best Half Mile Time - Class 2", "Best Quarter Mile Time - Class 3", "Best Half Mile Time - Class 3", "Best Quarter Mile Time - Class 4",
			"Best Half Mile Time - Class 4", "Best Quarter Mile Time - Class 5", "Best Half Mile Time - Class 5", "Best Quarter Mile Time - Class 6",
			"Best Half Mile Time - Class 6", "Best Quarter Mile Time - Class 7", "Best Half Mile Time - Class 7", "Best Quarter Mile Time - Class 8",
			"Best Half Mile Time - Class 8", "Best Quarter Mile Time - Class 9", "Best Half Mile Time - Class 9", "Best Quarter Mile Time - Class 10",
			"Best Half Mile Time - Class 10"};
	
	public enum FirstTimeEvents
	{
		FinishRace = 0,
		WorldChamp,
		Unranked,
		Ranked,
		Friends,
		WorldRecord,
		CarShop,
		Upgrade,
		WorldChooseCountry,
		StartUp,
		/// <summary>
		/// Total is 10, the number of events before it.
		/// </summary>
		Total
	}
	
	/// <summary>
	/// Changes the array's elements in place: Vector2 is a struct, so rect[i].x writes into the
	/// array slot itself. An empty array does nothing, and a null array throws when Length is read.
	/// </summary>
	public static void ValidateVector(ref Vector2[] rect)
	{
		for(int i=0; i<rect.Length; i++)
		{
			// Only values strictly between -EPSILON and EPSILON become 0. For example, (0.000004,
			// -2) becomes (0, -2), while 0.00001 itself is kept.
			if(rect[i].x < Constants.EPSILON && rect[i].x > -Constants.EPSILON)
			{
				rect[i].x = 0;
			}
			if(rect[i].y < Constants.EPSILON && rect[i].y > -Constants.EPSILON)
			{
				rect[i].y = 0;
			}
		}
	}
	
	/// <summary>
	/// 0.00001, the cut-off that ValidateVector uses.
	/// </summary>
	public const float EPSILON = .00001f;
	public const int DEFAULT_PRO_RATING = 1000;
}
