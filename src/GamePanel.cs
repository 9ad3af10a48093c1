/*
 * Runs one drag race on screen: it loads the background and both cars, rolls them in, drives the
 * staging-light countdown, steps both car simulations at a fixed interval, scrolls the scene
 * around the player's car, grades shifts and launches, decides the result and hands the numbers to
 * LastRaceInformation before switching to the results panel. Initialize sets up the HUD and race
 * mode, but Update does nothing race-related until CanGameBeRunYet sees the car sprites and
 * background loaded and runs GamePanelFinishedInstantiation once. The race clock fGameTimer counts
 * real time only after the first accelerator press and stands still while a tutorial step or an
 * app pause holds it. Race moments live in gameEvents as timestamps on that clock, with 0 meaning
 * not yet happened. Button presses arrive through HandleClicks and AcceleratorIsDown and set the
 * flags that Update reads each frame.
 */
using System;
using UnityEngine;

public class GamePanel : IBasePanel
{
	/// <summary>
	/// One mile in meters; SetRaceLength scales it by the race-length factor to get fTrackSize, and
	/// the quarter and half mile lengths below are the same unit.
	/// </summary>
	private const float fOneMile = 1609.34f;
	private const float kAIVisualOffset = 0f;
	/// <summary>
	/// The player always sits in slot 0 of m_pGameCars and the opponent in slot 1. The opponent's
	/// slot has no name and is indexed directly with 1.
	/// </summary>
	private const int PlayerCarIndex = 0;

	/// <summary>
	/// World x of the player's car nose when it trails the opponent by a full screen of meters; set
	/// in Initialize from a screen width percent, and UpdateCarPossitions interpolates between it
	/// and m_CarPassPosition while the player is behind.
	/// </summary>
	[HideInInspector]
	public float m_CarLosePosition;

	/// <summary>
	/// World x the player's nose reaches once it has covered m_CarPassPositionMeters; from then on
	/// the nose only moves with the gap to the opponent and the background scrolls to show the rest
	/// of the motion.
	/// </summary>
	[HideInInspector]
	public float m_CarPassPosition;

	/// <summary>
	/// World x of the player's nose when it leads by a full screen of meters; Initialize keeps it
	/// at or to the right of the pass and lose positions.
	/// </summary>
	[HideInInspector]
	public float m_CarLeadPosition;

	/// <summary>
	/// Track distance at which the nose arrives at m_CarPassPosition: the pass screen percent of
	/// the visible meters, less the pre-stage line distance, so it is measured in the same units as
	/// car positions.
	/// </summary>
	[HideInInspector]
	public float m_CarPassPositionMeters;

	/// <summary>
	/// Cap on how fast, in meters per second, the player's nose may slide across the screen after
	/// the pass point; Initialize sets it to 17.5% of the meters shown on screen, so 100 visible
	/// meters allow 17.5 m/s.
	/// </summary>
	private float fCarMetersMaxAccell = 0f;

	/// <summary>
	/// Counts races started while the game runs; static, so it keeps climbing across panel
	/// instances, and it tags every analytics event of one race so they can be grouped.
	/// </summary>
	private static int GameRaceID = 0;

	/// <summary>
	/// Fixed simulation step in seconds; UpdateCars splits each frame into whole steps of this size
	/// and carries the remainder to the next frame.
	/// </summary>
	public static float fInterval = 0.01f;

	/// <summary>
	/// Race length in meters including the run-up before the pre-stage line; progress is a car's
	/// position divided by this, so a progress of 1 means that car has finished.
	/// </summary>
	private float fTrackSize = fOneMile;

	/// <summary>
	/// A quarter and a half mile in meters; Update stamps the split time when the player passes one
	/// of these plus the pre-stage distance.
	/// </summary>
	private float fQuarterMileLength = 402.335f;

	private float fHalfMileLength = 804.67f;

	/// <summary>
	/// Race clock in seconds built from real-time deltas; all gameEvents timestamps are read from
	/// it, so anything that stops it also stops reaction, split and finish timing.
	/// </summary>
	private float fGameTimer = -1f;

	/// <summary>
	/// Per-race event times and counters; replaced by a new instance in Initialize so nothing
	/// carries over from the last race.
	/// </summary>
	private GameEventTimes gameEvents;

	/// <summary>
	/// Set for world-record mode; only then does an exact finish-time match between the cars count
	/// as a tie rather than being nudged apart.
	/// </summary>
	private bool bWorldRecordRace = false;

	/// <summary>
	/// Bracket races are judged by how close each car runs to its dial-in time rather than by who
	/// finishes first; Initialize only sets this when the player car already has a nonzero dial-in
	/// time.
	/// </summary>
	private bool bBracketRace = false;

	/// <summary>
	/// Opponent's dial-in time, taken from the recorded opponent data, or 0 when the opponent is a
	/// local car.
	/// </summary>
	private float fEnemyDialInTime = 0f;

	/// <summary>
	/// Absolute gap between each car's dial-in and its actual green-to-finish time in a bracket
	/// race; the smaller gap wins, and both are handed on to the results.
	/// </summary>
	private float fEnemyDiff = 0f;

	private float fPlayerDiff = 0f;

	/// <summary>
	/// While set the opponent is hidden and never launched, and a finished run is stored as the
	/// player's new dial-in time by OnWin instead of counting as a win.
	/// </summary>
	private bool bSettingDialInTime = false;

	/// <summary>
	/// Single-car races hide the opponent and end as soon as the player finishes, as in a dial-in
	/// run.
	/// </summary>
	private bool bSingleCarRace = false;

	/// <summary>
	/// Minimum seconds the first and second tutorial prompts stay up before the player's input can
	/// close them.
	/// </summary>
	private float fTutTimer1 = 2f;

	private float fTutTimer2 = 2f;

	/// <summary>
	/// Last Time.realtimeSinceStartup sample; Update takes the difference to advance fGameTimer,
	/// and every resume path samples it again so time spent paused is not added.
	/// </summary>
	private float m_fRealTimer = 0f;

	/// <summary>
	/// Real-time delta of the last frame in which the clock ran; it drives pre-launch revving and
	/// the opponent start delay, and keeps its old value on frames where the clock is held.
	/// </summary>
	private float fGameDeltaTime = 0f;

	/// <summary>
	/// Frame time not yet simulated because it was shorter than one fInterval; it stays below
	/// fInterval and is added to the next frame's time.
	/// </summary>
	private float fLeftOverTime = 0f;

	/// <summary>
	/// Reaction plus elapsed time for each car, worked out in TransitionToNextScreen and passed to
	/// LastRaceInformation.
	/// </summary>
	private float fPlayerTime = 0f;

	private float fEnemyTime = 0f;

	/// <summary>
	/// Set when the player crosses the stage line before the green light, or when the final
	/// reaction time is negative; it blocks OnWin from awarding the race and drives the
	/// disqualified banner.
	/// </summary>
	private bool bDisqualified = false;

	/// <summary>
	/// Set when the opponent crossed the stage line before its green light; in a heads-up race its
	/// finish then no longer ends the race as a player loss.
	/// </summary>
	private bool bEnemyFault = false;

	/// <summary>
	/// Outcome flags of the last upshift; HandleClicks sets them, Update shows the matching banner
	/// for fShowResultTimer seconds and then clears all of them together.
	/// </summary>
	private bool badShift = false;

	private bool greatShift = false;

	private bool perfectShift = false;

	private bool lateShift = false;

	/// <summary>
	/// Player RPM at the moment of launch, rounded; reported with the session data and in the
	/// uploaded car data.
	/// </summary>
	private int firstShiftRPMs = 0;

	/// <summary>
	/// Set once the player's wheels slip in a gear above 2; passed to the results.
	/// </summary>
	private bool overpowered = false;

	/// <summary>
	/// The two on-screen cars found under this panel, the player in slot 0 and the opponent in slot
	/// 1. It stays null until GamePanelFinishedInstantiation runs, so no code that indexes it may
	/// run before loading finishes.
	/// </summary>
	private GameCar[] m_pGameCars;

	/// <summary>
	/// The player's owned car with its upgrades, tuning and colors; pcar and ecar below are the
	/// base car definitions for the player and the opponent.
	/// </summary>
	private PlayerCar playerCar;

	private DataCar pcar;

	private DataCar ecar;

	/// <summary>
	/// Recorded opponent run from LastRaceInformation; when present the opponent replays its stored
	/// shift times and types and starts at once, otherwise a local car with designer-set upgrades
	/// drives.
	/// </summary>
	private AICarData aiCarData;

	/// <summary>
	/// Grade an upshift would get right now, recomputed each frame in Update from the player's RPM
	/// and read by HandleClicks when the upshift button is pressed.
	/// </summary>
	private ShiftType m_eCurShiftType = ShiftType.NONE;

	public GameButton m_pNitroButton;

	public GameButton m_pDownshiftButton;

	public GameButton m_pUpshiftButton;

	public UISprite m_pUpshiftSprite;

	public GameButton m_pAcceleratorButton;

	public UISprite m_pAcceleratorSprite;

	public UILabel m_pTimeCounter;

	public UILabel m_pSpeedCounter;

	public UILabel m_pGearCounter;

	public UILabel m_pCountdown;

	public UILabel m_pMPHLabel;

	public UILabel m_pRedLightLabel;

	public UILabel m_pLaunchLabel;

	public UILabel m_pHoleShotLabel;

	public UISprite m_pShiftIndicator;

	public UISprite m_pLate;

	public UISprite m_pShiftNow;

	public UISprite m_pGetReady;

	/// <summary>
	/// Three small lamps: index 0 lights inside the great band, 1 inside the perfect band and 2
	/// once the RPM is past the perfect band.
	/// </summary>
	public UISprite[] m_pMiniShiftIndicator;

	public UISprite m_pPreStageLine;

	public UISprite m_pStageLine;

	public UISprite m_pNitrosImage;

	public UISprite m_pNitroIndicator;

	public UISprite m_pNitroIndicatorOn;

	public UISprite m_pSlipIndicator;

	public UISprite m_pSlipIndicatorOn;

	public UISprite m_pShiftGood;

	public UISprite m_pShiftPerfect;

	public UISprite m_pMPH;

	public UISprite m_pKPH;

	public UISprite m_pGEAR;

	public UISprite m_pCheckerLine;

	public GameObject m_pSlippingIndicator;

	public GameObject m_pOverDriveIndicator;

	public UISprite m_pDisqualifiedSprite;

	public UISlicedSprite m_pDisqualifiedBkgd;

	public UISprite m_pYouLoseSprite;

	public UISlicedSprite m_pYouLoseBkgd;

	public UISprite m_pYouWinSprite;

	public UISlicedSprite m_pYouWinBkgd;

	public UISprite m_pHoleshotWinSprite;

	public UISlicedSprite m_pHoleshotWinBkgd;

	public UISprite m_pPerfectLaunchSprite;

	public UISprite m_pGoodLaunchSprite;

	public UISprite m_pGreatLaunchSprite;

	public UISprite m_pHoleshotSprite;

	public UISprite m_pYouTiedSprite;

	public UISprite m_pRedlightSprite;

	/// <summary>
	/// Two columns of five staging lights, 1 to 5 on the left and 6 to 10 on the right; each has an
	/// unlit sprite and an ON twin, and a light is shown lit by hiding the unlit sprite and showing
	/// its ON twin.
	/// </summary>
	public UISprite m_pStagingLightHolder;

	public UISprite m_pStagingLight1;

	public UISprite m_pStagingLight2;

	public UISprite m_pStagingLight3;

	public UISprite m_pStagingLight4;

	public UISprite m_pStagingLight5;

	public UISprite m_pStagingLight6;

	public UISprite m_pStagingLight7;

	public UISprite m_pStagingLight8;

	public UISprite m_pStagingLight9;

	public UISprite m_pStagingLight10;

	public UISprite m_pStagingLight1ON;

	public UISprite m_pStagingLight2ON;

	public UISprite m_pStagingLight3ON;

	public UISprite m_pStagingLight4ON;

	public UISprite m_pStagingLight5ON;

	public UISprite m_pStagingLight6ON;

	public UISprite m_pStagingLight7ON;

	public UISprite m_pStagingLight8ON;

	public UISprite m_pStagingLight9ON;

	public UISprite m_pStagingLight10ON;

	/// <summary>
	/// Staging light tints: lights 1 to 3 and 6 to 8 use the warn colors, 4 and 9 the go colors and
	/// 5 and 10 the stop colors; the off variants are the unlit look.
	/// </summary>
	public Color stopColor;

	public Color warnColor;

	public Color goColor;

	public Color offStopColor;

	public Color offWarnColor;

	public Color offGoColor;

	public UILabel debugTextForRanked;

	private bool bTutorial1On = false;

	private bool bTutorial2On = false;

	private bool bTutorial3On = false;

	/// <summary>
	/// Seconds between the end condition being met and the move to the results panel; OnWin, OnLose
	/// and OnTie each set it back to 3.
	/// </summary>
	private float fGameOverTimer = 3f;

	private bool firstCountdownLight = false;

	/// <summary>
	/// Record the first and second accelerator taps; UpdateTutorial1 waits for the first one before
	/// it can close.
	/// </summary>
	private bool accelDownFirstTime = false;

	private bool accelDownSecondTime = false;

	public UISprite m_pBouncingArrow1;

	public UISprite m_pBouncingArrow2;

	public UISprite m_pBouncingArrow3;

	public UISlicedSprite m_pTutorialBkgd;

	public UILabel m_pTutorialText;

	public UISprite m_pRPMGauge;

	public UISprite m_pRPM_Needle;

	/// <summary>
	/// Top of the RPM dial chosen in Initialize from the player car's max engine RPM; needle angles
	/// are the RPM as a percentage of this.
	/// </summary>
	private float m_fMaxGaugeRPMs = 0f;

	private GameMinimap m_pMinimap;

	private GameBackground m_pGameBackground;

	public UIAnchor m_pBackgroundParent;

	public Color m_cGreatShiftColor;

	public Color m_cPerfectShiftColor;

	public Color m_cBadShiftColor;

	/// <summary>
	/// Seconds left to show the result of the last upshift; HandleClicks sets it to 0.5.
	/// </summary>
	private float fShowResultTimer = 0f;

	/// <summary>
	/// Red-light display state: bShowRedLight starts a one-second display timed by
	/// fShowRedLightTimer, and bRedLightSetupDone makes the light layout for it be set only once.
	/// </summary>
	private bool bShowRedLight = false;

	private bool bRedLightSetupDone = false;

	private float fShowRedLightTimer = 0f;

	/// <summary>
	/// Seconds left on the disqualified banner, started at 2 when a disqualified player finishes.
	/// </summary>
	private float fDisqualifiedTimer = 0f;

	private bool bShowHoleShot = false;

	private float fShowHoleShotTimer = 0f;

	/// <summary>
	/// Counts down from 1 while the launch grade banner shows; it stays at 0 until the launch is
	/// graded, so the reaction time is taken only once.
	/// </summary>
	private float fShowLaunchTimer = 0f;

	/// <summary>
	/// Looping engine sound: an idle clip until the first accelerator press swaps in a driving
	/// loop, whose pitch Update then ties to RPM.
	/// </summary>
	private AudioSource carSource;

	/// <summary>
	/// True from loading until the roll-in ends; while true Update runs only the intro.
	/// </summary>
	private bool isInIntroSequence = true;

	private float introSequenceCurrentTime = 0f;

	/// <summary>
	/// Countdown timers are static, so they are shared by every GamePanel and keep their values
	/// between races; AcceleratorIsDown sets countDownTimer and the pro start branch puts
	/// proCountDownTimer back to its delay when it ends.
	/// </summary>
	private static float countDownTimer = 0f;

	private static float aiCarTimer = 0f;

	private static float countDownDelay = 0.5f;

	private static float proCountDownDelay = 0.4f;

	private static float proCountDownTimer = proCountDownDelay;

	/// <summary>
	/// Seconds until the next vibration pulse, counted down by VibratePhone.
	/// </summary>
	private float pulseTimer = 0.5f;

	/// <summary>
	/// Current countdown stage, 4 down to 0, advanced in Update each time countDownTimer runs out.
	/// </summary>
	private int countDownNum = 4;

	/// <summary>
	/// Rates for revving in neutral: the RPM change per frame is the time the pedal has been held
	/// or released, times one of these rates, times the frame delta, so the needle speeds up the
	/// longer the pedal stays in one state.
	/// </summary>
	private float InitialRPM_Acceleration = 0f;

	private float InitialRPM_AccelerationDown = 0f;

	private float InitialRPM_Max = 100f;

	private float InitialRPM_Min = 0f;

	private float InitialRPM_TimerHeld = 0f;

	private float InitialRPM_TimerReleased = 0f;

	/// <summary>
	/// Player RPM while still in neutral, raised and lowered by the accelerator; StartDriving
	/// launches from it unless the car is AI driven.
	/// </summary>
	private float myRPMs = 0f;

	private bool isAcceleratorDown = false;

	/// <summary>
	/// True only between StartDriving and the first nitro use, and only if the car has a nitro
	/// upgrade.
	/// </summary>
	private bool isNitroAvailable = false;

	private bool isNitroAvailableEnemy = false;

	private bool m_bStartSequenceStarted = false;

	private bool m_bStartSequenceEnded = false;

	/// <summary>
	/// Number of recorded inputs; fInputTime and iInputType have 10 slots, so every recording site
	/// stops at 10.
	/// </summary>
	private int iInputCounter = 0;

	/// <summary>
	/// Names for recorded input types, indexed by the stored Constants.INPUT_TYPE_NAME value, so
	/// UP, DOWN and NITRO must map to 0, 1 and 2 in this order for TrackRaceSessionData to read
	/// them.
	/// </summary>
	private string[] INPUT_TYPE_STRINGS = new string[3]
	{
		"Up",
		"Down",
		"Nitro"
	};

	private float[] fInputTime = new float[10];

	private int[] iInputType = new int[10];

	/// <summary>
	/// Set once nitro has been written to the input record, or from the start when the car has no
	/// nitro, so nitro is recorded at most once.
	/// </summary>
	private bool bWasNitroUsed = false;

	/// <summary>
	/// Gear seen on the previous frame; used only to record inputs when the player car is AI
	/// driven.
	/// </summary>
	private int lastGear = 0;

	/// <summary>
	/// bGameIsOverPlayer and bGameIsOverEnemy mark each car past the finish; bGameIsOver marks the
	/// result as decided, after which OnWin and OnLose no longer change bGameWon.
	/// </summary>
	private bool bGameIsOverPlayer;

	private bool bGameIsOverEnemy;

	private bool bGameIsOver;

	private bool bGameWon;

	private bool bGameTied;

	private bool bBackgroundLoaded = false;

	/// <summary>
	/// Total fixed steps simulated this race.
	/// </summary>
	private int iIntervalCount = 0;

