using System;

/// <summary>
/// One point of an engine torque curve (a Torque sheet pair): engine speed in RPM and the torque
/// in N·m at that speed. Points order by RPM, which TorqueCurve's Sort relies on.
/// </summary>
public class TorqueCurveDataPoint : IComparable<TorqueCurveDataPoint>
{
    public float rpms;
    public float torque;

    public TorqueCurveDataPoint(float rpm, float torque)
    {
        rpms = rpm;
        this.torque = torque;
    }

    public int CompareTo(TorqueCurveDataPoint other)
    {
        return rpms.CompareTo(other.rpms);
    }
}
