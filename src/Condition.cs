using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One test against a trigger's value, name or name list. Once met, it stays met until Reset is
/// called. Once destroyed, it always fails.
/// </summary>
public class Condition 
{
	public enum eConditionType
	{
		eTriggerValue,	//the trigger value is the criteria, name is not checked
		eTriggerValueAndName,	//both trigger value and name
		eNameList,		//name list is compared to list passed in in achievement
		/// <summary>
		/// No check is done for this type, so a condition of this type is never met.
		/// </summary>
		eTargetKillList,
	}
	
	public enum eCompareType
	{
		eEqualsLimit,	//limit is the criteria
		eLessThanEqualLimit,
		eGreaterThanEqualLimit,
		eLessThanLimit,
		eGreaterThanLimit,
		eEqualsNameList,	//all names in the achievement name list must be in the list passed in
		eEqualsName,		//all names in the list passed in must equal the name, and there must be at least one
		eEqualsLimitAndName,	//both limit and name param are checked against the table
		eNameListHasKey,
	}
	
	public enum eCompletionType
	{
		eStayComplete,
		eReset,
		eDestroy,
	}
	
	private int m_ConditionID;
	
	private eConditionType m_ConditionType;
	private eCompareType m_CompareType;
	private eCompletionType m_CompletionType;
	
	private float m_Limit;
	
	private string m_Name;
	
	private List<string> m_NameList;
	
	private bool m_ConditionMet;
	private bool m_Destroyed;
	
    /// <summary>
    /// Creates the Condition record with the given data
    /// </summary>
    /// <param name="conditionID">
    /// A int
    /// </param>
    /// <param name="conditionType">
    /// A eConditionType
    /// </param>
    /// <param name="compareType">
    /// A eCompareType
    /// </param>
    /// <param name="completionType">
    /// A eCompletionType
    /// </param>
    /// <param name="limit">
    /// A float
    /// </param>
    /// <param name="name">
    /// A string
    /// </param>
	public Condition( int conditionID, eConditionType conditionType, eCompareType compareType, eCompletionType completionType, float limit, string name )
	{
		m_ConditionID = conditionID;
		m_ConditionType = conditionType;
		m_CompareType = compareType;
		m_CompletionType = completionType;
		m_Limit = limit;
		m_Name = name;
		m_NameList = null;
		m_ConditionMet = false;
		m_Destroyed = false;
	}
	
    /// <summary>
    /// Creates the Condition record with the given data
    /// </summary>
    /// <param name="conditionID">
    /// A int
    /// </param>
    /// <param name="conditionType">
    /// A eConditionType
    /// </param>
    /// <param name="compareType">
    /// A eCompareType
    /// </param>
    /// <param name="completionType">
    /// A eCompletionType
    /// </param>
    /// <param name="limit">
    /// A float
    /// </param>
    /// <param name="name">
    /// A string
    /// </param>
    /// <param name="nameList">
    /// A list of strings
    /// </param>
	public Condition( int conditionID, eConditionType conditionType, eCompareType compareType, eCompletionType completionType, float limit, string name, List<string> nameList )
	{
		m_ConditionID = conditionID;
		m_ConditionType = conditionType;
		m_CompareType = compareType;
		m_CompletionType = completionType;
		m_Limit = limit;
		m_Name = name;
		m_NameList = nameList;
		m_ConditionMet = false;
		m_Destroyed = false;
	}
	
	public int ConditionID
	{
		get
		{
			return m_ConditionID;
		}
	}
	
	public bool ConditionMet
	{
		get
		{
			return m_ConditionMet;
		}
		set
		{
			m_ConditionMet = value;
		}
	}
	
	public eConditionType ConditionType
	{
		get
		{
			return m_ConditionType;
		}
	}
	
	public eCompareType CompareType
	{
		get
		{
			return m_CompareType;
		}
	}
	
	public eCompletionType CompletionType
	{
		get
		{
			return m_CompletionType;
		}
	}
	
	public bool Destroyed
	{
		get
		{
			return m_Destroyed;
		}

        set
        {
            m_Destroyed = value;
        }
	}

    /// <summary>
    /// Resets the results for this Condition
    /// </summary>
	public void Reset()
	{
		m_ConditionMet = false;
		m_Destroyed = false;
	}
	
    /// <summary>
    /// Performs the check
    /// </summary>
    /// <param name="variable">
    /// A float
    /// </param>
    /// <param name="name">
    /// A string
    /// </param>
    /// <param name="nameList">
    /// A list of strings
    /// </param>
    /// <returns>
    /// A bool
    /// </returns>
	public bool CheckCondition( float variable, string name, List<string> nameList )
	{
		if( m_Destroyed )
		{
			return false;
		}
		
		// Once met, a condition stays latched, so later values that fail the test do not undo it.
		if( m_ConditionMet )
		{
			return true;
		}

		switch( m_ConditionType )
		{
			case eConditionType.eTriggerValue:
				if( Compare( variable ) )
				{
					m_ConditionMet = true;
				}
				break;
			case eConditionType.eTriggerValueAndName:
				// The name must match exactly, with case counted, before the value is compared.
				if( (name == m_Name ) && Compare( variable ) )
				{
					m_ConditionMet = true;
				}
				break;
			case eConditionType.eNameList:
				if( CompareNameList( nameList ) )
				{
					m_ConditionMet = true;
				}
				break;
			case eConditionType.eTargetKillList:
				break;
		}
		
		return m_ConditionMet;
	}
	
