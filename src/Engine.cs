using UnityEngine;

/// <summary>
/// Drag-race physics of one car, stepped by GameCar in GamePanel's fixed steps. The engine torque
/// comes from the car's torque curve, scaled by the power upgrades (and nitro while it burns), and
/// goes through the clutch, gearbox, final drive and drivetrain losses to the driven wheels. The
/// tyres pass on at most μ times the load on the driven axle, which shifts with the acceleration
/// and the downforce; beyond that the wheels spin. Air drag, rolling resistance and, after the
/// finish, the brakes hold the car back. At the redline (rev limiter) the engine gives no torque.
/// Units are SI; speeds in m/s, positions in m from the pre-stage line.
/// </summary>
public class Engine
{
    private enum Clutch
    {
        Neutral,
        Disengaged,
        Engaging,
        Engaged
    }

    /// <summary>Deceleration of the brakes after the finish, in g.</summary>
    private const float kBrakingG = 0.6f;
    /// <summary>Extra tyre surface speed, m/s, of a driven wheel at full wheelspin (seen on the wheels).</summary>
    private const float kWheelSpinSpeed = 6f;
    private const float kRadPerSecToRPM = 60f / (2f * Mathf.PI);

    private DataCar m_DataCar;
    private TorqueCurve m_TorqueCurve;
    private EngineInterval m_Interval = new EngineInterval();

    // The car as raced: upgrades and tuning applied.
    private float m_fMass;
    private float m_fAcceleratedMass;
    private float m_fFriction;
    private float m_fTorqueFactor;
    private float m_fNitroFactor;
    private float m_fNitroDuration;
    private float m_fFinalDrive;
    private float[] m_fGearRatios = new float[Constants.MAX_GEARS];
    private int m_iMaxGear;
    private float m_fDragFactor;
    private float m_fDownForceFactor;
    private float m_fMinRPM;
    private float m_fMaxRPM;

    // Drivetrain state.
    private int m_iGear;
    private int m_iTargetGear;
    private int m_iPendingShift;
    private Clutch m_eClutch = Clutch.Neutral;
    private float m_fClutchTimer;
    private float m_fEngageTime;
    private bool m_bLaunching;
    private float m_fLaunchRPM;
    private float m_fRPM;
    private float m_fSpeed;
    private float m_fPosition;
    private float m_fAcceleration;
    private float m_fWheelAngularVel;
    private bool m_bSlipping;
    private float m_fNitroTimeLeft;
    private GameCar.NitroCompleted m_NitroCallback;

    public float currentSpeed
    {
        get { return m_fSpeed; }
    }

    public float currentPosition
    {
        get { return m_fPosition; }
    }

    public float currentRPMs
    {
        get { return m_fRPM; }
    }

    /// <summary>0 is neutral, before the launch.</summary>
    public int currentGear
    {
        get { return m_iGear; }
    }

    /// <summary>Angular velocity of the driven wheels, rad/s; above road speed while they spin.</summary>
    public float currentWheelAngularVel
    {
        get { return m_fWheelAngularVel; }
    }

    public bool isInMaxGear
    {
        get { return m_iMaxGear > 0 && m_iGear >= m_iMaxGear; }
    }

    /// <summary>
    /// True while the clutch is out or engaging (a shift or the launch is under way). The launch
    /// slip after the clutch has engaged does not count: the driver may shift again.
    /// </summary>
    public bool isShifting
    {
        get { return m_iGear > 0 && m_eClutch != Clutch.Engaged; }
    }

    public bool IsSlipping
    {
        get { return m_bSlipping; }
    }

    /// <summary>True at or past the redline, where the rev limiter cuts the torque.</summary>
    public bool IsOverDrive
    {
        get { return m_iGear > 0 && WheelRPM() >= m_fMaxRPM; }
    }

    /// <summary>After the finish: no throttle, brakes on.</summary>
    public bool IsDecelerating { get; set; }

    /// <summary>
    /// An AI driver launches at once from neutral and shifts up when the engine reaches the car's
    /// shift RPM for its gear (the peak-torque RPM when the sheet gives none).
    /// </summary>
    public bool canAiShift
    {
        get
        {
            if (m_DataCar == null || IsDecelerating)
                return false;
            if (m_iGear == 0)
                return true;
            if (isShifting || isInMaxGear)
                return false;
            float shiftRPM = m_DataCar.fRPMToShiftGear[m_iGear - 1];
            if (shiftRPM <= 0f)
                shiftRPM = m_TorqueCurve.GetRPMAtHighestTorque();
            return WheelRPM() >= Mathf.Min(shiftRPM, m_fMaxRPM);
        }
    }

    public TorqueCurve GetTorqueCurve
    {
        get { return m_TorqueCurve; }
    }

