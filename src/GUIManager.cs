/*
 * Keeps the UI camera object alive across scene loads, fits a 960x640 (3:2) reference area into
 * the screen whenever the resolution changes, and offers static helpers that map fractional or
 * pixel positions into the UI camera's world space. It also runs one reusable dialog box. Its
 * title, text and buttons come from the DialogBoxDelegate given to SetupDialog, and clicks,
 * bring-up and dismissal are forwarded to that delegate. The static Instance finds or clones the
 * manager on first use, and the coordinate helpers go through it. The main menu, the background
 * and a banner rectangle are also created or placed here.
 */
using UnityEngine;
using System.Collections;

public class GUIManager : MonoBehaviour
{	
	//button widths
	const float BTN_DOUBLE_WIDTH_ONE_SPACING = 0.4f;
	const float BTN_DOUBLE_WIDTH_TWO_SPACING = 0.6f;
	const float BTN_SINGLE_WIDTH = 0.5f;	
	
	public IBaseScreen MainMenuScreen; 
	public Camera uiCamera;
	public GameObject blackBars;
	public DialogBox dialogPrefab;
	private DialogBox dialogObj;
	public Background bgObject;
	private Background bg;	
	
	private Screen_MainMenu mainMenu;
	private DialogBoxDelegate delegate_dialog;
	#region static stuff
	/// <summary>
	/// Set only by SetScreenScale: 1 when the screen is at least as wide as 3:2, otherwise
	/// width/(1.5*height); 1024x768 gives 1024/1152 ≈ 0.889.
	/// </summary>
	public static float screenScaleFactor{get;private set;}
	public static Vector3 screenScale{get;private set;}
	/// <summary>
	/// Height of the 3:2 area, e.g. 768*0.889 ≈ 682.7 at 1024x768, while the width is always the
	/// full Screen.width.
	/// </summary>
	public static float screenHeight{get {return Screen.height * screenScaleFactor;}}
	public static float screenWidth{get {return Screen.width;}}
	/// <summary>
	/// The area is centred vertically: at 1024x768 the lower-left is (0, 42.7) and the upper-right
	/// is (1024, 725.3).
	/// </summary>
	public static Vector2 screenLowerLeft{get {return new Vector2(0.0f,0.0f + (Screen.height - screenHeight) *0.5f);}}	
	public static Vector2 screenUpperRight{get {return new Vector2(screenWidth,screenHeight + (Screen.height - screenHeight) *0.5f);}}
	//vars for the whole screen (assigned in Start())
	private float baseScreenX = 960.0f;
	private float baseScreenY = 640.0f;
	public float screenScaleX = 1.0f;
	public float screenScaleY = 1.0f;
	public float screenSizeX = 960.0f;
	public float screenSizeY = 640.0f;
	public float screenRatio = 1.0f;
	
	/// <summary>
	/// Guards Initialize so that the dialog is instantiated and its button handlers are subscribed
	/// only once.
	/// </summary>
	private bool Inited = false; 
	
	public void Initialize()
	{	
		if(!Inited)
		{
		   // The dialog is built from dialogPrefab, parked at x=100000 and hidden; SetupDialog
		   // later moves it with SetPosition.
		   dialogObj = Instantiate(dialogPrefab) as DialogBox;
		   dialogObj.transform.position = new Vector3(100000, 1000, 1000);
		   dialogObj.SetText("Hello World");
		   dialogObj.transform.parent = this.transform;
		   dialogObj.Active(false);
		   // These handlers read delegate_dialog at click time, so a later SetupDialog redirects
		   // clicks without subscribing again.
		   dialogObj.button1.ButtonPressedEvent += OnClickOne;
		   dialogObj.button2.ButtonPressedEvent += OnClickTwo;
		   
		   }
		Inited = true;
	}	
	