    /// <summary>
    /// Compare name lists
    /// </summary>
    /// <param name="nameList">
    /// A list of strings
    /// </param>
    /// <returns>
    /// A bool
    /// </returns>
	bool CompareNameList( List<string> nameList )
	{
		// Only eEqualsNameList and eEqualsName are handled here. Any other compare type on a name
		// list condition is never met.
		if( null == m_NameList || null == nameList )
		{
			return false;
		}
		
		switch( m_CompareType )
		{
			case eCompareType.eEqualsNameList:
				return EqualsNameList( nameList, true );
			case eCompareType.eEqualsName:
				return EqualsName( nameList );
			default:
				break;
		}
		
		return false;
	}
	
    /// <summary>
    /// Compares a hash
    /// </summary>
    /// <param name="tbl">
    /// A Hashtable
    /// </param>
    /// <returns>
    /// A bool
    /// </returns>
	bool CompareHash( Hashtable tbl )
	{
		if( null == tbl )
		{
			return false;
		}
		
		switch( m_CompareType )
		{
			case eCompareType.eEqualsLimitAndName:
				return HashTblEqualsLimitAndName( tbl );
			case eCompareType.eNameListHasKey:
				return HashTblNameListHasKey( tbl );
			default:
				break;
		}
		
		return false;
	}
	
    /// <summary>
    /// Compares two numbers
    /// </summary>
    /// <param name="variable">
    /// A float
    /// </param>
    /// <returns>
    /// A bool
    /// </returns>
	bool Compare( float variable )
	{
		switch( m_CompareType )
		{
			case eCompareType.eEqualsLimit:
				// Exact float equality, so a computed value such as 0.1f+0.2f may miss a limit of
				// 0.3.
				return ( m_Limit == variable );
			case eCompareType.eLessThanEqualLimit:
				return ( variable <= m_Limit );
			case eCompareType.eGreaterThanEqualLimit:
				return ( variable >= m_Limit );
			case eCompareType.eLessThanLimit:
				return ( variable < m_Limit );
			case eCompareType.eGreaterThanLimit:
				return ( variable > m_Limit );
			default:
				break;
		}
		
		return false;
	}
	
    /// <summary>
    /// Checks to see if all Hashtable keys are in the name list
    /// </summary>
    /// <param name="tbl">
    /// A Hashtable
    /// </param>
    /// <returns>
    /// A bool
    /// </returns>
	bool HashTblNameListHasKey( Hashtable tbl )
	{
		if( null == tbl || null == m_NameList )
		{
			return false;
		}
		
		List<string> tempList = new List<string>( m_NameList.Count );
		
		for( int i = 0; i < m_NameList.Count; ++i )
		{
			tempList.Add( m_NameList[i] );
		}
		
		foreach( DictionaryEntry entry in tbl )
		{
			string keyStr = string.Empty;
			
			try
			{
				keyStr = Convert.ToString( entry.Key );
			}
			catch
			{
				return false;
			}
			
			bool foundKey = false;
			
			for( int i = 0; i < tempList.Count; ++i )
			{
				if( keyStr == tempList[i] )
				{
					foundKey = true;
					break;
				}
			}
			
			if( !foundKey )
			{
				return false;
			}
		}
		
		return true;
	}
	
    /// <summary>
    /// Equals limit and name
    /// </summary>
    /// <param name="tbl">
    /// A Hashtable
    /// </param>
    /// <returns>
    /// A bool
    /// </returns>
	bool HashTblEqualsLimitAndName( Hashtable tbl )
	{
		if( null == tbl )
		{
			return false;
		}
		
		// Throws if m_Name is null, because Hashtable does not accept null keys.
		if( !tbl.ContainsKey( m_Name ) )
		{
			return false;
		}
		
		try
		{
			// A value that cannot be converted to a float counts as a mismatch rather than an
			// error.
			float tempFlt = Convert.ToSingle( tbl[ m_Name ] );
			return ( tempFlt == m_Limit );
		}
		catch
		{
		}
		
		return false;
	}
	
    /// <summary>
    /// Checks to see that all elements in nameList are m_Name
    /// </summary>
    /// <param name="nameList">
    /// A list of strings
    /// </param>
    /// <returns>
    /// A bool
    /// </returns>
	bool EqualsName( List<string> nameList )
	{
		// An empty list fails, so at least one name is needed.
		if( nameList.Count <= 0 )
		{
			return false;
		}
		
		for( int i = 0; i < nameList.Count; ++i )
		{
			if( nameList[i] != m_Name )
			{
				return false;
			}
		}
		
		return true;
	}
	
    /// <summary>
    /// This function takes a list of names and removes them from the achievement name list, 
    /// so that all of the names in the achievement name list must be in the list, possibly more
    /// </summary>
    /// <param name="nameList">
    /// A list of strings
    /// </param>
    /// <param name="leftovers">
    /// A bool
    /// </param>
    /// <returns>
    /// A bool
    /// </returns>
	bool EqualsNameList( List<string> nameList, bool leftovers )
	{
		if( null == nameList || null == m_NameList )
		{
			return false;
		}

		List<string> tempList = new List<string>( m_NameList.Count );

		for( int i = 0; i < m_NameList.Count; ++i )
		{
			tempList.Add( m_NameList[i] );
		}
		
		for( int i = 0; i < nameList.Count; ++i )
		{
			//check to see if there are any names left in achievement
			//to check before checking next name in list
			if( !leftovers && (tempList.Count <= 0) )
			{
				return false;
			}
			
			//find out if the name is in the achievement name list, and remove
			//the first reference to it found there
			int index = -1;
			for( int j = 0; j < tempList.Count; ++j )
			{
				if( nameList[i] == tempList[j] )
				{
					index = j;
					break;
				}
			}
			
			if( index != -1 )
			{
				tempList.RemoveAt( index );
			}
		}
		
		return ( tempList.Count == 0 );
	}
}
