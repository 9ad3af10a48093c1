using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One achievement: its progress (CurrentMultiplier, saved by Achievements) counts towards a goal
/// and the achievement is complete once the progress reaches it. How a trigger moves the progress
/// depends on the eMultiplierType. Achievements sends a trigger only to an incomplete achievement
/// that listens to it, so the trigger itself is the condition being met.
/// </summary>
public class Achievement
{
    public enum eMultiplierType
    {
        /// <summary>Each trigger adds 1 (goal 1: done on the first trigger).</summary>
        eConditionsMetIncrementOnce,
        /// <summary>Each trigger adds its value, e.g. the perfect shifts of a race.</summary>
        eIncrementByTriggerValue,
        /// <summary>The progress is the highest trigger value seen, e.g. the number of cars owned.</summary>
        eEqualOrGreaterThanTrigger
    }

    private int m_NumericalID;
    private string m_StringID;
    private string m_Title;
    private float m_Goal;
    private float m_CurrentMultiplier;
    private eMultiplierType m_MultiplierType;
    private int m_Points;

    public Achievement(int numericalID, string stringID, string title, string description, string completedText,
                       int goal, int startMultiplier, eMultiplierType multiplierType, int points)
    {
        m_NumericalID = numericalID;
        m_StringID = stringID;
        m_Title = title;
        m_Goal = goal;
        m_CurrentMultiplier = startMultiplier;
        m_MultiplierType = multiplierType;
        m_Points = points;
    }

    public int NumericalID
    {
        get { return m_NumericalID; }
    }

    public string StringID
    {
        get { return m_StringID; }
    }

    /// <summary>
    /// Progress towards the goal; set as saved when the achievements file is read.
    /// </summary>
    public float CurrentMultiplier
    {
        get { return m_CurrentMultiplier; }
        set { m_CurrentMultiplier = value; }
    }

    public bool IsAchievementComplete()
    {
        return m_CurrentMultiplier >= m_Goal;
    }

    /// <summary>
    /// Moves the progress by the trigger's value; it never passes the goal. The name and name
    /// list are not used by any of the multiplier types.
    /// </summary>
    public void AchievementTriggered(float val, string name, List<string> nameList)
    {
        switch (m_MultiplierType)
        {
            case eMultiplierType.eConditionsMetIncrementOnce:
                m_CurrentMultiplier += 1f;
                break;
            case eMultiplierType.eIncrementByTriggerValue:
                m_CurrentMultiplier += val;
                break;
            case eMultiplierType.eEqualOrGreaterThanTrigger:
                m_CurrentMultiplier = Mathf.Max(m_CurrentMultiplier, val);
                break;
        }
        m_CurrentMultiplier = Mathf.Min(m_CurrentMultiplier, m_Goal);

        if (IsAchievementComplete())
        {
            Debug.Log("Achievement complete: " + m_Title + " (" + m_Points + " points)");
        }
    }
}
