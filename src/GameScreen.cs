/*
 * Runs a two-car drag race screen. Start wires the shift, accelerator and nitro buttons into
 * OnClick and hides nitro when the selected car has no nitro upgrade, and Initialize finds the
 * cars, tints the player's car and starts the engine loop. Pressing the accelerator starts a
 * countdown in Update, which ends by calling ButtonStart to start both cars and the race timer.
 * Each frame Update steps the engines in fixed ticks, turns positions into track fractions for the
 * visuals and minimap, and checks who reaches the end first. A two-second delay then precedes
 * closing the screen.
 */
using UnityEngine;

public class GameScreen : IBaseScreen
{
	GameBackground					GameBackgroundInstance;
	GameCar[]						GameCars;

	public IBaseScreen				linkResult;
	
	public BaseButton				button;
	
	public MiniMap					minimap;
	
	public 							BaseButton nitroButton;
	public 							BaseButton acceleratorPrefab;
	public 							tk2dTextMesh rpmObj;
	public 							tk2dTextMesh gearNumObj;
	public 							tk2dTextMesh countdownObj;
	public 							tk2dTextMesh timerObj;
	public 							BaseButton downShiftButton;
	public 							BaseButton upShiftButton;
	public 							GameObject background_layer_1;
	public 							GameObject background_layer_2;
	public 							tk2dSprite background_layer_sky;
	public 							tk2dSprite gearShiftIndicator;
	public 							GameObject nitroEffectPrefab;
	private 						GameObject nitroEffect;
	string[]						audioNames = {"engine0", "engine1", "engine2"}; //sound files for engine
	/// <summary>
	/// Index into audioNames for the looping engine sound; QueueShift keeps it within the array.
	/// </summary>
	private int						curAudioIdx;
	AudioSource						carSource; //current source of the engine audio

	bool							isNitroAvailable;
	bool							isAcceleraterPressed;
	bool							bGameIsOver;
	/// <summary>
	/// Starts at one mile in metres, the unit SetRaceLength stores and the cars' positions use.
	/// Every position-to-progress ratio below divides by it.
	/// </summary>
	float 							fTrackSize = UnitConversionExtensions.feetToMeters(fOneMile);
	/// <summary>
	/// Seconds left between the end of the race and TransitionToNextScreen; OnWin and OnLose set it
	/// back to 2.
	/// </summary>
	float							fGameOverTimer = 2f;
	bool							bGameWon = true;

	/// <summary>
	/// Finishing times; zero means not recorded yet, which the game-over branch of Update relies
	/// on.
	/// </summary>
	float							fPlayerTime;
	float							fEnemyTime;
	/// <summary>
	/// Number of fixed engine ticks run so far; OnGUI multiplies it by fInterval to show simulated
	/// time.
	/// </summary>
	int								iIntervalCount;
	/// <summary>
	/// Part of the frame time smaller than one tick, carried over to the next frame.
	/// </summary>
	float							fLeftOverTime;
	bool							bRaceStarted;
	/// <summary>
	/// Fixed engine step in seconds, independent of frame rate.
	/// </summary>
	float							fInterval = 0.01f;
	
	private const float 			fOneMile = 5280f;
	
	// IDs
	private const int				n2oID = 9;
	/// <summary>
	/// These IDs are matched in OnClick; the shift buttons use the literals 2 and 3.
	/// </summary>
	private const int				acceleratorID = 10;
	private const int				IWIN_PRESS_ID = 5;
	private const int				ILOSE_PRESS_ID = 6;

	// Player
	private const int				PlayerCarIndex = 0;

	// HUD
	int[]							gearShiftRates = {0, 5200, 5700, 6400};
	
	/// <summary>
	/// Shift-light stage, advanced one step each time a new light shows and reset to None when RPM
	/// drops below the first threshold.
	/// </summary>
	GearState						gState;
	/// <summary>
	/// Negative means the race clock is stopped; ButtonStart sets it to 0 to start it.
	/// </summary>
	float							fGameTimer = -1.0f;
	
	/// <summary>
	/// Scales the one-mile length, so 0.25 gives a quarter of it.
	/// </summary>
	public void SetRaceLength(float lengthFactor)
	{
		fTrackSize = UnitConversionExtensions.feetToMeters(fOneMile) * lengthFactor;
	}