    public void SetTorqueCurve(DataCar car)
    {
        m_TorqueCurve = DataManager.Instance.GetTorqueManager().GetTorqueCurve(car.iTorqueID);
    }

    /// <summary>
    /// Where rpm lies between idle and the redline of the curve, 0 to 1 (engine sound pitch).
    /// </summary>
    public float RPMRatio(float rpm)
    {
        return m_TorqueCurve == null ? 0f : Mathf.Clamp01(m_TorqueCurve.GetRatio(rpm));
    }

    public EngineInterval GetCurrentEngineInterval()
    {
        return m_Interval;
    }

    /// <summary>
    /// Puts the car at rest on the pre-stage line, in neutral with the engine at startRPM (the
    /// launch RPM), and applies the PlayerCar's upgrade levels and tuning. Without a PlayerCar the
    /// car is stock. Tuning holds absolute ratios, except for a local AI opponent, whose PlayerCar
    /// carries only default tuning: it races with the sheet's gear ratios. The physics does not use
    /// the owner.
    /// </summary>
    public void InitEngine(DataCar car, PlayerCar playerCar, float startRPM, GameCar owner)
    {
        m_DataCar = car;
        SetTorqueCurve(car);

        int[] levels = playerCar != null ? playerCar.Upgrades : null;
        float divisor = car.fTorqueMultiplier > 0f ? car.fTorqueMultiplier : 1f;
        m_fMass = car.fMass * car.fMassStat[Level(levels, PlayerCar.eUpgrades.Weight)];
        m_fAcceleratedMass = m_fMass + car.fDriveWheelMass * 0.5f;
        int tires = Level(levels, PlayerCar.eUpgrades.Tires);
        m_fFriction = tires == 0 ? car.fBaseFriction : car.fBaseFriction * car.fFrictionStat[tires];
        m_fTorqueFactor = (car.fEngineStat[Level(levels, PlayerCar.eUpgrades.Engine)]
            + car.fTurbochargerStat[Level(levels, PlayerCar.eUpgrades.Turbo)]
            + car.fEfficiencyStat[Level(levels, PlayerCar.eUpgrades.Efficiency)]
            + car.fIntakeExhaustStat[Level(levels, PlayerCar.eUpgrades.Intake)]) / divisor;

        float[] tuning = playerCar != null && playerCar.Tuning != null && playerCar.Tuning.Length >= (int)PlayerCar.eTuning.NumTuning ? playerCar.Tuning : null;
        float aero = tuning != null ? Mathf.Clamp01(tuning[(int)PlayerCar.eTuning.DownForce]) : Constants.TUNING_INITIAL_AERO;
        m_fNitroDuration = tuning != null ? Mathf.Clamp(tuning[(int)PlayerCar.eTuning.Nitro], Constants.TUNING_MIN[(int)PlayerCar.eTuning.Nitro], Constants.TUNING_MAX[(int)PlayerCar.eTuning.Nitro]) : Constants.TUNING_INITIAL_NITRO;
        // A shorter burn is stronger: the tuning screen shows 300 / seconds percent.
        m_fNitroFactor = car.fNOStat[Level(levels, PlayerCar.eUpgrades.Nitro)] / divisor * Constants.TUNING_INITIAL_NITRO / m_fNitroDuration;

        bool tunedRatios = tuning != null && !(playerCar.isAi && !playerCar.isUsingAICarData) && tuning[(int)PlayerCar.eTuning.FinalDrive] > 0f;
        m_fFinalDrive = tunedRatios ? tuning[(int)PlayerCar.eTuning.FinalDrive] : car.fGearDiff;
        for (int i = 0; i < m_fGearRatios.Length; ++i)
            m_fGearRatios[i] = tunedRatios ? tuning[(int)PlayerCar.eTuning.Gear1 + i] : car.fGearTransStat[i];
        m_iMaxGear = Mathf.Clamp(car.iMaxGear, 1, m_fGearRatios.Length);

        float halfRhoArea = 0.5f * PhysicsConstants.fAirDensity * car.fCarFrontalArea;
        m_fDragFactor = halfRhoArea * car.fAirDragCoefficient * Mathf.Lerp(car.fMinDrag, car.fMaxDrag, aero);
        m_fDownForceFactor = halfRhoArea * car.fDownForce * Mathf.Lerp(car.fMinDown, car.fMaxDown, aero);
        m_fMinRPM = car.fMinEngineRPMs > 0f ? car.fMinEngineRPMs : m_TorqueCurve.LowestRPM;
        m_fMaxRPM = car.fMaxEngineRPMs > 0f ? car.fMaxEngineRPMs : m_TorqueCurve.HighestRPM;

        m_iGear = 0;
        m_iPendingShift = 0;
        m_eClutch = Clutch.Neutral;
        m_bLaunching = false;
        m_fLaunchRPM = Mathf.Clamp(startRPM, m_fMinRPM, m_fMaxRPM);
        m_fRPM = m_fLaunchRPM;
        m_fSpeed = 0f;
        m_fPosition = 0f;
        m_fAcceleration = 0f;
        m_fWheelAngularVel = 0f;
        m_bSlipping = false;
        m_fNitroTimeLeft = 0f;
        m_NitroCallback = null;
        IsDecelerating = false;
        Simulate(0f);
    }

