/*
 * Plays a sequence of splash logos inside a scaled display area, then opens the loading screen and
 * loads the boot scene asynchronously. Awake sizes the display rect from the background texture
 * and the screen, and converts each SplashScreenData's layout values into screen pixels. Start
 * replaces a null array with an empty one, so that OnGUI can read its Length. OnGUI then runs the
 * per-frame state: it times each logo, cross-fades the previous and current logos after each
 * TransitionSplash, and takes taps through an invisible button. Once the index passes the last
 * logo, TransitionScenes works across several frames: it opens the loading screen, then starts the
 * scene load once.
 */
using FSLocal;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings for one logo. Awake rewrites screenRect into pixels and replaces bgColorTexture with a
/// 1x1 texture of bgColor, so after startup both fields hold derived values.
/// </summary>
[Serializable]
public class SplashScreenData
{
	public Texture texture;

	/// <summary>
	/// Seconds counted from mLastStartTime, which TransitionSplash also uses as the start of the
	/// fade-in, so this time includes the fade.
	/// </summary>
	public float displayTime = 4f;

	/// <summary>
	/// A tap skips to the next logo. tapEnd is read only when this is false, and it jumps past all
	/// remaining logos.
	/// </summary>
	public bool tapPast = true;

	public bool tapEnd;

	/// <summary>
	/// Sentinels for Awake: a width or height of -1 means the texture's own pixel size, and 0 means
	/// the texture size times the scale. For x or y, -1 centres the logo in the display rect. Any
	/// other value is multiplied by the scale.
	/// </summary>
	public Rect screenRect = new Rect(0f, 0f, Screen.width, Screen.height);

	public Color bgColor = Color.white;

	public Texture bgColorTexture;
}
public class BootLoaderSplash : MonoBehaviour
{
    private const byte FADE_NONE = 0;
    private const byte FADE = 1;
    /// <summary>
    /// FADE while the previous logo fades out and the current one fades in; FADE_NONE while a logo
    /// is held.
    /// </summary>
    private byte mFadeState;
    public SplashScreenData[] splashScreenArray;
    /// <summary>
    /// Runs from 0 to splashScreenArray.Length. A value at or past Length means every logo has been
    /// shown and the scene transition may begin.
    /// </summary>
    private int mCurrentScreenIndex;
    private float mLastStartTime;
    private bool isLoadingNewScene;
    /// <summary>
    /// -1 until the first TransitionSplash, so the first logo fades in with no outgoing logo drawn.
    /// </summary>
    private int mPrevScreenIndex = -1;
    public string bootSceneName = "Game";
    /// <summary>
    /// Divisor for the fade progress; at 0.01 the cross-fade is over after a hundredth of a second.
    /// </summary>
    public float fadeTime = 0.01f;
    public Texture loadingScreenBackground;
    public Texture loadingBarTexture;
    public Texture loadingBarForgroundTexture;
    /// <summary>
    /// The background's area on screen, scaled and centred; logo positions are relative to its
    /// corner.
    /// </summary>
    private Rect mDisplayRect;
    private Rect mScreenRect;
    private bool mTransitioningScene;
    private Texture2D mBGColorTexture;