	//Set box dimensions
	public void SetupDialog(float x, float y, 
					        float dimPixWidth, float dimPixHeight, 
							float titleHeight, float msgHeight, float buttonheight, 
							DialogBoxDelegate dialogDelegate = null,
							bool KeyboardActive = false)
	{
		// Runs first so that dialogObj exists even when SetupDialog is the first call; after that
		// it does nothing.
		this.Initialize();
		// A null delegate keeps the previous title and text, but the message height is still reset
		// and dialogObj.Initialize receives null.
		this.delegate_dialog = dialogDelegate;
		dialogObj.SetPosition(x, y);
		dialogObj.SetDimensionsInPixels(dimPixWidth, dimPixHeight);		
		if (delegate_dialog != null)
		{
            dialogObj.SetTitle(delegate_dialog.Title);
		    dialogObj.SetText(delegate_dialog.Message);
		}
		if (delegate_dialog != null && delegate_dialog.Title != null)
		{
			dialogObj.titleMesh.transform.localPosition = new Vector3(dialogObj.titleMesh.transform.localPosition.x, titleHeight, dialogObj.titleMesh.transform.localPosition.z);
		}
        dialogObj.textMesh.transform.localPosition = new Vector3(dialogObj.textMesh.transform.localPosition.x, msgHeight, dialogObj.textMesh.transform.localPosition.z);
		
		//Population the buttons
		if(delegate_dialog != null && delegate_dialog.ButtonOneTxt != null && delegate_dialog.ButtonTwoTxt != null)
		{
			// Both texts give a pair of buttons at 0.4 and 0.6; only button one gives a single
			// button at 0.5; with no button-one text, neither button is set up here.
			dialogObj.SetupButtonOne(delegate_dialog.ButtonOneTxt, BTN_DOUBLE_WIDTH_ONE_SPACING, buttonheight);
			dialogObj.SetupButtonTwo(delegate_dialog.ButtonTwoTxt, BTN_DOUBLE_WIDTH_TWO_SPACING, buttonheight);
        }
		else if(delegate_dialog != null && delegate_dialog.ButtonOneTxt != null && delegate_dialog.ButtonTwoTxt ==  null)
		{
			dialogObj.SetupButtonOne(delegate_dialog.ButtonOneTxt, BTN_SINGLE_WIDTH, buttonheight);
		}
		dialogObj.Initialize(delegate_dialog);
		dialogObj.openKeyboard = KeyboardActive;
		
	}
	