	/// <summary>
	/// Set by StartDriving when the player car launches; OnEnable clears it.
	/// </summary>
	private bool bRaceStarted = false;

	/// <summary>
	/// Set by the first accelerator press; until then fGameTimer does not move.
	/// </summary>
	private bool bGameTimerStart = false;

	private bool bGameTimerPaused = false;

	private bool bGameFinishedLoading = false;

	/// <summary>
	/// Read once per race from saved settings in Initialize.
	/// </summary>
	private bool isMetric;

	private bool isPro;

	private bool isShiftIndicatorOn;

	private bool isVibrationOn;

	/// <summary>
	/// Needle z angle at 0 RPM; the needle sweeps 190 degrees over the full dial, so the angle is
	/// 95 minus the RPM percent times 1.9. Example: 4500 RPM on a 9000 dial is 50%, giving 0
	/// degrees.
	/// </summary>
	private float m_fZeroNeedleAngle = 95f;

	public GamePanel()
	{
	}

	/// <summary>
	/// Dims every child sprite, the labels, the background and the staging lights to gray, then
	/// sets the accelerator, its arrow and the tutorial box back to white so only they stand out.
	/// Runs every frame while the first tutorial step is up.
	/// </summary>
	private void GrayTutorial1()
	{
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
		{
			sprite.color = Color.gray;
		}
		m_pGearCounter.color = Color.gray;
		m_pSpeedCounter.color = Color.gray;
		m_pGameBackground.m_pFrontImage.color = Color.gray;
		m_pGameBackground.m_pBackImage.color = Color.gray;
		m_pStagingLightHolder.color = Color.gray;
		m_pUpshiftSprite.color = Color.gray;
		m_pAcceleratorSprite.color = Color.white;
		m_pBouncingArrow1.color = Color.white;
		m_pTutorialBkgd.color = Color.white;
	}

	/// <summary>
	/// Leaves the dimmed look in place; it is lifted when UnGrayTutorial2 sets every child sprite
	/// back to white.
	/// </summary>
	private void UnGrayTutorial1()
	{
	}

	/// <summary>
	/// Only brightens the accelerator, its arrow, the tutorial box and the mini shift lamps;
	/// everything else keeps the gray left by step 1.
	/// </summary>
	private void GrayTutorial2()
	{
		m_pAcceleratorSprite.color = Color.white;
		m_pBouncingArrow2.color = Color.white;
		m_pTutorialBkgd.color = Color.white;
		for (int i = 0; i < m_pMiniShiftIndicator.Length; i++)
		{
			m_pMiniShiftIndicator[i].color = Color.white;
		}
	}

	/// <summary>
	/// Resets every child sprite and the other dimmed parts to white, ending the dimmed look of
	/// steps 1 and 2.
	/// </summary>
	private void UnGrayTutorial2()
	{
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
		{
			sprite.color = Color.white;
		}
		m_pGearCounter.color = Color.white;
		m_pSpeedCounter.color = Color.white;
		m_pGameBackground.m_pFrontImage.color = Color.white;
		m_pGameBackground.m_pBackImage.color = Color.white;
		m_pStagingLightHolder.color = Color.white;
	}

	/// <summary>
	/// Dims everything like step 1 but highlights the upshift button and its arrow instead of the
	/// accelerator, which is grayed too.
	/// </summary>
	private void GrayTutorial3()
	{
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
		{
			sprite.color = Color.gray;
		}
		m_pGearCounter.color = Color.gray;
		m_pSpeedCounter.color = Color.gray;
		m_pGameBackground.m_pFrontImage.color = Color.gray;
		m_pGameBackground.m_pBackImage.color = Color.gray;
		m_pStagingLightHolder.color = Color.gray;
		m_pAcceleratorSprite.color = Color.gray;
		m_pBouncingArrow3.color = Color.white;
		m_pUpshiftSprite.color = Color.white;
		m_pTutorialBkgd.color = Color.white;
	}

	/// <summary>
	/// Same reset to white as UnGrayTutorial2, ending the dimmed look of step 3.
	/// </summary>
	private void UnGrayTutorial3()
	{
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
		{
			sprite.color = Color.white;
		}
		m_pGearCounter.color = Color.white;
		m_pSpeedCounter.color = Color.white;
		m_pGameBackground.m_pFrontImage.color = Color.white;
		m_pGameBackground.m_pBackImage.color = Color.white;
		m_pStagingLightHolder.color = Color.white;
	}

	/// <summary>
	/// Panel navigation: 0 opens the panel named by nValue, 1 stops the engine sound and goes back,
	/// 4 replaces this panel with the one named by nValue; each first blanks both car names and
	/// hides both cars. Any code, handled or not, fades the music back in when music is on.
	/// </summary>
	public override void HandleClick(int nClick, int nValue)
	{
		if (DataManager.Instance.IsMusicOn())
		{
			AudioManager.Instance.FadeInMusic();
		}
		if (nClick == 0)
		{
			m_pGameCars[PlayerCarIndex].playerName.text = string.Empty;
			m_pGameCars[1].playerName.text = string.Empty;
			NGUITools.SetActive(m_pGameCars[PlayerCarIndex].gameObject, false);
			NGUITools.SetActive(m_pGameCars[1].gameObject, false);
			Open((PanelManager.PanelNames)nValue);
		}
		else if (nClick == 1)
		{
			EndAudio();
			m_pGameCars[PlayerCarIndex].playerName.text = string.Empty;
			m_pGameCars[1].playerName.text = string.Empty;
			NGUITools.SetActive(m_pGameCars[PlayerCarIndex].gameObject, false);
			NGUITools.SetActive(m_pGameCars[1].gameObject, false);
			GoBack();
		}
		else if (nClick == 4)
		{
			m_pGameCars[PlayerCarIndex].playerName.text = string.Empty;
			m_pGameCars[1].playerName.text = string.Empty;
			NGUITools.SetActive(m_pGameCars[PlayerCarIndex].gameObject, false);
			NGUITools.SetActive(m_pGameCars[1].gameObject, false);
			ReplacePanel((PanelManager.PanelNames)nValue);
		}
	}

	/// <summary>
	/// The pre-stage distance is added because car positions count from before that line, as the
	/// quarter-mile check in Update also shows. Example: a factor of 0.25 gives 402.335 m plus the
	/// pre-stage distance.
	/// </summary>
	public void SetRaceLength(float lengthFactor)
	{
		fTrackSize = fOneMile * lengthFactor + PanelManager.Instance.designerTools.RaceVisuals.m_PreStageLineDistMeters;
	}

	/// <summary>
	/// Callback for the background bundle; any state other than 1 is ignored. With data it
	/// instantiates the prefab; with null data it finishes setting up a background already
	/// assigned, and does nothing if there is none. Setting bBackgroundLoaded lets CanGameBeRunYet
	/// go on.
	/// </summary>
	private void OnBackgroundLoadStatus(string bundleName, object data, int state)
	{
		if (state != 1)
		{
			return;
		}
		if (data != null)
		{
			GameObject backgroundPrefab = data as GameObject;
			GameObject background = (GameObject)UnityEngine.Object.Instantiate(backgroundPrefab);
			m_pGameBackground = background.GetComponent<GameBackground>();
		}
		if (m_pGameBackground == null)
		{
			return;
		}
		m_pGameBackground.Initialize();
		m_pGameBackground.transform.parent = m_pBackgroundParent.transform;
		m_pGameBackground.transform.Translate(0f, 0f, 1f);
		m_pGameBackground.transform.localScale = new Vector3(1f, 1f, 1f);
		bBackgroundLoaded = true;
	}