    public void Awake()
    {
        float width_ = 0f;
        float height_ = 0f;
        float baseWidth_ = LoadingScreen.BASE_SIZE_X;
        float baseHeight_ = LoadingScreen.BASE_SIZE_Y;
        // Screen-to-base ratios, e.g. a 1920x1080 screen over a 960x640 base gives 2 and 1.6875.
        float ratioW_ = Screen.width / baseWidth_;
        float ratioH_ = Screen.height / baseHeight_;
        mScreenRect = new Rect(0f, 0f, Screen.width, Screen.height);
        if (loadingScreenBackground == null)
        {
            loadingScreenBackground = SharedTextures.MenuBackgroundTexture;
        }
        width_ = baseWidth_;
        height_ = baseHeight_;
        if (loadingScreenBackground != null)
        {
            width_ = loadingScreenBackground.width;
            height_ = loadingScreenBackground.height;
        }
        // The background is never laid out smaller than the base size, even if its texture is
        // smaller.
        if (width_ < baseWidth_)
        {
            width_ = baseWidth_;
        }
        if (height_ < baseHeight_)
        {
            height_ = baseHeight_;
        }
        float ratio_;
        // The smaller ratio is used so the scaled area fits both dimensions: with 2 and 1.6875, a
        // 960x640 area becomes 1620x1080.
        if (ratioH_ < ratioW_)
        {
            ratio_ = ratioH_;
        }
        else
        {
            ratio_ = ratioW_;
        }
        width_ = width_ * ratio_;
        height_ = height_ * ratio_;
        // Centred, then floored to whole pixels; in the example x = 960 - 810 = 150 and y = 0.
        mDisplayRect = new Rect(Screen.width * 0.5f - width_ * 0.5f, (Screen.height - height_) * 0.5f, width_, height_);
        mDisplayRect.x = Mathf.Floor(mDisplayRect.x);
        mDisplayRect.y = Mathf.Floor(mDisplayRect.y);
        // Opaque black fill drawn across the whole screen behind the logos while they are shown
        // and faded.
        if (mBGColorTexture == null)
        {
            mBGColorTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            mBGColorTexture.SetPixel(0, 0, Color.black);
            mBGColorTexture.Apply();
        }
        // Without logos there is no layout to do; Start then supplies an empty array.
        if (splashScreenArray == null)
        {
            return;
        }
        // Scale of the display rect against the base height; all non-sentinel logo values are
        // multiplied by it.
        float adjust_scale_ = mDisplayRect.height / baseHeight_;
        int count_ = splashScreenArray.Length;
        for (int n_ = 0; n_ < count_; n_++)
        {
            SplashScreenData data_ = splashScreenArray[n_];
            if (data_.texture == null)
            {
                // Falls back to the shared game logo. An entry still without a texture is skipped,
                // keeps its bgColorTexture, and OnGUI does not draw it.
                data_.texture = SharedTextures.GameLogoTexture;
            }
            if (data_.texture == null)
            {
                continue;
            }
            else
            {
                Texture2D tex2d_ = new Texture2D(1, 1, TextureFormat.RGB24, false);
                tex2d_.SetPixel(0, 0, data_.bgColor);
                tex2d_.Apply();
                data_.bgColorTexture = tex2d_;
                float sw_ = data_.screenRect.width;
                float sh_ = data_.screenRect.height;
                float px_ = data_.screenRect.x;
                float py_ = data_.screenRect.y;
                // Example at scale 1.5 with a 256-pixel-wide texture: -1 gives 256, 0 gives 384,
                // and 100 gives 150.
                if (sw_ == -1f)
                {
                    sw_ = data_.texture.width;
                }
                else if (sw_ == 0f)
                {
                    sw_ = data_.texture.width * adjust_scale_;
                }
                else
                {
                    sw_ = sw_ * adjust_scale_;
                }
                if (sh_ == -1f)
                {
                    sh_ = data_.texture.height;
                }
                else if (sh_ == 0f)
                {
                    sh_ = data_.texture.height * adjust_scale_;
                }
                else
                {
                    sh_ = sh_ * adjust_scale_;
                }
                // Centring is within the display rect, not the screen: a display width of 1200 and
                // sw_ of 384 give px_ = 408.
                if (px_ == -1f)
                {
                    px_ = mDisplayRect.width * 0.5f - sw_ * 0.5f;
                }
                else
                {
                    px_ = px_ * adjust_scale_;
                }
                if (py_ == -1f)
                {
                    py_ = mDisplayRect.height * 0.5f - sh_ * 0.5f;
                }
                else
                {
                    py_ = py_ * adjust_scale_;
                }
                px_ = Mathf.Floor(px_);
                py_ = Mathf.Floor(py_);
                // Offsets by the display rect's corner, so all logo positions share the
                // background's origin.
                data_.screenRect = new Rect(mDisplayRect.x + px_, mDisplayRect.y + py_, sw_, sh_);
            }
        }
    }

