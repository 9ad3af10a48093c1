/// <summary>
/// One row of the ranked standings: a driver, the car raced and the quarter or half mile time
/// (0 means the driver did not finish that distance). The player's own row is marked so the
/// race result can be written into it (LastRaceInformation.SetPlayerTimesRanked).
/// </summary>
public class RankedResult
{
    public string playerName;
    public string carID;
    public int[] colors;
    public float quarterRaceTime;
    public float halfRaceTime;
    public int rating;
    public bool isPlayer;

    public RankedResult()
    {
    }

    public RankedResult(RankedResult other)
    {
        Initialize(other.playerName, other.carID, other.colors == null ? null : (int[])other.colors.Clone(), other.quarterRaceTime, other.halfRaceTime, other.rating, other.isPlayer);
    }

    public void Initialize(string playerName, string carID, int[] colors, float quarterTime, float halfTime, int proRating, bool isPlayer)
    {
        this.playerName = playerName;
        this.carID = carID;
        this.colors = colors;
        quarterRaceTime = quarterTime;
        halfRaceTime = halfTime;
        rating = proRating;
        this.isPlayer = isPlayer;
    }
}
