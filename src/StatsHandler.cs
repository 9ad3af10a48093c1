using UnityEngine;

/// <summary>
/// Handles the "Stats" save file, which holds only a marker int; no stats values are written or
/// read.
/// </summary>
public class StatsHandler : IGameFile
{
    DataStats statsData;
    GameFile file;

    public StatsHandler()
    {
        Initialize();
    }

    /// <summary>
    /// Initializes the stats data handler
    /// </summary>
    public void Initialize()
    {
        statsData = new DataStats();
        file = new GameFile(ResourceUtils.GetVersionedWritePath("Stats.sav", "Saves"));
        file.RegisterInterface(this);
    }

    /// <summary>
    /// Loads the stats data from the save file
    /// </summary>
    /// <returns>Stored player stats</returns>
    public DataStats Load()
    {
        // Read consumes nothing, so loading leaves statsData as it is.
        if(file != null)
            file.LoadFile();

        return new DataStats(statsData);
    }

    /// <summary>
    /// Saves the stats player data to the save file
    /// </summary>
    /// <returns>Updated player stats</returns>
    public DataStats Save()
    {
        if (file != null)
            file.SaveFile();

        return new DataStats(statsData);
    }

    /// <summary>
    /// Returns the current stored player stats data
    /// </summary>
    /// <returns>Returns the current stored player stats data</returns>
    public DataStats GetData()
    {
        return new DataStats(statsData);
    }

    /// <summary>
    /// Returns this data handlers unique file ID
    /// </summary>
    /// <returns>File ID</returns>
    public string FileID()
    {
        return "Stats";
    }

    /// <summary>
    /// Reads in this handlers data from the game file
    /// </summary>
    /// <param name="file">Game file to read from</param>
    public void Read(GameFile.GameFileReader file)
    {
    }

    /// <summary>
    /// Writes out the current handler data to the game file
    /// </summary>
    /// <param name="file">Game file to write to</param>
    public void Write(GameFile.GameFileWriter file)
    {
        // The file body is this single -1 value; Read does not check it.
        int tempPlayerVersion = -1;
        file.Write(tempPlayerVersion);
    }
}
