/// <summary>
/// Holds compile-time string constants used as analytics keys: event names for profile, currency,
/// upgrade, race and garage actions, followed by the parameter names listed under the containers
/// comment. Because each member is const, its value is copied into calling code at compile time, so
/// any assembly that references a changed value has to be rebuilt. The recorded key is the string
/// value, which does not always match the member name.
/// </summary>
public static class AnalyticKeys
{
	#region Profile
	/// <summary>
	/// Profile events sent when a user registers, changes name, or adds or removes a friend.
	/// </summary>
	public const string Soaring_RegisteredUser = "Soaring_Registered_User";
	public const string Soaring_UserChangedName = "Soaring_User_Changed_Name";
	public const string Soaring_UserAddedFriend = "Soaring_User_Added_Friend";
	public const string Soaring_UserRemovedFriend = "Soaring_User_Removed_Friend";
	#endregion

	#region Currency
	public const string Currency_View_Amount = "Currency_View_Amount";
	public const string Currency_Cancel_Amount = "Currency_Cancel_Amount";
	public const string Currency_Failed_Amount = "Currency_Failed_Amount";
	/// <summary>
	/// The value sent is Currency_Buy_Amount, so searches of recorded data must use this string,
	/// not the member name.
	/// </summary>
	public const string Currency_Success_Amount = "Currency_Buy_Amount";
	#endregion
	
	#region Upgrade
	public const string Upgrade_Purchase = "Upgrade_Upgrade_";
	public const string Upgrade_Sold = "Upgrade_Downgrade";
	public const string Upgrade_Tunned = "Upgrade_Tunned";
	#endregion

	public const string Game_Car_Data = "Game_Car_Data";
	/// <summary>
	/// The four world-race events send values containing Tour, not Race.
	/// </summary>
	public const string Game_World_Race_Start = "Game_World_Tour_Start";
	public const string Game_World_Race_Forfiet = "Game_World_Tour_Forfiet";
	public const string Game_World_Race_Win = "Game_World_Tour_Win";
	public const string Game_World_Race_Lose = "Game_World_Tour_Lose";
	public const string Game_World_Record_Start = "Game_World_Record_Start";
	public const string Game_World_Record_Forfiet = "Game_World_Record_Forfiet";
	public const string Game_World_Record_Win = "Game_World_Record_Win";
	public const string Game_World_Record_Lose = "Game_World_Record_Lose";
	/// <summary>
	/// Each race mode (world tour, world record, ranked, unranked, friend) has the same Start,
	/// Forfiet, Win and Lose set.
	/// </summary>
	public const string Game_Ranked_Start = "Game_Ranked_Start";
	public const string Game_Ranked_Forfiet = "Game_Ranked_Forfiet";
	public const string Game_Ranked_Win = "Game_Ranked_Win";
	public const string Game_Ranked_Lose = "Game_Ranked_Lose";
	public const string Game_Unranked_Start = "Game_Unranked_Start";
	public const string Game_Unranked_Forfiet = "Game_Unranked_Forfiet";
	public const string Game_Unranked_Win = "Game_Unranked_Win";
	public const string Game_Unranked_Lose = "Game_Unranked_Lose";
	public const string Game_Friend_Start = "Game_Friend_Start";
	public const string Game_Friend_Forfiet = "Game_Friend_Forfiet";
	public const string Game_Friend_Win = "Game_Friend_Win";
	public const string Game_Friend_Lose = "Game_Friend_Lose";
	public const string Game_Race_Wager = "Game_Race_Wager";
	public const string Game_Nitro_Used = "Game_Nitro_Used";
	public const string Game_Shifted_Gear_Up = "Game_Shifted_Gear_Up";
	public const string Game_Shifted_Gear_Down = "Game_Shifted_Gear_Down";
	
	public const string Garage_BuyCar = "Garage_BuyCar";
	public const string Garage_SellCar = "Garage_SellCar";
	public const string Garage_PaintCar = "Garage_PaintCar";
	public const string Garage_BuyTuning = "Garage_BuyTuning";
	/// <summary>
	/// Carries a Tunning prefix, not Garage, although it sits with the garage events.
	/// </summary>
	public const string Tunning_TuneCar = "Tunning_TuneCar";

	//Containers
	public const string Type_CarID = "PlayerCarID";
	/// <summary>
	/// The parameter names begin here; Type_CarID, Type_Time and Type_Pos send values with a Player
	/// prefix.
	/// </summary>
	public const string Type_OpponentCarID = "OpponentCarID";
	public const string Type_CarClassLevel = "CarClassLevel";
	public const string Type_ProRank = "ProRank";
	public const string Type_Level = "Level";
	public const string Type_Session = "Session";
	public const string Type_MatchID = "MatchID";
	public const string Type_RaceType = "RaceType";
	public const string Type_Length = "Length";
	public const string Type_Time = "PlayerTime";
	public const string Type_OpponentTime = "OpponentTime";
	public const string Type_GameID = "GameID";
	public const string Type_Amount = "Amound";
	/// <summary>
	/// Sends Time, which is a different key from Type_Time, which sends PlayerTime.
	/// </summary>
	public const string Type_CurrentTime = "Time";
	public const string Type_Distance = "Distance";
	public const string Type_Pos = "PlayerPossition";
	public const string Type_OpponentPos = "OpponentPossition";
	public const string Type_Gear = "Gear";

}
