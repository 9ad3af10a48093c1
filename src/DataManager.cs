/*
 * Handles lifetime of app of data loading and saving.
 */

/*
 * Singleton interface for data.
 */
public class DataManager
{
	/// <summary>
	/// Created on the first read of Instance, which also runs Initialize, so every accessor below
	/// assumes the handlers exist.
	/// </summary>
	private static DataManager sInstance = null;

	public static DataManager Instance
	{
		get
		{
			if ( sInstance == null )
			{
				sInstance = new DataManager();
				sInstance.Initialize();
			}

			return sInstance;
		}
	}

	private bool bInitialized = false;

	private SettingsHandler settings = null;

	private PlayerCarsHandler playerCars = null;

	private DataCars cars = null;

	private ProgressionManager progressManager;
	private TorqueManager torqueManager;
	private StatsManager statsManager;
	
	private Achievements achievementManager;

	private GhostManager ghostManager;

	private InfoGuideManager infoGuideManager;

	/// <summary>
	/// A directly constructed instance keeps every field null, because Initialize is private and
	/// runs only through Instance.
	/// </summary>
	public DataManager()
	{

	}
	
	/// <summary>
	/// The bInitialized guard makes a second call do nothing. Handlers are built and the other
	/// singletons fetched before the two loads, because LoadPlayerCars uses playerCars and
	/// LoadAchievements uses achievementManager.
	/// </summary>
	private void Initialize()
	{
		if ( !bInitialized )
		{
			settings = new SettingsHandler();

			playerCars = new PlayerCarsHandler();

			cars = new DataCars();
			
			progressManager = ProgressionManager.Instance;
			
			torqueManager = TorqueManager.Instance;
			
			statsManager = StatsManager.Instance;

			achievementManager = Achievements.Instance;

			ghostManager = GhostManager.Instance;

			infoGuideManager = InfoGuideManager.Instance;
			
			LoadPlayerCars();
			
			LoadAchievements();

			bInitialized = true;
		}
	}

	public bool IsMusicOn()
	{
		// Indexes the stored flag array by the position of the Music setting.
		return settings.GetData().settings[ (int)Constants.eSettings.Music ];
	}
	
	public DataSettings LoadSettings()
	{
		return settings.Load();
	}
	
	public DataSettings SaveSettings( DataSettings update )
	{
		return settings.Save( update );
	}

	public void LoadPlayerCars()
	{
		playerCars.Load();
	}
	
	public void SavePlayerCars()
	{
		playerCars.Save();
	}
	
	public TorqueManager GetTorqueManager()
	{
		return torqueManager;
	}
	
	public DataPlayerCars GetPlayerCars()
	{
		return playerCars.GetData();
	}
	
	public DataCars GetCars()
	{
		return cars;
	}
	
	public ProgressionManager GetProgressionManager()
	{
		return progressManager;
	}
	
	public StatsManager GetStatsManager()
	{
		return statsManager;
	}
	
	/// <summary>
	/// Stats and achievements are saved only when these methods are called, since Initialize loads
	/// but never saves.
	/// </summary>
	public void SaveStats() {
		statsManager.Save();
	}

	public void LoadStats() {
		statsManager.Load();
	}
	
	public void SaveAchievements() {
		achievementManager.SaveFile();
	}
	
	public void LoadAchievements() {
		achievementManager.LoadFile();
	}

	public GhostManager GetGhostManager()
	{
		return ghostManager;
	}

	public InfoGuideManager GetInfoGuideManager()
	{
		return infoGuideManager;
	}
}
