/// <summary>
/// Bit flags of StatsManager.PlayerStateSettings (saved in PlayerPrefs): INFINITE_MONEY is the
/// infinite hard currency (SC) pack, INFINITE_SOFT_MONEY the infinite cash pack.
/// </summary>
public enum PlayerStateSettingsEnum
{
    INFINITE_MONEY = 1 << 0,
    INFINITE_SOFT_MONEY = 1 << 1
}