	/// <summary>
	/// Call after SetupDialog. It shows the dialog and notifies the delegate, then shows both
	/// buttons, only button one, or none, using the same text checks SetupDialog used for layout.
	/// </summary>
	public void Dialog_BringUp()
	{
	    dialogObj.Active(true);
		if(this.delegate_dialog != null)
		{
				this.delegate_dialog.OnBringUp();
		}
		if(this.delegate_dialog != null && this.delegate_dialog.ButtonOneTxt != null && this.delegate_dialog.ButtonTwoTxt != null)
		{
			dialogObj.button1.gameObject.SetActiveRecursively(true);
			dialogObj.button2.gameObject.SetActiveRecursively(true);
		}
		else
		if(this.delegate_dialog != null && this.delegate_dialog.ButtonOneTxt != null && this.delegate_dialog.ButtonTwoTxt == null)
		{
			dialogObj.button1.gameObject.SetActiveRecursively(true);
		    dialogObj.button2.gameObject.SetActiveRecursively(false);
		}
		else 
		if(this.delegate_dialog == null || (this.delegate_dialog.ButtonOneTxt == null && this.delegate_dialog.ButtonTwoTxt == null))
		{
			dialogObj.button1.gameObject.SetActiveRecursively(false);
            dialogObj.button2.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void Dialog_OnDismiss()
	{
		// The dialog is hidden before OnDismiss runs; delegate_dialog is not cleared here.
		dialogObj.Active(false);
		if(this.delegate_dialog != null)
		{
			this.delegate_dialog.OnDismiss();
		}
	}
	
	public void OnClickOne(tk2dButton button)
	{
         if(this.delegate_dialog != null)
		{
			this.delegate_dialog.OnClickOne();
		}
	}
	
	public void OnClickTwo(tk2dButton button)
	{
		if(this.delegate_dialog != null)
		{
			this.delegate_dialog.OnClickTwo();
		}
	}
	#endregion
	
	
	#region Singleton stuff
		static GUIManager s_Instance = null;
        public static bool instanceLoaded { get { return s_Instance != null; } }
        public static GUIManager Instance
        {
                get
                {
                        // Unity's overloaded bool test also treats a destroyed instance as
                        // missing, so it is looked up again.
                        if(!s_Instance)
                        {
                                // First looks for any loaded GUIManager. Failing that, it clones
                                // the object named "UI Camera" and takes its GUIManager, and calls
                                // Initialize only on that clone.
                                s_Instance = FindObjectOfType(typeof(GUIManager)) as GUIManager;
                                if(!s_Instance)
                                {
                                        GameObject uicam = Instantiate(GameObject.Find("UI Camera")) as GameObject;
                                        s_Instance = uicam.GetComponent<GUIManager>();
										if(s_Instance)
											s_Instance.Initialize();
                                }
                                if(!s_Instance)
                                {
                                        Debug.LogError("Failed to load UI Camera.");
                                }
                        }
                        return s_Instance;
                }
        }
		
		void Start()
		{	
			// screenScaleX/Y compare the camera size to 960x640, so 1920x1280 gives 2.0 and 2.0,
			// with a screenRatio of 1.5.
			Camera uicamera = this.gameObject.GetComponent<Camera>();
            screenSizeX = uicamera.GetScreenWidth();
            screenSizeY = uicamera.GetScreenHeight();
            screenScaleX = screenSizeX / baseScreenX;
            screenScaleY = screenSizeY / baseScreenY;
            screenRatio = screenSizeX / screenSizeY;			
			// The background is instantiated once, parented here and pushed back to z=100; if the
			// cast fails, Start returns before BBDebugRegister is called.
			if(this.bgObject != null && this.bg == null)
			{
				this.bg = Instantiate(this.bgObject) as Background;
				if(this.bg == null)
				{
					return;
				}
				this.bg.Init();
				this.bg.transform.parent = transform;
				this.bg.gameObject.transform.position = new Vector3(0, 0, 100);
			}
			BBDebugRegister.SetMenuAsDebugBug();
		}
		
		void Awake()
		{
			// DontDestroyOnLoad keeps the manager and its dialog across scenes; CheckResolution
			// then polls for resolution changes once per frame.
			DontDestroyOnLoad(this.gameObject);
			StartCoroutine(CheckResolution());
			SetScreenScale();
		}
		private Vector2 currentResolution = Vector2.zero;
		/// <summary>
		/// Loops for the object's lifetime. SetScreenScale stores the new resolution, so each
		/// change triggers exactly one recompute.
		/// </summary>
		private IEnumerator CheckResolution()
		{
			while(true)
			{
				if(currentResolution != new Vector2(Screen.width, Screen.height))
				{
					SetScreenScale();
				}
				yield return null;
			}
		}
		private void SetScreenScale()
		{
			currentResolution = new Vector2(Screen.width, Screen.height);
			screenScaleFactor = 1.0f;
			// At 1136x640 this compares 1.0 with 1.18, so the factor stays 1; at 1024x768 it
			// compares 1.2 with 1.07, and the factor becomes 1024/(768*1.5) ≈ 0.889. blackBars
			// must be assigned because it takes this scale.
			float height = Screen.height / 640.0f;
			float width = Screen.width / 960.0f;
			if(height >= width)
			{
				//width is shorter.  This is a floating point conversion.
				screenScaleFactor = Screen.width / (Screen.height / (640.0f/960.0f));
			}
			screenScale = new Vector3(screenScaleFactor, screenScaleFactor, 1.0f);
			blackBars.transform.localScale = screenScale;
			Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
			texture.SetPixel(0,0,Color.black);
			texture.Apply();
		}
		
		public static Transform ScaleObjectToScreen(Transform t)
		{
			// Scales in place by the current screenScale and returns the same transform, so
			// calling it twice on one transform applies the factor twice.
			Vector3 scale = t.localScale;
			scale.x *= GUIManager.screenScale.x;
			scale.y *= GUIManager.screenScale.y;
			scale.z *= GUIManager.screenScale.z;
			t.localScale = scale;
			return t;
		}
		
		//All elements that are a child of a GUIManager are scaled with reference to the 960x640 resolution.
		public static Vector3 GetScreenRelativeToUICamera(float x, float y, float z)
		{
			// x and y are fractions of the 3:2 area, with y measured down from its top: at
			// 1024x682.7, x=0.5 and y=0.25 become pixels (512, 512).
			return GUIManager.ConvertScreenToUICamera(GUIManager.screenWidth * x, 
					GUIManager.screenHeight - (GUIManager.screenHeight * ( y)),
					z);
		}
		
	  //call this to get the world point (for object transforms) in respect to the GUI, considering the upper left hand corner of the screen works
       //as the upper left hand corner of the GUI, with a position with the corresponding x and y variables in Screen.pixels, and z being depth.
		public static Vector3 ConvertScreenToUICamera(float x, float y, float z)
		{
			return ConvertScreenToUICamera(new Vector3(x, y, z));
		}
		
		public static Vector3 ConvertScreenToUICamera(Vector3 v)
		{
			// Goes through Instance, so it can find or create the manager; uiCamera must be
			// assigned on it.
			return GUIManager.Instance.uiCamera.ScreenToWorldPoint(v);
		}
		
		
		public void AddChildToUICamera( GameObject go ) {
			go.transform.parent=transform;
		}
		
		public void CreateMainMenu()
		{
			// Built only once. ShutdownMainMenu only deactivates it, so mainMenu stays set and a
			// later call neither rebuilds nor reactivates it.
			if(this.MainMenuScreen != null && this.mainMenu == null)
			{
				this.mainMenu = Instantiate(MainMenuScreen) as Screen_MainMenu;
				this.mainMenu.transform.parent = this.transform;
				mainMenu.Initialize (null);
			}
		}
		
		public void ShutdownMainMenu()
		{
			if(this.mainMenu != null)
			{
                this.mainMenu.gameObject.SetActiveRecursively(false);				
			}
		}
		
		public void SetBackground(string filename)
		{
			// Does nothing until Start has instantiated bg from bgObject.
			if(bg)
			{   
			    bg.SetBackground(filename);
			}
		}
		
		public static void OpenMobclixBanner()
		{
			
			// Fits 960x640 into the screen using the smaller ratio and centres it, then places a
			// 320x50 rectangle offset by 131,1, all scaled by that ratio. At 1920x1080, minRatio
			// is 1.6875 and the area is 1620x1080 with its left edge at 150, so the rectangle is
			// 540x84 at (371, 1).
			float fWidth = 960.0f;
			float fHeight = 640.0f;
			
			float newWidth = 960.0f;
			float newHeight = 640.0f;
			
			float wRatio = Screen.width / newWidth;
			float hRatio = Screen.height / newHeight;		
			
			if(fHeight < newHeight) fHeight = newHeight;
			if(fWidth < newWidth) fWidth = newWidth;				
			float minRatio = 0;
		
			if(hRatio < wRatio)
				minRatio = hRatio;
			else
				minRatio = wRatio;				
			fWidth *= minRatio;
			fHeight *= minRatio;	
			int widthPos = (int)((Screen.width * 0.5f) - (fWidth * 0.5f));
			int heightPos = (int)((Screen.height - fHeight)*0.5f);
							
			fWidth = (int)(320 * minRatio);
			fHeight = (int)(50 * minRatio);
			
			widthPos = (int)(widthPos + 131 * minRatio);
			heightPos = (int)(heightPos + 1 * minRatio);
			
			if(heightPos < 0) heightPos = 0;

			Mobclix.OpenMoblixBanner(widthPos, heightPos, (int)fWidth, (int)fHeight);				
		}
		
		public static void CloseMobclixBanner()
		{
			Mobclix.CloseMobclixBanner();
		}
		
		#endregion
}
