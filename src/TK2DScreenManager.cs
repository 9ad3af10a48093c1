/*
 * Opens and closes a garage or game screen under the GUI manager's camera and runs a callback on
 * close. InitalizeGuiManager must run before OpenScreen: it stores the camera, names it "UI
 * Camera" (the name GUIManager.Instance looks up when no manager is found) and deactivates it.
 * OpenScreen activates the camera and instantiates the chosen screen; CloseScreen destroys
 * whichever screens exist, deactivates the camera and invokes the callback.
 */
using UnityEngine;

public class TK2DScreenManager : MonoBehaviour {
	
	//Singleton instance
	static private TK2DScreenManager pInstance =  null;
	/// <summary>
	/// Null until this object's Start has run.
	/// </summary>
	static public TK2DScreenManager Instance
	{
		get { return pInstance;  }
        private set { pInstance = value;  }
	}

	//Other objects you need.
    public IBaseScreen GarageScreen;
    public IBaseScreen GameScreen;

    private Screen_GarageMain mGarage;
    private GameScreen mGameScreen;
    private GUIManager guiManager;

    public Camera GUIManagerObject;

    //the callback to run when closing
    public delegate void CallbackOnClose();
    private CallbackOnClose callback;

    public void InitalizeGuiManager(Camera GUIManagerPrefab)
    {
        GUIManagerObject = GUIManagerPrefab;
        GUIManagerObject.name = "UI Camera";
        guiManager = GUIManagerObject.GetComponent<GUIManager>();
        NGUITools.SetActive(GUIManagerObject.gameObject, false);
    }

    public void OpenScreen(int nTarget, CallbackOnClose pCallback)
    {
        NGUITools.SetActive(GUIManagerObject.gameObject, true);
        callback = pCallback;
        // 0 opens the garage; 1 opens the game screen with a race length of 0.5; any other value
        // only activates the camera and stores the callback.
        if (nTarget == 0)
        {
            mGarage = Instantiate(GarageScreen) as Screen_GarageMain;
            mGarage.SetParent(null);
            mGarage.Initialize(null);
            mGarage.gameObject.transform.parent = guiManager.gameObject.transform;
        }
        if (nTarget == 1)
        {
            mGameScreen = Instantiate(GameScreen) as GameScreen;
            mGameScreen.SetParent(null);
            mGameScreen.Initialize(null);
            mGameScreen.SetRaceLength(0.5f);
            mGameScreen.gameObject.transform.parent = guiManager.gameObject.transform;
        }
    }
    public void IsOpen()
    {
    }
    public void CloseScreen()
    {
        if (mGarage != null)
        {
            Destroy(mGarage.gameObject);
        }
        mGarage = null;

        if (mGameScreen != null)
        {
            Destroy(mGameScreen.gameObject);
        }
        mGameScreen = null;
        NGUITools.SetActive(GUIManagerObject.gameObject, false);
        // The callback is kept, so it runs again on every later CloseScreen until it is replaced.
        if (callback != null)
            callback.Invoke();
    }

    public void SetOnCloseCallBack(CallbackOnClose func)
    {
        callback = func;
    }

	// Use this for initialization
	void Start () 
	{
		Instance = this;
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

    
}
