using UnityEngine;

/// <summary>
/// The car the player races with. Its ID is kept in PlayerPrefs, so the choice survives restarts;
/// null means no car is selected. Car and CarData resolve that ID through DataManager.
/// </summary>
public static class PlayerInfo
{
    public static string SelectedCarID
    {
        get
        {
            string id = PlayerPrefs.GetString(Constants.PlayerSelectedCarID, null);
            return string.IsNullOrEmpty(id) ? null : id;
        }
        set
        {
            PlayerPrefs.SetString(Constants.PlayerSelectedCarID, value ?? string.Empty);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The owned car (upgrades, tuning, colours), or null when the selected car is not owned.
    /// </summary>
    public static PlayerCar Car
    {
        get
        {
            string id = SelectedCarID;
            return id == null ? null : DataManager.Instance.GetPlayerCars().GetCar(id);
        }
    }

    /// <summary>
    /// The sheet data of the selected car.
    /// </summary>
    public static DataCar CarData
    {
        get
        {
            string id = SelectedCarID;
            return id == null ? null : DataManager.Instance.GetCars().GetCar(id);
        }
    }
}
