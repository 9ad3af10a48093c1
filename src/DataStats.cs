/**
 * Information about the player's general stats, such as money, ProRating, etc..
 */
public class DataStats
{
	private int Money;
	
	private int SpecialMoney;
	
	private float TimePlayed;
	
	/// <summary>
	/// The copy constructor copies nothing, so every field keeps its default of zero.
	/// </summary>
	public DataStats( DataStats data )
	{
		
	}
	
	public DataStats()
	{
	}
}
