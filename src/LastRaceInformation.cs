using UnityEngine;

/// <summary>
/// Carries one race from the screen that sets it up (race type, distance, rewards, opponent) through
/// the race, which stores its outcome here, to the results screen. Ranked races also carry the
/// standings of the lobby.
/// </summary>
public class LastRaceInformation
{
    /// <summary>
    /// CAREER is the world championship: WorldChampionshipsPanel starts its races as WORLD and
    /// GameResultsPanel applies the championship rules (the level advances on a win, no retry,
    /// boss achievements) to CAREER, so both names are the same race type.
    /// </summary>
    public enum RACE_TYPE
    {
        NONE,
        CAREER,
        WORLD = CAREER,
        WORLD_RECORD,
        RANKED,
        UNRANKED,
        FRIEND,
        DEBUG
    }

    private static LastRaceInformation sInstance;

    public static LastRaceInformation Instance
    {
        get
        {
            if (sInstance == null)
                sInstance = new LastRaceInformation();
            return sInstance;
        }
    }

    // Set-up
    public RACE_TYPE m_eRaceType;
    public int m_iRaceDistIndex;
    /// <summary>Race length as a fraction of a mile (Constants.RACE_LENGTH_TABLE).</summary>
    public float m_fRaceLength
    {
        get { return Constants.RACE_LENGTH_TABLE[Mathf.Clamp(m_iRaceDistIndex, 0, Constants.RACE_LENGTH_TABLE.Length - 1)]; }
    }
    public int m_iHardReward;
    public int m_iSoftReward;
    public bool m_bWagerRace;
    public AICarData m_aiCar;
    public ChampProgression m_worldChampProgression;
    public bool m_bSingleCarRace;
    public bool m_bReplaying;
    public int m_iPlayerCarClass;
    public bool isMetric { get; set; }

    // Outcome
    public float m_fPlayerTime;
    public float m_fOpponentTime;
    public bool m_bSettingDialInTime;
    public bool m_bPlayerWon;
    public bool m_bPlayerTied;
    public bool m_bRedLighted;
    public bool m_bEnemyRedLighted;
    public int m_iPerfectShifts;
    public int m_iGreatShifts;
    public int m_iShiftCounter;
    public string m_sOpponentName;
    public bool m_bOverpowered;
    public float m_fPlayerReaction;
    public float m_fPlayerElapsed;
    public float m_fEnemyReaction;
    public float m_fEnemyElapsed;
    public float m_fMaxSpeed;
    public float m_fZeroToSixty;
    public float m_fZeroToHundred;
    public float m_fZeroToHundredKPH;
    public float m_fZeroToHundredSixtyKPH;
    public float m_fQuarterMile;
    public float m_fHalfMile;

    // Ranked lobby
    public float[] m_fOpponentRatings;
    public float[] m_fOpponentQuarterTimesRanked;
    public float[] m_fOpponentHalfTimesRanked;
    public RankedResult[] m_pResults;

    private LastRaceInformation()
    {
        Clear();
    }

    public void Clear()
    {
        m_eRaceType = RACE_TYPE.NONE;
        m_iRaceDistIndex = 0;
        m_iHardReward = 0;
        m_iSoftReward = 0;
        m_bWagerRace = false;
        m_aiCar = null;
        m_worldChampProgression = null;
        m_bSingleCarRace = false;
        m_bReplaying = false;
        m_iPlayerCarClass = 0;
        isMetric = false;
        SetData(0f, 0f, false, 0f, 0f, false, false, false, false, false, 0, 0, 0, string.Empty, false);
        SetSpecificTimes(0f, 0f, 0f, 0f);
        SetSpeedStats(0f, 0f, 0f, 0f, 0f, 0f, 0f);
        SetRankedInfo(new float[10], new float[10], new float[10]);
        m_pResults = new RankedResult[0];
    }

    public void SetRaceInfo(RACE_TYPE type, int raceDistIndex, int hardReward, int softReward, AICarData aiCar)
    {
        SetRaceInfo(type, raceDistIndex, hardReward, softReward, false, aiCar, null);
    }

    public void SetRaceInfo(RACE_TYPE type, int raceDistIndex, int hardReward, int softReward, AICarData aiCar, ChampProgression champProgression)
    {
        SetRaceInfo(type, raceDistIndex, hardReward, softReward, false, aiCar, champProgression);
    }

    public void SetRaceInfo(RACE_TYPE type, int raceDistIndex, int hardReward, int softReward, bool wagerRace, AICarData aiCar)
    {
        SetRaceInfo(type, raceDistIndex, hardReward, softReward, wagerRace, aiCar, null);
    }

