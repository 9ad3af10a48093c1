/*
 * Builds an in-memory catalog of cars from the Cars sheet and their prices from the Economy sheet,
 * then puts each car into a class list by comparing its base cost with progression thresholds. The
 * constructor does all loading in two passes. The first pass turns each Cars row into a DataCar by
 * reading columns in the fixed order of CARS_COLUMN_NAMES. The second pass matches Economy row i
 * to Cars row i, fills in the costs and assigns a class. Callers then read cars by index, by ID,
 * all at once, or per class with a 1-based class number.
 */
using System;
using UnityEngine;
using MTools;

/// <summary>
/// the table <see cref="Database.Cars"/> is read to get a list of all available cars
/// the table <see cref="Database.Economy"/> is read to get the costs associated with each car
/// </summary>
public class DataCars
{
	public DataCars()
	{
		// The row count sets the size of cars; both sheets are later read by the same index, so
		// Economy must list cars in the same row order as Cars.
		MArray allCars = DatabaseManager.Instance.GetAllRowID("Cars");
		cars = new DataCar[allCars.count()];
		// One list per class, indexed by class number minus one, so valid class numbers run from 1
		// to MAX_CLASS_LEVEL.
		carsClass = new BetterList<DataCar>[Constants.MAX_CLASS_LEVEL];
		for (int i = 0; i < Constants.MAX_CLASS_LEVEL; ++i)
			carsClass[i] = new BetterList<DataCar>();
		
		SheetInfo carInfo = DatabaseManager.Instance.GetSheetInfo("Cars");
		MArray row;
		for (int i = 0; i < allCars.count(); ++i)
		{
			// request the values for a particular row
			row = DatabaseManager.Instance.GetEntireRow("Cars", i);
			// CreateCar builds a fresh DataCar per row; costs and class are filled in by the
			// second pass.
			cars[i] = CreateCar(row, carInfo.typeInfo);
		}
		
		
		SheetInfo costInfo = DatabaseManager.Instance.GetSheetInfo("Economy");
		for (int i = 0; i < allCars.count(); ++i)
		{
			// Looks the car up again by its ID, which returns the first car with that ID, so with
			// a duplicate ID in Cars a later row fetches the earlier car and its Economy row
			// overwrites that car's costs.
			DataCar car = GetCar(cars[i].ID);
			if (car == null)
			{
				Debug.Log("DataCar: could not find car with ID: " + cars[i].ID);
				continue;
			}
			
			row = DatabaseManager.Instance.GetEntireRow("Economy", i);
			FillCarWithEconData(row, costInfo.typeInfo, ref car);
			// The class is derived from iBaseCost, so this call must follow the economy fill; the
			// class number then picks the list, for example class 3 goes into carsClass[2].
			DetermineCarClass(ref car);
			carsClass[car.iBaseClassNumber-1].Add(car);
		}
	}
	
	void DetermineCarClass(ref DataCar car)
	{
		// Scans progression thresholds in order and stops at the first one above the base cost,
		// assigning that index minus one; for example, if thresholds 0 to 2 are at or below the
		// cost and threshold 3 is above it, the class is 2. A cost that is below none of them gets
		// MAX_CLASS_LEVEL.
		for (int i = 0; i < 11; ++i)
		{
			if (car.iBaseCost < ProgressionManager.Instance.GetUnrankedClassInfo(i).iXpThreshold)
			{
				car.iBaseClassNumber = i - 1;
				return;
			}
		}
		
		car.iBaseClassNumber = Constants.MAX_CLASS_LEVEL;
	}
	