    /// <summary>
    /// +1 shifts up, -1 down. From neutral an upshift is the launch: the clutch engages over the
    /// first-gear time. Other shifts take the drive away for the disengage time, change gear and
    /// engage again over the re-engage time. A shift asked for during another one follows it.
    /// </summary>
    public void Shift(int direction)
    {
        if (m_DataCar == null || IsDecelerating || direction == 0)
            return;
        if (isShifting)
        {
            m_iPendingShift = direction;
            return;
        }
        int target = m_iGear + (direction > 0 ? 1 : -1);
        if (target < 1 || target > m_iMaxGear)
            return;
        if (m_iGear == 0)
        {
            m_iGear = 1;
            m_bLaunching = true;
            Engage(m_DataCar.fClutchReengageFirstGear);
        }
        else
        {
            m_iTargetGear = target;
            m_eClutch = Clutch.Disengaged;
            m_fClutchTimer = 0f;
        }
    }

    /// <summary>
    /// Burns the nitro for the tuned time (one burn at a time), then calls back.
    /// </summary>
    public void StartNitro(GameCar.NitroCompleted callback)
    {
        if (m_DataCar == null || m_fNitroTimeLeft > 0f)
            return;
        m_fNitroTimeLeft = m_fNitroDuration;
        m_NitroCallback = callback;
    }

    public void UpdateEngine(float dt)
    {
        if (m_DataCar == null)
            return;
        UpdateClutch(dt);
        if (m_iPendingShift != 0 && !isShifting)
        {
            int pending = m_iPendingShift;
            m_iPendingShift = 0;
            Shift(pending);
        }
        if (m_fNitroTimeLeft > 0f)
        {
            m_fNitroTimeLeft -= dt;
            if (m_fNitroTimeLeft <= 0f)
            {
                m_fNitroTimeLeft = 0f;
                GameCar.NitroCompleted callback = m_NitroCallback;
                m_NitroCallback = null;
                if (callback != null)
                    callback();
            }
        }
        Simulate(dt);
    }