    private void Start()
    {
        if (splashScreenArray == null)
        {
            splashScreenArray = new SplashScreenData[0];
        }
    }

    private void TransitionSplash()
    {
        // Moves to the next logo. The index may reach Length, meaning the last logo is fading out
        // and nothing replaces it.
        mPrevScreenIndex = mCurrentScreenIndex;
        mCurrentScreenIndex++;
        // A fade runs even when advancing past the last logo, so that logo fades out before the
        // scene transition.
        if (mCurrentScreenIndex <= splashScreenArray.Length)
        {
            mFadeState = FADE;
        }
        // Restarts the timer used both by the fade and by displayTime.
        mLastStartTime = Time.timeSinceLevelLoad;
    }

    private void OnGUI()
    {
        // With no logos, only the background is drawn. Index 1 is at least Length 0, so
        // TransitionScenes goes ahead at once.
        if (splashScreenArray.Length == 0)
        {
            mCurrentScreenIndex = 1;
            if (loadingScreenBackground != null)
            {
                GUI.DrawTexture(mDisplayRect, loadingScreenBackground, ScaleMode.ScaleToFit, true);
            }
            TransitionScenes();
            return;
        }
        else
        {
            // After the loading screen has opened, the background and the last logo fade out as
            // LoadingScreen's fade level rises.
            if (mTransitioningScene)
            {
                GUI.color = new Color(1f, 1f, 1f, 1f - LoadingScreen.CurrentFadeLevel());
                if (loadingScreenBackground != null)
                {
                    GUI.DrawTexture(mDisplayRect, loadingScreenBackground, ScaleMode.ScaleToFit, true);
                }
                if (splashScreenArray.Length != 0)
                {
                    GUI.DrawTexture(splashScreenArray[splashScreenArray.Length - 1].screenRect,
                    splashScreenArray[splashScreenArray.Length - 1].texture);
                }
                TransitionScenes();
                return;
			}
			else
			{
				// Starts the timer on the first frame, before any TransitionSplash has set it.
				if (mLastStartTime == 0f)
				{
					mLastStartTime = Time.timeSinceLevelLoad;
				}
				if (mFadeState == FADE)
				{
					// Elapsed time over fadeTime: 0.005 s at fadeTime 0.01 gives 0.5, so both
					// logos are drawn at half alpha. Past 1 the fade ends, but this frame still
					// draws with that value.
					float fadeProgress_ = Time.timeSinceLevelLoad - mLastStartTime;
					if (fadeProgress_ != 0f)
					{
						fadeProgress_ /= fadeTime;
					}
					if (fadeProgress_ > 1f)
					{
						mFadeState = FADE_NONE;
					}
					if (mBGColorTexture != null)
					{
						GUI.DrawTexture(mScreenRect, mBGColorTexture);
					}
					// mPrevScreenIndex can equal the last index while mCurrentScreenIndex is
					// Length; that logo is then faded out alone.
					if (mPrevScreenIndex != -1)
					{
						GUI.color = new Color(1f, 1f, 1f, 1f - fadeProgress_);
						if (mPrevScreenIndex < splashScreenArray.Length && splashScreenArray[mPrevScreenIndex].texture != null)
						{
							GUI.DrawTexture(splashScreenArray[mPrevScreenIndex].screenRect, splashScreenArray[mPrevScreenIndex].texture);
						}
					}
					// When the fade has moved past the last logo, the scene transition begins
					// during the fade.
					if (mCurrentScreenIndex < splashScreenArray.Length)
					{
						GUI.color = new Color(1f, 1f, 1f, fadeProgress_);
						if (splashScreenArray[mCurrentScreenIndex].texture != null)
						{
							GUI.DrawTexture(mScreenRect, splashScreenArray[mCurrentScreenIndex].bgColorTexture);
							GUI.DrawTexture(splashScreenArray[mCurrentScreenIndex].screenRect, splashScreenArray[mCurrentScreenIndex].texture);
						}
					}
					else
					{
						TransitionScenes();
					}
				}
				else
				{
					if (mCurrentScreenIndex < splashScreenArray.Length)
					{
						// Time is up for this logo; TransitionSplash advances, and the drawing
						// below already uses the new index.
						if (splashScreenArray[mCurrentScreenIndex].displayTime <= (Time.timeSinceLevelLoad - mLastStartTime))
						{
							TransitionSplash();
						}
						if (mBGColorTexture != null)
						{
							GUI.DrawTexture(mScreenRect, mBGColorTexture);
						}
					}
					else
					{
						TransitionScenes();
					}
					// Past the end, the last logo stays on screen until the loading screen covers
					// it.
					if (mCurrentScreenIndex < splashScreenArray.Length)
					{
						if (splashScreenArray[mCurrentScreenIndex].texture != null)
						{
							GUI.DrawTexture(mScreenRect, splashScreenArray[mCurrentScreenIndex].bgColorTexture);
							GUI.DrawTexture(splashScreenArray[mCurrentScreenIndex].screenRect, splashScreenArray[mCurrentScreenIndex].texture);
						}
					}
					else if (splashScreenArray.Length != 0 && splashScreenArray[splashScreenArray.Length - 1].texture != null)
					{
						GUI.DrawTexture(mScreenRect, splashScreenArray[splashScreenArray.Length - 1].bgColorTexture);
						GUI.DrawTexture(splashScreenArray[splashScreenArray.Length - 1].screenRect, splashScreenArray[splashScreenArray.Length - 1].texture);
					}
				}
				// Makes the full-area button invisible; it serves only to detect taps on the
				// display rect.
				GUI.color = Color.clear;
				if (GUI.Button(mDisplayRect, string.Empty) && mCurrentScreenIndex < splashScreenArray.Length)
				{
					// Here mCurrentScreenIndex is used as an index into the array; past the last logo
					// a tap has nothing left to skip.
					if (splashScreenArray[mCurrentScreenIndex].tapPast)
					{
						TransitionSplash();
					}
					else if (splashScreenArray[mCurrentScreenIndex].tapEnd)
					{
						// Marks every logo as shown so that TransitionScenes' index check passes.
						mCurrentScreenIndex = splashScreenArray.Length;
						TransitionScenes();
					}
				}
			}
        }
    }

