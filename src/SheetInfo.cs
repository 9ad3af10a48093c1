using UnityEngine;

/// <summary>
/// Describes where one imported sheet's keys and rows lie in the shared binary data.
/// </summary>
public struct SheetInfo
{
	// index of this sheet data in the database
	public int indexInDatabase;
	
	// the absolute starting offset of the first key in the binary data
	public int keyBytesOffset;
	
	// the absolute starting offset of the first data-row in the binary data
	public int cellBytesOffset;
	
	// number of columns and rows of this sheet in the binary data
	public int numCol, numRow;
	
	public string timestamp;
	public string fileName;
	
	public CSVTypeInfo[] typeInfo;
}
