using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MTools;

/// <summary>
/// The game's sheet database. An instruction file (Sheet, File, Timestamp rows) lists the sheets;
/// each sheet is a CSV file whose header row names the columns. Cells are kept as text and read
/// through MObject (valueAsInt, valueAsFloat, valueAsString).
/// </summary>
public class DatabaseManager
{
	static DatabaseManager sInstance;
	
	public static DatabaseManager Instance
	{
		get
		{
			if( sInstance == null )
				sInstance = new DatabaseManager();
			
			return sInstance;
		}
	}
	
	Dictionary<string, SheetInfo> mInfo = new Dictionary<string, SheetInfo>();
	Dictionary<string, List<string[]>> mRows = new Dictionary<string, List<string[]>>();
	bool mIsInited = false;
	
	/// <summary>
	/// True once a database has been loaded.
	/// </summary>
	public bool IsInited() { return mIsInited; }
	
	/// <summary>
	/// There is no update server: a copy placed under the save folder's remote database folder
	/// stands for a downloaded update and is preferred, file by file, over the shipped sheets.
	/// </summary>
	public IEnumerator CheckDatabases()
	{
		yield return null;
		
		LoadDatabaseFromInstruction( "Instructions", "Data", Constants.LocalDatabasePath );
	}
	
	/// <summary>
	/// Reads "instructions".csv and every sheet it lists, each from remoteFolder when a copy is
	/// there, else from dataFolder. A missing instruction file leaves the database as it was.
	/// </summary>
	public void LoadDatabaseFromInstruction( string instructions, string dataFolder, string remoteFolder )
	{
		List<string[]> instructionRows = ReadCSV( instructions + ".csv", dataFolder, remoteFolder );
		
		if( instructionRows == null || instructionRows.Count == 0 )
		{
			Debug.LogError( "DatabaseManager: no instruction file " + instructions );
			return;
		}
		
		int sheetCol = System.Array.IndexOf( instructionRows[0], "Sheet" ), fileCol = System.Array.IndexOf( instructionRows[0], "File" ), timeCol = System.Array.IndexOf( instructionRows[0], "Timestamp" );
		
		mInfo.Clear();
		mRows.Clear();
		
		for( int i = 1; i < instructionRows.Count; ++i )
		{
			string[] line = instructionRows[i];
			List<string[]> rows = ReadCSV( line[fileCol], dataFolder, remoteFolder );
			
			if( rows == null || rows.Count == 0 )
			{
				Debug.LogError( "DatabaseManager: sheet file missing: " + line[fileCol] );
				continue;
			}
			
			SheetInfo info = new SheetInfo();
			info.timestamp = timeCol >= 0 && timeCol < line.Length ? line[timeCol] : string.Empty;
			info.typeInfo = new CSVTypeInfo[rows[0].Length];
			
			for( int c = 0; c < info.typeInfo.Length; ++c )
				info.typeInfo[c] = new CSVTypeInfo( rows[0][c] );
			
			rows.RemoveAt( 0 );
			info.numCol = info.typeInfo.Length;
			info.numRow = rows.Count;
			
			mInfo[line[sheetCol]] = info;
			mRows[line[sheetCol]] = rows;
		}
		
		mIsInited = true;
	}
	
	/// <summary>
	/// An unknown sheet gives an empty SheetInfo (no rows, no columns).
	/// </summary>
	public SheetInfo GetSheetInfo( string sheet )
	{
		SheetInfo info;
		
		if( !mInfo.TryGetValue( sheet, out info ) )
		{
			Debug.LogError( "DatabaseManager: unknown sheet " + sheet );
			info.typeInfo = new CSVTypeInfo[0];
		}
		
		return info;
	}
	
	public string GetSheetTimestamp( string sheet )
	{
		return GetSheetInfo( sheet ).timestamp;
	}
	
	/// <summary>
	/// The row's cells in column order, one MObject each; missing trailing cells read as "".
	/// </summary>
	public MArray GetEntireRow( string sheet, int row )
	{
		int numCol = GetSheetInfo( sheet ).numCol;
		string[] cells = mRows[sheet][row];
		MArray result = new MArray( numCol );
		
		for( int c = 0; c < numCol; ++c )
			result.addObject( new MObject( c < cells.Length ? cells[c] : string.Empty ) );
		
		return result;
	}
	
	/// <summary>
	/// One entry per row: the row's first cell, its ID.
	/// </summary>
	public MArray GetAllRowID( string sheet )
	{
		List<string[]> rows;
		MArray result = new MArray();
		
		if( mRows.TryGetValue( sheet, out rows ) )
		{
			foreach( string[] cells in rows )
				result.addObject( new MObject( cells.Length > 0 ? cells[0] : string.Empty ) );
		}
		
		return result;
	}
	
	static List<string[]> ReadCSV( string file, string dataFolder, string remoteFolder )
	{
		byte[] bytes = string.IsNullOrEmpty( remoteFolder ) ? null : ResourceUtils.GetVersionedFileBytes( file, remoteFolder );
		
		if( bytes == null )
			bytes = ResourceUtils.GetVersionedFileBytes( file, dataFolder );
		
		return bytes == null ? null : ParseCSV( Encoding.UTF8.GetString( bytes ).TrimStart( '\uFEFF' ) );
	}
	
	/// <summary>
	/// Comma separated, fields in double quotes may hold commas, line breaks and "" for a quote.
	/// Empty lines are skipped.
	/// </summary>
	static List<string[]> ParseCSV( string text )
	{
		List<string[]> lines = new List<string[]>();
		List<string> cells = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		
		for( int i = 0; i <= text.Length; ++i )
		{
			char ch = i < text.Length ? text[i] : '\n';
			
			if( quoted )
			{
				if( ch == '"' && i + 1 < text.Length && text[i + 1] == '"' )
				{
					cell.Append( '"' );
					++i;
				}
				else if( ch == '"' )
				{
					quoted = false;
				}
				else if( i < text.Length )
				{
					cell.Append( ch );
				}
			}
			else if( ch == '"' )
			{
				quoted = true;
			}
			else if( ch == ',' )
			{
				cells.Add( cell.ToString() );
				cell.Length = 0;
			}
			else if( ch == '\n' )
			{
				cells.Add( cell.ToString() );
				cell.Length = 0;
				
				if( cells.Count > 1 || cells[0].Length > 0 )
					lines.Add( cells.ToArray() );
				
				cells.Clear();
			}
			else if( ch != '\r' )
			{
				cell.Append( ch );
			}
		}
		
		return lines;
	}
}
