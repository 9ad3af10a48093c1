/*
 * Holds serializable link settings that point at a named sheet and an index into its data;
 * IsLinked needs both a non-empty SheetName and a DataDataIDX other than -1.
 */
using System;

[Serializable]
public class DatabaseLink
{
	public string SheetName;
	public string DataName;
    public SheetInfo SheetInfo;
	/// <summary>
	/// -1 means no data index is set, so IsLinked returns false.
	/// </summary>
	public short DataDataIDX = -1;
	public bool RowOrder = true;

	public DatabaseLink()
	{

	}

	public bool IsLinked()
	{
		if (!String.IsNullOrEmpty(SheetName) && DataDataIDX != -1)
		{
			return true;
		}

		return false;
	}

	public bool IsValid()
	{
		if (SheetName != null && DataName != null)
		{
			return false;
		}

		if (IsLinked())
		{
			return false;
		}

		return true;
	}
}
