/*
 * Keeps the player's owned cars in a binary save file named PlayerCars.sav under Saves, and holds
 * them in memory in one DataPlayerCars object. The constructor calls Initialize, which creates
 * empty car data and a GameFile registered with this handler. Load and Save call the file's
 * LoadFile or SaveFile, and Read and Write define the record layout. Read must consume fields in
 * exactly the order and counts that Write emits, or every later value is misread. Load, Save and
 * GetData all return the same carsData reference, so callers share and can change it.
 */
using UnityEngine;

public class PlayerCarsHandler : IGameFile 
{
    /// <summary>
    /// Written first by Write; Read stops before the car count when the stored version is lower, so
    /// an older save leaves carsData as it was.
    /// </summary>
    private const int cVersion = 1003;

    DataPlayerCars carsData;
    GameFile file;

    public PlayerCarsHandler()
    {
        Initialize();
    }

    /// <summary>
    /// Initializes the player cars data handler
    /// </summary>
    public void Initialize()
    {
        carsData = new DataPlayerCars();
        // The file is created and registered here, so Load or Save only work on a handler that has
        // been through Initialize; calling Initialize again replaces both the data and the file.
        file = new GameFile(ResourceUtils.GetVersionedWritePath("PlayerCars.sav", "Saves"));
        file.RegisterInterface(this);
    }

    /// <summary>
    /// Loads the player cars data from the save file
    /// </summary>
    /// <returns>Stored player cars data</returns>
    public DataPlayerCars Load()
    {
        if(file != null)
            file.LoadFile();

        // Returns the live instance, not a copy, so later changes by the caller also reach the
        // next Save.
        return carsData;
    }

    /// <summary>
    /// Saves the player cars data to the save file
    /// </summary>
    /// <returns>Updated player cars data</returns>
    public DataPlayerCars Save()
    {
        if (file != null)
            file.SaveFile();

        return carsData;
    }

    /// <summary>
    /// Returns the current stored player cars data
    /// </summary>
    /// <returns>Returns the current stored player cars data</returns>
    public DataPlayerCars GetData()
    {
        return carsData;
    }

    /// <summary>
    /// Returns this data handlers unique file ID
    /// </summary>
    /// <returns>File ID</returns>
    public string FileID()
    {
        return "PlayerCars";
    }

    /// <summary>
    /// Reads in this handlers data from the game file
    /// </summary>
    /// <param name="file">Game file to read from</param>
    public void Read(GameFile.GameFileReader file)
    {
        int version = file.ReadInt();

        // Only lower versions are rejected; an equal or higher version is read with the current
        // layout.
        if (version < cVersion)
        {
            return;
        }

        // Matches the number of non-null cars that Write counted before writing any records.
        int numCars = file.ReadInt();

        for (int i = 0; i < numCars; ++i)
        {
            PlayerCar car = new PlayerCar();
            car.ID = file.ReadString();
            car.isTuningPurchased = file.ReadInt();
            car.classLvl = file.ReadInt();
            // Each record is an ID string, 2 ints, 7 upgrade ints, 4 colour ints, 3 slider floats
            // and five blocks of 10 tuning floats, then the dyno block. These lengths are fixed
            // here and in Write, so changing one needs a matching change there and a new cVersion.
            for (int iUpgrade = 0; iUpgrade < 7; ++iUpgrade)
            {
                car.Upgrades[iUpgrade] = file.ReadInt();
            }
            for (int iColor = 0; iColor < 4; ++iColor)
            {
                car.Colors[iColor] = file.ReadInt();
            }
            for (int iColorSlider = 0; iColorSlider < 3; ++iColorSlider)
            {
                car.ColorSliders[iColorSlider] = file.ReadFloat();
            }
            for (int iTune = 0; iTune < 10; ++iTune)
            {
                car.Tuning[iTune] = file.ReadFloat();
            }
            for (int iTune = 0; iTune < 10; ++iTune)
            {
                car.StockTuning[iTune] = file.ReadFloat();
            }
            for (int iTune = 0; iTune < 10; ++iTune)
            {
                car.TuneA[iTune] = file.ReadFloat();
            }
            for (int iTune = 0; iTune < 10; ++iTune)
            {
                car.TuneB[iTune] = file.ReadFloat();
            }
            for (int iTune = 0; iTune < 10; ++iTune)
            {
                car.TuneC[iTune] = file.ReadFloat();
            }
            
            // Dyno
            {
                // Dyno block: 1 int, 6 floats, then 3 ints, in the same order as in Write.
                car.iStreetCredEarned = file.ReadInt();

                car.fDialInTime = file.ReadFloat();

                car.fBestQuarterMile = file.ReadFloat();
                car.fBestHalfMile = file.ReadFloat();

                car.fAverageQuarterMile = file.ReadFloat();
                car.fAverageHalfMile = file.ReadFloat();

                car.fMaxSpeed = file.ReadFloat();

                car.iProRating = file.ReadInt();

                car.iNumberOfRacesHalf = file.ReadInt();
                car.iNumberOfRacesQuarter = file.ReadInt();
            }

            // Each parsed car goes through UpdateCar on the shared carsData before its definition
            // is looked up.
            carsData.UpdateCar(car);

            // Looks up the car definition by the saved ID through DataManager, so the DataManager
            // instance must be ready before loading.
            car.dCar = DataManager.Instance.GetCars().GetCar(car.ID);
        }
    }

