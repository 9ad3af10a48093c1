/*
 * Holds an engine torque curve as a list of RPM/torque points and gives the torque at any RPM by
 * linear interpolation between neighbouring points. AddDataPoints sorts the list and caches the
 * lowest and highest RPM and torque with their indices. GetRatio, GetStockPower and
 * GetRPMAtHighestTorque read those cached values, so they reflect only the most recent
 * AddDataPoints call. Evaluate also stores the last requested RPM and its torque.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TorqueCurve
{
    float m_fLowestRPM;
    float m_fHighestRPM;
    float m_fHighestTorque;
    float m_fLowestTorque;
    int m_LowestRPMIndex;
    int m_HighestRPMIndex;
    int m_HighestTorqueIndex;
    int m_LowestTorqueIndex;
    float m_fMidRPM;
    float m_fCurTorque;

    List<TorqueCurveDataPoint> dataPoints = new List<TorqueCurveDataPoint>();

    public TorqueCurve()
    {
    }

    public float LowestRPM
    {
        get { return m_fLowestRPM; }
    }

    public float HighestRPM
    {
        get { return m_fHighestRPM; }
    }

    public float HighestTorque
    {
        get { return m_fHighestTorque; }
    }

    public float LowestTorque
    {
        get { return m_fLowestTorque; }
    }

    public float MidRPM
    {
        get { return m_fMidRPM; }
    }

    public int LowestRPMIndex
    {
        get { return m_LowestRPMIndex; }
    }

    public int HighestRPMIndex
    {
        get { return m_HighestRPMIndex; }
    }

    public int LowestTorqueIndex
    {
        get { return m_LowestTorqueIndex; }
    }

    public float GetStockPower()
    {
        float rpmAtHighestTorque = GetRPMAtHighestTorque();
        // Torque times RPM over 5252 is the standard horsepower formula for torque in pound-feet.
        return rpmAtHighestTorque * m_fHighestTorque / 5252.0f;
    }

    public float GetRatio(float curRPM)
    {
        float range = m_fHighestRPM - m_fLowestRPM;
        float cur = curRPM - m_fLowestRPM;
        // Not clamped: with lowest 1000 and highest 7000, RPM 4000 gives 0.5 and RPM 8000 gives
        // about 1.17.
        float ratio = cur / range;
        return ratio;
    }

    public void AddDataPoints(TorqueCurveDataPoint[] newDataPoints)
    {
        dataPoints.AddRange(newDataPoints);
        dataPoints.Sort();
        // Get highest and lower.
        m_HighestTorqueIndex = 0;
        m_LowestTorqueIndex = 0;
        m_HighestRPMIndex = 0;
        m_LowestRPMIndex = 0;
        // Throws if the combined list is empty, since the scan starts from element 0; every point
        // is rescanned, including ones added earlier.
        m_fHighestRPM = m_fLowestRPM = dataPoints[0].rpms;
        m_fHighestTorque = m_fLowestTorque = dataPoints[0].torque;
        float val = 0.0f;
        for (int ii = 1; ii < dataPoints.Count; ++ii)
        {
            val = dataPoints[ii].rpms;
            if (val > m_fHighestRPM)
            {
                m_fHighestRPM = val;
                m_HighestRPMIndex = ii;
            }

            if (val < m_fLowestRPM)
            {
                m_fLowestRPM = val;
                m_LowestRPMIndex = ii;
            }

            val = dataPoints[ii].torque;
            if (val > m_fHighestTorque)
            {
                m_fHighestTorque = val;
                m_HighestTorqueIndex = ii;
            }

            if (val < m_fLowestTorque)
            {
                m_fLowestTorque = val;
                m_LowestTorqueIndex = ii;
            }
        }
    }

    public void AddDataPoint(TorqueCurveDataPoint newDataPoint)
    {
        // Leaves the cached extremes as they were after the last AddDataPoints call.
        dataPoints.Add(newDataPoint);
        dataPoints.Sort();
    }

    public float Evaluate(float desiredRPMs)
    {
        for (int ii = 0; ii < dataPoints.Count; ++ii)
        {
            // Expects points in rising RPM order; the first point above the request is the upper
            // neighbour, so an RPM below every point passes index -1.
            if (desiredRPMs < dataPoints[ii].rpms)
            {
                m_fCurTorque = ValueAt(desiredRPMs, ii - 1);
                m_fMidRPM = desiredRPMs;
                return m_fCurTorque;
            }
        }
        // No point lies above the request, so Count selects the last point's torque.
        m_fCurTorque = ValueAt(desiredRPMs, dataPoints.Count);
        m_fMidRPM = desiredRPMs;
        return m_fCurTorque;
    }

    private float ValueAt(float desiredRPMs, int minIndex)
    {
        if (minIndex < 0)
        {
            return dataPoints[0].torque;
        }
        if (minIndex == dataPoints.Count)
        {
            return dataPoints[dataPoints.Count - 1].torque;
        }
        int maxIndex = minIndex + 1;
        if (maxIndex == dataPoints.Count)
        {
            return dataPoints[dataPoints.Count - 1].torque;
        }
        // For example, points (1000, 100) and (2000, 200) at 1500 RPM give a ratio of 0.5 and a
        // torque of 150.
        float ratio = (desiredRPMs - dataPoints[minIndex].rpms) / (dataPoints[maxIndex].rpms - dataPoints[minIndex].rpms);
        return Mathf.Lerp(dataPoints[minIndex].torque, dataPoints[maxIndex].torque, ratio);
    }

    public float GetRPMAtHighestTorque()
    {
        return dataPoints[m_HighestTorqueIndex].rpms;
    }
}
