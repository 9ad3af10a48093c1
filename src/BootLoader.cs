using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MTools;

public class BootLoader : MonoBehaviour
{  
	bool bootSceneLoading= false;
	public string bootSceneName = "";
	public UnityEngine.Texture bootBackground = null;
	public UnityEngine.Texture bootLogoTexture = null;

	public Rect relativeLogoRect = new Rect();
	
	Rect bootLogoRect = new Rect();
	Rect bootDisplayRect = new Rect();
	Rect screenRect = new Rect();

  /// <summary>
  /// Scene loading waits this many seconds after start.
  /// </summary>
  float delay = 0.2f;//hopefully this is enough time to recieve back a universal setting from Soaring

	void Start()
	{
    // Also keeps the screen from sleeping while booting.
    Application.targetFrameRate = 30;
		SharedTextures.MenuBackgroundTexture = bootBackground;
		SharedTextures.GameLogoTexture = bootLogoTexture;
		Screen.sleepTimeout = -1;// SleepTimeout.NeverSleep
		
		Camera.mainCamera.clearFlags = CameraClearFlags.SolidColor;
		Camera.mainCamera.backgroundColor = Color.white;
		
		float targetWidth = 0.0f;
		float targetHeight = 0.0f;
		
		float designWidth = LoadingScreen.BASE_SIZE_X;
		float designHeight = LoadingScreen.BASE_SIZE_Y;
		
		float screenWidth = (float)Screen.width;
		float screenHeight = (float)Screen.height;
		
		// Scale factors of the screen against the 960x640 design size.
		float ratioW = screenWidth / designWidth;//the screen size divided by the design width
		float ratioH = screenHeight / designHeight;//the screen size divided by the design height
		
		// Default size
		if (bootBackground!=null)
		{
			targetWidth = bootBackground.width;
			targetHeight = bootBackground.height;
			// The background is never treated as smaller than the design size before scaling.
			if (targetWidth < designWidth)
						targetWidth = designWidth;
			if (targetHeight < designHeight)
						targetHeight = designHeight;
			float ratio = 0.0f;
			// The smaller ratio keeps the whole background on screen, e.g. 1920x1080 gives min(2,
			// 1.6875) = 1.6875.
			if (ratioH < ratioW)
				ratio = ratioH;
			else
				ratio = ratioW;
			
			targetWidth = targetWidth * ratio;
			targetHeight = targetHeight * ratio;
		
      bootDisplayRect = new Rect(screenWidth * .5f - targetWidth * .5f, (screenHeight - targetHeight) * .5f, targetWidth, targetHeight);//this rect is the resized boot background
      // Floored to whole pixels to avoid blurry sampling on an odd centre.
      bootDisplayRect.x = Mathf.FloorToInt(bootDisplayRect.x);
      bootDisplayRect.y = Mathf.FloorToInt(bootDisplayRect.y);
		}
		
		if (bootLogoTexture == null)
		{
			return;
		}

		// If bootBackground is null the rect stays empty, this is 0 and the logo gets zero size
		// unless -1 sizes are used.
		float finalLogoScaleX = bootDisplayRect.height / designHeight;

		
		float logoWidth = relativeLogoRect.width;
		float logoHeight = relativeLogoRect.height;
		float logoX = relativeLogoRect.x;
		float logoY = relativeLogoRect.y;
		
		// Sizes of logo are calculated relative to the size background that is selected at run time.
		
		if (logoWidth == -1f)
		{
			logoWidth = bootLogoTexture.width;
		}
		else if (logoWidth == 0.0f)
		{
			logoWidth = bootLogoTexture.width * finalLogoScaleX;
		}
		else
		{
			logoWidth = logoWidth*finalLogoScaleX;
		}
		
		if (logoHeight == -1f)
		{
			logoHeight = bootLogoTexture.height;
		}
		else if (logoHeight == 0.0f)
		{
			logoHeight = bootLogoTexture.height * finalLogoScaleX;
		}
		else
		{
			logoHeight = logoHeight*finalLogoScaleX;
		}
		
		// Positions are relative the the center of the background
		
		if(logoX == -1f)
		{
			logoX = bootDisplayRect.width * .5f - logoWidth*0.5f;
		}
		else
		{
			logoX = logoX*finalLogoScaleX;
		}
		
		if(logoY == -1f)
		{
			logoY = (bootDisplayRect.height*0.5f) - (logoHeight*0.5f);
		}
		else
		{
			logoY = logoY*finalLogoScaleX;
		}
    logoX = Mathf.Floor(logoX);
    logoY = Mathf.Floor(logoY);

		bootLogoRect = new Rect(bootDisplayRect.x + logoX, bootDisplayRect.y + logoY, logoWidth, logoHeight);
  }
  
  void Update ()
  {
    if (delay > 0.0f)
    {
      delay -= Time.deltaTime;
      return;
    }

    //not loaded so load it
    if(bootSceneName != null && bootSceneName != "")
    {
      if (!bootSceneLoading)
      {
        bool exists = false;
        exists = true;
		if (exists == false)
		{
      Debug.LogError("BootLoader: Error: " + bootSceneName + " was not found");
		}
		else
		{
          // Use a coroutine to load the Scene in the background
    StartCoroutine(_loadSceneAsync());
		}
        // Set even without a coroutine so the load is started at most once.
        bootSceneLoading = true;
      }
    }
  }
  IEnumerator _loadSceneAsync()
  {
    AsyncOperation async = Application.LoadLevelAsync(bootSceneName);
    yield return async;
  }
    public void OnGUI()
	{

		if (bootBackground == null)
		{
			return;
		}
		
		GUI.DrawTexture(bootDisplayRect, bootBackground);
		
		if (bootLogoTexture == null)
		{
			return;
		}
		
		GUI.DrawTexture(bootLogoRect, bootLogoTexture);
	}
	
}
