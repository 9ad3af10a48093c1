using UnityEngine;

/// <summary>
/// Stores five on/off game settings in the "Settings" save file as one int each.
/// </summary>
public class SettingsHandler : IGameFile
{
    DataSettings settingsData;
    GameFile file;

    public SettingsHandler()
    {
        Initialize();
    }

    /// <summary>
    /// Initializes the settings data handler
    /// </summary>
    public void Initialize()
    {
        settingsData = new DataSettings();
        file = new GameFile(ResourceUtils.GetVersionedWritePath("Settings.sav", "Saves"));
        file.RegisterInterface(this);
    }

    /// <summary>
    /// Loads the settings data from the save file
    /// </summary>
    /// <returns>Stored settings data</returns>
    public DataSettings Load()
    {
        if(file != null)
            file.LoadFile();

        return new DataSettings(settingsData);
    }

    /// <summary>
    /// Saves the settings data to the save file
    /// </summary>
    /// <param name="update">Settings data to store</param>
    /// <returns>Updated settings data</returns>
    public DataSettings Save(DataSettings update)
    {
        // Replaces the stored data before SaveFile, because Write serializes settingsData, not the
        // argument.
        settingsData = new DataSettings(update);

        if (file != null)
            file.SaveFile();

        return new DataSettings(settingsData);
    }

    /// <summary>
    /// Returns the current stored settings data
    /// </summary>
    /// <returns>Returns the current stored settings data</returns>
    public DataSettings GetData()
    {
        return new DataSettings(settingsData);
    }

    /// <summary>
    /// Returns this data handlers unique file ID
    /// </summary>
    /// <returns>File ID</returns>
    public string FileID()
    {
        return "Settings";
    }

    /// <summary>
    /// Reads in this handlers data from the game file
    /// </summary>
    /// <param name="file">Game file to read from</param>
    public void Read(GameFile.GameFileReader file)
    {
        // There is no version header, so the count of 5 and the order must match Write; any value
        // other than 1 reads as false.
        for (int i = 0; i < 5; ++i)
        {
            settingsData.settings[i] = file.ReadInt() == 1 ? true : false;
        }
    }

    /// <summary>
    /// Writes out the current handler data to the game file
    /// </summary>
    /// <param name="file">Game file to write to</param>
    public void Write(GameFile.GameFileWriter file)
    {
        for (int i = 0; i < 5; ++i)
        {
            // Written as 1 or 0 to match the check in Read.
            if(settingsData.settings[i])
            {
                file.Write(1);
            }
            else
            {
                file.Write(0);
            }
        }
    }
}