    /// <summary>
    /// Writes out the current handler data to the game file
    /// </summary>
    /// <param name="file">Game file to write to</param>
    public void Write(GameFile.GameFileWriter file)
    {
        file.Write(cVersion);

        // The count goes ahead of the records, so it is worked out in a first pass; for example,
        // entries [A, null, B] give 2.
        int numCars = 0;
        foreach (PlayerCar car in carsData.PlayerCars)
        {
            if (car != null)
            {
                ++numCars;
            }
        }

        file.Write(numCars);

        foreach(PlayerCar car in carsData.PlayerCars)
        {
            // Null entries are skipped here as in the count pass, so the written count matches the
            // records that follow.
            if(car == null)
            {
                continue;
            }

            file.Write(car.ID);
            file.Write(car.isTuningPurchased);
            file.Write(car.classLvl);
            for (int iUpgrade = 0; iUpgrade < 7; ++iUpgrade)
            {
                file.Write(car.Upgrades[iUpgrade]);
            }
            for (int iColor = 0; iColor < 4; ++iColor)
            {
                file.Write(car.Colors[iColor]);
            }
            for (int iColorSlider = 0; iColorSlider < 3; ++iColorSlider)
            {
                file.Write(car.ColorSliders[iColorSlider]);
            }
            for (int iTune = 0; iTune < 10; ++iTune)
            {
                file.Write(car.Tuning[iTune]);
            }
            for (int iTune = 0; iTune < 10; ++iTune)
            {
                file.Write(car.StockTuning[iTune]);
            }
            for (int iTune = 0; iTune < 10; ++iTune)
            {
                file.Write(car.TuneA[iTune]);
            }
            for (int iTune = 0; iTune < 10; ++iTune)
            {
                file.Write(car.TuneB[iTune]);
            }
            for (int iTune = 0; iTune < 10; ++iTune)
            {
                file.Write(car.TuneC[iTune]);
            }

            // Dyno
            {
                file.Write(car.iStreetCredEarned);

                file.Write(car.fDialInTime);

                file.Write(car.fBestQuarterMile);
                file.Write(car.fBestHalfMile);

                file.Write(car.fAverageQuarterMile);
                file.Write(car.fAverageHalfMile);

                file.Write(car.fMaxSpeed);

                file.Write(car.iProRating);
                
                file.Write(car.iNumberOfRacesHalf);
                file.Write(car.iNumberOfRacesQuarter);
            }
        }
    }
}