    public override void Start()
    {
        base.Start();

        // Parenting under offset makes the buttons follow that object, which OnEnable reactivates.
        upShiftButton.transform.parent = offset.transform;
        upShiftButton.ID = 2;
        upShiftButton.ButtonDownEvent += OnClick;
		
		downShiftButton.transform.parent = offset.transform;
        downShiftButton.ID = 3;
        downShiftButton.ButtonDownEvent += OnClick;
		
		acceleratorPrefab.transform.parent = offset.transform;
        acceleratorPrefab.ID = acceleratorID;
        acceleratorPrefab.ButtonDownEvent += OnClick;
		
		nitroButton.transform.parent = offset.transform;
        nitroButton.ID = n2oID;
        nitroButton.ButtonDownEvent += OnClick;

		// Disable N2O for non-tuned cars
		string id = "1"; // Default
		// Falls back to car ID "1" when no car was selected.
		if(PlayerInfo.SelectedCarID != null)
			id = PlayerInfo.SelectedCarID;
		
		PlayerCar car = DataManager.Instance.GetPlayerCars().GetCar(id);
		// A missing record is replaced by a fresh PlayerCar so the upgrade check below still has
		// data to read.
		if(car == null)
			car = new PlayerCar();
		
		if(car.Upgrades[(int)PlayerCar.eUpgrades.Nitro] <= 0)
			nitroButton.gameObject.SetActiveRecursively(false);
		
        minimap.transform.parent = offset.transform;
    }

    void DebugWinLoseButtons()
    {
        BaseButton winButton = (BaseButton)Instantiate(button);
        winButton.SetPosition(GUIManager.screenWidth * 0.3f, GUIManager.screenHeight * 0.7f, 1.0f);
        winButton.name = "WIN_Btn";
        winButton.textMesh.text = "WIN";
        winButton.textMesh.Commit();
        winButton.ID = IWIN_PRESS_ID;
        winButton.transform.parent = offset.transform;
        winButton.ButtonUpEvent += OnClick;

        BaseButton loseButton = (BaseButton)Instantiate(button);
        loseButton.SetPosition(GUIManager.screenWidth * 0.7f, GUIManager.screenHeight * 0.7f, 1.0f);
        loseButton.name = "LOSE_Btn";
        loseButton.textMesh.text = "LOSE";
        loseButton.textMesh.Commit();
        loseButton.ID = ILOSE_PRESS_ID;
        loseButton.transform.parent = offset.transform;
        loseButton.ButtonUpEvent += OnClick;
    }

