using UnityEngine;

/// <summary>
/// One column of a database sheet: its name from the sheet's header row.
/// </summary>
public class CSVTypeInfo
{
	public string colName;
	
	public CSVTypeInfo( string name )
	{
		colName = name;
	}
}
