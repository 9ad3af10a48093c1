/*
 * Persistent information of settings on user's device.
 */
public class DataSettings
{
	public bool[] settings = new bool[(int)Constants.eSettings.NumSettings];

	/// <summary>
	/// Element-wise copy, so the new object shares no array with the source.
	/// </summary>
	public DataSettings( DataSettings data )
	{
		for ( int i = 0; i < (int)Constants.eSettings.NumSettings; ++i )
		{
			settings[ i ] = data.settings[ i ];
		}
	}

	public DataSettings()
	{
		for ( int i = 0; i < (int)Constants.eSettings.NumSettings; ++i )
		{
			// SETTINGS_DEFAULT must have at least NumSettings entries.
			settings[ i ] = Constants.SETTINGS_DEFAULT[ i ];
		}
	}
}
