/// <summary>
/// Indices of StatsManager's stats; the order must match StatsManager.PP_Stat_Names (and
/// mStatTypes), the PlayerPrefs key each stat is saved under.
/// </summary>
public enum StatNames
{
    eRacesWon = 0,
    eRacesWonChamp,
    eRacesWonUnranked,
    eRacesWonRanked,
    eBestQuarterTime,
    eBestHalfTime,
    eTotalCashEarned,
    eCarsOwned,
    eTotalSCEarned,
    eWageredSC,
    eUpgrades,
    ePlayTime,
    eGarageTime,
    ePerfectStarts,
    ePerfectShifts,
    eSoftCurrency,
    eHardCurrency,
    ePlayerRating,
    WorldChampCountryID
}