    /// <summary>
    /// Guarded by isInited so a second call does nothing.
    /// </summary>
    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
			Debug.Log("GameScreen: already inited");
			return;
		}

        base.Initialize(parent);
		
		// Keeps the race clock stopped until ButtonStart.
		fGameTimer = -1.0f;

		// find the two cars - they should be the only components of type GameCar
		GameCars = GetComponentsInChildren<GameCar>();
		if (GameCars == null)
		{
			Debug.Log("Why are there not two cars in the game?!");
		}
		else
		{
			// Index 1 is the opponent and index 0 the player, as they come from the child
			// hierarchy order.
			GameCars[1].transform.parent = offset.transform;
			GameCars[1].Initialize(null);

			GameCars[PlayerCarIndex].transform.parent = offset.transform;
			GameCars[PlayerCarIndex].Initialize(null);
			
			PlayerCar playerCar = null;
			if(PlayerInfo.SelectedCarID != null)
				playerCar = DataManager.Instance.GetPlayerCars().GetCar(PlayerInfo.SelectedCarID);
			// Colour components are divided by 256, so a stored 128 becomes 0.5.
			if(playerCar != null)
				GameCars[PlayerCarIndex].SetFrameColor(new Color(playerCar.Colors[0] / 256.0f, playerCar.Colors[1] / 256.0f, playerCar.Colors[2] / 256.0f, 1.0f));
		}
		
		if(gearShiftIndicator != null)
		{
			gearShiftIndicator.gameObject.active = false;
		}

		// Log timer
		if(timerObj != null)
		{
			timerObj.gameObject.active = true;
			Vector3 pos = GUIManager.ConvertScreenToUICamera(GUIManager.screenWidth * 0.775f, GUIManager.screenHeight * 0.7f, 0.0f);
			pos.z = 5f;
			timerObj.transform.position = pos;

			timerObj.text = string.Format("Time: {0:00.00}", 0.0d);
			timerObj.Commit();
		}
		
		// Starts the engine loop at audioNames[curAudioIdx] once; the null check stops a second
		// source being created.
		if(AudioManager.IsSFXEnabled && carSource == null)
		{
			carSource = AudioManager.Play(audioNames[curAudioIdx], 1f, false);
			carSource.loop = true;
		}

		isInited = true;
    }

    /// <summary>
    /// Both cars take the same stats from the selected ID, and the opponent gets a PlayerCar built
    /// from the player's and flagged as AI. The button argument is not read, which lets Update call
    /// this with null. Setting bRaceStarted lets UpdateCars and the shift buttons act.
    /// </summary>
    public void ButtonStart(tk2dButton button)
    {
		string id = "1"; // Default
		if(PlayerInfo.SelectedCarID != null)
			id = PlayerInfo.SelectedCarID;

		DataCar playerStats = DataManager.Instance.GetCars().GetCar(id);
		DataCar enemyStats = DataManager.Instance.GetCars().GetCar(id);
		PlayerCar playerCar = DataManager.Instance.GetPlayerCars().GetCar(id);


		if(playerCar == null)
			playerCar = new PlayerCar();
		
		// Player Car
		GameCars[PlayerCarIndex].StartDriving(playerStats, playerCar, 1000.0f, false);
		
		// Enemy Car
		PlayerCar enemyPlayerCar = new PlayerCar(playerCar);
		enemyPlayerCar.isAi = true;	
		GameCars[1].StartDriving(enemyStats, enemyPlayerCar, 1000.0f, true);
        
        if(playerCar.Upgrades[(int)PlayerCar.eUpgrades.Nitro] > 0)
	        isNitroAvailable = true;

        // Start counting the time
        fGameTimer = 0f;
		bRaceStarted = true;
	}
	
	/// <summary>
	/// Being static, the countdown timer and delay are shared by all instances, while countDownNum
	/// starts at 3 per instance.
	/// </summary>
	static float 					countDownTimer;
	static float 					countDownDelay = 1f;
	int 							countDownNum = 3;
	public override void Update()
	{
		// Update the two cars (check for reaching finish lines, shifting within the engines)
		UpdateCars();

		// Fraction of the track covered: 0 at the start, 1 at the finish.
		float playerCarPercentUnits = GameCars[PlayerCarIndex].GetPosition() / fTrackSize;
		float opponetCarPercentUnits = GameCars[1].GetPosition() / fTrackSize;
		
		// The gap is scaled by 10; only the player's offset is clamped to ±1. Player 0.6 and
		// opponent 0.4 give player 1 (clamped from 2) and opponent -2.
		float distDif = (playerCarPercentUnits - opponetCarPercentUnits) * 10f;
		if(distDif > 1f)
			distDif = 1f;
		if(distDif < -1f)
			distDif = -1f;
		float opponentDistDif = (opponetCarPercentUnits - playerCarPercentUnits) * 10f;

		Vector3 playerVisualPos = new Vector3(distDif, -0.1f, 5f);
		Vector3 opponentVisualPos = new Vector3(opponentDistDif, 0.1f, 10f);

		GameCars[PlayerCarIndex].SetVisualPosition(playerVisualPos);
		GameCars[1].SetVisualPosition(opponentVisualPos);

		minimap.MovePlayer(playerCarPercentUnits);
		minimap.MoveEnemy(opponetCarPercentUnits);
		
		// The position is divided by the track size twice and multiplied by 5280, so this is the
		// track fraction times fOneMile/fTrackSize.
		float playerCarFeetUnits = GameCars[PlayerCarIndex].GetPosition() / fTrackSize * (fOneMile/fTrackSize);
		GameCars[PlayerCarIndex].SetReflectionOffset(playerCarFeetUnits * 7.5f);
		GameBackgroundInstance.UpdatePosition(playerCarFeetUnits);

		// The clock only runs after ButtonStart has set it to 0 or more.
		if (fGameTimer >= 0.0f)
		{
  			// update the in-game timer
			fGameTimer += Time.deltaTime;
  		}
		
		// The player is checked first, so both crossing in the same frame counts as a win.
		if (!bGameIsOver)
		{
			// Timer Update/Game sim
			timerObj.text = string.Format("Time: {0:00.00}", fGameTimer);
			timerObj.Commit();
			
			if(playerCarPercentUnits >= 1.0f)
			{
				// Won the game
				OnWin();
			}
			else if(opponetCarPercentUnits >= 1.0f)
			{
				// Lost the game
				OnLose();
			}
		}
		else
		{
			// Save off who crossed the finish line first
			if(opponetCarPercentUnits > 1.0f && fEnemyTime == 0.0f)
				fEnemyTime = fGameTimer;
			if(fPlayerTime == 0.0f)
				fPlayerTime = fGameTimer;


			// Game over timer
			if(fGameOverTimer > 0)
			{
				fGameOverTimer -= Time.deltaTime;
			}
			else
			{
				// Transition to the win/lose screen
				TransitionToNextScreen(bGameWon);
			}
		}

		// update rpm/gear indicators
		int rpms = (int)(GameCars[PlayerCarIndex].currentRPMs);
		// Rounds the RPM down to a multiple of 10: 6437 becomes 643, then 6430.
		rpms = (int)(rpms * 0.1f);
		rpms *= 10;
		rpmObj.text = "RPM: " + rpms;
		gearNumObj.text = "Gear: " + GameCars[PlayerCarIndex].currentGear.ToString();
		rpmObj.Commit();
		gearNumObj.Commit();

		// update gearshift light
		bool bTurnOnLight = false;
		// Lights step up one stage per frame: above 5200 RPM from None shows the good light, then
		// above 5700 the perfect light, then above 6400 the fair light. At 6500 RPM from None it
		// takes three frames to reach the fair light, after which gState is Later and nothing
		// changes.
		if (!GameCars[PlayerCarIndex].maxGear && GameCars[PlayerCarIndex].currentRPMs > gearShiftRates[1])
		{
			int newSpriteId = 0;
			if (gState == GearState.None)
			{
				newSpriteId = gearShiftIndicator.GetSpriteIdByName("HUD_goodshift_light");
				bTurnOnLight = true;
			}
			if (GameCars[PlayerCarIndex].currentRPMs > gearShiftRates[2])
			{
				if (gState == GearState.Good)
				{
					newSpriteId = gearShiftIndicator.GetSpriteIdByName("HUD_perfectshift_light");
					bTurnOnLight = true;
				}
				if (GameCars[PlayerCarIndex].currentRPMs > gearShiftRates[3])
				{
					if (gState == GearState.Perfect)
					{
						newSpriteId = gearShiftIndicator.GetSpriteIdByName("HUD_fairshift_light");
						bTurnOnLight = true;
					}
				}
			}
			if (bTurnOnLight)
			{
				gearShiftIndicator.spriteId = newSpriteId;
				// Moves to the next GearState value, which relies on the enum order.
				gState = gState + 1;
				gearShiftIndicator.gameObject.active = true;
			}
		}
		else
		{
			gState = GearState.None;
			gearShiftIndicator.gameObject.active = false;
		}

		// count down
		if (isAcceleraterPressed)
		{
			acceleratorPrefab.gameObject.SetActiveRecursively(false);
			if (countDownNum < 0)
			{
				AudioManager.Play("car_start");
				isAcceleraterPressed = false;
				countdownObj.gameObject.SetActiveRecursively(false);
				acceleratorPrefab.gameObject.SetActiveRecursively(false);
			ButtonStart(null);
			}
			else if (countDownTimer > countDownDelay)
			{
				countdownObj.text = countDownNum.ToString();
				countdownObj.Commit();
				countDownTimer = 0;
				countDownNum--;
			}
			else
			{
				countDownTimer += Time.deltaTime;
			}
		}
	}

    /// <summary>
    /// Reactivates the screen's offset hierarchy and holds the race until ButtonStart runs again.
    /// </summary>
    public void OnEnable()
    {
        if (offset != null)
        {
            offset.SetActiveRecursively(true);
        }
		
		bRaceStarted = false;
    }

    public override void Unload()
    {

    }

    public override void SceneUpdate()
    {

    }

    /// <summary>
    /// Stops the engine loop before the base class handles leaving the screen.
    /// </summary>
    public override void OnBack(tk2dButton button)
    {
		EndAudio();
        base.OnBack(button);
    }

    /// <summary>
    /// IDs 0 and 1 do nothing, and shift presses are ignored until the race has started.
    /// </summary>
    public void OnClick(tk2dButton button)
    {
        BaseButton ourButton = button as BaseButton;
        switch (ourButton.ID)
        {
            case 0:
                break;
            case 1:
                break;
            case IWIN_PRESS_ID:
                OnWin();
                break;
            case ILOSE_PRESS_ID:
                OnLose();
                break;
            case 2:
				if (bRaceStarted)
                	QueueShift(1);
                break;
            case 3:
				if (bRaceStarted)
                	QueueShift(-1);
                break;
            case n2oID:
            	StartNitro();
                break;
            case acceleratorID:
                isAcceleraterPressed = true;
                //countdown text
                countdownObj.text = countDownNum.ToString();
                countdownObj.Commit();
                countDownNum--;
                break;
            default:
                break;
        }
    }

	// update the two cars in the game
    void UpdateCars()
    {
		if (!bRaceStarted)
			return;

		float dt = Time.deltaTime;
		int iNumIters = Mathf.FloorToInt((dt + fLeftOverTime) / fInterval);
		fLeftOverTime = (dt + fLeftOverTime) % fInterval;
		for (int i = 0; i < iNumIters; i++)
		{
			iIntervalCount++;
			
			for (int j = 0; j < GameCars.Length; j++)
				GameCars[j].UpdateEngine(fInterval, 0f);
		}
    }
	
    /// <summary>
    /// The sound plays on every press, but nitro is spent only once. With no effect prefab it is
    /// spent without calling the car's StartNitro.
    /// </summary>
    public void StartNitro()
    {
		AudioManager.Play("nitro");
        if (isNitroAvailable)
        {
            isNitroAvailable = false;
            if (nitroEffectPrefab == null)
                return;

            nitroEffect = (GameObject)Instantiate(nitroEffectPrefab);
            nitroEffect.transform.parent = GameCars[PlayerCarIndex].carSprite.transform;
            nitroEffect.transform.localPosition = new Vector3(-0.9f, 0.0f, 0.0f);
            GameCars[PlayerCarIndex].StartNitro(NitroOver, null);
        }
    }
    /// <summary>
    /// Passed to the car as its callback when nitro ends; it hides the effect without destroying
    /// it.
    /// </summary>
    public void NitroOver()
    {
        if (nitroEffect != null)
        {
            nitroEffect.SetActiveRecursively(false);
        }
    }
    /// <summary>
    /// Stops both cars, shows the result and starts the two-second delay in Update.
    /// </summary>
    void OnWin()
    {
        for (int i = 0; i < GameCars.Length; i++)
            GameCars[i].StopDriving();
  
        bGameIsOver = true;
        fGameOverTimer = 2f;
		bGameWon = true;
		
		if(countdownObj != null)
		{
			AudioManager.Play("car_stop");
			countdownObj.gameObject.SetActiveRecursively(true);
			countdownObj.text = "You Win!";
			countdownObj.Commit();
		}
		
		fPlayerTime = fGameTimer;
    }

	// end the game
    void OnLose()
    {
        for (int i = 0; i < GameCars.Length; i++)
            GameCars[i].StopDriving();

		// Only the lose path writes the opponent's intervals; the player's are written on
		// transition.
		GameCars[1].WriteIntervals();
        bGameIsOver = true;
        fGameOverTimer = 2f;
		bGameWon = false;
		
		if(countdownObj != null)
		{
			AudioManager.Play("car_stop");
			countdownObj.gameObject.SetActiveRecursively(true);
			countdownObj.text = "You Lose!";
			countdownObj.Commit();
		}
		
		fEnemyTime = fGameTimer;
	}

    // transition to the results screen
    void TransitionToNextScreen(bool wonGame)
    {
		EndAudio();
		GameCars[PlayerCarIndex].WriteIntervals();
        Destroy(gameObject);
        TK2DScreenManager.Instance.CloseScreen();
    }

    /// <summary>
    /// With SFX on, the engine loop moves one step per shift, so upshifting at "engine2" stays at
    /// "engine2". The queued shift goes to every car, including the opponent.
    /// </summary>
    void QueueShift(int shiftDirection)
    {
		AudioManager.Play("gear_change");
		if(AudioManager.IsSFXEnabled)
		{
			curAudioIdx += shiftDirection;
			if(curAudioIdx <= 0)
				curAudioIdx = 0;
			else if(curAudioIdx >= audioNames.Length)
				curAudioIdx = audioNames.Length - 1;
			EndAudio();
			// The new engine loop starts at once: this overload's 0 is the delay, and the volume is
			// the sound's own.
			carSource = AudioManager.Play(audioNames[curAudioIdx], 0f, false);
			carSource.loop = true;
		}
		foreach (GameCar gameCar in GameCars)
			gameCar.queuedShift = shiftDirection;
    }

	// raw test screen
    void OnGUI()
    {
		if (GameCars.Length > 0)
		{
			GameCar car = GameCars[1];
            string text = string.Format("Time: {0} ({1})\nSpeed: {2}\nRPMs: {3}\nGear: {4}",
				iIntervalCount * fInterval,
				iIntervalCount,
				UnitConversionExtensions.metersPerSecondToMilesPerHour(car.currentSpeed).ToString("F1"),
				car.currentRPMs,
				car.currentGear
			);
            GUI.Label(new Rect(10,10,Screen.width-10,Screen.height/5), text);
		}
	}

    /// <summary>
    /// Hands the source back to AudioManager and clears the reference, so Initialize or QueueShift
    /// can start a new one.
    /// </summary>
    void EndAudio()
    {
		if (carSource)
		{
			AudioManager.OnClipCompleted(carSource);
			carSource = null;
		}
    }

    /// <summary>
    /// The declaration order matters, because Update steps gState with +1.
    /// </summary>
    enum GearState
    {
        None = 0,
        Good,
        Perfect,
        Later,
        Total
    }
}