    /// <summary>
    /// One step of dt seconds (0 only computes the forces of the current state).
    /// </summary>
    private void Simulate(float dt)
    {
        DataCar car = m_DataCar;
        float wheelRPM = WheelRPM();
        if (m_iGear == 0)
        {
            m_fRPM = m_fLaunchRPM;
        }
        else if (m_bLaunching && m_iGear == 1 && wheelRPM < m_fLaunchRPM && !IsDecelerating)
        {
            // The clutch slips at launch until the wheels catch up with the launch RPM in 1st.
            m_fRPM = m_fLaunchRPM;
        }
        else
        {
            m_bLaunching = false;
            m_fRPM = Mathf.Max(wheelRPM, m_fMinRPM);
        }

        float engineTorque = 0f;
        if (m_iGear > 0 && !IsDecelerating && wheelRPM < m_fMaxRPM)
            engineTorque = m_TorqueCurve.Evaluate(m_fRPM) * (m_fTorqueFactor + (m_fNitroTimeLeft > 0f ? m_fNitroFactor : 0f));
        float clutch = ClutchEngagement();
        float axleTorque = engineTorque * clutch * TotalRatio() * car.fEngineDriveTrainEfficiency;
        float driveForce = axleTorque / car.fWheelRadius;

        // Axle loads: the static split, the load moved to the rear by the last step's acceleration
        // and the downforce.
        float gravity = PhysicsConstants.fGravity;
        float wheelbase = car.fAxleDistance > 0f ? car.fAxleDistance : car.fAxleDistanceToFrontAxle + car.fAxleDistanceToRearAxle;
        float transfer = m_fMass * m_fAcceleration * car.fCarHeight / wheelbase;
        float downForce = m_fDownForceFactor * m_fSpeed * m_fSpeed;
        float frontLoad = Mathf.Max(0f, m_fMass * gravity * car.fAxleDistanceToRearAxle / wheelbase - transfer + (1f - car.fDownOffset) * downForce);
        float rearLoad = Mathf.Max(0f, m_fMass * gravity * car.fAxleDistanceToFrontAxle / wheelbase + transfer + car.fDownOffset * downForce);
        float drivenLoad = car.isFrontWheelDrive ? frontLoad : (car.isBackWheelDrive ? rearLoad : frontLoad + rearLoad);

        float maxTraction = m_fFriction * drivenLoad;
        m_bSlipping = driveForce > maxTraction;
        float roadForce = Mathf.Min(driveForce, maxTraction);
        float airDrag = m_fDragFactor * m_fSpeed * m_fSpeed;
        float rolling = car.fRollingResist * m_fMass * gravity;
        float braking = IsDecelerating ? kBrakingG * gravity * m_fMass : 0f;
        float netForce = roadForce - airDrag - rolling - braking;

        if (dt > 0f)
        {
            m_fAcceleration = netForce / m_fAcceleratedMass;
            float speed = m_fSpeed + m_fAcceleration * dt;
            if (speed < 0f)
            {
                // Resistances stop the car; they do not push it back.
                m_fAcceleration = -m_fSpeed / dt;
                netForce = m_fAcceleration * m_fAcceleratedMass;
                speed = 0f;
            }
            m_fSpeed = speed;
            m_fPosition += m_fSpeed * dt;
        }

        float spin = m_bSlipping ? Mathf.Clamp01((driveForce - maxTraction) / Mathf.Max(maxTraction, 1f)) : 0f;
        float surfaceSpeed = m_fSpeed * (1f + spin) + spin * kWheelSpinSpeed;
        m_fWheelAngularVel = surfaceSpeed / car.fWheelRadius;

        EngineInterval interval = m_Interval;
        interval.eEngineState = IsDecelerating ? EngineInterval.EngineState.Decelerating
            : m_iGear == 0 ? EngineInterval.EngineState.Neutral
            : m_eClutch == Clutch.Disengaged ? EngineInterval.EngineState.Disengaged
            : m_eClutch == Clutch.Engaging || m_bLaunching ? EngineInterval.EngineState.Engaging
            : EngineInterval.EngineState.Driving;
        interval.bNitro = m_fNitroTimeLeft > 0f;
        interval.iGear = m_iGear;
        interval.fClutchEngagement = clutch;
        interval.fPosition = m_fPosition;
        interval.fAcceleration = m_fAcceleration;
        interval.fVelocity = m_fSpeed;
        interval.fForceNet = netForce;
        interval.fMaxTraction = maxTraction;
        interval.fForceTiresToRoad = roadForce;
        interval.fForceAirDrag = airDrag;
        interval.fTorqueNet = axleTorque - roadForce * car.fWheelRadius;
        interval.fTorqueToRoad = roadForce * car.fWheelRadius;
        interval.fTorqueEngine = engineTorque;
        interval.fRPMs = m_fRPM;
        interval.fWheelAngularVelocity = m_fWheelAngularVel;
        interval.fSlipFactor = surfaceSpeed > 0f ? m_fSpeed / surfaceSpeed : 1f;
        interval.fForceRollingResistance = rolling;
        interval.fForceFrontWheelTransfer = frontLoad;
        interval.fForceRearWheelTransfer = rearLoad;
        interval.fTorqueAxle = axleTorque;
    }

    private void UpdateClutch(float dt)
    {
        // The small margin keeps summed 0.01 s steps from missing a time by one step.
        const float margin = 0.0001f;
        if (m_eClutch == Clutch.Disengaged)
        {
            m_fClutchTimer += dt;
            if (m_fClutchTimer >= m_DataCar.fClutchDisengage - margin)
            {
                m_iGear = m_iTargetGear;
                Engage(m_DataCar.fClutchReengage);
            }
        }
        else if (m_eClutch == Clutch.Engaging)
        {
            m_fClutchTimer += dt;
            if (m_fClutchTimer >= m_fEngageTime - margin)
                m_eClutch = Clutch.Engaged;
        }
    }

    private void Engage(float time)
    {
        m_eClutch = Clutch.Engaging;
        m_fClutchTimer = 0f;
        m_fEngageTime = time;
    }

    private float ClutchEngagement()
    {
        switch (m_eClutch)
        {
        case Clutch.Engaged:
            return 1f;
        case Clutch.Engaging:
            return m_fEngageTime > 0f ? Mathf.Clamp01(m_fClutchTimer / m_fEngageTime) : 1f;
        default:
            return 0f;
        }
    }

    private float TotalRatio()
    {
        return m_iGear > 0 ? m_fGearRatios[m_iGear - 1] * m_fFinalDrive : 0f;
    }

    /// <summary>
    /// Engine speed that matches the road speed in the current gear.
    /// </summary>
    private float WheelRPM()
    {
        if (m_DataCar == null)
            return 0f;
        return m_fSpeed / m_DataCar.fWheelRadius * TotalRatio() * kRadPerSecToRPM;
    }

    private static int Level(int[] levels, PlayerCar.eUpgrades upgrade)
    {
        if (levels == null || (int)upgrade >= levels.Length)
            return 0;
        return Mathf.Clamp(levels[(int)upgrade], 0, Constants.MAX_UPGRADE_COUNT - 1);
    }
}
