/*
 * Draws a full-screen loading overlay with Unity's immediate-mode GUI, held by one GameObject that
 * survives scene loads and is tracked in static fields. The static Open methods create that
 * object, reset the state to entering and set progress to 0. SetPercentLoaded only raises the
 * progress. The Close methods either destroy the object at once or switch to the exiting state, so
 * OnGUI fades the alpha out and then destroys it. Each OnGUI pass lays out rects once through
 * OnFirstRun, advances entering to loading by real time, then draws the backdrop colour, the
 * background image and either a right-edge vertical bar or a clipped horizontal bar.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

	/// <summary>
	/// Reference layout size. OnFirstRun scales the background by the smaller of the screen/base
	/// ratios, so it fits on both axes.
	/// </summary>
	public const float BASE_SIZE_X = 960.0f;
	public const float BASE_SIZE_Y = 640.0f;


	public Color			mBGColor 				= Color.black;
	public Color			mBGLoadingBarColor 		= Color.green;
	
	/// <summary>
	/// A 1x1 texture filled with mBGColor in Awake, then stretched over the whole screen as the
	/// backdrop.
	/// </summary>
	Texture2D				mBGColorTexture;
	
	public Texture			mLoadingBackground;
	public Texture			mBGLoadingBarTexture;
	public Texture			mBGLoadingForgroundTexture;
	public Texture			mLoadingLeft;
	public Texture			mLoadingRight;
	public Texture			mLoadingTitle;

	/// <summary>
	/// These textures persist across overlays. SetLoadingTextures overwrites them only with
	/// non-null values, so a later Open call without textures reuses the earlier ones.
	/// </summary>
	public static Texture	mBG;
	public static Texture	mBar;
	public static Texture	mForeground;

	
	/// <summary>
	/// The initializer reads Screen size when the component is constructed. OnFirstRun replaces the
	/// rect only when both the background and foreground textures exist.
	/// </summary>
	public Rect				mBGLoadingForgroundRect = new Rect( 0, 0, Screen.width, Screen.height );
	public Rect				mBGLoadingBarRect;
	public Rect				mBGLoadingBlendRect;

	Rect 					mDisplayRect;
	Rect 					mLoadingDescriptRect;
	static Rect 			mLoadingTitleRectBegin;
	static Rect 			mLoadingTitleRectEnd;
	static Rect 			mLoadingLeftRectBegin;
	static Rect 			mLoadingLeftRectEnd;
	static Rect 			mLoadingRightRectBegin;
	static Rect 			mLoadingRightRectEnd;

	/// <summary>
	/// Loading fraction used to size the bar. It is reset to 0 only when a new overlay object is
	/// created.
	/// </summary>
	static float			mPercentLoaded		= 0.0f;

	bool					mFirstRun 			= true;
	/// <summary>
	/// Set when there is no background texture. It selects the thin vertical bar at the right
	/// screen edge instead of the clipped horizontal bar.
	/// </summary>
	bool					mIsSideBar;
	/// <summary>
	/// The single overlay object, and null when none is open. The Open methods do nothing while it
	/// is set.
	/// </summary>
	static GameObject		gGameObject;
	float					mLastFadeTime		= 1.0f;

	const byte				STATE_EXIT 			= 0;
	const byte				STATE_ENTER 		= 1;
	const byte				STATE_LOAD 			= 2;
	/// <summary>
	/// STATE_ENTER moves to STATE_LOAD inside OnGUI once the entry animation ends. The Close
	/// methods set STATE_EXIT.
	/// </summary>
	static byte				mLoadingState 		= STATE_ENTER;
	
	const byte				ANIMATION_NONE 		= 0;
	const byte				ANIMATION_CROSS_FADE = 1;	
	const byte				ANIMATION_FADE 		= 2;
	/// <summary>
	/// Selects whether OnGUI applies a fade alpha. With ANIMATION_NONE, col keeps the incoming
	/// GUI.color.
	/// </summary>
	static byte 			mAnimationState 	= ANIMATION_NONE;

	const float				FADE_TIME 			= 0.01f;
	const float				CROSS_FADE_TIME 	= 0.01f;
	const float				FEATURE_ANIMATION_TIME 	= 0.01f;

	/// <summary>
	/// Value of realtimeSinceStartup when the current fade began. 0 means not yet started, and the
	/// next OnGUI pass stamps it.
	/// </summary>
	static float			mAnimationTimer 	= 0;	//animation based on time
	public static float 	mAnimateFeatureTimer = 0;	//animate feature text based on time
	bool					mCycleOut    		= false;

	/// <summary>
	/// False during the entry fade. It becomes true once the fade has passed, and then the feature
	/// timer runs.
	/// </summary>
	bool					IsLoadingAnimation 	= false;


	/// <summary>
	/// Progress only ever rises; lower values are ignored so different callers cannot move the bar
	/// backwards. Each newly opened overlay starts it again at 0.
	/// </summary>
	public static void SetPercentLoaded( float per ) {
		if( per > mPercentLoaded ) {
			mPercentLoaded = per;
		}
	}

	public static void SetLoadingTextures( Texture bg, Texture bar, Texture forground ) {
		if( bg != null )
			mBG = bg;
		
		if( bar != null )
			mBar = bar;
		
		if( forground != null )
			mForeground = forground;
	}

	public static void OpenLoadingScreen() {
		OpenLoadingScreen( null, null, null );
	}
	
	/// <summary>
	/// The overlay is created only when none exists, so calling this while one is up leaves its
	/// textures and progress untouched. A fresh GameObject has no LoadingScreen, so AddComponent
	/// runs, and its Awake sets gGameObject to this same object.
	/// </summary>
	public static void OpenLoadingScreen( Texture bg, Texture bar, Texture forground ) {
		if( gGameObject == null ) {
			gGameObject = new GameObject("LoadingScreen");
			DontDestroyOnLoad( gGameObject );
			
			LoadingScreen ls = gGameObject.GetComponent<LoadingScreen>();
			
			if( !ls ) {
				ls = gGameObject.AddComponent<LoadingScreen>();
			}
			
			SetLoadingTextures( bg, bar, forground );
			
			// The textures are copied onto the instance before the first OnGUI, so OnFirstRun can
			// size rects from them.
			ls.mLoadingBackground = mBG;
			ls.mBGLoadingBarTexture = mBar;
			ls.mBGLoadingForgroundTexture = mForeground;
			
			mLoadingState 	= STATE_ENTER;
			
			mAnimationState = ANIMATION_NONE;
			
			mPercentLoaded 	= 0.0f;
		}
	}
	
	public static void OpenLoadingScreenWithFade() {
		OpenLoadingScreen();
		// This is assigned after OpenLoadingScreen, so it overrides the ANIMATION_NONE reset, and
		// it also applies when an overlay was already open.
		mAnimationState = ANIMATION_FADE;
	}
	
	public static void OpenLoadingScreenWithCrossFade() {
		OpenLoadingScreen();
		mAnimationState = ANIMATION_CROSS_FADE;
	}


	public static void CloseLoadingScreenWithFadeAnimation() {
		// Nothing is destroyed here. Resetting the timer to 0 makes OnGUI stamp a new start time,
		// fade the alpha down and call CloseLoadingScreen once the fade has passed.
		mAnimationTimer = 0;
		
		mLoadingState 	= STATE_EXIT;
		mAnimationState = ANIMATION_FADE;
	}
	
	public static void CloseLoadingScreenWithCrossFadeAnimation() {
		mAnimationTimer = 0;
		
		mLoadingState 	= STATE_EXIT;
		mAnimationState = ANIMATION_CROSS_FADE;
	}
	
	
	/// <summary>
	/// gGameObject is cleared at once, so IsLoadingScreenUp reports false immediately and a later
	/// Open builds a new object even though Unity defers the Destroy.
	/// </summary>
	public static void CloseLoadingScreen() {
		if( gGameObject != null ) {
			Destroy( gGameObject );
			gGameObject = null;;
			
			mAnimationTimer 	= 0;	
			mLoadingState 		= STATE_EXIT;
			mAnimationState 	= ANIMATION_NONE;
		}
	}

	public static bool IsLoadingScreenUp() {
		// A GameObject converts to false when it is null or destroyed.
		return gGameObject && gGameObject.active;
	}


	public void Awake() {
		// Whichever LoadingScreen wakes up becomes the overlay, so one placed in a scene also
		// counts as open.
		gGameObject = gameObject;
		
		if( mBGColorTexture == null ) {

			mBGColorTexture = new Texture2D(1,1, TextureFormat.ARGB32, false);
			mBGColorTexture.SetPixel (0,0,mBGColor);
			mBGColorTexture.Apply ();
		}
	}
	
	/// <summary>
	/// Runs once per instance, on the first GUI pass. Example: on a 1920x1080 screen, wx=2 and
	/// wy=1.6875, so ws=1.6875; an 800x600 background is raised to 960x640, giving 1620x1080 at
	/// x=150, y=0.
	/// </summary>
	public void OnFirstRun() {
		if( mFirstRun ) {
			Camera.main.clearFlags = CameraClearFlags.SolidColor;

			if( mLoadingBackground != null ) {
				float bx = BASE_SIZE_X, by = BASE_SIZE_Y;
				float tx = 0, ty = 0;
				float wx = Screen.width / BASE_SIZE_X;
				float wy = Screen.height / BASE_SIZE_Y;
				
				tx = mLoadingBackground.width;
				ty = mLoadingBackground.height;
				
				if( tx < bx ) tx = bx;
				if( ty < by ) ty = by;


				float ws = 0;

				if( wy < wx )
					ws = wy;
				else
					ws = wx;

				tx *= ws;
				ty *= ws;

				mDisplayRect = new Rect( Screen.width * 0.5f - tx * 0.5f, (Screen.height - ty) * 0.5f, tx, ty );

				if( mBGLoadingForgroundTexture != null ) {

					tx = mBGLoadingForgroundTexture.width;
					ty = mBGLoadingForgroundTexture.height;

					// The foreground is centred horizontally in the display rect and at 10% of its
					// height. Example: a 400x40 texture becomes 675x67.5, placed at
					// x=150+810-337.5=622.5 and y=108-33.75=74.25.
					float by1 = mDisplayRect.height * 0.10f;
					float bx1 = mDisplayRect.width * 0.50f;
				
					tx *= ws;
					ty *= ws;

					mBGLoadingForgroundRect 	= new Rect( mDisplayRect.x + (bx1 - tx * 0.5f), mDisplayRect.y + (by1 - ty * 0.5f), tx, ty );

					
					// The bar rect keeps the foreground size but sits at 0,0, because it is drawn
					// inside a GUI group whose coordinates are relative to mBGLoadingBlendRect.
					mBGLoadingBarRect 			= new Rect( mBGLoadingForgroundRect );
					mBGLoadingBarRect.x 		= 0;
					mBGLoadingBarRect.y 		= 0;


					// The group rect used as a clip region. OnGUI shrinks its width to the loaded
					// fraction every pass.
					mBGLoadingBlendRect 		= new Rect( mBGLoadingForgroundRect );
				}
				
			} else {
				mIsSideBar 	= true;
				
				mDisplayRect 				= new Rect( 0, 0, Screen.width, Screen.height );
			}


			if( mBGLoadingBarTexture == null ) {
				// With no bar texture, a 1x1 texture filled with mBGLoadingBarColor is created and
				// stretched instead.
				mBGLoadingBarTexture		= new Texture2D(1,1, TextureFormat.ARGB32, false);
				
				((Texture2D)mBGLoadingBarTexture).SetPixel (0,0,mBGLoadingBarColor);
				((Texture2D)mBGLoadingBarTexture).Apply ();
			}
			
			mFirstRun 					= false;
			
			mAnimationTimer 			= 0;
				
			mLoadingDescriptRect.y 		+= mLoadingDescriptRect.height;
		}
	}

	public static bool IsInLoadingSequence() {
		return mLoadingState == STATE_LOAD;
	}
	
	public static bool IsInStartingSequence() {
		return mLoadingState == STATE_ENTER;
	}
	
	public static bool IsInExitingSequence() {
		return mLoadingState == STATE_EXIT;
	}

	public static float CurrentFadeLevel() {		
		// Real time elapsed since the fade stamp, divided by FADE_TIME and not clamped, so values
		// above 1 mean the fade is over.
		float timer = Time.realtimeSinceStartup - mAnimationTimer;

		if( timer == 0 )
			return 0;
		else
			return timer / FADE_TIME;
	}
	

	/// <summary>
	/// OnGUI can run several times per frame. All timing uses realtimeSinceStartup, so
	/// Time.timeScale does not affect it.
	/// </summary>
	public void OnGUI() {
		if( !IsLoadingScreenUp() )
			return;

		OnFirstRun();
		
		Color col  		= GUI.color;
		// Copies of the incoming GUI.color. overCol is restored at the end so later GUI drawing
		// keeps its own tint.
		Color overCol 	= GUI.color;
		
		if( mLoadingState == STATE_EXIT ) {
			// The alpha falls from 1 to 0 over FADE_TIME. Once past that, the overlay is
			// destroyed, and this last pass still draws with the timer clamped to 1, which gives
			// alpha 0.
			if( mAnimationTimer == 0.0f )
				mAnimationTimer = Time.realtimeSinceStartup;
			
			float timer = Time.realtimeSinceStartup - mAnimationTimer;
			
			timer /= FADE_TIME;
			
			if( timer > 1.0f ) {
				CloseLoadingScreen();
				
				timer = 1.0f;
			}
			
			if( mAnimationState == ANIMATION_FADE ) {
				col = new Color( 1, 1, 1, 1.0f - timer );
				
			} else if( mAnimationState == ANIMATION_CROSS_FADE ) {
				col = new Color( 1, 1, 1, 1.0f - timer );
			}
		} else if( mLoadingState == STATE_ENTER ) {


			if( !IsLoadingAnimation ) {
				// The alpha rises from 0 to 1. On the pass where the fade ends, the timer is set
				// to 0, so that pass draws at alpha 0 before the hold branch sets it to 1.
				if( mAnimationTimer == 0.0f )
					mAnimationTimer = Time.realtimeSinceStartup;
				
				float timer = Time.realtimeSinceStartup - mAnimationTimer;
				
				timer /= FADE_TIME;
				
				if( timer > 1.0f ) {
					IsLoadingAnimation = true;
					timer = 0;
					mAnimateFeatureTimer = 0;
				}
				
				if( mAnimationState == ANIMATION_FADE ) {
					col = new Color( 1, 1, 1, timer );
					
				} else if( mAnimationState == ANIMATION_CROSS_FADE ) {
					col = new Color( 1, 1, 1, timer );
				}
				
			} else {
				if( mAnimationState == ANIMATION_FADE ) {
					col 		= new Color( 1, 1, 1, 1.0f );
					
				} else if( mAnimationState == ANIMATION_CROSS_FADE ) {
					col 		= new Color( 1, 1, 1, 1.0f );
				}


				// After the fade, a second real-time stamp starts. Once FEATURE_ANIMATION_TIME has
				// passed, the state moves to STATE_LOAD.
				if( mAnimateFeatureTimer == 0f ) {
					mAnimateFeatureTimer = Time.realtimeSinceStartup;
				}
				
				float timer = Time.realtimeSinceStartup - mAnimateFeatureTimer;
				
				if( timer > FEATURE_ANIMATION_TIME ) {
					mLoadingState 			= STATE_LOAD;
					mAnimateFeatureTimer 	= 0f;
					mLastFadeTime 			= 1.0f + Time.realtimeSinceStartup;
				} else if( timer != 0 ) {
					timer 	/= FEATURE_ANIMATION_TIME;
				}
			}
		}
		
		// Draw order is backdrop colour, then background image, then the bar, and each later draw
		// covers the earlier ones.
		if( mBGColorTexture != null ) {
			GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), mBGColorTexture );
		}

		if (mLoadingBackground != null)	{
			GUI.DrawTexture (mDisplayRect, mLoadingBackground);
		}
		
		
		Color prevColor	= col;
		
		if( mLoadingState == STATE_LOAD ) {
		}
		
		GUI.color = col;
		
		if( mIsSideBar ) {
			if( mBGLoadingBarTexture != null ) {
				// A bar 2% of the screen wide at the right edge, growing up from the bottom.
				// Example: on a 1080-high screen at 0.5, y=540 and height=540.
				GUI.DrawTexture( new Rect( Screen.width - Screen.width * 0.02f, Screen.height - Screen.height * mPercentLoaded, Screen.width * 0.02f, Screen.height * mPercentLoaded  ), mBGLoadingBarTexture );
			}
		} else {
			GUI.color = prevColor;
			
			if( mBGLoadingForgroundTexture != null ) {
				GUI.DrawTexture( mBGLoadingForgroundRect, mBGLoadingForgroundTexture );
			}

			if( mBGLoadingBarTexture != null ) {
				
				// The group clips the bar to the loaded fraction of the foreground width; at 0.9,
				// 607.5 of 675 pixels show. Because the blend rect copies the foreground x, the
				// bar's x works out to 0, so the bar is drawn full width at the group origin and
				// then clipped.
				mBGLoadingBlendRect.width	= mBGLoadingForgroundRect.width * mPercentLoaded;
				mBGLoadingBarRect.x			= mBGLoadingForgroundRect.x - mBGLoadingBlendRect.x;
				
				GUI.BeginGroup( mBGLoadingBlendRect );
				GUI.DrawTexture( mBGLoadingBarRect, mBGLoadingBarTexture );
				GUI.EndGroup();
			}
			
			GUI.color = col;
		}
		
		
		GUI.color = overCol;
	}
}