	/// <summary>
	/// Resets per-race state and builds the race from designer tools, LastRaceInformation and
	/// PlayerInfo: picks the opponent, starts loading the background and both car sprites, lays out
	/// the HUD, chooses the dial, logs start analytics and sets the race mode flags. The cars
	/// finish loading later in Update, so nothing here may index m_pGameCars.
	/// </summary>
	public override void Initialize(PanelManager pPanelManager)
	{
		bBackgroundLoaded = false;
		base.Initialize(pPanelManager);
		DesignerTools.DesignerRaceVisuals raceVisuals = pPanelManager.designerTools.RaceVisuals;
		RemoveTopBar();
		RemoveBottomBar();
		RemoveTip();
		AudioManager.Instance.FadeOutMusic();
		gameEvents = new GameEventTimes();
		bGameFinishedLoading = false;
		gameEvents.fQuarterMileTime = 0f;
		gameEvents.fHalfMileTime = 0f;
		fGameTimer = 0f;
		// Example: 100 meters on screen gives a nose speed cap of 17.5 m/s for
		// UpdateCarPossitions.
		fCarMetersMaxAccell = raceVisuals.m_MetersOnScreen * 0.175f;
		InitialRPM_Acceleration = PanelManager.Instance.designerTools.revAccelerationConstant;
		InitialRPM_AccelerationDown = PanelManager.Instance.designerTools.revAccelerationConstantDown;
		foreach (GameButton gameButton in gameObject.GetComponentsInChildren<GameButton>())
		{
			if (gameButton != null)
			{
				gameButton.Initialize(this);
			}
		}
		// Designer values override the player's chosen race length when m_UseDesignValues is set.
		if (PanelManager.Instance.designerTools.RaceSetup.m_UseDesignValues)
		{
			SetRaceLength(PanelManager.Instance.designerTools.RaceSetup.m_RaceLengthScaleOneMile);
		}
		else
		{
			SetRaceLength(LastRaceInformation.Instance.m_fRaceLength);
		}
		m_pMinimap = GetComponentInChildren<GameMinimap>();
		m_pMinimap.Initialize(fTrackSize);
		string carID = "1";
		string debugText = "Debug Text";
		// Opponent source, in order: a recorded opponent with its shift times, types and dial-in;
		// else the car in PlayerInfo.SelectedCarID; else car id "1". Local opponents get a dial-in
		// of 0.
		if (LastRaceInformation.Instance.m_aiCar != null)
		{
			aiCarData = LastRaceInformation.Instance.m_aiCar;
			ecar = aiCarData.getCar();
			ecar.fAI_ShiftTimes = aiCarData.getInputTimes();
			ecar.fAI_ShiftTypes = aiCarData.getInputTypes();
			fEnemyDialInTime = aiCarData.DialInTime();
			debugText = (LastRaceInformation.Instance.m_eRaceType == LastRaceInformation.RACE_TYPE.WORLD) ? ("Racing WC Ghost Car. Player: " + aiCarData.GetPlayerName() + ", Class: " + aiCarData.GetClassNum()) : ("Racing Server Car. Player: " + aiCarData.GetPlayerName() + ", Class: " + aiCarData.GetClassNum());
		}
		else if (PlayerInfo.SelectedCarID != null)
		{
			carID = PlayerInfo.SelectedCarID;
			ecar = DataManager.Instance.GetCars().GetCar(carID);
			fEnemyDialInTime = 0f;
			debugText = "Racing Local Car Match.";
		}
		else
		{
			ecar = DataManager.Instance.GetCars().GetCar(carID);
			fEnemyDialInTime = 0f;
			debugText = "Racing Default Local Car.";
		}
		debugTextForRanked.text = debugText;
		NGUITools.SetActive(debugTextForRanked.gameObject, false);
		playerCar = PlayerInfo.Car;
		pcar = PlayerInfo.CarData;
		// With no selected car a new default PlayerCar is used and a message is logged, so the
		// rest of setup can still read its fields.
		if (playerCar == null)
		{
			playerCar = new PlayerCar();
			Debug.Log("--------------------You need to select a car--------------------");
		}
		// A car without the nitro upgrade gets its button hidden, and bWasNitroUsed is set so no
		// nitro input is ever recorded.
		if (playerCar.Upgrades[(int)PlayerCar.eUpgrades.Nitro] <= 0)
		{
			NGUITools.SetActive(m_pNitroButton.gameObject, false);
			bWasNitroUsed = true;
			m_pNitroButton.gameObject.SetActiveRecursively(false);
			isNitroAvailable = false;
		}
		string backgroundBundleName;
		// World races pick the background from the current world championship class, other races
		// from the player car's class; both index RACE_COUNTRY_PREFAB_NAME.
		if (LastRaceInformation.Instance.m_eRaceType == LastRaceInformation.RACE_TYPE.WORLD)
		{
			ChampProgression curWorldChampInfo = ProgressionManager.Instance.GetCurWorldChampInfo();
			backgroundBundleName = Constants.RACE_COUNTRY_PREFAB_NAME[curWorldChampInfo.iClass];
		}
		else
		{
			backgroundBundleName = Constants.RACE_COUNTRY_PREFAB_NAME[playerCar.classLvl];
		}
		// Destroys the background from a previous race before loading, so only one exists and
		// bBackgroundLoaded waits for the new one.
		if (m_pGameBackground != null)
		{
			UnityEngine.Object.Destroy(m_pGameBackground.gameObject);
		}
		m_pGameBackground = null;
		// A non-null return is treated as the ready asset and passed to the callback here with
		// state 1, the same path a finished asynchronous load takes.
		object cachedBackground = AssetManager2.Instance.LoadAssetBundle(backgroundBundleName, backgroundBundleName, "Background", OnBackgroundLoadStatus);
		if (cachedBackground != null)
		{
			OnBackgroundLoadStatus(backgroundBundleName, cachedBackground, 1);
		}
		// Keeps the screen percents in 0 to 1 with lose at most pass at most lead. Example: lead
		// 0.6 and lose 0.7 becomes lose 0.6, and pass is then forced into 0.6 to 0.6.
		raceVisuals.m_CarLeadPositionScreenWidthPercent = Mathf.Clamp01(raceVisuals.m_CarLeadPositionScreenWidthPercent);
		raceVisuals.m_CarLosePositionScreenWidthPercent = Mathf.Clamp(raceVisuals.m_CarLosePositionScreenWidthPercent, 0f, raceVisuals.m_CarLeadPositionScreenWidthPercent);
		raceVisuals.m_CarPassPositionScreenWidthPercent = Mathf.Clamp(raceVisuals.m_CarPassPositionScreenWidthPercent, raceVisuals.m_CarLosePositionScreenWidthPercent, raceVisuals.m_CarLeadPositionScreenWidthPercent);
		// Screen percent to world x: left edge plus that share of the full width. Example: a
		// 10-unit wide view and 0.6 give -5 + 6 = 1.
		m_CarLeadPosition = -pPanelManager.CameraWorldBounds.extents.x + pPanelManager.CameraWorldBounds.size.x * raceVisuals.m_CarLeadPositionScreenWidthPercent;
		m_CarPassPosition = -pPanelManager.CameraWorldBounds.extents.x + pPanelManager.CameraWorldBounds.size.x * raceVisuals.m_CarPassPositionScreenWidthPercent;
		m_CarLosePosition = -pPanelManager.CameraWorldBounds.extents.x + pPanelManager.CameraWorldBounds.size.x * raceVisuals.m_CarLosePositionScreenWidthPercent;
		// Example: pass percent 0.4, 100 m visible and a 10 m pre-stage distance give a pass point
		// of 30 m.
		m_CarPassPositionMeters = raceVisuals.m_CarPassPositionScreenWidthPercent * raceVisuals.m_MetersOnScreen - raceVisuals.m_PreStageLineDistMeters;
		// A negative stage distance would put the stage line behind the pre-stage line, so it is
		// floored at 0.
		raceVisuals.m_StageLineDistFromPreStageMeters = Mathf.Max(0f, raceVisuals.m_StageLineDistFromPreStageMeters);
		HandleCarScreenReset();
		// Starts loading both car sprites; CanGameBeRunYet polls CarLoader until they are ready.
		CarLoader.Get().LoadCars(pcar.Sprite, ecar.Sprite);
		if (m_pLate != null)
		{
			NGUITools.SetActive(m_pShiftIndicator.gameObject, false);
			NGUITools.SetActive(m_pLate.gameObject, false);
			NGUITools.SetActive(m_pShiftNow.gameObject, false);
			NGUITools.SetActive(m_pGetReady.gameObject, false);
			for (int j = 0; j < m_pMiniShiftIndicator.Length; j++)
			{
				NGUITools.SetActive(m_pMiniShiftIndicator[j].gameObject, false);
			}
		}
		if (m_pStagingLightHolder != null)
		{
			NGUITools.SetActive(m_pStagingLightHolder.gameObject, false);
			NGUITools.SetActive(m_pStagingLight1.gameObject, false);
			NGUITools.SetActive(m_pStagingLight2.gameObject, false);
			NGUITools.SetActive(m_pStagingLight3.gameObject, false);
			NGUITools.SetActive(m_pStagingLight4.gameObject, false);
			NGUITools.SetActive(m_pStagingLight5.gameObject, false);
			NGUITools.SetActive(m_pStagingLight6.gameObject, false);
			NGUITools.SetActive(m_pStagingLight7.gameObject, false);
			NGUITools.SetActive(m_pStagingLight8.gameObject, false);
			NGUITools.SetActive(m_pStagingLight9.gameObject, false);
			NGUITools.SetActive(m_pStagingLight10.gameObject, false);
			NGUITools.SetActive(m_pStagingLight1ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight2ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight3ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight4ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight5ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight6ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight7ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight8ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight9ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight10ON.gameObject, false);
		}
		// Dial tops step by 1000 from 6000 to 10000: 8500 max RPM picks the 9000 dial, anything
		// under 6000 the 6000 dial and 9000 or more the 10000 dial.
		if (m_pRPMGauge != null)
		{
			float fMaxEngineRPMs = pcar.fMaxEngineRPMs;
			if (fMaxEngineRPMs >= 9000f)
			{
				m_pRPMGauge.spriteName = "HUD_dial_10_low";
				m_fMaxGaugeRPMs = 10000f;
			}
			else if (fMaxEngineRPMs >= 8000f)
			{
				m_pRPMGauge.spriteName = "HUD_dial_9_low";
				m_fMaxGaugeRPMs = 9000f;
			}
			else if (fMaxEngineRPMs >= 7000f)
			{
				m_pRPMGauge.spriteName = "HUD_dial_8_low";
				m_fMaxGaugeRPMs = 8000f;
			}
			else if (fMaxEngineRPMs >= 6000f)
			{
				m_pRPMGauge.spriteName = "HUD_dial_7_low";
				m_fMaxGaugeRPMs = 7000f;
			}
			else
			{
				m_pRPMGauge.spriteName = "HUD_dial_6_low";
				m_fMaxGaugeRPMs = 6000f;
			}
			NGUITools.SetActive(m_pRPMGauge.gameObject, true);
		}
		if (m_pCountdown != null)
		{
			NGUITools.SetActive(m_pCountdown.gameObject, false);
		}
		float screenHalfWidth = pPanelManager.CameraWorldBounds.extents.x;
		// Meters to world x: left edge plus meters over visible meters times the full width.
		// Example: half width 5, 100 m visible and a 10 m pre-stage distance give -5 + 0.1 * 10 =
		// -4.
		float checkerLineX = -screenHalfWidth + raceVisuals.m_PreStageLineDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
		m_pCheckerLine.transform.position = new Vector3(checkerLineX, m_pCheckerLine.transform.position.y, m_pCheckerLine.transform.position.z);
		NGUITools.SetActive(m_pPreStageLine.gameObject, false);
		NGUITools.SetActive(m_pStageLine.gameObject, false);
		// The pre-stage line sits where the checker line does, and the stage line lies the stage
		// distance further right in the same scale.
		float lineX = -screenHalfWidth + raceVisuals.m_PreStageLineDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
		m_pPreStageLine.transform.position = new Vector3(lineX, m_pPreStageLine.transform.position.y, m_pPreStageLine.transform.position.z);
		lineX += raceVisuals.m_StageLineDistFromPreStageMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
		m_pStageLine.transform.position = new Vector3(lineX, m_pStageLine.transform.position.y, m_pStageLine.transform.position.z);
		NGUITools.SetActive(m_pSlippingIndicator, false);
		NGUITools.SetActive(m_pOverDriveIndicator, false);
		m_pAcceleratorButton.gameObject.SetActiveRecursively(false);
		m_pRedLightLabel.gameObject.SetActiveRecursively(false);
		m_pLaunchLabel.gameObject.SetActiveRecursively(false);
		m_pHoleShotLabel.gameObject.SetActiveRecursively(false);
		NGUITools.SetActive(m_pTimeCounter.gameObject, false);
		NGUITools.SetActive(m_pShiftGood.gameObject, false);
		NGUITools.SetActive(m_pShiftPerfect.gameObject, false);
		NGUITools.SetActive(m_pNitroIndicatorOn.gameObject, false);
		NGUITools.SetActive(m_pSlipIndicatorOn.gameObject, false);
		// New users get all three tutorial steps; each clears its own flag when done.
		bTutorial1On = StatsManager.Instance.m_bNewUser;
		bTutorial3On = bTutorial2On = bTutorial1On;
		NGUITools.SetActive(m_pBouncingArrow1.gameObject, false);
		NGUITools.SetActive(m_pBouncingArrow2.gameObject, false);
		NGUITools.SetActive(m_pBouncingArrow3.gameObject, false);
		NGUITools.SetActive(m_pTutorialBkgd.gameObject, false);
		NGUITools.SetActive(m_pTutorialText.gameObject, false);
		m_pMPHLabel.gameObject.SetActiveRecursively(false);
		NGUITools.SetActive(m_pDisqualifiedSprite.gameObject, false);
		NGUITools.SetActive(m_pDisqualifiedBkgd.gameObject, false);
		NGUITools.SetActive(m_pGreatLaunchSprite.gameObject, false);
		NGUITools.SetActive(m_pGoodLaunchSprite.gameObject, false);
		NGUITools.SetActive(m_pPerfectLaunchSprite.gameObject, false);
		NGUITools.SetActive(m_pHoleshotWinSprite.gameObject, false);
		NGUITools.SetActive(m_pHoleshotWinBkgd.gameObject, false);
		NGUITools.SetActive(m_pYouWinBkgd.gameObject, false);
		NGUITools.SetActive(m_pYouWinSprite.gameObject, false);
		NGUITools.SetActive(m_pYouLoseSprite.gameObject, false);
		NGUITools.SetActive(m_pYouLoseBkgd.gameObject, false);
		NGUITools.SetActive(m_pHoleshotSprite.gameObject, false);
		NGUITools.SetActive(m_pYouTiedSprite.gameObject, false);
		NGUITools.SetActive(m_pRedlightSprite.gameObject, false);
		isMetric = checkMetric();
		isVibrationOn = checkVibrationOn();
		isShiftIndicatorOn = checkShiftIndicatorOn();
		if (isMetric)
		{
			NGUITools.SetActive(m_pMPH.gameObject, false);
			NGUITools.SetActive(m_pKPH.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(m_pKPH.gameObject, false);
			NGUITools.SetActive(m_pMPH.gameObject, true);
		}
		// Each race takes a new id before any start analytics are logged.
		GameRaceID++;
		switch (LastRaceInformation.Instance.m_eRaceType)
		{
		case LastRaceInformation.RACE_TYPE.WORLD:
			Analytics.LogEvent("Game_World_Tour_Start",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString(),
				"PlayerCarID", pcar.Sprite,
				"Length", fTrackSize.ToString(),
				"CarClassLevel", playerCar.classLvl.ToString(),
				"MatchID", ProgressionManager.Instance.CurWorldLevel.ToString());
			break;
		case LastRaceInformation.RACE_TYPE.WORLD_RECORD:
			Analytics.LogEvent("Game_World_Record_Start",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString(),
				"Length", fTrackSize.ToString(),
				"PlayerCarID", pcar.Sprite,
				"CarClassLevel", playerCar.classLvl.ToString(),
				"ProRank", playerCar.sProRating.ToString());
			break;
		case LastRaceInformation.RACE_TYPE.FRIEND:
			Analytics.LogEvent("Game_Friend_Start",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString(),
				"Length", fTrackSize.ToString(),
				"PlayerCarID", pcar.Sprite,
				"CarClassLevel", playerCar.classLvl.ToString(),
				"ProRank", playerCar.sProRating.ToString());
			break;
		case LastRaceInformation.RACE_TYPE.RANKED:
			Analytics.LogEvent("Game_Ranked_Start",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString(),
				"Length", fTrackSize.ToString(),
				"PlayerCarID", pcar.Sprite,
				"CarClassLevel", playerCar.classLvl.ToString(),
				"ProRank", playerCar.sProRating.ToString());
			break;
		case LastRaceInformation.RACE_TYPE.UNRANKED:
			Analytics.LogEvent("Game_Unranked_Start",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString(),
				"Length", fTrackSize.ToString(),
				"PlayerCarID", pcar.Sprite);
			break;
		}
		Analytics.LogEvent("Game_Car_Data",
			"Session", FuriousSoaring.PlaySessionID.ToString(),
			"GameID", GameRaceID.ToString(),
			"PlayerCarID", pcar.Sprite,
			"PlayerCarID", ecar.Sprite,
			"Price", playerCar.GetCurrentPrice().ToString());
		if (LastRaceInformation.Instance.m_bWagerRace)
		{
			Analytics.LogEvent("Game_Race_Wager",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString(),
				"Amound", LastRaceInformation.Instance.m_iHardReward.ToString());
		}
		// World-record mode wins over the bracket and dial-in choices. A bracket race needs a
		// stored dial-in time; without one the race turns into a dial-in run that sets it.
		if (Constants.CurrentRaceMode == Constants.CHOOSE_CAR_RACE_MODE.WorldRecords)
		{
			bWorldRecordRace = true;
		}
		else if (Constants.CurrentRaceCBD == Constants.CHOOSE_CAR_RACE_CBD.Bracket)
		{
			if (playerCar.fDialInTime != 0f)
			{
				bBracketRace = true;
			}
			else
			{
				bBracketRace = false;
				bSettingDialInTime = true;
			}
		}
		else if (Constants.CurrentRaceCBD == Constants.CHOOSE_CAR_RACE_CBD.DialIn)
		{
			bSettingDialInTime = true;
		}
		bSingleCarRace = LastRaceInformation.Instance.m_bSingleCarRace;
	}

	/// <summary>
	/// Returns true once loading is done; the first call to find both car sprites and the
	/// background ready runs GamePanelFinishedInstantiation, which sets bGameFinishedLoading so
	/// later calls skip the checks.
	/// </summary>
	private bool CanGameBeRunYet()
	{
		if (!bGameFinishedLoading && CarLoader.Get().CarAreLoaded() && bBackgroundLoaded)
		{
			GamePanelFinishedInstantiation();
		}
		return bGameFinishedLoading;
	}

	/// <summary>
	/// Starts the fade-in and closes the banner for the race; GoBack and both TurnOff overloads
	/// open it again.
	/// </summary>
	public override void TurnOn()
	{
		FadeStart(true, null);
		GUIManager.CloseMobclixBanner();
	}

	/// <summary>
	/// Leaving mid-race resets the cars, logs a forfeit and, in a wager race, deducts the wager
	/// amount from the hard currency.
	/// </summary>
	public override void GoBack()
	{
		GUIManager.OpenMobclixBanner();
		HandleCarScreenReset();
		base.GoBack();
		ForfietAnalytics();
		if (LastRaceInformation.Instance.m_bWagerRace)
		{
			StatsManager.Instance.HardCurrency -= LastRaceInformation.Instance.m_iHardReward;
		}
	}

	public override void TurnOff()
	{
		GUIManager.OpenMobclixBanner();
		HandleCarScreenReset();
		base.TurnOff();
	}

	public override void TurnOff(IBasePanel.TransitionOverCallback callback)
	{
		GUIManager.OpenMobclixBanner();
		HandleCarScreenReset();
		base.TurnOff();
	}

	/// <summary>
	/// Stops nitro effects, resets and hides both loaded cars, but only when the player car is not
	/// still loading; while it loads nothing is touched.
	/// </summary>
	public void HandleCarScreenReset()
	{
		if (!CarLoader.Get().IsLoading(CarLoader.Car.Player1))
		{
			CarLoader carLoader = CarLoader.Get();
			CarBigController carBigController = carLoader.PlayerCarController();
			if (carBigController != null)
			{
				carBigController.StopNitroPFX(true, null);
			}
			carBigController = carLoader.AICarController();
			if (carBigController != null)
			{
				carBigController.StopNitroPFX(false, null);
			}
			carLoader.ResetCarData(CarLoader.Car.Player1);
			carLoader.ResetCarData(CarLoader.Car.Player2);
			carLoader.HideCar(CarLoader.Car.Player1);
			carLoader.HideCar(CarLoader.Car.Player2);
		}
	}

	/// <summary>
	/// One-time setup after assets load: binds each GameCar to its loaded controller, tints frames,
	/// shows names, starts the idle loop, sets torque curves, the first needle angle and readouts,
	/// hides the opponent in dial-in or single-car races and then starts the intro.
	/// </summary>
	private void GamePanelFinishedInstantiation()
	{
		if (!bGameFinishedLoading)
		{
			m_pGameCars = GetComponentsInChildren<GameCar>();
			if (m_pGameCars == null)
			{
				Debug.Log("Why are there not two cars in the game?!");
			}
			else
			{
				CarBigController playerController = CarLoader.Get().PlayerCarController();
				// The player's GameCar is initialized with its PlayerCar, the opponent's with
				// null; the opponent's upgrades only arrive later through StartDrivingEnemy.
				m_pGameCars[PlayerCarIndex].SetCarData(playerController, true);
				CarBigController aiController = CarLoader.Get().AICarController();
				m_pGameCars[1].SetCarData(aiController, false);
				m_pGameCars[1].Initialize(null);
				if (aiCarData != null)
				{
					// Recorded opponents use their stored color; a local opponent is tinted
					// magenta.
					m_pGameCars[1].SetFrameColor(aiCarData.getColor());
				}
				else
				{
					m_pGameCars[1].SetFrameColor(Color.magenta);
				}
				m_pGameCars[PlayerCarIndex].Initialize(playerCar);
				if (playerCar != null)
				{
					// Colors holds values from 0 to 255; dividing by 255 maps them to Unity's 0 to
					// 1 range, so 255, 128, 0 becomes 1, about 0.502, 0.
					m_pGameCars[PlayerCarIndex].SetFrameColor(new Color(playerCar.Colors[0] / 255f, playerCar.Colors[1] / 255f, playerCar.Colors[2] / 255f, 1f));
				}
				playerController.EnableReflection(false, true);
				aiController.EnableReflection(false, false);
				m_pGameCars[PlayerCarIndex].playerName.text = FuriousSoaring.Instance.UserName;
				if (aiCarData != null)
				{
					m_pGameCars[1].playerName.text = aiCarData.GetPlayerName();
				}
				m_pGameCars[PlayerCarIndex].showName = true;
				m_pGameCars[1].showName = true;
				m_pGameCars[PlayerCarIndex].ShowName();
				m_pGameCars[1].ShowName();
			}
			// Only one engine sound exists at a time; engine sound 1 picks the japanese idle clip
			// and any other value the german one, looped until the first accelerator press
			// replaces it.
			if (AudioManager.IsSFXEnabled && carSource == null)
			{
				string idleSound = "camaro_idle";
				if (playerCar.dCar.EngineSound == 1)
				{
					idleSound = "japanese_idle";
				}
				else if (playerCar.dCar.EngineSound == 2)
				{
					idleSound = "german_idle";
				}
				else
				{
					idleSound = "german_idle";
				}
				carSource = AudioManager.Play(idleSound, 0f, 3f, false);
				carSource.loop = true;
			}
			m_pGameCars[1].SetTorqueCurve(ecar);
			m_pGameCars[PlayerCarIndex].SetTorqueCurve(pcar);
			// Starting needle from the car's minimum RPM. Example: 1000 RPM on an 8000 dial is
			// 12.5%, so the angle is 95 - 23.75 = 71.25 degrees.
			float needlePercent = Mathf.Clamp01(m_pGameCars[PlayerCarIndex].minRPM / m_fMaxGaugeRPMs) * 100f;
			Vector3 eulerAngles = m_pRPM_Needle.transform.eulerAngles;
			eulerAngles.z = m_fZeroNeedleAngle - needlePercent * 190f / 100f;
			m_pRPM_Needle.transform.eulerAngles = eulerAngles;
			m_pMPHLabel.text = ((int)m_pGameCars[PlayerCarIndex].minRPM).ToString();

			if (isMetric)
			{
				m_pSpeedCounter.text = Mathf.RoundToInt(m_pGameCars[PlayerCarIndex].currentSpeed.metersPerSecondToKilometersPerHour()).ToString();
			}
			else
			{
				m_pSpeedCounter.text = Mathf.RoundToInt(m_pGameCars[PlayerCarIndex].currentSpeed.metersPerSecondToMilesPerHour()).ToString();
			}
			// The opponent's GameCar is hidden in dial-in and single-car races and shown
			// otherwise.
			if (bSettingDialInTime || bSingleCarRace)
			{
				NGUITools.SetActive(m_pGameCars[1].gameObject, false);
			}
			else
			{
				NGUITools.SetActive(m_pGameCars[1].gameObject, true);
			}
			StartIntroSequence();
			bGameFinishedLoading = true;
		}
	}

	/// <summary>
	/// Launches the player car: an AI-driven car uses its initial shift RPM, otherwise the revs
	/// built up in neutral. Enables nitro if fitted, hides the accelerator and starts fading both
	/// name tags.
	/// </summary>
	private void StartDriving()
	{
		playerCar.isAi = PanelManager.Instance.designerTools.RaceSetup.useAIforPlayerCar;
		m_pGameCars[PlayerCarIndex].StartDriving(pcar, playerCar, playerCar.isAi ? pcar.fInitialShiftRPM : myRPMs, true);
		firstShiftRPMs = Mathf.RoundToInt(m_pGameCars[PlayerCarIndex].currentRPMs);
		Debug.Log("firstShiftRPMs: " + firstShiftRPMs);
		if (playerCar.Upgrades[(int)PlayerCar.eUpgrades.Nitro] > 0)
		{
			isNitroAvailable = true;
		}
		m_pAcceleratorButton.gameObject.SetActiveRecursively(false);
		isAcceleratorDown = false;
		bRaceStarted = true;
		m_pGameCars[PlayerCarIndex].beginFadeName = true;
		m_pGameCars[1].beginFadeName = true;
	}

	/// <summary>
	/// Builds a PlayerCar for the opponent from designer upgrade levels, or from the recorded
	/// opponent's upgrades and tuning, then launches it unless the race is a dial-in run or
	/// single-car race, or a tutorial step is still pending.
	/// </summary>
	private void StartDrivingEnemy()
	{
		PlayerCar enemyCar = new PlayerCar();
		enemyCar.isAi = true;
		if (aiCarData == null)
		{
			// Local opponents only get nitro when the designer nitro level is above 0;
			// isNitroAvailableEnemy is not set for recorded opponents here.
			enemyCar.Upgrades[(int)PlayerCar.eUpgrades.Engine] = PanelManager.Instance.designerTools.EnemyCarUpgrades.Engine;
			enemyCar.Upgrades[(int)PlayerCar.eUpgrades.Turbo] = PanelManager.Instance.designerTools.EnemyCarUpgrades.Turbo;
			enemyCar.Upgrades[(int)PlayerCar.eUpgrades.Efficiency] = PanelManager.Instance.designerTools.EnemyCarUpgrades.Efficiency;
			enemyCar.Upgrades[(int)PlayerCar.eUpgrades.Nitro] = PanelManager.Instance.designerTools.EnemyCarUpgrades.Nitro;
			enemyCar.Upgrades[(int)PlayerCar.eUpgrades.Intake] = PanelManager.Instance.designerTools.EnemyCarUpgrades.Intake;
			enemyCar.Upgrades[(int)PlayerCar.eUpgrades.Weight] = PanelManager.Instance.designerTools.EnemyCarUpgrades.Weight;
			enemyCar.Upgrades[(int)PlayerCar.eUpgrades.Tires] = PanelManager.Instance.designerTools.EnemyCarUpgrades.Tires;
			if (enemyCar.Upgrades[(int)PlayerCar.eUpgrades.Nitro] > 0)
			{
				isNitroAvailableEnemy = true;
			}
		}
		else
		{
			enemyCar.isUsingAICarData = true;
			enemyCar.Upgrades = aiCarData.getUpgrades();
			enemyCar.Tuning = aiCarData.getTuning();
		}
		if (!bSettingDialInTime && !bSingleCarRace && !bTutorial1On && !bTutorial3On && !bTutorial2On)
		{
			if (aiCarData == null)
			{
				m_pGameCars[1].StartDriving(ecar, enemyCar, ecar.fInitialShiftRPM, false);
			}
			else
			{
				// A recorded opponent launches from its stored start RPM, a local one from its
				// car's initial shift RPM.
				m_pGameCars[1].StartDriving(ecar, enemyCar, aiCarData.getStartRPM(), false);
			}
		}
	}

	/// <summary>
	/// Called for presses and releases of the accelerator. The first call starts the race clock and
	/// the staging countdown; every call with sound on restarts the engine loop with the driving
	/// clip for the car's engine sound. isAcceleratorDown feeds the neutral revving in Update.
	/// </summary>
	public void AcceleratorIsDown(bool isDown)
	{
		// The real-time sample is only taken on the first press, so the clock counts from that
		// moment.
		if (!bGameTimerStart)
		{
			m_fRealTimer = Time.realtimeSinceStartup;
		}
		bGameTimerStart = true;
		isAcceleratorDown = isDown;
		if (!m_bStartSequenceStarted)
		{
			// Start of the countdown: the fifth light in each column is lit, the other unlit
			// lights shown, and the first stage is armed for countDownDelay seconds.
			m_bStartSequenceStarted = true;
			NGUITools.SetActive(m_pCountdown.gameObject, false);
			NGUITools.SetActive(m_pStagingLight1.gameObject, true);
			NGUITools.SetActive(m_pStagingLight2.gameObject, true);
			NGUITools.SetActive(m_pStagingLight3.gameObject, true);
			NGUITools.SetActive(m_pStagingLight4.gameObject, true);
			NGUITools.SetActive(m_pStagingLight5.gameObject, false);
			NGUITools.SetActive(m_pStagingLight6.gameObject, true);
			NGUITools.SetActive(m_pStagingLight7.gameObject, true);
			NGUITools.SetActive(m_pStagingLight8.gameObject, true);
			NGUITools.SetActive(m_pStagingLight9.gameObject, true);
			NGUITools.SetActive(m_pStagingLight10.gameObject, false);
			NGUITools.SetActive(m_pStagingLight1ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight2ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight3ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight4ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight5ON.gameObject, true);
			NGUITools.SetActive(m_pStagingLight6ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight7ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight8ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight9ON.gameObject, false);
			NGUITools.SetActive(m_pStagingLight10ON.gameObject, true);
			m_pStagingLight1.color = offWarnColor;
			m_pStagingLight6.color = offWarnColor;
			m_pStagingLight2.color = offWarnColor;
			m_pStagingLight7.color = offWarnColor;
			m_pStagingLight3.color = offWarnColor;
			m_pStagingLight8.color = offWarnColor;
			m_pStagingLight4.color = offGoColor;
			m_pStagingLight9.color = offGoColor;
			countDownTimer = countDownDelay;
			AudioManager.Play("beep");
		}
		if (AudioManager.IsSFXEnabled && carSource != null)
		{
			AudioManager.OnClipCompleted(carSource);
			carSource = null;
			string drivingSound = "car_driving_loop_2";
			if (playerCar.dCar.EngineSound == 1)
			{
				drivingSound = "japanese_driving";
			}
			else if (playerCar.dCar.EngineSound == 2)
			{
				drivingSound = "german_driving";
			}
			carSource = AudioManager.Play(drivingSound, 0f, 1f, false);
			carSource.loop = true;
		}
	}

	/// <summary>
	/// Dispatches the race buttons. Shifts are ignored while the car is mid-shift or when the
	/// designer setting has the AI drive the player car; nitro needs a gear above 0 and unused
	/// nitro.
	/// </summary>
	public void HandleClicks(GameButton.GameActions action)
	{
		if (action == GameButton.GameActions.Accelerator)
		{
			// Only the first two accelerator taps are noted.
			if (!accelDownFirstTime)
			{
				accelDownFirstTime = true;
			}
			else if (!accelDownSecondTime)
			{
				accelDownSecondTime = true;
			}
		}
		if (action == GameButton.GameActions.Upshift && !m_pGameCars[PlayerCarIndex].isShifting && !PanelManager.Instance.designerTools.RaceSetup.useAIforPlayerCar)
		{
			// An upshift is ignored before the countdown starts. During the countdown it launches
			// the car, which ends as a red light if the car crosses the stage line before green.
			if (!bRaceStarted && !m_bStartSequenceStarted && gameEvents.PlayerGreenLight == 0f)
			{
				return;
			}
			// Tutorial steps 1 and 2 block upshifts.
			if (bTutorial1On || bTutorial2On)
			{
				return;
			}
			else
			{
				if (!bRaceStarted)
				{
					StartDriving();
				}
				QueueShift(1);
				// The first upshift time is the start point for the 0-60 and 0-100 timings in
				// Update.
				if (gameEvents.FirstShiftUpTime <= 0f)
				{
					gameEvents.FirstShiftUpTime = fGameTimer;
				}
				// Grades the shift with the band from the last Update. A BAD shift only counts as
				// late, with a 0.5 s display, if the Late sprite was on; great and perfect shifts
				// also raise their counters.
				if (!m_pGameCars[PlayerCarIndex].maxGear)
				{
					if (m_eCurShiftType == ShiftType.BAD)
					{
						if (m_pLate.gameObject.active)
						{
							lateShift = true;
							fShowResultTimer = 0.5f;
						}
						badShift = true;
						greatShift = false;
						perfectShift = false;
					}
					else if (m_eCurShiftType == ShiftType.GREAT)
					{
						gameEvents.GreatShifts++;
						greatShift = true;
						perfectShift = false;
						badShift = false;
						fShowResultTimer = 0.5f;
					}
					else if (m_eCurShiftType == ShiftType.PERFECT)
					{
						gameEvents.PerfectShifts++;
						perfectShift = true;
						greatShift = false;
						badShift = false;
						fShowResultTimer = 0.5f;
					}
				}
				// Example: with a 6-gear car the check passes for ShiftCounter 0 through 5, so up
				// to 6 upshifts are counted and recorded, and never more than 10 inputs in all.
				if (!m_pGameCars[PlayerCarIndex].maxGear && iInputCounter < 10 && gameEvents.ShiftCounter <= playerCar.dCar.iMaxGear - 1)
				{
					fInputTime[iInputCounter] = fGameTimer;
					iInputType[iInputCounter] = (int)Constants.INPUT_TYPE_NAME.UP;
					iInputCounter++;
					gameEvents.ShiftCounter++;
				}
				Analytics.LogEvent("Game_Shifted_Gear_Up",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"Gear", m_pGameCars[PlayerCarIndex].currentGear.ToString(),
					"Time", fGameTimer.ToString(),
					"ShiftType", m_eCurShiftType.ToString());
			}
		}
		if (action == GameButton.GameActions.Downshift && !m_pGameCars[PlayerCarIndex].isShifting && !PanelManager.Instance.designerTools.RaceSetup.useAIforPlayerCar)
		{
			// Downshifts reach the cars only after launch, though one made before launch is still
			// recorded.
			if (bRaceStarted)
			{
				QueueShift(-1);
			}
			if (!m_pGameCars[PlayerCarIndex].maxGear && iInputCounter < 10)
			{
				fInputTime[iInputCounter] = fGameTimer;
				iInputType[iInputCounter] = (int)Constants.INPUT_TYPE_NAME.DOWN;
				iInputCounter++;
				Analytics.LogEvent("Game_Shifted_Gear_Down",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"Gear", m_pGameCars[PlayerCarIndex].currentGear.ToString(),
					"Time", fGameTimer.ToString());
			}
		}
		// Nitro needs the car in gear; the button sprite and indicator switch to the active look
		// until NitroOver resets them.
		if (action == GameButton.GameActions.Nitros && m_pGameCars[PlayerCarIndex].currentGear > 0 && isNitroAvailable)
		{
			StartNitro();
			m_pNitrosImage.spriteName = "N2O_down";
			NGUITools.SetActive(m_pNitroIndicator.gameObject, false);
			NGUITools.SetActive(m_pNitroIndicatorOn.gameObject, true);
		}
	}

	/// <summary>
	/// Plays the engine start sound and places both cars at the left screen edge less half their
	/// width, then puts the checker, pre-stage and stage lines at their rest positions.
	/// UpdateIntroSequence then rolls the cars in from there.
	/// </summary>
	private void StartIntroSequence()
	{
		if (AudioManager.IsSFXEnabled)
		{
			string startSound = "car_start";
			if (playerCar.dCar.EngineSound == 1)
			{
				startSound = "japanese_start";
			}
			else if (playerCar.dCar.EngineSound == 2)
			{
				startSound = "german_start";
			}
			AudioManager.Play(startSound);
		}
		DesignerTools.DesignerRaceVisuals raceVisuals = PanelManager.Instance.designerTools.RaceVisuals;
		m_pAcceleratorButton.gameObject.SetActiveRecursively(false);
		// aiCarTimer is static, so it is cleared here for every race before Update uses it to time
		// the opponent's start.
		aiCarTimer = 0f;
		float playerHalfWidth = m_pGameCars[PlayerCarIndex].CarWidth() * 0.5f;
		float enemyHalfWidth = m_pGameCars[1].CarWidth() * 0.5f;
		m_pGameCars[PlayerCarIndex].SetVisualPosition(Vector3.zero);
		m_pGameCars[1].SetVisualPosition(Vector3.zero);
		float screenHalfWidth = PanelManager.Instance.CameraWorldBounds.extents.x;
		m_pGameCars[PlayerCarIndex].SetVisualPositionXWorld(-screenHalfWidth - playerHalfWidth);
		m_pGameCars[1].SetVisualPositionXWorld(-screenHalfWidth - enemyHalfWidth);
		float lineX = -screenHalfWidth + raceVisuals.m_PreStageLineDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
		m_pCheckerLine.transform.position = new Vector3(lineX, m_pCheckerLine.transform.position.y, m_pCheckerLine.transform.position.z);
		lineX = -screenHalfWidth + raceVisuals.m_PreStageLineDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
		m_pPreStageLine.transform.position = new Vector3(lineX, m_pPreStageLine.transform.position.y, m_pPreStageLine.transform.position.z);
		lineX += raceVisuals.m_StageLineDistFromPreStageMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
		m_pStageLine.transform.position = new Vector3(lineX, m_pStageLine.transform.position.y, m_pStageLine.transform.position.z);
	}

	/// <summary>
	/// Each frame eases both cars from the left edge until their noses meet the pre-stage line,
	/// over m_IntroSequenceTimeLength seconds; a length of 0 finishes at once. When done it shows
	/// the accelerator and the unlit staging lights.
	/// </summary>
	private void UpdateIntroSequence()
	{
		m_pGearCounter.text = "1";
		DesignerTools.DesignerRaceVisuals raceVisuals = PanelManager.Instance.designerTools.RaceVisuals;
		introSequenceCurrentTime += Time.deltaTime;
		float introProgress = Mathf.Clamp01((raceVisuals.m_IntroSequenceTimeLength != 0f) ? (introSequenceCurrentTime / raceVisuals.m_IntroSequenceTimeLength) : 1f);
		float screenHalfWidth = PanelManager.Instance.CameraWorldBounds.extents.x;
		float playerHalfWidth = m_pGameCars[PlayerCarIndex].CarWidth() * 0.5f;
		float enemyHalfWidth = m_pGameCars[1].CarWidth() * 0.5f;
		float endX = -screenHalfWidth + raceVisuals.m_PreStageLineDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f - playerHalfWidth;
		float startX = -screenHalfWidth - playerHalfWidth;
		// SmoothStep applied three times gives a strong ease in and out: progress 0.25 becomes
		// about 0.156 after one pass and about 0.012 after three, so most of the travel happens
		// mid-way.
		float carX = Mathf.Lerp(startX, endX, Mathf.SmoothStep(0f, 1f, Mathf.SmoothStep(0f, 1f, Mathf.SmoothStep(0f, 1f, introProgress))));
		m_pGameCars[PlayerCarIndex].SetVisualPositionXWorld(carX);
		startX = -screenHalfWidth - enemyHalfWidth;
		// The opponent's end point is shifted by the width difference so its nose also meets the
		// line.
		endX = endX + playerHalfWidth - enemyHalfWidth;
		carX = Mathf.Lerp(startX, endX, Mathf.SmoothStep(0f, 1f, Mathf.SmoothStep(0f, 1f, Mathf.SmoothStep(0f, 1f, introProgress))));
		m_pGameCars[1].SetVisualPositionXWorld(carX);
		float wheelSpeed = Mathf.Lerp(0f, raceVisuals.m_IntroSequenceWheelRotations, Mathf.SmoothStep(0f, 1f, Mathf.SmoothStep(0f, 1f, Mathf.SmoothStep(0f, 1f, introProgress))));
		// Converts full wheel turns to degrees, with the minus sign setting the direction of spin.
		wheelSpeed *= -360f;
		m_pGameCars[PlayerCarIndex].SetWheelRotation(wheelSpeed);
		m_pGameCars[1].SetWheelRotation(wheelSpeed);
		if (isVibrationOn)
		{
			// Light constant buzz during the roll-in: a ratio of 0.2 gives a pulse every 0.4 s.
			VibratePhone(0.2f);
		}
		if (introProgress >= 1f)
		{
			isInIntroSequence = false;
			if (m_pCountdown != null)
			{
				m_pAcceleratorButton.gameObject.SetActiveRecursively(true);
				m_pStagingLight1.color = offWarnColor;
				m_pStagingLight6.color = offWarnColor;
				m_pStagingLight2.color = offWarnColor;
				m_pStagingLight7.color = offWarnColor;
				m_pStagingLight3.color = offWarnColor;
				m_pStagingLight8.color = offWarnColor;
				m_pStagingLight4.color = offGoColor;
				m_pStagingLight9.color = offGoColor;
				m_pStagingLight5.color = offStopColor;
				m_pStagingLight10.color = offStopColor;
				m_pStagingLightHolder.gameObject.SetActiveRecursively(true);
				m_pStagingLight1.gameObject.SetActiveRecursively(true);
				m_pStagingLight2.gameObject.SetActiveRecursively(true);
				m_pStagingLight3.gameObject.SetActiveRecursively(true);
				m_pStagingLight4.gameObject.SetActiveRecursively(true);
				m_pStagingLight5.gameObject.SetActiveRecursively(true);
				m_pStagingLight6.gameObject.SetActiveRecursively(true);
				m_pStagingLight7.gameObject.SetActiveRecursively(true);
				m_pStagingLight8.gameObject.SetActiveRecursively(true);
				m_pStagingLight9.gameObject.SetActiveRecursively(true);
				m_pStagingLight10.gameObject.SetActiveRecursively(true);
			}
		}
	}

	/// <summary>
	/// Places both cars and scrolls the world from the two track positions. The player's nose is
	/// placed by distance until the pass point and by the gap to the opponent after it, the
	/// background and start markings scroll by the distance past the pass point, and the opponent
	/// is drawn relative to the player's nose.
	/// </summary>
	public void UpdateCarPossitions(float fPlayerPosition, float fEnemyPosition)
	{
		DesignerTools.DesignerRaceVisuals raceVisuals = PanelManager.Instance.designerTools.RaceVisuals;
		float playerHalfWidth = m_pGameCars[PlayerCarIndex].CarWidth() * 0.5f;
		float enemyHalfWidth = m_pGameCars[1].CarWidth() * 0.5f;
		float newValue = 0f;
		float scrollOffset = 0f;
		float noseX = 0f;
		float screenHalfWidth = PanelManager.Instance.CameraWorldBounds.extents.x;
		float currentNoseX = m_pGameCars[PlayerCarIndex].carSprite.transform.position.x + playerHalfWidth;
		// Largest nose move allowed this frame, in world units. Example: cap 17.5 m/s, 100 m
		// across a 10-unit view and a 0.02 s frame give 17.5 * 0.1 * 0.02 = 0.035.
		float maxNoseStep = fCarMetersMaxAccell * (screenHalfWidth * 2f / raceVisuals.m_MetersOnScreen) * Time.deltaTime;
		// Before the pass point the nose moves with real distance from the pre-stage line to
		// m_CarPassPosition. Example: pass point 30 m and position 15 m put the nose halfway
		// between them.
		if (fPlayerPosition < m_CarPassPositionMeters)
		{
			newValue = Mathf.Clamp01(fPlayerPosition / m_CarPassPositionMeters);
			noseX = Mathf.Lerp(-screenHalfWidth + raceVisuals.m_PreStageLineDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f, m_CarPassPosition, newValue);
			m_pGameCars[PlayerCarIndex].SetVisualPositionXWorld(noseX - playerHalfWidth);
		}
		else
		{
			// After the pass point the nose sits at m_CarPassPosition shifted by the gap as a
			// share of the visible meters, toward the lead position when ahead and the lose
			// position when behind, topping out at one full screen. Example: 20 m ahead with 100 m
			// visible is 20% of the way to the lead position.
			newValue = fPlayerPosition - fEnemyPosition;
			newValue /= raceVisuals.m_MetersOnScreen;
			if (newValue >= 0f)
			{
				noseX = m_CarPassPosition + (m_CarLeadPosition - m_CarPassPosition) * Mathf.Clamp(newValue, 0f, 1f);
			}
			else
			{
				noseX = m_CarPassPosition + (m_CarPassPosition - m_CarLosePosition) * Mathf.Clamp(newValue, -1f, 0f);
			}
			// Rate limit, so a sudden jump in the gap slides the car across the screen instead of
			// moving it in one frame.
			noseX = Mathf.Clamp(noseX, currentNoseX - maxNoseStep, currentNoseX + maxNoseStep);
			m_pGameCars[PlayerCarIndex].SetVisualPositionXWorld(noseX - playerHalfWidth);
		}
		// Scale that turns a world x distance into the background's local units, read from the
		// inverse of its local-to-world matrix.
		float worldToBackgroundScale = m_pGameBackground.transform.localToWorldMatrix.inverse.m00;
		if (fPlayerPosition > m_CarPassPositionMeters)
		{
			// Scroll is how far past the pass point the player is, in world units, less how far
			// the nose moved on screen this frame.
			scrollOffset = (fPlayerPosition - m_CarPassPositionMeters) / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f - (noseX - currentNoseX);
		}
		m_pGameCars[PlayerCarIndex].SetReflectionOffset(scrollOffset * worldToBackgroundScale * 7.5f);
		m_pGameBackground.UpdatePosition(-scrollOffset * worldToBackgroundScale);
		// From halfway down the track the pre-stage line sprite is shown again and placed ahead of
		// the nose by the meters left to fTrackSize, marking the finish.
		if (fPlayerPosition >= fTrackSize * 0.5f)
		{
			NGUITools.SetActive(m_pPreStageLine.gameObject, true);
			float finishLineX = m_pGameCars[PlayerCarIndex].carSprite.transform.position.x + playerHalfWidth + (fTrackSize - fPlayerPosition) / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
			m_pPreStageLine.transform.position = new Vector3(finishLineX, m_pPreStageLine.transform.position.y, m_pPreStageLine.transform.position.z);
		}
		else
		{
			// Before halfway the start markings and staging lights are drawn at their fixed track
			// positions shifted left by the scroll, so they slide away as the player moves on.
			float checkerLineX = -screenHalfWidth + raceVisuals.m_PreStageLineDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
			m_pCheckerLine.transform.position = new Vector3(checkerLineX - scrollOffset, m_pCheckerLine.transform.position.y, m_pCheckerLine.transform.position.z);
			float lineX = -screenHalfWidth + raceVisuals.m_PreStageLineDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
			m_pPreStageLine.transform.position = new Vector3(lineX - scrollOffset, m_pPreStageLine.transform.position.y, m_pPreStageLine.transform.position.z);
			lineX += raceVisuals.m_StageLineDistFromPreStageMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
			m_pStageLine.transform.position = new Vector3(lineX - scrollOffset, m_pStageLine.transform.position.y, m_pStageLine.transform.position.z);
			float lightHolderX = -screenHalfWidth + raceVisuals.m_StagingLightsDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
			float leftLightX = -0.06f - screenHalfWidth + raceVisuals.m_StagingLightsDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
			float rightLightX = 0.075f - screenHalfWidth + raceVisuals.m_StagingLightsDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
			float leftLitLightX = -0.06522f - screenHalfWidth + raceVisuals.m_StagingLightsDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
			float rightLitLightX = 0.06522f - screenHalfWidth + raceVisuals.m_StagingLightsDistMeters / raceVisuals.m_MetersOnScreen * screenHalfWidth * 2f;
			m_pStagingLightHolder.transform.position = new Vector3(lightHolderX - scrollOffset, m_pStagingLightHolder.transform.position.y, m_pStagingLightHolder.transform.position.z);
			m_pStagingLight1.transform.position = new Vector3(leftLightX - scrollOffset, m_pStagingLight1.transform.position.y, m_pStagingLight1.transform.position.z);
			m_pStagingLight2.transform.position = new Vector3(leftLightX - scrollOffset, m_pStagingLight2.transform.position.y, m_pStagingLight2.transform.position.z);
			m_pStagingLight3.transform.position = new Vector3(leftLightX - scrollOffset, m_pStagingLight3.transform.position.y, m_pStagingLight3.transform.position.z);
			m_pStagingLight4.transform.position = new Vector3(leftLightX - scrollOffset, m_pStagingLight4.transform.position.y, m_pStagingLight4.transform.position.z);
			m_pStagingLight5.transform.position = new Vector3(leftLightX - scrollOffset, m_pStagingLight5.transform.position.y, m_pStagingLight5.transform.position.z);
			m_pStagingLight6.transform.position = new Vector3(rightLightX - scrollOffset, m_pStagingLight6.transform.position.y, m_pStagingLight6.transform.position.z);
			m_pStagingLight7.transform.position = new Vector3(rightLightX - scrollOffset, m_pStagingLight7.transform.position.y, m_pStagingLight7.transform.position.z);
			m_pStagingLight8.transform.position = new Vector3(rightLightX - scrollOffset, m_pStagingLight8.transform.position.y, m_pStagingLight8.transform.position.z);
			m_pStagingLight9.transform.position = new Vector3(rightLightX - scrollOffset, m_pStagingLight9.transform.position.y, m_pStagingLight9.transform.position.z);
			m_pStagingLight10.transform.position = new Vector3(rightLightX - scrollOffset, m_pStagingLight10.transform.position.y, m_pStagingLight10.transform.position.z);
			// Each ON sprite takes its y and z from its unlit twin so the pair stay lined up
			// vertically.
			m_pStagingLight1ON.transform.position = new Vector3(leftLitLightX - scrollOffset, m_pStagingLight1.transform.position.y, m_pStagingLight1.transform.position.z);
			m_pStagingLight2ON.transform.position = new Vector3(leftLitLightX - scrollOffset, m_pStagingLight2.transform.position.y, m_pStagingLight2.transform.position.z);
			m_pStagingLight3ON.transform.position = new Vector3(leftLitLightX - scrollOffset, m_pStagingLight3.transform.position.y, m_pStagingLight3.transform.position.z);
			m_pStagingLight4ON.transform.position = new Vector3(leftLitLightX - scrollOffset, m_pStagingLight4.transform.position.y, m_pStagingLight4.transform.position.z);
			m_pStagingLight5ON.transform.position = new Vector3(leftLitLightX - scrollOffset, m_pStagingLight5.transform.position.y, m_pStagingLight5.transform.position.z);
			m_pStagingLight6ON.transform.position = new Vector3(rightLitLightX - scrollOffset, m_pStagingLight6.transform.position.y, m_pStagingLight6.transform.position.z);
			m_pStagingLight7ON.transform.position = new Vector3(rightLitLightX - scrollOffset, m_pStagingLight7.transform.position.y, m_pStagingLight7.transform.position.z);
			m_pStagingLight8ON.transform.position = new Vector3(rightLitLightX - scrollOffset, m_pStagingLight8.transform.position.y, m_pStagingLight8.transform.position.z);
			m_pStagingLight9ON.transform.position = new Vector3(rightLitLightX - scrollOffset, m_pStagingLight9.transform.position.y, m_pStagingLight9.transform.position.z);
			m_pStagingLight10ON.transform.position = new Vector3(rightLitLightX - scrollOffset, m_pStagingLight10.transform.position.y, m_pStagingLight10.transform.position.z);
		}
		// The opponent is drawn from the player's nose by the gap in world units. Example: 10 m
		// behind with 100 m visible on a 10-unit view puts its nose 1 unit left of the player's.
		newValue = fPlayerPosition - fEnemyPosition;
		newValue /= raceVisuals.m_MetersOnScreen;
		noseX -= screenHalfWidth * 2f * newValue;
		m_pGameCars[1].SetVisualPositionXWorld(noseX - enemyHalfWidth);
	}

	/// <summary>
	/// Reads one flag from the saved settings array; false when DataManager does not exist yet.
	/// </summary>
	private bool checkShiftIndicatorOn()
	{
		if (DataManager.Instance == null)
		{
			return false;
		}
		bool[] settings = DataManager.Instance.LoadSettings().settings;
		return settings[(int)Constants.eSettings.ShiftIndicator];
	}

	/// <summary>
	/// Same lookup for the metric units setting.
	/// </summary>
	private bool checkMetric()
	{
		if (DataManager.Instance == null)
		{
			return false;
		}
		bool[] settings = DataManager.Instance.LoadSettings().settings;
		return settings[(int)Constants.eSettings.MetricUnits];
	}

	/// <summary>
	/// Same lookup for the vibration setting.
	/// </summary>
	private bool checkVibrationOn()
	{
		if (DataManager.Instance == null)
		{
			return false;
		}
		bool[] settings = DataManager.Instance.LoadSettings().settings;
		return settings[(int)Constants.eSettings.Vibration];
	}

	/// <summary>
	/// Shows the first tutorial prompt each frame; it closes once fTutTimer1 has run out and the
	/// accelerator has been tapped, and leaves the tutorial box up for step 2.
	/// </summary>
	private void UpdateTutorial1()
	{
		GrayTutorial1();
		NGUITools.SetActive(m_pBouncingArrow1.gameObject, true);
		NGUITools.SetActive(m_pTutorialBkgd.gameObject, true);
		NGUITools.SetActive(m_pTutorialText.gameObject, true);
		fTutTimer1 -= Time.deltaTime;
		if (fTutTimer1 <= 0f && accelDownFirstTime)
		{
			NGUITools.SetActive(m_pBouncingArrow1.gameObject, false);
			NGUITools.SetActive(m_pTutorialText.gameObject, false);
			bGameTimerPaused = false;
			bTutorial1On = false;
			UnGrayTutorial1();
		}
	}

	/// <summary>
	/// Holds the race clock while showing the rev prompt. After fTutTimer2 runs out and the
	/// accelerator is held, it clears the dimming, restarts the clock from now so the held time is
	/// not counted, and calls StartDrivingEnemy.
	/// </summary>
	private void UpdateTutorial2()
	{
		bGameTimerPaused = true;
		GrayTutorial2();
		m_pTutorialText.text = "Tap the accelerator until the RPM light turns green.";
		NGUITools.SetActive(m_pBouncingArrow2.gameObject, true);
		NGUITools.SetActive(m_pTutorialText.gameObject, true);
		fTutTimer2 -= Time.deltaTime;
		if (fTutTimer2 <= 0f && isAcceleratorDown)
		{
			NGUITools.SetActive(m_pBouncingArrow2.gameObject, false);
			NGUITools.SetActive(m_pTutorialBkgd.gameObject, false);
			NGUITools.SetActive(m_pTutorialText.gameObject, false);
			bTutorial2On = false;
			UnGrayTutorial2();
			bGameTimerPaused = false;
			m_fRealTimer = Time.realtimeSinceStartup;
			StartDrivingEnemy();
		}
	}

	/// <summary>
	/// Runs once the countdown has ended while step 3 is pending, and Update runs nothing else
	/// meanwhile. The first upshift launches the car, which sets bRaceStarted, ends the tutorial by
	/// clearing m_bNewUser and restarts the clock from now.
	/// </summary>
	private void UpdateTutorial3()
	{
		bGameTimerPaused = true;
		GrayTutorial3();
		m_pTutorialText.text = "Shift into 1st Gear to Launch!";
		NGUITools.SetActive(m_pBouncingArrow3.gameObject, true);
		NGUITools.SetActive(m_pTutorialBkgd.gameObject, true);
		NGUITools.SetActive(m_pTutorialText.gameObject, true);
		if (bRaceStarted)
		{
			NGUITools.SetActive(m_pBouncingArrow3.gameObject, false);
			NGUITools.SetActive(m_pTutorialBkgd.gameObject, false);
			NGUITools.SetActive(m_pTutorialText.gameObject, false);
			bTutorial3On = false;
			UnGrayTutorial3();
			bGameTimerPaused = false;
			m_fRealTimer = Time.realtimeSinceStartup;
			StatsManager.Instance.m_bNewUser = false;
			StartDrivingEnemy();
		}
	}

	/// <summary>
	/// Pulses the device with gaps of (1 - ratio) / 2 seconds counted down by frame time: ratio 0.8
	/// gives a pulse every 0.1 s, ratio 0 every 0.5 s.
	/// </summary>
	private void VibratePhone(float ratio)
	{
		float pulseInterval = (1f - ratio) / 2f;
		if (pulseTimer > 0f)
		{
			pulseTimer -= Time.deltaTime;
		}
		else
		{
			Handheld.Vibrate();
			pulseTimer = pulseInterval;
		}
	}

	/// <summary>
	/// Per-frame driver. Until loading finishes it only fades and updates the money readout; then
	/// it runs the intro, and after that the race: clock, car steps, milestones, view, finish
	/// rules, HUD, shift and launch grading, tutorials or countdown, start markers and the
	/// opponent's start.
	/// </summary>
	public override void Update()
	{
		FadeUpdate();
		UpdateMoneyReadout(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
		if (!CanGameBeRunYet())
		{
			return;
		}
		if (isInIntroSequence)
		{
			UpdateIntroSequence();
		}
		else
		{
			// Tutorial step 3 freezes the whole race view until the player launches.
			if (m_bStartSequenceEnded && bTutorial3On)
			{
				UpdateTutorial3();
				return;
			}
			DesignerTools.DesignerRaceVisuals raceVisuals = PanelManager.Instance.designerTools.RaceVisuals;
			float realDeltaTime = 0f;
			// The clock advances by real time, which Unity's time scale does not change;
			// UpdateCars below is fed Time.deltaTime instead.
			if (bGameTimerStart && !bGameTimerPaused)
			{
				float previousRealTimer = m_fRealTimer;
				m_fRealTimer = Time.realtimeSinceStartup;
				realDeltaTime = m_fRealTimer - previousRealTimer;
				fGameTimer += realDeltaTime;
				fGameDeltaTime = realDeltaTime;
			}
			UpdateCars(Time.deltaTime);
			m_pMinimap.UpdateDisplay(m_pGameCars[PlayerCarIndex].GetPosition(), m_pGameCars[1].GetPosition(), bSettingDialInTime || bSingleCarRace);
			float playerPosition = m_pGameCars[PlayerCarIndex].GetPosition();
			float enemyPosition = m_pGameCars[1].GetPosition();
			// Crossing times are stamped once, when a car first passes the stage line distance; 0
			// means not yet crossed.
			if (gameEvents.PlayerCrossLine == 0f && playerPosition > raceVisuals.m_StageLineDistFromPreStageMeters)
			{
				gameEvents.PlayerCrossLine = fGameTimer;
			}
			if (gameEvents.EnemyCrossLine == 0f && enemyPosition > raceVisuals.m_StageLineDistFromPreStageMeters)
			{
				gameEvents.EnemyCrossLine = fGameTimer;
			}
			// The opponent faults if it crossed before its own green light.
			if (gameEvents.EnemyGreenLight != 0f && gameEvents.EnemyCrossLine != 0f && gameEvents.EnemyCrossLine < gameEvents.EnemyGreenLight)
			{
				bEnemyFault = true;
			}
			float playerProgress = playerPosition / fTrackSize;
			float enemyProgress = enemyPosition / fTrackSize;
			// Quarter and half mile splits count from the player's line crossing, with the
			// pre-stage run-up added to the distance.
			if (gameEvents.fQuarterMileTime <= 0f && playerPosition >= fQuarterMileLength + raceVisuals.m_PreStageLineDistMeters)
			{
				gameEvents.fQuarterMileTime = fGameTimer - gameEvents.PlayerCrossLine;
			}
			if (gameEvents.fHalfMileTime <= 0f && playerPosition >= fHalfMileLength + raceVisuals.m_PreStageLineDistMeters)
			{
				gameEvents.fHalfMileTime = fGameTimer - gameEvents.PlayerCrossLine;
			}
			UpdateCarPossitions(playerPosition, enemyPosition);
			// Bracket race: each car's finish is stamped separately, and the result is only
			// decided once both have finished.
			if (bBracketRace)
			{
				if (!bGameIsOverEnemy && enemyProgress >= 1f)
				{
					gameEvents.EnemyFinish = fGameTimer;
					bGameIsOverEnemy = true;
				}
				if (!bGameIsOverPlayer && playerProgress >= 1f)
				{
					gameEvents.PlayerFinish = fGameTimer;
					bGameIsOverPlayer = true;
					if (bDisqualified)
					{
						fDisqualifiedTimer = 2f;
						NGUITools.SetActive(m_pDisqualifiedSprite.gameObject, true);
						NGUITools.SetActive(m_pDisqualifiedBkgd.gameObject, true);
					}
				}
				if (bGameIsOverEnemy && bGameIsOverPlayer && !bGameIsOver)
				{
					// Example: player dial-in 10.0 and a run of 10.2 gives 0.2; opponent dial-in
					// 11.0 and a run of 10.9 gives 0.1, so the player's larger gap means OnLose.
					fEnemyDiff = Mathf.Abs(fEnemyDialInTime - (gameEvents.EnemyFinish - gameEvents.EnemyGreenLight));
					fPlayerDiff = Mathf.Abs(playerCar.fDialInTime - (gameEvents.PlayerFinish - gameEvents.PlayerGreenLight));
					if (fEnemyDiff > fPlayerDiff)
					{
						OnWin();
					}
					else if (fPlayerDiff > fEnemyDiff)
					{
						OnLose();
					}
					else
					{
						OnTie();
					}
					bGameIsOver = true;
				}
			}
			else
			{
				// Heads-up race: an opponent that finishes first without a fault decides the race
				// as a loss before the player can finish.
				if (!bGameIsOverEnemy && enemyProgress >= 1f)
				{
					gameEvents.EnemyFinish = fGameTimer;
					if (!bEnemyFault)
					{
						OnLose();
						bGameIsOver = true;
					}
					bGameIsOverEnemy = true;
				}
				if (!bGameIsOverPlayer && playerProgress >= 1f)
				{
					gameEvents.PlayerFinish = fGameTimer;
					// When both finish in the same frame the opponent check above runs first, so
					// without an opponent fault OnLose has already set bGameIsOver and OnWin here
					// leaves bGameWon false. Outside world-record mode the player's time is also
					// nudged 1 ms later so the two times differ.
					if (gameEvents.PlayerFinish == gameEvents.EnemyFinish && !bWorldRecordRace)
					{
						gameEvents.PlayerFinish += 0.001f;
					}
					else if (gameEvents.PlayerFinish == gameEvents.EnemyFinish && bWorldRecordRace)
					{
						OnTie();
					}
					OnWin();
					bGameIsOver = true;
					bGameIsOverPlayer = true;
					if (bDisqualified)
					{
						fDisqualifiedTimer = 2f;
						NGUITools.SetActive(m_pDisqualifiedSprite.gameObject, true);
						NGUITools.SetActive(m_pDisqualifiedBkgd.gameObject, true);
						// When both jumped the light, reaction times pick the call: a larger
						// player reaction gives OnWin, equal ones give OnWin with a 1 ms nudge to
						// the player's reaction, and a smaller one gives OnLose.
						if (bEnemyFault)
						{
							if (gameEvents.PlayerReactionTime > gameEvents.EnemyReactionTime)
							{
								OnWin();
							}
							else if (gameEvents.PlayerReactionTime == gameEvents.EnemyReactionTime)
							{
								OnWin();
								gameEvents.PlayerReactionTime += 0.001f;
							}
							else
							{
								OnLose();
							}
						}
					}
				}
				// Shows green-light to finish, or to now while still running, formatted as 00.000
				// seconds.
				if (bGameIsOverPlayer)
				{
					m_pTimeCounter.text = string.Format("{0:00.000}", gameEvents.PlayerFinish - gameEvents.PlayerGreenLight);
				}
				else
				{
					m_pTimeCounter.text = string.Format("{0:00.000}", fGameTimer - gameEvents.PlayerGreenLight);
				}
			}
			if (bGameIsOverPlayer)
			{
				m_pGameCars[PlayerCarIndex].SlowDown();
			}
			if (bGameIsOverEnemy)
			{
				m_pGameCars[1].SlowDown();
			}
			// The results wait fGameOverTimer seconds once any of these holds: both finished; the
			// player finished in a dial-in or single-car race; the opponent finished while the
			// player is still in neutral; or the player finished before the opponent crossed the
			// line.
			if ((bGameIsOverPlayer && bGameIsOverEnemy) || (bGameIsOverPlayer && (bSettingDialInTime || bSingleCarRace)) || (bGameIsOverEnemy && m_pGameCars[PlayerCarIndex].currentGear == 0) || (bGameIsOverPlayer && gameEvents.EnemyCrossLine == 0f))
			{
				if (fGameOverTimer > 0f)
				{
					fGameOverTimer -= Time.deltaTime;
				}
				else
				{
					TransitionToNextScreen(bGameWon);
				}
			}
			// End banner, in order: win, tie, disqualified, else loss.
			if (bGameIsOverPlayer)
			{
				if (bGameWon)
				{
					NGUITools.SetActive(m_pYouWinBkgd.gameObject, true);
					NGUITools.SetActive(m_pYouWinSprite.gameObject, true);
				}
				else if (bGameTied)
				{
					NGUITools.SetActive(m_pYouTiedSprite.gameObject, true);
					NGUITools.SetActive(m_pDisqualifiedBkgd.gameObject, true);
				}
				else if (bDisqualified)
				{
					NGUITools.SetActive(m_pDisqualifiedSprite.gameObject, true);
					NGUITools.SetActive(m_pDisqualifiedBkgd.gameObject, true);
				}
				else
				{
					NGUITools.SetActive(m_pYouLoseSprite.gameObject, true);
					NGUITools.SetActive(m_pYouLoseBkgd.gameObject, true);
				}
			}
			// A win with the longer line-to-finish time was won off the start, so the holeshot-win
			// banner replaces the plain one. Example: the player's 12.3 s elapsed against the
			// opponent's 12.1 s, yet winning.
			if (bGameIsOverEnemy && bGameWon)
			{
				if (gameEvents.PlayerFinish - gameEvents.PlayerCrossLine > gameEvents.EnemyFinish - gameEvents.EnemyCrossLine)
				{
					NGUITools.SetActive(m_pYouWinBkgd.gameObject, false);
					NGUITools.SetActive(m_pYouWinSprite.gameObject, false);
					NGUITools.SetActive(m_pHoleshotWinSprite.gameObject, true);
					NGUITools.SetActive(m_pHoleshotWinBkgd.gameObject, true);
				}
				else
				{
					NGUITools.SetActive(m_pYouWinBkgd.gameObject, true);
					NGUITools.SetActive(m_pYouWinSprite.gameObject, true);
				}
			}
			int playerRPMs = (int)m_pGameCars[PlayerCarIndex].currentRPMs;
			float speedMPH = m_pGameCars[PlayerCarIndex].currentSpeed.metersPerSecondToMilesPerHour();
			float speedKPH = m_pGameCars[PlayerCarIndex].currentSpeed.metersPerSecondToKilometersPerHour();
			m_pMPHLabel.text = "MPH: " + Mathf.RoundToInt(speedMPH);
			// Keeps the highest speed seen, stored in meters per second and compared in miles per
			// hour.
			float maxSpeedMPH = gameEvents.fPlayerMaxSpeed.metersPerSecondToMilesPerHour();
			if (speedMPH > maxSpeedMPH)
			{
				gameEvents.fPlayerMaxSpeed = m_pGameCars[PlayerCarIndex].currentSpeed;
			}
			// Acceleration timings are stamped once each, measured from the first upshift rather
			// than from the green light.
			if (speedMPH >= 60f && gameEvents.fZeroToSixty <= 0f)
			{
				gameEvents.fZeroToSixty = fGameTimer - gameEvents.FirstShiftUpTime;
			}
			if (speedMPH >= 100f && gameEvents.fZeroToHundred <= 0f)
			{
				gameEvents.fZeroToHundred = fGameTimer - gameEvents.FirstShiftUpTime;
			}
			if (speedKPH >= 100f && gameEvents.fZeroToHundredKPH <= 0f)
			{
				gameEvents.fZeroToHundredKPH = fGameTimer - gameEvents.FirstShiftUpTime;
			}
			if (speedKPH >= 160f && gameEvents.fZeroToHundredSixtyKPH <= 0f)
			{
				gameEvents.fZeroToHundredSixtyKPH = fGameTimer - gameEvents.FirstShiftUpTime;
			}
			// During the countdown the readout shows the revs built in neutral; otherwise the
			// car's own RPM, replacing the MPH text set above.
			if (m_bStartSequenceStarted)
			{
				m_pMPHLabel.text = Mathf.RoundToInt(myRPMs).ToString();
			}
			else
			{
				m_pMPHLabel.text = playerRPMs.ToString();
			}
			if (isMetric)
			{
				m_pSpeedCounter.text = Mathf.RoundToInt(m_pGameCars[PlayerCarIndex].currentSpeed.metersPerSecondToKilometersPerHour()).ToString();
			}
			else
			{
				m_pSpeedCounter.text = Mathf.RoundToInt(m_pGameCars[PlayerCarIndex].currentSpeed.metersPerSecondToMilesPerHour()).ToString();
			}
			if (m_pGameCars[PlayerCarIndex].currentGear > 0)
			{
				m_pGearCounter.text = m_pGameCars[PlayerCarIndex].currentGear.ToString();
			}
			else
			{
				m_pGearCounter.text = "N";
			}
			// Engine pitch follows RPM: the ratio minus 0.5 is scaled by the max multiplier above
			// the middle and the min multiplier below it. Example: base 1 and max multiplier 1
			// turn ratio 0.8 into pitch 1.3; ratio 0.3 with min multiplier 0.5 gives 0.9. A ratio
			// of exactly 0 leaves the pitch as it was.
			if (carSource != null)
			{
				float rpmRatio = bRaceStarted ? m_pGameCars[PlayerCarIndex].RPMRatio(playerRPMs) : m_pGameCars[PlayerCarIndex].RPMRatio(myRPMs);
				if (!bGameIsOverPlayer && isVibrationOn)
				{
					VibratePhone(rpmRatio);
				}
				if (rpmRatio != 0f)
				{
					rpmRatio -= 0.5f;
					rpmRatio = (rpmRatio > 0f) ? rpmRatio * PanelManager.Instance.designerTools.AudioTuning.m_AudioEngineMaxMultiplierRPM : rpmRatio * PanelManager.Instance.designerTools.AudioTuning.m_AudioEngineMinMultiplierRPM;
					carSource.pitch = PanelManager.Instance.designerTools.AudioTuning.m_AudioEngineBasePitch + rpmRatio;
				}
			}
			// Revving in neutral. Example: rate 2000, held 0.5 s and a 0.02 s frame add 20 RPM
			// that frame; held 1 s it adds 40. Going past maxRPM snaps back to it and restarts the
			// hold time; falling below minRPM snaps up to it. The pedal only counts while its
			// button is active.
			if (m_pGameCars[PlayerCarIndex].currentGear <= 0)
			{
				InitialRPM_Max = m_pGameCars[PlayerCarIndex].maxRPM;
				InitialRPM_Min = m_pGameCars[PlayerCarIndex].minRPM;
				if (isAcceleratorDown && m_pAcceleratorButton.gameObject.active)
				{
					InitialRPM_TimerHeld += fGameDeltaTime;
					InitialRPM_TimerReleased = 0f;
					if (myRPMs > InitialRPM_Max)
					{
						myRPMs = InitialRPM_Max;
						InitialRPM_TimerHeld = 0f;
						myRPMs -= InitialRPM_TimerHeld * InitialRPM_AccelerationDown * fGameDeltaTime;
					}
					else
					{
						myRPMs += InitialRPM_TimerHeld * InitialRPM_Acceleration * fGameDeltaTime;
					}
				}
				else
				{
					InitialRPM_TimerHeld = 0f;
					InitialRPM_TimerReleased += fGameDeltaTime;
					if (myRPMs < InitialRPM_Min)
					{
						myRPMs = InitialRPM_Min;
						InitialRPM_TimerReleased = 0f;
						myRPMs += InitialRPM_TimerReleased * InitialRPM_Acceleration * fGameDeltaTime;
					}
					else
					{
						myRPMs -= InitialRPM_TimerReleased * InitialRPM_AccelerationDown * fGameDeltaTime;
					}
				}
				// The needle here follows myRPMs with the same angle formula as elsewhere.
				playerRPMs = Mathf.RoundToInt(myRPMs);
				float needlePercent = myRPMs / m_fMaxGaugeRPMs * 100f;
				Vector3 eulerAngles = m_pRPM_Needle.transform.eulerAngles;
				eulerAngles.z = m_fZeroNeedleAngle - needlePercent * 190f / 100f;
				m_pRPM_Needle.transform.eulerAngles = eulerAngles;
			}
			else
			{
				// In gear the needle follows the car's RPM, limited to the dial's range.
				float needlePercent = Mathf.Clamp01(m_pGameCars[PlayerCarIndex].currentRPMs / m_fMaxGaugeRPMs) * 100f;
				Vector3 eulerAngles = m_pRPM_Needle.transform.eulerAngles;
				eulerAngles.z = m_fZeroNeedleAngle - needlePercent * 190f / 100f;
				m_pRPM_Needle.transform.eulerAngles = eulerAngles;
			}
			float shiftRPM = m_pGameCars[PlayerCarIndex].shiftRPM;
			float shiftRPMDistance = Mathf.Abs(playerRPMs - shiftRPM);
			// Bands are only judged while not in top gear, not shifting and not finished. Example
			// with shift point 6000, perfect threshold 200 and great threshold 500: 5600 is great,
			// 5850 and 6150 are perfect, 6300 is late and graded BAD. In neutral only the mini
			// lamps update and the grade keeps its last value.
			if (!m_pGameCars[PlayerCarIndex].maxGear && m_pGameCars[PlayerCarIndex].currentGear >= 0 && !m_pGameCars[PlayerCarIndex].isShifting && !bGameIsOverPlayer)
			{
				bool reachedPerfectBand = playerRPMs >= shiftRPM - PanelManager.Instance.designerTools.StatBonus[2].m_ShiftThreshold;
				bool reachedGreatBand = playerRPMs >= shiftRPM - PanelManager.Instance.designerTools.StatBonus[1].m_ShiftThreshold;
				// shiftRPMDistance is an absolute distance, so a reading within the perfect band on either
				// side of the shift point counts as perfect.
				bool isLateShift = reachedPerfectBand && reachedGreatBand && shiftRPMDistance > PanelManager.Instance.designerTools.StatBonus[2].m_ShiftThreshold;
				if (m_pGameCars[PlayerCarIndex].currentGear > 0)
				{
					if (isLateShift)
					{
						if (isShiftIndicatorOn)
						{
							NGUITools.SetActive(m_pLate.gameObject, true);
							NGUITools.SetActive(m_pGetReady.gameObject, false);
							NGUITools.SetActive(m_pShiftNow.gameObject, false);
						}
						m_eCurShiftType = ShiftType.BAD;
					}
					else if (reachedPerfectBand)
					{
						if (isShiftIndicatorOn)
						{
							NGUITools.SetActive(m_pLate.gameObject, false);
							NGUITools.SetActive(m_pGetReady.gameObject, false);
							NGUITools.SetActive(m_pShiftNow.gameObject, true);
						}
						m_eCurShiftType = ShiftType.PERFECT;
					}
					else if (reachedGreatBand)
					{
						if (isShiftIndicatorOn)
						{
							NGUITools.SetActive(m_pLate.gameObject, false);
							NGUITools.SetActive(m_pGetReady.gameObject, true);
							NGUITools.SetActive(m_pShiftNow.gameObject, false);
						}
						m_eCurShiftType = ShiftType.GREAT;
					}
					else
					{
						// Below the great band nothing shows and an upshift now is BAD; this
						// branch hides the sprites even when the shift indicator setting is off.
						NGUITools.SetActive(m_pLate.gameObject, false);
						NGUITools.SetActive(m_pGetReady.gameObject, false);
						NGUITools.SetActive(m_pShiftNow.gameObject, false);
						m_eCurShiftType = ShiftType.BAD;
					}
				}
				// The mini lamps ignore the shift indicator setting.
				NGUITools.SetActive(m_pMiniShiftIndicator[0].gameObject, reachedGreatBand);
				NGUITools.SetActive(m_pMiniShiftIndicator[1].gameObject, reachedPerfectBand);
				NGUITools.SetActive(m_pMiniShiftIndicator[2].gameObject, isLateShift);
			}
			else
			{
				NGUITools.SetActive(m_pLate.gameObject, false);
				NGUITools.SetActive(m_pGetReady.gameObject, false);
				NGUITools.SetActive(m_pShiftNow.gameObject, false);
				NGUITools.SetActive(m_pMiniShiftIndicator[0].gameObject, false);
				NGUITools.SetActive(m_pMiniShiftIndicator[1].gameObject, false);
				NGUITools.SetActive(m_pMiniShiftIndicator[2].gameObject, false);
			}
			// Shift result banner: a late shift hides both banners, a great one shows the good
			// banner and a perfect one the perfect banner, each until fShowResultTimer runs out;
			// then every flag is cleared together.
			if (lateShift && fShowResultTimer > 0f && m_pGameCars[PlayerCarIndex].currentGear > 0 && !bGameIsOverPlayer)
			{
				fShowResultTimer -= Time.deltaTime;
				NGUITools.SetActive(m_pShiftGood.gameObject, false);
				NGUITools.SetActive(m_pShiftPerfect.gameObject, false);
			}
			else if (greatShift && fShowResultTimer > 0f && m_pGameCars[PlayerCarIndex].currentGear > 0 && !bGameIsOverPlayer)
			{
				fShowResultTimer -= Time.deltaTime;
				NGUITools.SetActive(m_pShiftGood.gameObject, true);
				NGUITools.SetActive(m_pShiftPerfect.gameObject, false);
			}
			else if (perfectShift && fShowResultTimer > 0f && m_pGameCars[PlayerCarIndex].currentGear > 0 && !bGameIsOverPlayer)
			{
				fShowResultTimer -= Time.deltaTime;
				NGUITools.SetActive(m_pShiftGood.gameObject, false);
				NGUITools.SetActive(m_pShiftPerfect.gameObject, true);
			}
			else
			{
				fShowResultTimer = 0f;
				if (badShift || lateShift || greatShift || perfectShift)
				{
					lateShift = false;
					badShift = false;
					greatShift = false;
					perfectShift = false;
					NGUITools.SetActive(m_pShiftGood.gameObject, false);
					NGUITools.SetActive(m_pShiftPerfect.gameObject, false);
				}
			}
			// Tutorial steps 1 and 2 run in turn and take the place of the rest of the frame's
			// game logic below.
			if (bTutorial1On)
			{
				UpdateTutorial1();
			}
			else if (bTutorial2On)
			{
				UpdateTutorial2();
			}
			else
			{
				// The squeal plays on every frame the wheels slip.
				if (m_pGameCars[PlayerCarIndex].isSlipping)
				{
					AudioManager.Play("car_squeal");
					NGUITools.SetActive(m_pSlipIndicator.gameObject, false);
					NGUITools.SetActive(m_pSlipIndicatorOn.gameObject, true);
					if (m_pGameCars[PlayerCarIndex].currentGear > 2)
					{
						overpowered = true;
					}
				}
				else
				{
					NGUITools.SetActive(m_pSlipIndicatorOn.gameObject, false);
					NGUITools.SetActive(m_pSlipIndicator.gameObject, true);
				}
				if (m_bStartSequenceStarted)
				{
					// Pro start: for proCountDownDelay seconds the three warn lights in each
					// column are lit, then all go out but the go light, green is stamped for both
					// cars and the start sequence ends in one step.
					if (isPro)
					{
						if (proCountDownTimer > 0f)
						{
							NGUITools.SetActive(m_pStagingLight1.gameObject, false);
							NGUITools.SetActive(m_pStagingLight2.gameObject, false);
							NGUITools.SetActive(m_pStagingLight3.gameObject, false);
							NGUITools.SetActive(m_pStagingLight4.gameObject, true);
							NGUITools.SetActive(m_pStagingLight5.gameObject, true);
							NGUITools.SetActive(m_pStagingLight6.gameObject, false);
							NGUITools.SetActive(m_pStagingLight7.gameObject, false);
							NGUITools.SetActive(m_pStagingLight8.gameObject, false);
							NGUITools.SetActive(m_pStagingLight9.gameObject, true);
							NGUITools.SetActive(m_pStagingLight10.gameObject, true);
							NGUITools.SetActive(m_pStagingLight1ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight2ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight3ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight4ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight5ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight6ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight7ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight8ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight9ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight10ON.gameObject, false);
							m_pStagingLight1.color = offWarnColor;
							m_pStagingLight6.color = offWarnColor;
							m_pStagingLight2.color = offWarnColor;
							m_pStagingLight7.color = offWarnColor;
							m_pStagingLight3.color = offWarnColor;
							m_pStagingLight8.color = offWarnColor;
							m_pStagingLight4.color = offGoColor;
							m_pStagingLight9.color = offGoColor;
							m_pStagingLight5.color = offStopColor;
							m_pStagingLight10.color = offStopColor;
							proCountDownTimer -= Time.deltaTime;
						}
						else
						{
							NGUITools.SetActive(m_pStagingLight1.gameObject, true);
							NGUITools.SetActive(m_pStagingLight2.gameObject, true);
							NGUITools.SetActive(m_pStagingLight3.gameObject, true);
							NGUITools.SetActive(m_pStagingLight4.gameObject, false);
							NGUITools.SetActive(m_pStagingLight5.gameObject, true);
							NGUITools.SetActive(m_pStagingLight6.gameObject, true);
							NGUITools.SetActive(m_pStagingLight7.gameObject, true);
							NGUITools.SetActive(m_pStagingLight8.gameObject, true);
							NGUITools.SetActive(m_pStagingLight9.gameObject, false);
							NGUITools.SetActive(m_pStagingLight10.gameObject, true);
							NGUITools.SetActive(m_pStagingLight1ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight2ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight3ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight4ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight5ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight6ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight7ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight8ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight9ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight10ON.gameObject, false);
							m_pStagingLight1.color = offWarnColor;
							m_pStagingLight6.color = offWarnColor;
							m_pStagingLight2.color = offWarnColor;
							m_pStagingLight7.color = offWarnColor;
							m_pStagingLight3.color = offWarnColor;
							m_pStagingLight8.color = offWarnColor;
							m_pStagingLight4.color = offGoColor;
							m_pStagingLight9.color = offGoColor;
							m_pStagingLight5.color = offStopColor;
							m_pStagingLight10.color = offStopColor;
							NGUITools.SetActive(m_pAcceleratorButton.gameObject, false);
							m_bStartSequenceStarted = false;
							m_bStartSequenceEnded = true;
							proCountDownTimer = proCountDownDelay;
							// Reaction is taken at green: a car that already crossed gets a
							// negative reaction and is disqualified with a red light.
							if (gameEvents.PlayerGreenLight == 0f)
							{
								gameEvents.PlayerGreenLight = fGameTimer;
								gameEvents.EnemyGreenLight = fGameTimer;
								gameEvents.PlayerReactionTime = gameEvents.PlayerCrossLine - gameEvents.PlayerGreenLight;
								if (gameEvents.PlayerReactionTime < 0f && gameEvents.PlayerCrossLine != 0f)
								{
									bShowRedLight = true;
									bDisqualified = true;
									fShowRedLightTimer = 1f;
								}
							}
							if (m_pTimeCounter != null)
							{
								NGUITools.SetActive(m_pTimeCounter.gameObject, true);
							}
						}
					}
					else if (countDownTimer > 0f)
					{
						// Stages 4, 3 and 2 light one, two and three warn lights per column for
						// countDownDelay each, beeping on their first frame; stage 1 lights the go
						// light and stamps green for both cars; stage 0 ends the start sequence.
						// With 0.5 s stages, green comes about 1.5 s after the first accelerator
						// press.
						switch (countDownNum)
						{
						case 4:
							// Exact equality only holds on a stage's first frame, before any frame
							// time is subtracted.
							if (countDownTimer == countDownDelay)
							{
								AudioManager.Play("beep");
							}
							NGUITools.SetActive(m_pStagingLight1.gameObject, false);
							NGUITools.SetActive(m_pStagingLight2.gameObject, true);
							NGUITools.SetActive(m_pStagingLight3.gameObject, true);
							NGUITools.SetActive(m_pStagingLight4.gameObject, true);
							NGUITools.SetActive(m_pStagingLight5.gameObject, true);
							NGUITools.SetActive(m_pStagingLight6.gameObject, false);
							NGUITools.SetActive(m_pStagingLight7.gameObject, true);
							NGUITools.SetActive(m_pStagingLight8.gameObject, true);
							NGUITools.SetActive(m_pStagingLight9.gameObject, true);
							NGUITools.SetActive(m_pStagingLight10.gameObject, true);
							NGUITools.SetActive(m_pStagingLight1ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight2ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight3ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight4ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight5ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight6ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight7ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight8ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight9ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight10ON.gameObject, false);
							m_pStagingLight2.color = offWarnColor;
							m_pStagingLight7.color = offWarnColor;
							m_pStagingLight3.color = offWarnColor;
							m_pStagingLight8.color = offWarnColor;
							m_pStagingLight4.color = offGoColor;
							m_pStagingLight9.color = offGoColor;
							m_pStagingLight5.color = offStopColor;
							m_pStagingLight10.color = offStopColor;
							countDownTimer -= Time.deltaTime;
							firstCountdownLight = true;
							break;
						case 3:
							if (countDownTimer == countDownDelay)
							{
								AudioManager.Play("beep");
							}
							NGUITools.SetActive(m_pStagingLight1.gameObject, false);
							NGUITools.SetActive(m_pStagingLight2.gameObject, false);
							NGUITools.SetActive(m_pStagingLight3.gameObject, true);
							NGUITools.SetActive(m_pStagingLight4.gameObject, true);
							NGUITools.SetActive(m_pStagingLight5.gameObject, true);
							NGUITools.SetActive(m_pStagingLight6.gameObject, false);
							NGUITools.SetActive(m_pStagingLight7.gameObject, false);
							NGUITools.SetActive(m_pStagingLight8.gameObject, true);
							NGUITools.SetActive(m_pStagingLight9.gameObject, true);
							NGUITools.SetActive(m_pStagingLight10.gameObject, true);
							NGUITools.SetActive(m_pStagingLight1ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight2ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight3ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight4ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight5ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight6ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight7ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight8ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight9ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight10ON.gameObject, false);
							m_pStagingLight3.color = offWarnColor;
							m_pStagingLight8.color = offWarnColor;
							m_pStagingLight4.color = offGoColor;
							m_pStagingLight9.color = offGoColor;
							m_pStagingLight5.color = offStopColor;
							m_pStagingLight10.color = offStopColor;
							countDownTimer -= Time.deltaTime;
							break;
						case 2:
							if (countDownTimer == countDownDelay)
							{
								AudioManager.Play("beep");
							}
							NGUITools.SetActive(m_pStagingLight1.gameObject, false);
							NGUITools.SetActive(m_pStagingLight2.gameObject, false);
							NGUITools.SetActive(m_pStagingLight3.gameObject, false);
							NGUITools.SetActive(m_pStagingLight4.gameObject, true);
							NGUITools.SetActive(m_pStagingLight5.gameObject, true);
							NGUITools.SetActive(m_pStagingLight6.gameObject, false);
							NGUITools.SetActive(m_pStagingLight7.gameObject, false);
							NGUITools.SetActive(m_pStagingLight8.gameObject, false);
							NGUITools.SetActive(m_pStagingLight9.gameObject, true);
							NGUITools.SetActive(m_pStagingLight10.gameObject, true);
							NGUITools.SetActive(m_pStagingLight1ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight2ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight3ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight4ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight5ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight6ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight7ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight8ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight9ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight10ON.gameObject, false);
							m_pStagingLight4.color = offGoColor;
							m_pStagingLight9.color = offGoColor;
							m_pStagingLight5.color = offStopColor;
							m_pStagingLight10.color = offStopColor;
							countDownTimer -= Time.deltaTime;
							break;
						case 1:
							NGUITools.SetActive(m_pStagingLight1.gameObject, false);
							NGUITools.SetActive(m_pStagingLight2.gameObject, false);
							NGUITools.SetActive(m_pStagingLight3.gameObject, false);
							NGUITools.SetActive(m_pStagingLight4.gameObject, false);
							NGUITools.SetActive(m_pStagingLight5.gameObject, true);
							NGUITools.SetActive(m_pStagingLight6.gameObject, false);
							NGUITools.SetActive(m_pStagingLight7.gameObject, false);
							NGUITools.SetActive(m_pStagingLight8.gameObject, false);
							NGUITools.SetActive(m_pStagingLight9.gameObject, false);
							NGUITools.SetActive(m_pStagingLight10.gameObject, true);
							NGUITools.SetActive(m_pStagingLight1ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight2ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight3ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight4ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight5ON.gameObject, false);
							NGUITools.SetActive(m_pStagingLight6ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight7ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight8ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight9ON.gameObject, true);
							NGUITools.SetActive(m_pStagingLight10ON.gameObject, false);
							m_pStagingLight5.color = offStopColor;
							m_pStagingLight10.color = offStopColor;
							if (gameEvents.PlayerGreenLight == 0f)
							{
								gameEvents.PlayerGreenLight = fGameTimer;
								gameEvents.EnemyGreenLight = fGameTimer;
							}
							if (m_pTimeCounter != null)
							{
								NGUITools.SetActive(m_pTimeCounter.gameObject, true);
							}
							countDownTimer -= Time.deltaTime;
							break;
						case 0:
							NGUITools.SetActive(m_pAcceleratorButton.gameObject, false);
							m_pCountdown.gameObject.SetActiveRecursively(false);
							m_bStartSequenceStarted = false;
							m_bStartSequenceEnded = true;
							countDownTimer -= Time.deltaTime;
							break;
						}
					}
					else
					{
						// Stage 1 is given only 0.05 s, so green moves on to the final stage
						// almost at once.
						countDownNum--;
						if (countDownNum == 1)
						{
							countDownTimer = 0.05f;
						}
						else
						{
							countDownTimer = countDownDelay;
						}
					}
				}
				// Crossing the line before green has come is a jump start: red light and
				// disqualification.
				if (!bShowRedLight && gameEvents.PlayerCrossLine != 0f && gameEvents.PlayerGreenLight == 0f)
				{
					bShowRedLight = true;
					bDisqualified = true;
					fShowRedLightTimer = 1f;
				}
				// For one second the stop light in each column is shown red and the rest unlit;
				// the light layout for it is set only once.
				if (bShowRedLight && fShowRedLightTimer > 0f)
				{
					fShowRedLightTimer -= Time.deltaTime;
					NGUITools.SetActive(m_pRedlightSprite.gameObject, true);
					m_pStagingLight1.color = offWarnColor;
					m_pStagingLight6.color = offWarnColor;
					m_pStagingLight2.color = offWarnColor;
					m_pStagingLight7.color = offWarnColor;
					m_pStagingLight3.color = offWarnColor;
					m_pStagingLight8.color = offWarnColor;
					m_pStagingLight4.color = offGoColor;
					m_pStagingLight9.color = offGoColor;
					m_pStagingLight5.color = stopColor;
					m_pStagingLight10.color = stopColor;
					if (!bRedLightSetupDone)
					{
						NGUITools.SetActive(m_pStagingLight1ON.gameObject, false);
						NGUITools.SetActive(m_pStagingLight2ON.gameObject, false);
						NGUITools.SetActive(m_pStagingLight3ON.gameObject, false);
						NGUITools.SetActive(m_pStagingLight4ON.gameObject, false);
						NGUITools.SetActive(m_pStagingLight5ON.gameObject, true);
						NGUITools.SetActive(m_pStagingLight6ON.gameObject, false);
						NGUITools.SetActive(m_pStagingLight7ON.gameObject, false);
						NGUITools.SetActive(m_pStagingLight8ON.gameObject, false);
						NGUITools.SetActive(m_pStagingLight9ON.gameObject, false);
						NGUITools.SetActive(m_pStagingLight10ON.gameObject, true);
						NGUITools.SetActive(m_pStagingLight1.gameObject, true);
						NGUITools.SetActive(m_pStagingLight2.gameObject, true);
						NGUITools.SetActive(m_pStagingLight3.gameObject, true);
						NGUITools.SetActive(m_pStagingLight4.gameObject, true);
						NGUITools.SetActive(m_pStagingLight5.gameObject, false);
						NGUITools.SetActive(m_pStagingLight6.gameObject, true);
						NGUITools.SetActive(m_pStagingLight7.gameObject, true);
						NGUITools.SetActive(m_pStagingLight8.gameObject, true);
						NGUITools.SetActive(m_pStagingLight9.gameObject, true);
						NGUITools.SetActive(m_pStagingLight10.gameObject, false);
						bRedLightSetupDone = true;
					}
				}
				else if (fShowRedLightTimer <= 0f && fDisqualifiedTimer <= 0f && fShowHoleShotTimer <= 0f)
				{
					bShowRedLight = false;
					m_pRedLightLabel.gameObject.SetActiveRecursively(false);
					NGUITools.SetActive(m_pHoleshotSprite.gameObject, false);
					NGUITools.SetActive(m_pRedlightSprite.gameObject, false);
				}
				// The launch is graded once, when a player who is not disqualified has both
				// crossed and seen green, from the gap between the two times.
				if (fShowLaunchTimer == 0f && !bDisqualified && gameEvents.PlayerCrossLine > 0f && gameEvents.PlayerGreenLight > 0f)
				{
					fShowLaunchTimer = 1f;
					gameEvents.PlayerReactionTime = gameEvents.PlayerCrossLine - gameEvents.PlayerGreenLight;
				}
				// Launch grades by reaction time: StatBonus[2] is perfect, [1] great, [0] good. A
				// perfect start is counted once, on the first frame its banner shows.
				if (fShowLaunchTimer > 0f && gameEvents.PlayerReactionTime <= PanelManager.Instance.designerTools.StatBonus[2].m_LaunchThreshold)
				{
					if (fShowLaunchTimer == 1f)
					{
						StatsManager.Instance.PerfectStarts++;
					}
					fShowLaunchTimer -= Time.deltaTime;
					NGUITools.SetActive(m_pPerfectLaunchSprite.gameObject, true);
				}
				else if (fShowLaunchTimer > 0f && gameEvents.PlayerReactionTime <= PanelManager.Instance.designerTools.StatBonus[1].m_LaunchThreshold)
				{
					fShowLaunchTimer -= Time.deltaTime;
					NGUITools.SetActive(m_pGreatLaunchSprite.gameObject, true);
				}
				else if (fShowLaunchTimer > 0f && gameEvents.PlayerReactionTime <= PanelManager.Instance.designerTools.StatBonus[0].m_LaunchThreshold)
				{
					fShowLaunchTimer -= Time.deltaTime;
					NGUITools.SetActive(m_pGoodLaunchSprite.gameObject, true);
				}
				else
				{
					NGUITools.SetActive(m_pPerfectLaunchSprite.gameObject, false);
					NGUITools.SetActive(m_pGreatLaunchSprite.gameObject, false);
					NGUITools.SetActive(m_pGoodLaunchSprite.gameObject, false);
				}
				// Holeshot means the player crossed the line first; while the opponent has not
				// crossed, its time is 0 and this check stays false.
				if (!bShowHoleShot && !bDisqualified && gameEvents.PlayerCrossLine < gameEvents.EnemyCrossLine && gameEvents.PlayerCrossLine > 0f)
				{
					bShowHoleShot = true;
					fShowHoleShotTimer = 1f;
				}
				if (bShowHoleShot && fShowHoleShotTimer > 0f)
				{
					fShowHoleShotTimer -= Time.deltaTime;
					NGUITools.SetActive(m_pHoleshotSprite.gameObject, true);
				}
				else if (fShowHoleShotTimer <= 0f && fDisqualifiedTimer <= 0f && fShowRedLightTimer <= 0f)
				{
					NGUITools.SetActive(m_pHoleshotSprite.gameObject, false);
					NGUITools.SetActive(m_pRedlightSprite.gameObject, false);
				}
				// The label text is set while the disqualified banner runs.
				if (bDisqualified && fDisqualifiedTimer > 0f)
				{
					fDisqualifiedTimer -= Time.deltaTime;
					m_pRedLightLabel.text = "Disqualified";
				}
				// A local opponent starts once aiCarTimer, advanced by fGameDeltaTime, reaches
				// ecar.fInitialShiftStartDelay; the first branch also starts an AI-driven player
				// car at pcar's delay while both delays are still ahead. A recorded opponent
				// starts on the first frame with a nonzero fGameDeltaTime, which only happens
				// after the clock has run.
				if (aiCarData == null)
				{
					if (PanelManager.Instance.designerTools.RaceSetup.useAIforPlayerCar && aiCarTimer < ecar.fInitialShiftStartDelay && aiCarTimer < pcar.fInitialShiftStartDelay)
					{
						aiCarTimer += fGameDeltaTime;
						if (aiCarTimer >= ecar.fInitialShiftStartDelay)
						{
							StartDrivingEnemy();
						}
						if (aiCarTimer >= pcar.fInitialShiftStartDelay)
						{
							StartDriving();
						}
					}
					else if (aiCarTimer < ecar.fInitialShiftStartDelay)
					{
						aiCarTimer += fGameDeltaTime;
						if (aiCarTimer >= ecar.fInitialShiftStartDelay)
						{
							StartDrivingEnemy();
						}
					}
				}
				else if (aiCarTimer == 0f)
				{
					aiCarTimer += fGameDeltaTime;
					if (aiCarTimer != 0f)
					{
						StartDrivingEnemy();
					}
				}
				// Local opponents fire nitro on reaching ecar.iNitroAtGear, and StartNitroEnemy
				// does nothing after the first use. An AI-driven player car does the same with
				// pcar's gear.
				if (aiCarData == null)
				{
					if (ecar.iNitroAtGear == m_pGameCars[1].currentGear)
					{
						StartNitroEnemy();
					}
					if (PanelManager.Instance.designerTools.RaceSetup.useAIforPlayerCar && pcar.iNitroAtGear == m_pGameCars[PlayerCarIndex].currentGear)
					{
						StartNitro();
					}
				}
				// With the AI driving the player car, gear changes are recorded as inputs by
				// comparing with last frame's gear, within the same 10-slot limit.
				if (PanelManager.Instance.designerTools.RaceSetup.useAIforPlayerCar && !bGameIsOverPlayer && m_pGameCars[PlayerCarIndex].currentGear != lastGear)
				{
					if (m_pGameCars[PlayerCarIndex].currentGear > lastGear)
					{
						if (iInputCounter < 10)
						{
							fInputTime[iInputCounter] = fGameTimer;
							iInputType[iInputCounter] = (int)Constants.INPUT_TYPE_NAME.UP;
							iInputCounter++;
							gameEvents.ShiftCounter++;
						}
					}
					else if (m_pGameCars[PlayerCarIndex].currentGear < lastGear && iInputCounter < 10)
					{
						fInputTime[iInputCounter] = fGameTimer;
						iInputType[iInputCounter] = (int)Constants.INPUT_TYPE_NAME.DOWN;
						iInputCounter++;
					}
					lastGear = m_pGameCars[PlayerCarIndex].currentGear;
				}
			}
		}
	}

	/// <summary>
	/// Fraction of max RPM in 0 to 1, or 0 when maxRPM is 0 so there is no division by zero.
	/// Example: 6000 of 8000 gives 0.75.
	/// </summary>
	private float ConvertFromActualRPM(float rpm)
	{
		if (m_pGameCars[PlayerCarIndex].maxRPM == 0f)
		{
			return 0f;
		}
		return Mathf.Clamp01(rpm / m_pGameCars[PlayerCarIndex].maxRPM);
	}

	/// <summary>
	/// Takes a percentage from 0 to 100. Example: 50 with a max of 8000 gives 4000.
	/// </summary>
	private float ConvertToActualRPM(float percentageRPM)
	{
		float fraction = percentageRPM / 100f;
		return Mathf.Lerp(0f, m_pGameCars[PlayerCarIndex].maxRPM, fraction);
	}

	public void OnEnable()
	{
		bRaceStarted = false;
	}

	/// <summary>
	/// Fixed-step simulation. Example: a 0.025 s frame with 0.007 s left over makes 0.032 s, so 3
	/// steps of 0.01 run and 0.002 s carries. Every car gets the same steps in slot order, all with
	/// the same fGameTimer value.
	/// </summary>
	private void UpdateCars(float dt)
	{
		int stepCount = Mathf.FloorToInt((dt + fLeftOverTime) / fInterval);
		fLeftOverTime = (dt + fLeftOverTime) % fInterval;
		for (int i = 0; i < stepCount; i++)
		{
			iIntervalCount++;
			for (int j = 0; j < m_pGameCars.Length; j++)
			{
				m_pGameCars[j].UpdateEngine(fInterval, fGameTimer);
			}
		}
	}

	/// <summary>
	/// Fires the player's nitro once; NitroOver is passed as the callback that restores the
	/// indicator afterward.
	/// </summary>
	public void StartNitro()
	{
		if (isNitroAvailable)
		{
			AudioManager.Play("nitro");
			isNitroAvailable = false;
			Analytics.LogEvent("Game_Nitro_Used",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString(),
				"Time", fGameTimer.ToString(),
				"PlayerPossition", m_pGameCars[PlayerCarIndex].GetPosition().ToString(),
				"OpponentPossition", m_pGameCars[1].GetPosition().ToString(),
				"Level", fTrackSize.ToString());
			// The first nitro use is also written to the input record, if a slot is left.
			m_pGameCars[PlayerCarIndex].StartNitro(NitroOver, SceneObjects.Particle_CarNitro);
			if (!bWasNitroUsed)
			{
				if (iInputCounter < 10)
				{
					fInputTime[iInputCounter] = fGameTimer;
					iInputType[iInputCounter] = (int)Constants.INPUT_TYPE_NAME.NITRO;
					iInputCounter++;
				}
				bWasNitroUsed = true;
			}
		}
	}

	/// <summary>
	/// Restores the nitro button and indicator to their idle look.
	/// </summary>
	public void NitroOver()
	{
		m_pNitrosImage.spriteName = "N2O_notready";
		NGUITools.SetActive(m_pNitroIndicatorOn.gameObject, false);
		NGUITools.SetActive(m_pNitroIndicator.gameObject, true);
	}

	/// <summary>
	/// Fires the opponent's nitro at most once, with no particle effect passed.
	/// </summary>
	public void StartNitroEnemy()
	{
		if (isNitroAvailableEnemy)
		{
			m_pGameCars[1].StartNitro(NitroOverEnemy, null);
			isNitroAvailableEnemy = false;
		}
	}

	public void NitroOverEnemy()
	{
	}

	private void OnGameOver()
	{
	}

	/// <summary>
	/// Marks a tie and restarts the 3 s result delay; unlike OnWin and OnLose it does not check
	/// bGameIsOver.
	/// </summary>
	private void OnTie()
	{
		OnGameOver();
		fGameOverTimer = 3f;
		bGameWon = false;
		bGameTied = true;
		if (m_pCountdown != null)
		{
			m_pCountdown.text = "You Tied!";
		}
	}

	/// <summary>
	/// Once the result is decided or the player is disqualified it only restarts the delay. In a
	/// dial-in run it stores elapsed plus reaction time as the new dial-in and saves, for example a
	/// finish at 14.2, crossing at 2.1 and reaction 0.4 give 12.5; otherwise it marks the win.
	/// </summary>
	private void OnWin()
	{
		OnGameOver();
		fGameOverTimer = 3f;
		if (!bGameIsOver && !bDisqualified)
		{
			if (bSettingDialInTime)
			{
				playerCar.fDialInTime = gameEvents.PlayerFinish - gameEvents.PlayerCrossLine + gameEvents.PlayerReactionTime;
				DataManager.Instance.SavePlayerCars();
			}
			else
			{
				bGameWon = true;
				if (m_pCountdown != null)
				{
					AudioManager.Play("car_stop");
				}
			}
		}
	}

	/// <summary>
	/// Marks a loss unless the result is already decided; the delay restarts either way.
	/// </summary>
	private void OnLose()
	{
		OnGameOver();
		fGameOverTimer = 3f;
		if (!bGameIsOver)
		{
			bGameWon = false;
			if (m_pCountdown != null)
			{
				AudioManager.Play("car_stop");
			}
		}
	}

	/// <summary>
	/// Runs once the game-over delay has passed: derives final times, reports session data, tidies
	/// the cars, saves, passes every result to LastRaceInformation, logs the outcome and opens the
	/// results panel.
	/// </summary>
	private void TransitionToNextScreen(bool wonGame)
	{
		if (DataManager.Instance.IsMusicOn())
		{
			AudioManager.Instance.FadeInMusic();
		}
		EndAudio();
		// Example: green at 3.0, crossing at 3.4 and finish at 15.4 give reaction 0.4, elapsed
		// 12.0 and a total of 12.4.
		gameEvents.PlayerElapseTime = gameEvents.PlayerFinish - gameEvents.PlayerCrossLine;
		gameEvents.EnemyElapseTime = gameEvents.EnemyFinish - gameEvents.EnemyCrossLine;
		gameEvents.PlayerReactionTime = gameEvents.PlayerCrossLine - gameEvents.PlayerGreenLight;
		gameEvents.EnemyReactionTime = gameEvents.EnemyCrossLine - gameEvents.EnemyGreenLight;
		fPlayerTime = gameEvents.PlayerElapseTime + gameEvents.PlayerReactionTime;
		fEnemyTime = gameEvents.EnemyElapseTime + gameEvents.EnemyReactionTime;
		TrackRaceSessionData();
		HandleCarScreenReset();
		m_pGameCars[PlayerCarIndex].playerName.text = string.Empty;
		m_pGameCars[1].playerName.text = string.Empty;
		NGUITools.SetActive(m_pGameCars[PlayerCarIndex].gameObject, false);
		NGUITools.SetActive(m_pGameCars[1].gameObject, false);
		DataManager.Instance.SavePlayerCars();
		// A negative reaction means the car left before green, so it disqualifies here even if no
		// red light was shown.
		if (gameEvents.PlayerReactionTime < 0f)
		{
			bDisqualified = true;
		}
		if (isMetric)
		{
			LastRaceInformation.Instance.isMetric = true;
		}
		else
		{
			LastRaceInformation.Instance.isMetric = false;
		}
		// Opponent name used when there is no recorded opponent.
		string opponentName = "Bob";
		if (aiCarData != null)
		{
			opponentName = aiCarData.GetPlayerName();
		}
		LastRaceInformation.Instance.SetCarClasses(playerCar.classLvl);
		LastRaceInformation.Instance.SetData(fPlayerTime, fEnemyTime, bBracketRace, fEnemyDiff, fPlayerDiff, bSettingDialInTime, bGameWon, bGameTied, bDisqualified, bEnemyFault, gameEvents.PerfectShifts, gameEvents.GreatShifts, gameEvents.ShiftCounter, opponentName, overpowered);
		LastRaceInformation.Instance.SetSpecificTimes(gameEvents.PlayerReactionTime, gameEvents.PlayerElapseTime, gameEvents.EnemyReactionTime, gameEvents.EnemyElapseTime);
		// Splits get the reaction time added; a half-mile split of 0 means it was not reached and
		// is passed as 0.
		LastRaceInformation.Instance.SetSpeedStats(gameEvents.fPlayerMaxSpeed, gameEvents.fZeroToSixty, gameEvents.fZeroToHundred, gameEvents.fZeroToHundredKPH, gameEvents.fZeroToHundredSixtyKPH, gameEvents.fQuarterMileTime + gameEvents.PlayerReactionTime, (gameEvents.fHalfMileTime > 0f) ? (gameEvents.fHalfMileTime + gameEvents.PlayerReactionTime) : 0f);
		// A quarter-mile race fills the first ranked time, any other distance the second.
		if (LastRaceInformation.Instance.m_iRaceDistIndex == (int)Constants.RACE_DISTANCE.QUARTER)
		{
			LastRaceInformation.Instance.SetPlayerTimesRanked(fPlayerTime, 0f);
		}
		else
		{
			LastRaceInformation.Instance.SetPlayerTimesRanked(0f, fPlayerTime);
		}
		m_pGameCars[PlayerCarIndex].WriteIntervals();
		// A won race logs a win, a disqualification a loss, and any other outcome, including an
		// ordinary loss or a tie, a forfeit event.
		if (wonGame)
		{
			switch (LastRaceInformation.Instance.m_eRaceType)
			{
			case LastRaceInformation.RACE_TYPE.WORLD:
				Analytics.LogEvent("Game_World_Tour_Win",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"MatchID", ProgressionManager.Instance.CurRankedLevel.ToString(),
					"OpponentTime", fEnemyTime.ToString(),
					"PlayerTime", fPlayerTime.ToString());
				break;
			case LastRaceInformation.RACE_TYPE.WORLD_RECORD:
				Analytics.LogEvent("Game_World_Record_Win",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"OpponentTime", fEnemyTime.ToString(),
					"PlayerTime", fPlayerTime.ToString());
				break;
			case LastRaceInformation.RACE_TYPE.FRIEND:
				Analytics.LogEvent("Game_Friend_Win",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"OpponentTime", fEnemyTime.ToString(),
					"PlayerTime", fPlayerTime.ToString());
				break;
			case LastRaceInformation.RACE_TYPE.RANKED:
				Analytics.LogEvent("Game_Ranked_Win",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"OpponentTime", fEnemyTime.ToString(),
					"PlayerTime", fPlayerTime.ToString());
				break;
			case LastRaceInformation.RACE_TYPE.UNRANKED:
				Analytics.LogEvent("Game_Unranked_Win",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"OpponentTime", fEnemyTime.ToString(),
					"PlayerTime", fPlayerTime.ToString());
				break;
			}
		}
		else if (bDisqualified)
		{
			switch (LastRaceInformation.Instance.m_eRaceType)
			{
			case LastRaceInformation.RACE_TYPE.WORLD:
				Analytics.LogEvent("Game_World_Tour_Lose",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"MatchID", ProgressionManager.Instance.CurRankedLevel.ToString(),
					"OpponentTime", fEnemyTime.ToString(),
					"PlayerTime", fPlayerTime.ToString());
				break;
			case LastRaceInformation.RACE_TYPE.WORLD_RECORD:
				Analytics.LogEvent("Game_World_Record_Lose",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"OpponentTime", fEnemyTime.ToString(),
					"PlayerTime", fPlayerTime.ToString());
				break;
			case LastRaceInformation.RACE_TYPE.FRIEND:
				Analytics.LogEvent("Game_Friend_Lose",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"OpponentTime", fEnemyTime.ToString(),
					"PlayerTime", fPlayerTime.ToString());
				break;
			case LastRaceInformation.RACE_TYPE.RANKED:
				Analytics.LogEvent("Game_Ranked_Lose",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"OpponentTime", fEnemyTime.ToString(),
					"PlayerTime", fPlayerTime.ToString());
				break;
			case LastRaceInformation.RACE_TYPE.UNRANKED:
				Analytics.LogEvent("Game_Unranked_Lose",
					"Session", FuriousSoaring.PlaySessionID.ToString(),
					"GameID", GameRaceID.ToString(),
					"OpponentTime", fEnemyTime.ToString(),
					"PlayerTime", fPlayerTime.ToString());
				break;
			}
		}
		else
		{
			ForfietAnalytics();
		}
		// Resets the race mode so the next race starts as classic.
		bSettingDialInTime = false;
		bSingleCarRace = false;
		Constants.CurrentRaceCBD = Constants.CHOOSE_CAR_RACE_CBD.Classic;
		ReplacePanel(PanelManager.PanelNames.Results);
	}

	/// <summary>
	/// Logs a forfeit event for the current race type; other race types log nothing.
	/// </summary>
	public void ForfietAnalytics()
	{
		switch (LastRaceInformation.Instance.m_eRaceType)
		{
		case LastRaceInformation.RACE_TYPE.WORLD:
			Analytics.LogEvent("Game_World_Tour_Forfiet",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString(),
				"MatchID", ProgressionManager.Instance.CurRankedLevel.ToString());
			break;
		case LastRaceInformation.RACE_TYPE.WORLD_RECORD:
			Analytics.LogEvent("Game_World_Record_Forfiet",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString());
			break;
		case LastRaceInformation.RACE_TYPE.FRIEND:
			Analytics.LogEvent("Game_Friend_Forfiet",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString());
			break;
		case LastRaceInformation.RACE_TYPE.RANKED:
			Analytics.LogEvent("Game_Ranked_Forfiet",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString());
			break;
		case LastRaceInformation.RACE_TYPE.UNRANKED:
			Analytics.LogEvent("Game_Unranked_Forfiet",
				"Session", FuriousSoaring.PlaySessionID.ToString(),
				"GameID", GameRaceID.ToString());
			break;
		}
	}

	/// <summary>
	/// Plays the shift sound and sets the same direction on every GameCar in m_pGameCars, the
	/// opponent included.
	/// </summary>
	private void QueueShift(int shiftDirection)
	{
		if (shiftDirection == -1)
		{
			AudioManager.Play("gear_shift_down");
		}
		if (shiftDirection == 1)
		{
			AudioManager.Play("gear_shift_up");
		}
		foreach (GameCar gameCar in m_pGameCars)
		{
			gameCar.queuedShift = shiftDirection;
		}
	}

	/// <summary>
	/// Returns the engine sound to the audio manager and forgets it, so a later swap does not touch
	/// it again.
	/// </summary>
	private void EndAudio()
	{
		if (carSource != null)
		{
			AudioManager.OnClipCompleted(carSource);
			carSource = null;
		}
	}

	/// <summary>
	/// Reports the race and car setup as session events, then, if the car has data and a positive
	/// elapsed time, packs the car, its inputs and times into a dictionary and submits it.
	/// </summary>
	public void TrackRaceSessionData()
	{
		SessionTracker tracker = SessionTracker.Instance;
		SessionTracker.SessionID sessionID = FuriousSessionInfo.GameSession();
		FuriousSessionInfo.HandleSession();
		// HandleSession runs even with no session; without one nothing is reported.
		if (sessionID == null)
		{
			return;
		}
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Unique Key", "NA");
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Flag Icon Display", Constants.RACE_COUNTRY_TEXT[StatsManager.Instance.WorldChampCountryID]);
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "CarID", playerCar.ID);
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Class", playerCar.classLvl);
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "StartRPM", firstShiftRPMs.ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Quarter Mile Time", gameEvents.fQuarterMileTime.ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Race Mode Played", Constants.CurrentRaceMode.ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Player Name", FuriousSoaring.Instance.UserName);
		// Buckets by track length including the run-up: over 1600 m is one mile, over 800 m half,
		// else quarter. A 1-mile race plus a 10 m run-up is 1619.34 m, so ONE.
		int raceDistIdx = (int)Constants.RACE_DISTANCE.QUARTER;
		if (fTrackSize > 1600f)
		{
			raceDistIdx = (int)Constants.RACE_DISTANCE.ONE;
		}
		else if (fTrackSize > 800f)
		{
			raceDistIdx = (int)Constants.RACE_DISTANCE.HALF;
		}
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Race Distance", raceDistIdx.ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Dial In Time", playerCar.fDialInTime.ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Pro Rating", playerCar.iProRating);
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Engine Upgrade Level", playerCar.Upgrades[(int)PlayerCar.eUpgrades.Engine].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Turbo Upgrade Level", playerCar.Upgrades[(int)PlayerCar.eUpgrades.Turbo].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Efficiency Upgrade Level", playerCar.Upgrades[(int)PlayerCar.eUpgrades.Efficiency].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Nitro Upgrade Level", playerCar.Upgrades[(int)PlayerCar.eUpgrades.Nitro].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Intake Upgrade Level", playerCar.Upgrades[(int)PlayerCar.eUpgrades.Intake].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Weight Upgrade Level", playerCar.Upgrades[(int)PlayerCar.eUpgrades.Weight].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Tires Upgrade Level", playerCar.Upgrades[(int)PlayerCar.eUpgrades.Tires].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Nitrous Duration", playerCar.Tuning[(int)PlayerCar.eTuning.Nitro].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Aerodynamics", playerCar.fDragAerodynamicsMultiplier);
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "Final Drive Ratio", playerCar.Tuning[(int)PlayerCar.eTuning.FinalDrive].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "1st Gear Ratio", playerCar.Tuning[(int)PlayerCar.eTuning.Gear1].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "2nd Gear Ratio", playerCar.Tuning[(int)PlayerCar.eTuning.Gear2].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "3rd Gear Ratio", playerCar.Tuning[(int)PlayerCar.eTuning.Gear3].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "4th Gear Ratio", playerCar.Tuning[(int)PlayerCar.eTuning.Gear4].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "5th Gear Ratio", playerCar.Tuning[(int)PlayerCar.eTuning.Gear5].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "6th Gear Ratio", playerCar.Tuning[(int)PlayerCar.eTuning.Gear6].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "7th Gear Ratio", playerCar.Tuning[(int)PlayerCar.eTuning.Gear7].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "ColorR", playerCar.Colors[(int)PlayerCar.eColors.BodyR].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "ColorG", playerCar.Colors[(int)PlayerCar.eColors.BodyG].ToString());
		tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "ColorB", playerCar.Colors[(int)PlayerCar.eColors.BodyB].ToString());
		// Only the filled input slots are reported, each as a time and a type name.
		for (int i = 0; i < iInputCounter; i++)
		{
			tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "InputTime" + i, fInputTime[i]);
			tracker.CreateSessionEvent(sessionID, FuriousSessionInfo.RaceEventName(), "InputType" + i, INPUT_TYPE_STRINGS[iInputType[i]]);
		}
		int currentPrice = playerCar.GetCurrentPrice();
		float weightScalerReal = 1.3f;
		float fRaceTime;
		// Quarter races report the quarter split, longer ones the half split, each plus the
		// reaction time.
		if (raceDistIdx == (int)Constants.RACE_DISTANCE.QUARTER)
		{
			fRaceTime = gameEvents.fQuarterMileTime + gameEvents.PlayerReactionTime;
		}
		else
		{
			fRaceTime = gameEvents.fHalfMileTime + gameEvents.PlayerReactionTime;
		}
		if (playerCar.dCar != null && gameEvents.PlayerElapseTime > 0f)
		{
			SoaringDictionary carInfo = AICarData.CreateCarDataDictionary(weightScalerReal, playerCar.dCar, playerCar.Upgrades, fInputTime, iInputType, playerCar.Tuning, firstShiftRPMs, playerCar.Colors, Constants.RACE_COUNTRY_SPRITE_NAME[StatsManager.Instance.WorldChampCountryID], playerCar.classLvl, raceDistIdx, playerCar.iProRating, playerCar.fDialInTime, gameEvents.PlayerReactionTime, gameEvents.fQuarterMileTime, gameEvents.fHalfMileTime, fRaceTime, Constants.CurrentRaceMode.ToString(), FuriousSoaring.Instance.UserName, currentPrice);
			FuriousSoaring.Instance.SubmitRaceData(carInfo);
		}
	}

	/// <summary>
	/// Unity calls this on app pause and resume; on resume m_fRealTimer is sampled again so the
	/// time away is not added to the race clock.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		bGameTimerPaused = pause;
		if (!bGameTimerPaused)
		{
			m_fRealTimer = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Timestamps on fGameTimer plus counters and speed stats for one race. A time of 0 means the
	/// event has not happened, which is why the checks in Update compare against 0; fPlayerMaxSpeed
	/// is in meters per second.
	/// </summary>
	[Serializable]
	private class GameEventTimes
	{
		public float PlayerCrossLine;

		public float EnemyCrossLine;

		public float PlayerGreenLight;

		public float EnemyGreenLight;

		/// <summary>
		/// Crossing minus green; negative means the car left before green.
		/// </summary>
		public float PlayerReactionTime;

		public float EnemyReactionTime;

		/// <summary>
		/// Finish minus crossing time, set in TransitionToNextScreen.
		/// </summary>
		public float PlayerElapseTime;

		public float EnemyElapseTime;

		public float PlayerFinish;

		public float EnemyFinish;

		/// <summary>
		/// Race clock time of the first upshift, the zero point for the acceleration timings.
		/// </summary>
		public float FirstShiftUpTime;

		/// <summary>
		/// Counted upshifts, capped by the car's gear count in HandleClicks.
		/// </summary>
		public int ShiftCounter;

		public int PerfectShifts;

		public int GreatShifts;

		public float fQuarterMileTime;

		public float fHalfMileTime;

		public float fPlayerMaxSpeed;

		public float fZeroToSixty;

		public float fZeroToHundred;

		public float fZeroToHundredKPH;

		public float fZeroToHundredSixtyKPH;

		public GameEventTimes()
		{
		}
	}

	/// <summary>
	/// Grade of an upshift at the current RPM; NONE until Update first grades one.
	/// </summary>
	private enum ShiftType
	{
		GREAT = 0,
		PERFECT = 1,
		BAD = 2,
		NONE = 3
	}
}