    private void TransitionScenes()
    {
        // Does nothing until every logo is done. After that it is called every frame from OnGUI
        // and moves forward one stage at a time.
        if (mCurrentScreenIndex >= splashScreenArray.Length)
        {
            if (!mTransitioningScene)
            {
                // Shares the chosen background with later screens and gives LoadingScreen the
                // textures it draws.
                SharedTextures.MenuBackgroundTexture = loadingScreenBackground;
                LoadingScreen.SetLoadingTextures(loadingScreenBackground, loadingBarTexture, loadingBarForgroundTexture);
                LoadingScreen.OpenLoadingScreenWithFade();
                mTransitioningScene = true;
                return;
            }
            else
            {
                if (isLoadingNewScene)
                {
                    return;
                }
                // Waits until LoadingScreen reports its loading sequence. isLoadingNewScene then
                // keeps the load from starting twice.
                if (LoadingScreen.IsInLoadingSequence())
                {
                    isLoadingNewScene = true;
                    bool validSceneToLoad_ = false;
                    validSceneToLoad_ = true;
                    if (!validSceneToLoad_)
                    {
                        Debug.LogError("BootLoader: Error: " + bootSceneName + " was not found");
                    }
                    else
                    {
                        StartCoroutine(_loadSceneAsync());
                    }
                }
            }
        }
    }

    private IEnumerator _loadSceneAsync()
    {
        // Loads bootSceneName by name; the coroutine yields until the operation finishes.
        AsyncOperation async = Application.LoadLevelAsync(bootSceneName);
        yield return async;
        
    }
}
/// <summary>
/// Static texture slots read by Awake as fallbacks, so they need to be set before the splash object
/// wakes.
/// </summary>
public static class SharedTextures
{
    public static Texture MenuLoadingTitleTexture;
    public static Texture GameLogoTexture;
    public static Texture MenuBackgroundTexture = null;
}