public class MiniMap : MonoBehaviour
{
    public tk2dSprite minimapObj;
    public tk2dSprite playerObj;
    public tk2dSprite enemyObj;
    
    float carStartPos;
    float carEndPos;
    float distance;
    float car_spacing = 0.05f;

    /// <summary>
    /// The markers move along local x from -1.19 to 1.19, a span of 2.38, with the player slightly
    /// below and the enemy above.
    /// </summary>
    void Start()
    {
        carStartPos = -1.19f;
        carEndPos = 1.19f;
        distance = carEndPos - carStartPos;
        playerObj.transform.localPosition = new Vector3(carStartPos, -car_spacing, playerObj.transform.localPosition.z);
        enemyObj.transform.localPosition = new Vector3(carStartPos, car_spacing, enemyObj.transform.localPosition.z);
    }

    public void MovePlayer(float percentage)
    {
        if (playerObj == null)
            return;

        // Above 1 the marker stays where it was, so it rests at its last position on the track.
        if (percentage > 1.0f)
            return;

        float xOffset = carStartPos;
        // Adding and then removing carStartPos leaves start plus fraction times span: 0.5 gives 0
        // and 0.25 gives -0.595.
        float newX = xOffset + carStartPos + percentage * distance;
        newX -= carStartPos;
        playerObj.transform.localPosition = new Vector3(newX, playerObj.transform.localPosition.y, playerObj.transform.localPosition.z);
    }

    public void MoveEnemy(float percentage)
    {
        if (enemyObj == null)
            return;

        if (percentage > 1.0f)
            return;

        float xOffset = carStartPos;
        float newX = xOffset + carStartPos + percentage * distance;
        newX -= carStartPos;
        enemyObj.transform.localPosition = new Vector3(newX, enemyObj.transform.localPosition.y, enemyObj.transform.localPosition.z);
    }
}
