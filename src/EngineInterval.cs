using System.Globalization;

/// <summary>
/// The state of one car's drivetrain after one physics step (Engine.UpdateEngine), in SI units:
/// m, m/s, m/s², N, N·m, rad/s. GameCar tilts the car body with the axle loads and, in the editor,
/// logs every 10th snapshot with WriteToCSV under its column titles.
/// </summary>
public class EngineInterval
{
    public enum EngineState
    {
        Neutral,
        Engaging,
        Disengaged,
        Driving,
        Decelerating
    }

    public EngineState eEngineState;
    public bool bNitro;
    public int iGear;
    /// <summary>Share of the engine torque the clutch passes on, 0 to 1.</summary>
    public float fClutchEngagement;
    public float fPosition;
    public float fAcceleration;
    public float fVelocity;
    public float fForceNet;
    /// <summary>Friction limit of the driven tyres: μ times their load.</summary>
    public float fMaxTraction;
    public float fForceTiresToRoad;
    public float fForceAirDrag;
    /// <summary>Axle torque the road does not take back (spins the wheels while slipping).</summary>
    public float fTorqueNet;
    public float fTorqueToRoad;
    public float fTorqueEngine;
    public float fRPMs;
    public float fWheelAngularVelocity;
    /// <summary>Road speed over driven-wheel surface speed: 1 while gripping, below 1 when slipping.</summary>
    public float fSlipFactor;
    public float fForceRollingResistance;
    /// <summary>Load on the front axle, N.</summary>
    public float fForceFrontWheelTransfer;
    /// <summary>Load on the rear axle, N.</summary>
    public float fForceRearWheelTransfer;
    public float fTorqueAxle;

    public EngineInterval Clone()
    {
        return (EngineInterval)MemberwiseClone();
    }

    /// <summary>
    /// One CSV row: the time, then the fields in the order of GameCar's title line.
    /// </summary>
    public string WriteToCSV(float time)
    {
        object[] values =
        {
            time, eEngineState, bNitro, iGear, fClutchEngagement, fPosition, fAcceleration, fVelocity,
            fForceNet, fMaxTraction, fForceTiresToRoad, fForceAirDrag, fTorqueNet, fTorqueToRoad,
            fTorqueEngine, fRPMs, fWheelAngularVelocity, fSlipFactor, fForceRollingResistance,
            fForceFrontWheelTransfer, fForceRearWheelTransfer, fTorqueAxle
        };
        string[] cells = new string[values.Length];
        for (int i = 0; i < values.Length; ++i)
            cells[i] = System.Convert.ToString(values[i], CultureInfo.InvariantCulture);
        return string.Join(", ", cells);
    }
}
