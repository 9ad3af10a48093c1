/*
 * Reads the versioned "system" JSON file through MJson and serves its contents as a lazily created
 * singleton. The first read of Instance builds the object, and the constructor loads the file. The
 * build_settings strings go into public fields, each app_settings entry is wrapped in an ID keyed
 * by name, and the load_order and exclude_bundles arrays become string lists. The typed getters
 * find the ID and parse its raw value when first asked. Each returns a sentinel (null,
 * int.MaxValue, NaN or false) when the key, the section or a parsable value is missing.
 */
using System;
using UnityEngine;

using MTools;


public class ApplicationSettings
{

	/// <summary>
	/// ID information for a setting entry
	/// </summary>
	public class ID
	{
		/// <summary>
		/// Name of the setting as it appears in app_settings.
		/// </summary>
		private	string		mKey;
		/// <summary>
		/// Raw value from the JSON: a string, or an MDictionary or MArray for nested entries, so
		/// only the matching accessor's cast succeeds.
		/// </summary>
		private	object		mValue;
		/// <summary>
		/// Position of the entry when app_settings was enumerated; it stays -1 until SetValues
		/// runs, and IsValid relies on that.
		/// </summary>
		private	int			mIDX = -1;
		
		/// <summary>
		/// Parse caches whose initial values also mean "not parsed yet", so a value that fails to
		/// parse is parsed again on every read.
		/// </summary>
		private	int			mIntValue = int.MaxValue;
		private float		mFloatValue = float.NaN;
		
		//constructor
		public ID()
		{
		}
		
		#region ACCESSORS
		//Getters
		public	int		IDX		{ get { return mIDX; } }
		public	string	Key		{ get { return mKey; } }
		public  string	Value	{ get { return (string)mValue; } }
		
		//If this is a dictionary
		public	MDictionary	dictionary		{ get { return (MDictionary)mValue; } }
		//If this is an array
		public	MArray		array			{ get { return (MArray)mValue; } }
		#endregion
		
		//helpers
		public void SetValues( int idx, object val, string key )
		{	mIDX = idx; mKey = key; mValue = val; }
		/// <summary>
		/// An ID counts as valid only after SetValues has given it a key and an index.
		/// </summary>
		public	bool IsValid() { return mKey != null && mIDX != -1; }
		
		//Support for reading in Values.
		public	int	IntValue
		{
			get 
			{
				if( Value == null ) return int.MaxValue;
				// For example, "42" is parsed once and cached as 42, while "abc" leaves the result
				// at int.MaxValue.
				if( mIntValue == int.MaxValue && !int.TryParse( Value, out mIntValue ) ) 
				{
					mIntValue = int.MaxValue;
				}
				return mIntValue;
			}
		}
		
		public float FloatValue
		{
			get
			{
				if( Value == null ) return float.NaN;
				// For example, "0.5" is cached as 0.5f, while text that does not parse stays NaN.
				if( float.IsNaN( mFloatValue ) && !float.TryParse( Value, out mFloatValue ) ) 
				{
					mFloatValue = float.NaN;
				}
				return mFloatValue;
			}
		}
		
	
	
	}
	
	/// <summary>
	/// These defaults remain when build_settings or one of its keys is absent.
	/// </summary>
	public		string		Version = "0";
	public		string		SKU = string.Empty;
	public		string		AppRevision = "0";

	/// <summary>
	/// Stays null until a file with app_settings is read, and IDWithKey returns null while it is
	/// null.
	/// </summary>
	private		MDictionary	mSettingKeys;
	private		MArray		mLoadOrder;
	private		MArray		mExcludeBundles;

	#region Singleton Implementation

	private static			ApplicationSettings     g_Instance = null;
	
	
	/// Private Constructor for Singleton
	private ApplicationSettings ()
	{

		mLoadOrder = new MArray();
		mExcludeBundles = new MArray();
	
		LoadAppSettings();
	}
	
	public MArray LoadOrder()
	{
		return mLoadOrder;
	}

	public MArray ExcludeBundles()
	{
		return mExcludeBundles;
	}

