/*
 * Runs one racer's simulation and visuals. StartDriving hands the car data to an internal Engine.
 * Each UpdateEngine call then applies any pending shift, sets wheel and frame rotation from the
 * engine's current state, and steps the engine by the interval. SetCarData must run first: it
 * binds the sprite or 3D wheels, the frame, and the controller that Update uses for tire smoke and
 * the name label. With logging on in the editor, each step's engine interval is kept, and
 * WriteIntervals writes every tenth one to a CSV file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GameCar : MonoBehaviour {
	private CarBigController mCarController;
	
	//Engine (Data)
	private Engine engine = new Engine();
	/// <summary>
	/// Engine intervals are kept once per step while logging in the editor, then written out and
	/// cleared by WriteIntervals.
	/// </summary>
	private List<EngineInterval> intervalSnapshots = new List<EngineInterval>();
	/// <summary>
	/// Tire smoke emitters: index 0 is the left wheel and index 1 the right wheel. Null means no
	/// smoke is running on that side.
	/// </summary>
	private ParticleSystem[] mCarWheelEmitter = new ParticleSystem[2];
	/// <summary>
	/// StartDriving sets this and StopDriving clears it; UpdateEngine does nothing while it is
	/// false.
	/// </summary>
	private bool canSimulate;
	
	public bool showOldCarSprite = true;
	public Vector3 carPosition = new Vector3();
	public float currentSpeed{get{ return engine.currentSpeed;}}
	public float currentRPMs{ get{ return engine.currentRPMs;}}
	public int currentGear{get{return engine.currentGear;}}
	public bool maxGear{get{return engine.isInMaxGear;}}
	public float shiftRPM{get{return engine.GetTorqueCurve.GetRPMAtHighestTorque();}}
	public float minRPM{get{ return engine.GetTorqueCurve.LowestRPM;}}
	public float maxRPM{get{ return engine.GetTorqueCurve.HighestRPM;}}
	public bool isSlipping{get{return engine.IsSlipping;}}
	public bool isOverDrive{get{return engine.IsOverDrive;}}
	public bool isShifting{get{return engine.isShifting;}}
	/// <summary>
	/// Gear change requested for a human driver, such as +1 or -1. The next UpdateEngine passes it
	/// to the engine once and resets it to 0.
	/// </summary>
	public int queuedShift;
	
	//Visual Stuffs
	public UILabel playerName;
	public bool showName = false;
	public bool beginFadeName = false;
	private DataCar dataCar;
	[HideInInspector]
	public PlayerCar playerCar;
	public GameObject carSprite;
	[HideInInspector]
	public UISprite carWheelLeft;
	[HideInInspector]
	public UISprite carWheelRight;
	//3D visual stuff
	[HideInInspector]
	public GameObject carWheelLeft3D;
	[HideInInspector]
	public GameObject carWheelRight3D;
	
	[HideInInspector]
	public UISprite carFrame;
	private bool logOutput = false;
	
	public bool nitroHappening = false;
	public GameObject nitroEffect;
	public GameObject nitro;
	
	public float RPMRatio(float curRPM){
		if(engine != null){
			return engine.RPMRatio(curRPM);
		}
		
		return 0;
	}
	
	private float time;
	/// <summary>
	/// Index of the next scripted AI shift slot in the car data's shift arrays; it advances by one
	/// each time a slot fires.
	/// </summary>
	private int m_curShift = 0;


	void Awake()
	{
		// Starts the car at x = 0 while keeping its height and depth.
		transform.position = new Vector3(0, transform.position.y, transform.position.z);
	}
	
	void Update()
	{
		time += Time.deltaTime * 0.5f;
		if (mCarController != null)
		{
			// Smoke follows the drive layout: front-wheel drive uses the right emitter and
			// back-wheel drive the left. With no car data, both start. An emitter that is already
			// running is left alone.
			if (isSlipping)
			{
				bool frontWheelDrive = true;
				bool backWheelDrive = true;
				if (dataCar != null)
				{
					frontWheelDrive = dataCar.isFrontWheelDrive;
					backWheelDrive = dataCar.isBackWheelDrive;
				}
				
				if (mCarWheelEmitter[1] == null && frontWheelDrive)
				{
					mCarWheelEmitter[1] = mCarController.StartRightWheelPFX(playerCar != null, SceneObjects.Particle_CarTireSmoke);
				}
				
				if (mCarWheelEmitter[0] == null && backWheelDrive)
				{
					mCarWheelEmitter[0] = mCarController.StartLeftWheelPFX(playerCar != null, SceneObjects.Particle_CarTireSmoke);
				}	
			}
			else
			{
				// Once grip returns, stop whichever emitters are running and clear their slots, so
				// the next slip can start them again.
				if (mCarWheelEmitter[0]!= null)
				{
					mCarController.StopLeftWheelPFX(playerCar != null);
					mCarWheelEmitter[0] = null;
				}
				
				if (mCarWheelEmitter[1] != null)
				{
					mCarController.StopRightWheelPFX(playerCar != null);
					mCarWheelEmitter[1] = null;
				}
			}
			if(playerName != null){
				if(showName){
					NGUITools.SetActive(playerName.gameObject, true);
				} else {
					NGUITools.SetActive(playerName.gameObject, false);
				}
			}
			//FadeIn To Clear
			if(beginFadeName){
				var c = playerName.color;
				var fadeAlpha = playerName.color.a;
				if(fadeAlpha > 0.0f){
					fadeAlpha -= Time.deltaTime;
					c.a = fadeAlpha;
					playerName.color = c;
				} else {
					RemoveName();
					c.a = 1.0f;
					playerName.color = c;
					showName = false;
					beginFadeName = false;
				}
			}
		}
	}
	
	public void SetVisualPosition(Vector3 pos){
		carSprite.transform.localPosition = pos;
	}
	
	public void SetVisualPositionXWorld(float posX){
		carSprite.transform.position = new Vector3(posX, carSprite.transform.position.y, carSprite.transform.position.z);
	}

	//Used for detecting collisions
	public float CarWidth(){
		// The width is the frame's world-space x scale, so scaling on parent objects counts too.
		return carFrame.cachedTransform.lossyScale.x;
	}
	
	public void SetFrameColorRed()
	{
		SetFrameColor(Color.red);
	}

	public void SetFrameColor(Color col)
	{
		if (carFrame != null) 
		{
			if ( carFrame.material.HasProperty("_Color") )
				carFrame.material.SetColor("_Color", col);
		}
	}

	public void SetWheelColorRed()
	{
		SetWheelColor(Color.red);
	}
	
	public void SetWheelColor(Color col)
	{
		// Only the left wheel's material is checked for a _Color property; both wheels are then
		// tinted.
		if ((carWheelLeft != null) && (carWheelRight != null))
		{
			if ( carWheelLeft.material.HasProperty("_Color") )
			{
				carWheelLeft.material.SetColor("_Color", col);
				carWheelRight.material.SetColor("_Color", col);
			}
		}
	}
	
	public void SetReflectionOffset(float fOffset)
	{
	}

	public float GetPosition(){
		return engine.currentPosition;
	}
	
	public void SetTorqueCurve(DataCar newCarData){
		if (engine != null)
		{
			engine.SetTorqueCurve(newCarData);
		}
	}
	
	public void StartDriving(DataCar newCarData, PlayerCar newPlayerCar, float initialRPMs, bool toLogOutput){
		dataCar = newCarData;
		playerCar = newPlayerCar;
		logOutput = toLogOutput;
		
		// The engine is set up before simulation is enabled. The first snapshot records the start
		// state, which WriteIntervals stamps as time 0.
		engine.InitEngine(newCarData, newPlayerCar, initialRPMs, this);
		canSimulate = true;
		LogInterval();
		SaveSnapShot();
	}
	
	public void StopDriving(){
		canSimulate = false;
	}

	public void SlowDown() {
		engine.IsDecelerating = true;
	}
	
	public void Start()
	{
	}
	
	public void SetCarData(CarBigController ctr, bool playerCar)
	{
		if (ctr == null)
			return;
		
		// Player and AI objects come from the same controller, and the flag picks which set.
		// Sprite wheels are used when the controller has a player sprite wheel; otherwise the 3D
		// wheels are bound.
		carSprite = playerCar ? ctr.PlayerCar : ctr.AICar;
		carFrame = playerCar ? ctr.PlayerCarFrame : ctr.AICarFrame;
		if (ctr.PlayerLeftWheel != null)
		{
			carWheelLeft = playerCar ? ctr.PlayerLeftWheel : ctr.AICarLeftWheel;
			carWheelRight = playerCar ? ctr.PlayerRightWheel : ctr.AICarRightWheel;
		}
		else
		{
			carWheelLeft3D = playerCar ? ctr.PlayerLeftWheel3D : ctr.AILeftWheel3D;
			carWheelRight3D = playerCar ? ctr.PlayerRightWheel3D : ctr.AIRightWheel3D;
		}
		// Parenting the chosen sprite under this object makes it follow this car's transform.
		carSprite.transform.parent = gameObject.transform;
		
		if (playerCar)
			ctr.ApplyPlayerCarScale();
		else
			ctr.ApplyAICarScale();
		
		ctr.SetCarActive(true, playerCar);
		ctr.ApplyColorMask(playerCar);
		
		// Stored last. Update's smoke and name handling only run once this is set.
		mCarController = ctr;
	}
	
	public void Initialize(PlayerCar car) {
		if( car != null )
			playerCar = car;
	}

	void AINitroOver()
	{
		
	}
	
	public void UpdateEngine(float fInterval, float fGameTimer){
		if (!canSimulate)
			return;
			
		// Non-scripted AI asks for an upshift on every step the engine allows one.
		if(!playerCar.isUsingAICarData){
			if(playerCar.isAi && engine.canAiShift){
				engine.Shift(1);
			}
		}
		
		else if(playerCar.isUsingAICarData && playerCar.isAi)
		{
			// Scripted AI steps through fixed shift slots; a zero time marks an unused slot and is
			// never fired, nor is anything past the last slot.
			float shiftTime = m_curShift < dataCar.fAI_ShiftTimes.Length ? dataCar.fAI_ShiftTimes[m_curShift] : 0;
			if (shiftTime != 0 && fGameTimer >= shiftTime)
			{
				// The shift type comes from the same slot index. Each slot fires once, so at most
				// one scripted action happens per step.
				switch( dataCar.fAI_ShiftTypes[m_curShift] )
				{
				case (int) Constants.INPUT_TYPE_NAME.UP:
					engine.Shift(1);
					break;
				case (int) Constants.INPUT_TYPE_NAME.DOWN:
					engine.Shift(-1);
					break;
				case (int)Constants.INPUT_TYPE_NAME.NITRO:
					StartNitro(AINitroOver, null);
					break;
				}
				m_curShift++;
			}
		}
		
		
		// A human driver's queued shift is applied once per step and then cleared.
		if(!playerCar.isAi) {
			if(queuedShift != 0){
				engine.Shift(queuedShift);
				queuedShift = 0;
			}
		}
		
		//Update the visuals based on the new values
		if(engine.currentPosition > 0){
			if(engine.currentSpeed <= 0){
				RotateWheelsBy(0, 0);
			} else {
				//Calculate the visuals
				float wheelRollDegrees = currentSpeed/dataCar.fWheelRadius * fInterval * Mathf.Rad2Deg;
				
				// Roll angle is speed over wheel radius times the interval, in degrees. For
				// example, 10 m/s on a 0.3 radius wheel over 0.02 s gives about 0.667 rad, roughly
				// 38.2 degrees. The driven wheel instead turns by the engine's wheel angular
				// velocity.
				RotateWheelsBy(engine.currentWheelAngularVel * fInterval * Mathf.Rad2Deg, wheelRollDegrees);
			}
				
			//car frame rotations
			float maxRotation = PanelManager.Instance.designerTools.maximumFrameRotation;
			float tempFront = engine.GetCurrentEngineInterval().fForceFrontWheelTransfer;
			float tempRear = engine.GetCurrentEngineInterval().fForceRearWheelTransfer;
			
			if (tempFront != 0 && tempRear != 0)
			{
				float newRotation = 0;
				if (tempFront > tempRear)
				{
					newRotation = -(1-tempRear/tempFront);
					if (newRotation <= -maxRotation)
						newRotation = -maxRotation;
				}
				else
				{
					newRotation = 1-tempFront/tempRear;
					if (newRotation >= maxRotation)
						newRotation = maxRotation;
				}
				
				SetFrameRotation(newRotation * PanelManager.Instance.designerTools.RaceVisuals.m_WheelTransferWeightRotationScale);	
			}
			else
				SetFrameRotation(0);
		}
		
		// The engine steps after the visuals are set, and its new interval is snapshotted for
		// logging.
		engine.UpdateEngine(fInterval);
		SaveSnapShot();
	}
	
	public void RotateWheelsBy(float rotationEngine, float rotationRoll){
		// Sprite wheels turn about -z and 3D wheels about -x. Front-wheel drive gives the right
		// wheel the engine rotation and the left wheel the roll; back-wheel drive swaps them.
		// Otherwise, or with no car data, both wheels take the engine rotation.
		if (carWheelLeft && carWheelRight) {
			if(dataCar != null){
				if(dataCar.isFrontWheelDrive){
					carWheelLeft.transform.Rotate(new Vector3(0, 0, -1), rotationRoll);
					carWheelRight.transform.Rotate(new Vector3(0, 0, -1), rotationEngine);
				}
				else if(dataCar.isBackWheelDrive){
					carWheelLeft.transform.Rotate(new Vector3(0, 0, -1), rotationEngine);
					carWheelRight.transform.Rotate(new Vector3(0, 0, -1), rotationRoll);			
				}
				else{
					carWheelLeft.transform.Rotate(new Vector3(0, 0, -1), rotationEngine);
					carWheelRight.transform.Rotate(new Vector3(0, 0, -1), rotationEngine);
				}
			}
			else{
				carWheelLeft.transform.Rotate(new Vector3(0, 0, -1), rotationEngine);
				carWheelRight.transform.Rotate(new Vector3(0, 0, -1), rotationEngine);
			}
		}
		else {
			if(dataCar != null){
				if(dataCar.isFrontWheelDrive){
					carWheelLeft3D.transform.Rotate(new Vector3(-1, 0, 0), rotationRoll);
					carWheelRight3D.transform.Rotate(new Vector3(-1, 0, 0), rotationEngine);
				}
				else if(dataCar.isBackWheelDrive){
					carWheelLeft3D.transform.Rotate(new Vector3(-1, 0, 0), rotationEngine);
					carWheelRight3D.transform.Rotate(new Vector3(-1, 0, 0), rotationRoll);			
				}
				else{
					carWheelLeft3D.transform.Rotate(new Vector3(-1, 0, 0), rotationEngine);
					carWheelRight3D.transform.Rotate(new Vector3(-1, 0, 0), rotationEngine);
				}
			}
			else{
				carWheelLeft3D.transform.Rotate(new Vector3(-1, 0, 0), rotationEngine);
				carWheelRight3D.transform.Rotate(new Vector3(-1, 0, 0), rotationEngine);
			}
		}
	}
	
	public void SetWheelRotation(float rotation){
		Transform tl = null;
		Transform tr = null;

		// Sprite wheels get an absolute z angle. Without them, the value goes to RotateWheelsBy,
		// which turns the 3D wheels by that amount instead.
		if(carWheelLeft != null && carWheelRight != null){
			tl = carWheelLeft.transform;
			tr = carWheelRight.transform;
			
			Vector3 eulerAngles = tl.eulerAngles;
			eulerAngles.z = rotation;
			tl.eulerAngles = eulerAngles;
			
			eulerAngles = tr.eulerAngles;
			eulerAngles.z = rotation;
			tr.eulerAngles = eulerAngles;
		}
		else{
			RotateWheelsBy(rotation, rotation);
		}
	}
	
	public void SetFrameRotation(float rotation){
		if(carFrame != null){
			// Sets an absolute z angle, replacing any earlier tilt.
			Transform t = carFrame.transform;
			Vector3 eulerAngles = t.eulerAngles;
			eulerAngles.z = rotation;
			t.eulerAngles = eulerAngles;
		}
	}
	
	private void SaveSnapShot(){
		// Snapshots are kept only when logging was requested and the game is running inside the
		// editor.
		if(!logOutput)
			return;
		
		if(!Application.isEditor)
			return;
		
		intervalSnapshots.Add(engine.GetCurrentEngineInterval().Clone());	
	}
	
	public void WriteIntervals(){
		if(!logOutput)
			return;
		
		if(!Application.isEditor)
			return;
		
		// Any earlier file at this relative path is replaced.
		string path = "LastRaceData.csv";
		if(File.Exists(path))
			File.Delete(path);
		
		using(StreamWriter outfile = File.CreateText(path)){
			string titleLine = "Time, Engine State, Nitro, Gear, Clutch Engagement, Position, Accelleration, Velocity, Force Net, Max Traction, Tires To Road, Air Drag, Torque Net, Torque To Road, Torque Engine, RPMs, Wheel Angular Velocity, Slip Factor (not 1 = Slip), Rolling Resistance, Front Wheel Transfer, Rear Wheel Transfer, Torque Axle";
			outfile.WriteLine(titleLine);
			
			// Only every tenth snapshot is written, stamped with its index times the fixed
			// interval; for example, snapshot 20 gets 20 * GamePanel.fInterval.
			int i = 0;
			int writeInterval = 10;
			
			foreach(EngineInterval snap in intervalSnapshots) {
				if(i % writeInterval == 0){
					outfile.WriteLine(snap.WriteToCSV(i * GamePanel.fInterval));
				}
				i++;
			}
			
			outfile.Close();
		}
		
		// Cleared after writing, so a later race starts a fresh log.
		intervalSnapshots.Clear();
	}
	
	void OnDestroy()
	{
	}
	
	public void LogInterval(){
		if(!logOutput)
			return;
		
		if(!Application.isEditor)
			return;	
	}
	
	public delegate void NitroCompleted();
	
	/// <summary>
	/// Starts the engine's nitro with the completion callback and the controller's nitro effect.
	/// SetCarData must have bound the controller first. Scripted AI passes an empty callback and a
	/// null prefab.
	/// </summary>
	public void StartNitro(NitroCompleted callback, GameObject nitroPrefab)
	{
		engine.StartNitro(callback);
		mCarController.StartNitroPFX(playerCar != null, nitroPrefab);
	}
	
	public void ShowName(){
		// The name is shown through the controller, flagged as the player's car when a PlayerCar
		// is set.
		mCarController.ShowName(playerCar != null, playerName);
	}
	public void RemoveName(){
		mCarController.RemoveName(playerCar != null, playerName);
	}
}
