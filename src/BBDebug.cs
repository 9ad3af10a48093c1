/*
 * Holds a lazily created debug singleton that, when BBDebugRegister reports debug as enabled,
 * loads a small binary settings file and registers debug window types by menu name. Opening a menu
 * builds a fresh window of the registered type, refills its options and shows it through a
 * BBDebugRunner on a persistent DebugMenu object. Closing either hides that window or destroys the
 * object, depending on the runner's showDebugBug flag.
 */
using UnityEngine;
using System;
using System.IO;

public class BBDebug
{
	private string mCurDebugWindowName = null;
	private bool settingsLoaded = false;
	private GameObject mDebugMenuRunner = null;
	private BBDebugRunner mCurrentWindow = null;
	private MTools.MDictionary mRegisteredWindows = null;
	private volatile static BBDebug gInstance = null;

	/// <summary>
	/// Private, so instances come only from instance(); the settings file is loaded before windows
	/// are registered.
	/// </summary>
	private BBDebug ()
	{
		if (BBDebugRegister.DebugIsEnabled()) {
		   LoadDebugSettings("debug.dbg");
		   BBDebugRegister.RegisterDebugWindows(this);
		}
	}
		
	private const int DebugSettingsVersion = 1;
	private static bool IsDebugMode = false;
	public bool IsUsingODT = false;

	/// <summary>
	/// Records the type under the menu name for OpenDebugMenu to look up, and builds one instance
	/// to pass to RegisterDebugOptions at registration time.
	/// </summary>
	public void RegisterDebugWindow(string name, Type window_type)
    {
        if (String.IsNullOrEmpty(name) || window_type == null)
        {
            return;
        }
        if (mRegisteredWindows == null)
        {
            mRegisteredWindows = new MTools.MDictionary(2);
        }
        mRegisteredWindows.addValue(window_type, name);
		BBDebugBaseWindow window = (BBDebugBaseWindow) Activator.CreateInstance(window_type) ;
		BBDebugRegister.RegisterDebugOptions(window);
    }
		
	/// <summary>
	/// Created on first call, which is when the constructor loads settings and registers windows.
	/// </summary>
	public static BBDebug instance()
    {
        if (gInstance == null)
        {
            gInstance = new BBDebug();
        }
        return gInstance;
    }

    /// <summary>
    /// Stores the menu name that OpenDebugMenu falls back to when given an empty name, and creates
    /// the runner object once.
    /// </summary>
    public void SetDebugBugWindow(string menuName)
    {        			
		if (!BBDebugRegister.DebugIsEnabled())
        {
            return;
        }
		
		mCurDebugWindowName = menuName;
		if (mDebugMenuRunner == null)
		{
			mDebugMenuRunner = new GameObject("DebugMenu");
			mCurrentWindow =  (BBDebugRunner)mDebugMenuRunner.AddComponent(typeof(BBDebugRunner));
			mCurrentWindow.showDebugBug = BBDebugRegister.DebugBugIsEnabled();
			UnityEngine.Object.DontDestroyOnLoad(mDebugMenuRunner);			
		}
	}
		
	// Open the debug bug
    // you can use the string passed in when using the start button at the end of
    // the register process
    public void OpenDebugMenu(string menuName)
    {
		
        if (!BBDebugRegister.DebugIsEnabled())
        {
            return;
        }

        if (String.IsNullOrEmpty(menuName))
        {
            if (String.IsNullOrEmpty(mCurDebugWindowName))
            {
                return;
            }
            menuName = mCurDebugWindowName;
        }
		
		// When the lookup gives no type, nothing opens.
		Type window_type = (Type)mRegisteredWindows.objectWithKey(menuName);
        if (window_type == null)
        {
            return;
        }

		if (mDebugMenuRunner == null)
		{
			mDebugMenuRunner = new GameObject("DebugMenu");
			mCurrentWindow =  (BBDebugRunner)mDebugMenuRunner.AddComponent(typeof(BBDebugRunner));
			mCurrentWindow.showDebugBug = BBDebugRegister.DebugBugIsEnabled();
			UnityEngine.Object.DontDestroyOnLoad(mDebugMenuRunner);			
		}
		
		if (mCurrentWindow == null)
		{
			return;
		}
		
		// Each opening builds a new window instance, clears its options and registers them again,
		// so options from an earlier opening do not linger.
		mCurrentWindow.DebugMenu = (BBDebugBaseWindow) Activator.CreateInstance(window_type) ;
		if (mCurrentWindow.DebugMenu != null)
		{
			mCurrentWindow.DebugMenu.ClearDebugOptions();
		}
		BBDebugRegister.RegisterDebugOptions(mCurrentWindow.DebugMenu);
		mCurrentWindow.OpenWindow();
    }

    // close the bug menus 
    public void CloseDebugWindow()
    {		
		// Without the debug bug shown there is nothing to keep, so the runner object is destroyed;
		// with it shown, only the menu is closed and cleared and the runner stays.
		if (mCurrentWindow == null || !mCurrentWindow.showDebugBug)
		{
			// close button just destroys the debug object
			
			if (mCurrentWindow != null)
			{
				mCurrentWindow.CloseWindow();
				mCurrentWindow = null;
			}
			
			if (mDebugMenuRunner != null)
			{
				UnityEngine.Object.Destroy(mDebugMenuRunner);
				mDebugMenuRunner = null;
				mCurrentWindow = null;
			}
		}
		else
		{		
			if (mCurrentWindow != null)
			{
				mCurrentWindow.CloseWindow();
				mCurrentWindow.DebugMenu = null;
			}
		}
	}
	
    
    /// <summary>
    /// Reads only once per instance: an Int16 version that must equal DebugSettingsVersion, then
    /// IsDebugMode and IsUsingODT as booleans. A missing path or a failed open returns before
    /// settingsLoaded is set, so a later call can try again. A wrong version or a short file is
    /// logged and still marks the settings loaded.
    /// </summary>
    public void LoadDebugSettings(string debugFile)
    {
        if (settingsLoaded || debugFile == null)
        {
            return;
        }

        Stream input = null;
        BinaryReader reader = null;
        try
        {
            try
            {
                string path = ResourceUtils.GetFilePath(debugFile) ;
                if ( path == null )
                    return ;
                input = File.OpenRead(path);
                reader = new BinaryReader(input);
            }
            catch
            {
                return;
            }
            int version = reader.ReadInt16();

            if (version != DebugSettingsVersion)
            {
                throw new Exception();
            }
            IsDebugMode = reader.ReadBoolean();
            IsUsingODT = reader.ReadBoolean();
        }
        catch
        {
		    Debug.Log("BBDebug: Failed to Load Debug Settings File");
        }
        finally
        {
            // Closing the reader closes the file too.
            if (reader != null)
                reader.Close();
        }
        settingsLoaded = true;
    }


    public void SaveDebugSettings(string debugSettings)
    {
    }
}