    /// <summary>
    /// A new race is not a replay and has an opponent unless SetSingleCarRace follows. The ranked
    /// standings, set before the race, are kept.
    /// </summary>
    private void SetRaceInfo(RACE_TYPE type, int raceDistIndex, int hardReward, int softReward, bool wagerRace, AICarData aiCar, ChampProgression champProgression)
    {
        m_eRaceType = type;
        m_iRaceDistIndex = raceDistIndex;
        m_iHardReward = hardReward;
        m_iSoftReward = softReward;
        m_bWagerRace = wagerRace;
        m_aiCar = aiCar;
        m_worldChampProgression = champProgression;
        m_bSingleCarRace = false;
        m_bReplaying = false;
    }

    public void SetSingleCarRace(bool singleCar)
    {
        m_bSingleCarRace = singleCar;
    }

    public void SetCarClasses(int playerCarClass)
    {
        m_iPlayerCarClass = playerCarClass;
    }

    /// <summary>
    /// The outcome, in GamePanel's order: total times (reaction + elapsed), bracket race with
    /// each car's distance from its dial-in, dial-in run, won, tied, red-lighted (disqualified),
    /// opponent red-lighted, shift counts, opponent name, and whether the car slipped past 2nd gear.
    /// </summary>
    public void SetData(float playerTime, float opponentTime, bool bracketRace, float enemyDialInDiff, float playerDialInDiff, bool settingDialInTime, bool playerWon, bool playerTied, bool redLighted, bool enemyRedLighted, int perfectShifts, int greatShifts, int shiftCounter, string opponentName, bool overpowered)
    {
        m_fPlayerTime = playerTime;
        m_fOpponentTime = opponentTime;
        m_bSettingDialInTime = settingDialInTime;
        m_bPlayerWon = playerWon;
        m_bPlayerTied = playerTied;
        m_bRedLighted = redLighted;
        m_bEnemyRedLighted = enemyRedLighted;
        m_iPerfectShifts = perfectShifts;
        m_iGreatShifts = greatShifts;
        m_iShiftCounter = shiftCounter;
        m_sOpponentName = opponentName;
        m_bOverpowered = overpowered;
    }

    public void SetSpecificTimes(float playerReaction, float playerElapsed, float enemyReaction, float enemyElapsed)
    {
        m_fPlayerReaction = playerReaction;
        m_fPlayerElapsed = playerElapsed;
        m_fEnemyReaction = enemyReaction;
        m_fEnemyElapsed = enemyElapsed;
    }

    /// <summary>
    /// Top speed in m/s and the split times in seconds.
    /// </summary>
    public void SetSpeedStats(float maxSpeed, float zeroToSixty, float zeroToHundred, float zeroToHundredKPH, float zeroToHundredSixtyKPH, float quarterMile, float halfMile)
    {
        m_fMaxSpeed = maxSpeed;
        m_fZeroToSixty = zeroToSixty;
        m_fZeroToHundred = zeroToHundred;
        m_fZeroToHundredKPH = zeroToHundredKPH;
        m_fZeroToHundredSixtyKPH = zeroToHundredSixtyKPH;
        m_fQuarterMile = quarterMile;
        m_fHalfMile = halfMile;
    }

    public void SetRankedInfo(float[] opponentRatings, float[] opponentQuarterTimes, float[] opponentHalfTimes)
    {
        m_fOpponentRatings = opponentRatings;
        m_fOpponentQuarterTimesRanked = opponentQuarterTimes;
        m_fOpponentHalfTimesRanked = opponentHalfTimes;
    }

    public void SetRankedResultsInfo(RankedResult[] results)
    {
        m_pResults = results ?? new RankedResult[0];
    }

    /// <summary>
    /// Writes the player's race time into the player's row of the standings.
    /// </summary>
    public void SetPlayerTimesRanked(float quarterTime, float halfTime)
    {
        foreach (RankedResult result in m_pResults)
        {
            if (result != null && result.isPlayer)
            {
                result.quarterRaceTime = quarterTime;
                result.halfRaceTime = halfTime;
            }
        }
    }

    public void SetPlayerRatingRanked(int rating)
    {
        foreach (RankedResult result in m_pResults)
        {
            if (result != null && result.isPlayer)
                result.rating = rating;
        }
    }

    /// <summary>
    /// The prize money of a won race, in soft currency.
    /// </summary>
    public float GetRewardTotal()
    {
        return m_iSoftReward;
    }
}
