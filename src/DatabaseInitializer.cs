/*
 * Triggers database loading. StartLoading either runs the manager's remote database check as a
 * coroutine or loads local instruction data at once. Update waits until the manager reports it is
 * initialised, then loads from instructions one time.
 */
using UnityEngine;

public class DatabaseInitializer : MonoBehaviour {
	public bool UseOnlyLocalDatabase = false;
	/// <summary>
	/// This flag is static, so the Update load runs once per process, shared by every instance.
	/// </summary>
	private static bool databaseLoaded = false;
	private static DatabaseInitializer sInstance;
	public static DatabaseInitializer Instance
	{
		get { return sInstance; }
		private set { sInstance = value; }
	}
	// Use this for initialization
	void Start () {
		Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
		// Local-only mode marks loading as done here, because StartLoading already loaded the
		// local data directly.
		if(UseOnlyLocalDatabase) {
			databaseLoaded = true;
		}
		
		if (!DatabaseManager.Instance.IsInited())
			return;
		
		if( !databaseLoaded )
		{
			DatabaseManager.Instance.LoadDatabaseFromInstruction("Instructions", "Data", UseOnlyLocalDatabase ? string.Empty : "databases");
				
		}
		
		databaseLoaded = true;
	}
	
	public void StartLoading()
	{
		if( !UseOnlyLocalDatabase )
		{
			StartCoroutine(DatabaseManager.Instance.CheckDatabases());
		}
		else
		{
			DatabaseManager.Instance.LoadDatabaseFromInstruction("Instructions", "Data", UseOnlyLocalDatabase ? string.Empty : "databases");
			
		}
		
	}

	public static bool FinishedLoading()
	{
		// Start must have set Instance before this is called.
		return Instance.UseOnlyLocalDatabase || DatabaseManager.Instance.IsInited();
	}
}