	void FillCarWithEconData(MArray rawCarData, CSVTypeInfo[] typeList, ref DataCar car)
	{
		MArray names = new MArray(typeList.Length);
		for (int i = 0; i < typeList.Length; ++i)
		{
			names.addObject(typeList[i].colName);
		}
		
		// Pairs the sheet's column names with this row's values so each cost is fetched by column
		// name rather than by position.
		MDictionary dict = new MDictionary(names, rawCarData);
		car.iBaseCost = (dict.objectWithKey(Constants.ECON_COLUMN_NAMES[(int)ECON_COLUMNS.BASE_COST]) as MObject).valueAsInt();
		car.iTuningCost = (dict.objectWithKey(Constants.ECON_COLUMN_NAMES[(int)ECON_COLUMNS.TUNING_COST]) as MObject).valueAsInt();
		car.iPaintCost = (dict.objectWithKey(Constants.ECON_COLUMN_NAMES[(int)ECON_COLUMNS.PAINT_COST]) as MObject).valueAsInt();
		
		// Each call receives the column index of an upgrade's first soft-cost column; its price
		// columns follow as soft/hard pairs.
		FillCarUpgradeCost(dict, typeList, ref car.iMassHardCost, ref car.iMassSoftCost, (int)ECON_COLUMNS.UPGRADE_MASS_SOFT);
		FillCarUpgradeCost(dict, typeList, ref car.iEngineHardCost, ref car.iEngineSoftCost, (int)ECON_COLUMNS.UPGRADE_ENGINE_SOFT);
		FillCarUpgradeCost(dict, typeList, ref car.iTurboHardCost, ref car.iTurboSoftCost, (int)ECON_COLUMNS.UPGRADE_TURBO_SOFT);
		FillCarUpgradeCost(dict, typeList, ref car.iIntakeHardCost, ref car.iIntakeSoftCost, (int)ECON_COLUMNS.UPGRADE_INTAKE_SOFT);
		FillCarUpgradeCost(dict, typeList, ref car.iNitrousHardCost, ref car.iNitrousSoftCost, (int)ECON_COLUMNS.UPGRADE_NITROUS_SOFT);
		FillCarUpgradeCost(dict, typeList, ref car.iEfficiencyHardCost, ref car.iEfficiencySoftCost, (int)ECON_COLUMNS.UPGRADE_EFFICIENCY_SOFT);
		FillCarUpgradeCost(dict, typeList, ref car.iWheelHardCost, ref car.iWheelSoftCost, (int)ECON_COLUMNS.UPGRADE_WHEELS_SOFT);
	}
	
	void FillCarUpgradeCost(MDictionary dict, CSVTypeInfo[] typeList, ref int[] hardCost, ref int[] softCost, int upgradeNameIdx)
	{
		int idx = 0;
		// Reads MAX_UPGRADE_PRICE_COUNT levels from alternating columns: level 0 uses base and
		// base+1, and level 1 uses base+2 and base+3, so soft cost k sits at base+2k and hard cost
		// k at base+2k+1. Both arrays must already hold at least that many slots.
		for (int i = 0; i < Constants.MAX_UPGRADE_PRICE_COUNT; ++i)
		{
			softCost[i] = (dict.objectWithKey(Constants.ECON_COLUMN_NAMES[upgradeNameIdx + idx]) as MObject).valueAsInt();
			hardCost[i] = (dict.objectWithKey(Constants.ECON_COLUMN_NAMES[upgradeNameIdx + idx + 1]) as MObject).valueAsInt();
			idx += 2;
		}
	}