	/// Singleton Instance
	public static ApplicationSettings Instance
	{
		get
		{ 
			if( null == g_Instance ) 
			{
				// Building the instance also loads the file, so the first caller pays for the
				// read.
				g_Instance = new ApplicationSettings();
			}
			
			return g_Instance;
		}
	}	
	#endregion

	public void LoadAppSettings()
	{

		// Clearing first means a repeated call rebuilds both lists instead of appending
		// duplicates.
		mLoadOrder.clear();
		mExcludeBundles.clear();
		MDictionary dictionary = MJson.LoadVersionedJSONFile( "system", "System" );

		if ( dictionary == null )
		{
			Debug.Log("AppSettings: Error: Failed to retrieve dictionary");
			// Returning here leaves the version fields and the setting map as a previous load left
			// them.
			return;
		}
		
		MDictionary build_settings = (MDictionary)dictionary.objectWithKey("build_settings");
		MObject		build_setting = null;
		if (build_settings != null)
		{
			build_setting = (MObject)build_settings.objectWithKey("Version");
			if(build_setting != null)
			{
				Version = build_setting.valueAsString();
			}
			
			build_setting = (MObject)build_settings.objectWithKey("Sku");
			if(build_setting != null)
			{
				SKU = build_setting.valueAsString();
			}
			
			build_setting = (MObject)build_settings.objectWithKey("AppRevision");
			if(build_setting != null)
			{
				AppRevision = build_setting.valueAsString();
			}

		}
	
		MDictionary app_settings = (MDictionary)dictionary.objectWithKey("app_settings");
		if( app_settings != null )
		{
			// Keys and values are read as two arrays and paired by index, so keys[i] names
			// values[i].
			MArray keys = app_settings.allKeys();
			MArray values = app_settings.allValues();
			int count = keys.count();
			mSettingKeys = new MDictionary( count );
			for( int i = 0; i < count; i++ )
			{
				string key  = (string)keys.objectAtIndex(i);			
				MObject val = (MObject)values.objectAtIndex(i);
				ID id = new ID();
				// The unwrapped value is stored as it is, so a nested entry can later be read
				// through ID.dictionary or ID.array.
				id.SetValues( i, val.valueAsObject(), key );
				mSettingKeys.addValue_unsafe( id, key );
			}
		}
		
		MArray load_order = (MArray)dictionary.objectWithKey("load_order");
		if (load_order != null)
		{
			int load_order_count = load_order.count();
			for (int loadidx = 0; loadidx < load_order_count; loadidx++)
			{
				MObject load_order_entry = (MObject)load_order.objectAtIndex(loadidx);
				mLoadOrder.addObject(load_order_entry.valueAsString() );
			}	
		}
		

		
		// The load_order variable is reused here to walk the exclude_bundles array.
		load_order = (MArray)dictionary.objectWithKey("exclude_bundles");
		if (load_order != null)
		{
			int load_order_count = load_order.count();
			for (int loadidx = 0; loadidx < load_order_count; loadidx++)
			{
				MObject load_order_entry = (MObject)load_order.objectAtIndex(loadidx);
				mExcludeBundles.addObject(load_order_entry.valueAsString() );
			}	
		}
	}
	
	//Helpers to extract data

	public	ID	 IDWithKey( string key )
	{
		if( mSettingKeys == null || string.IsNullOrEmpty( key ) )
			return null;
		else return (ID)mSettingKeys.objectWithKey( key );
	}
	
	public	MDictionary		DictionaryWithKey( string key )
	{
		ID id = IDWithKey( key );
		if( id == null ) return null;
		else return id.dictionary;
	}
	
	public	int				IntWithKey( string key )
	{
		ID id = IDWithKey( key );
		if( id == null ) return int.MaxValue;
		else return id.IntValue;
	}
	
	public	float			FloatWithKey( string key )
	{
		ID id = IDWithKey( key );
		if( id == null ) return float.NaN;
		else return id.FloatValue;
	}
	
	public	string			StringWithKey( string key )
	{
		ID id = IDWithKey( key );
		if( id == null ) return null;
		else return id.Value;
	}
	
	public	bool			BoolWithKey( string key )
	{
		ID id = IDWithKey( key );
		if( id == null ) return false;
		else return id.IntValue != 0 && id.IntValue != int.MaxValue;
	}
}