	DataCar CreateCar(MArray rawCarData, CSVTypeInfo[] typeList)
	{
		MArray names = new MArray(typeList.Length);
		for (int i = 0; i < typeList.Length; ++i)
		{
			names.addObject(typeList[i].colName);
		}
		
		MDictionary dict = new MDictionary(names, rawCarData);
		// Cursor into CARS_COLUMN_NAMES; each read advances it by one, so the assignments below
		// must stay in the same order as that name table.
		int colName = 0;
		DataCar car = new DataCar();
		
		car.ID = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsString();
		++colName;
		car.Name = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsString();
		++colName;
		car.Sprite = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsString();
		++colName;

		car.fBaseDrag = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fRollingResist = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fFront = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fAxleDistance = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fRearAxle = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fFrontAxle = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fHeight = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fWheelRadius = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.iWheelDrive = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsInt();
		++colName;
		car.fDriveWheelMass = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fGearDiff = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fClutchDisengage = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fClutchReengage = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fClutchReengageFirstGear = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fMinDrag = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fMaxDrag = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		for (int i = 0; i < Constants.MAX_GEARS; ++i)
		{
			car.fGearTransStat[i] = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
			++colName;
		}

		// Each stat block takes up MAX_STAT_COUNT consecutive names, so the cursor jumps by that
		// width after every block.
		FillCarStat(dict, typeList, ref car.fMassStat, colName);
		colName += Constants.MAX_STAT_COUNT;
		FillCarStat(dict, typeList, ref car.fFrictionStat, colName);
		colName += Constants.MAX_STAT_COUNT;
		FillCarStat(dict, typeList, ref car.fTurbochargerStat, colName);
		colName += Constants.MAX_STAT_COUNT;
		FillCarStat(dict, typeList, ref car.fIntakeExhaustStat, colName);
		colName += Constants.MAX_STAT_COUNT;
		FillCarStat(dict, typeList, ref car.fNOStat, colName);
		colName += Constants.MAX_STAT_COUNT;
		FillCarStat(dict, typeList, ref car.fEngineStat, colName);
		colName += Constants.MAX_STAT_COUNT;
		FillCarStat(dict, typeList, ref car.fEfficiencyStat, colName);
		colName += Constants.MAX_STAT_COUNT;

		car.iMaxGear = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsInt();
		++colName;
		car.fMinEngineRPMs = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fMaxEngineRPMs = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.iTorqueID = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsInt();
		++colName;
		car.fDownForce = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fMinDown = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fMaxDown = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;

		// The first mass entry holds the base mass: it is copied out before being replaced with
		// 1.0, so these two steps must stay in this order. Friction's first entry is copied but
		// left in place.
		car.fBaseMass = car.fMassStat[0];
		car.fMassStat[0] = 1.0f;
		car.fBaseFriction = car.fFrictionStat[0];
		
		car.fInitialShiftStartDelay = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fInitialShiftRPM = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		for (int i = 0; i < Constants.MAX_GEARS; ++i)
		{
			car.fRPMToShiftGear[i] = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
			++colName;
		}
		car.fDownOffset = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.iNitroAtGear = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsInt();
		++colName;
		car.fTorqueMultiplier = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fBodyR = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fBodyG = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		car.fBodyB = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsFloat();
		++colName;
		
		car.CarManufacturer = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsString();
		++colName;
		car.CarModel = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsString();
		++colName;
		car.EngineSound = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[colName]) as MObject).valueAsInt();
		++colName;
		
		return car;
	}
	
	void FillCarStat(MDictionary dict, CSVTypeInfo[] typeList, ref float[] stat, int upgradeNameIdx)
	{
		for (int i = 0; i < Constants.MAX_STAT_COUNT; ++i)
		{
			// Reads names upgradeNameIdx through upgradeNameIdx + MAX_STAT_COUNT - 1 into the
			// caller's existing array.
			stat[i] = (dict.objectWithKey(Constants.CARS_COLUMN_NAMES[upgradeNameIdx + i]) as MObject).valueAsFloat();
		}
	}
	
	public DataCar[] GetCars(int classNum)
	{
		if (carsClass == null)
		{
			Debug.Log("DataCars: DataCars was not initialized properly.");
			return null;
		}
		
		// Class numbers are 1-based; zero, negatives or values past the number of class lists
		// return null.
		if (classNum <= 0 || classNum > carsClass.Length)
		{
			Debug.Log("DataCars: DataCars was not initialized properly.");
			return null;
		}
			
		return carsClass[classNum-1].ToArray();
	}
	
	public DataCar[] GetCars()
	{
		if (cars == null)
		{
			Debug.Log("DataCars: DataCars was not initialized properly.");
			return null;
		}
		return cars;
	}

	/// <summary>
	/// Returns -1 instead of a count when cars was never built.
	/// </summary>
	public int Count()
	{
		if (cars == null)
		{
			Debug.Log("DataCars: DataCars was not initialized properly.");
			return -1;
		}
		return cars.Length;
	}
	
	public DataCar GetCar(int idx)
	{
		if (idx < 0 || idx >= cars.Length)
		{
			Debug.Log("DataCars: invalid index");
			return null;
		}
		
		if (cars == null)
		{
			Debug.Log("DataCars: DataCars was not initialized properly.");
			return null;
		}
		return cars[idx];
	}
	
	public DataCar GetCar(string nID)
	{
		if (cars == null)
		{
			Debug.Log ("DataCar: cars data structure is NOT initialized.");
			return null;
		}
		// Null or empty IDs return null without searching.
		if (string.IsNullOrEmpty(nID))
		{
			Debug.Log("DataCar: unable to find car with id " + nID);
			return null;
		}
		
		// Linear search with exact, case-sensitive string equality; the first matching ID wins,
		// and no match returns null.
		for (int i = 0; i < cars.Length; ++i)
		{
			if (cars[i].ID.Equals(nID))
			{
				return cars[i];
			}
		}
		return null;
	}

	DataCar[] cars;
	BetterList<DataCar>[] carsClass;
}
