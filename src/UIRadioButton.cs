using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of UIToggleButtons (the toggles below this object, in child order) of which exactly one
/// is on. Clicking a toggle selects it, switches the others off and raises stateChange, also when
/// the toggle was already selected. Init collects and wires the toggles; Start does it if nobody
/// called Init before.
/// </summary>
public class UIRadioButton : MonoBehaviour
{
    public delegate void StateChange();
    public event StateChange stateChange;

    private List<UIToggleButton> m_Toggles = new List<UIToggleButton>();
    private int m_iSelection = 0;
    private bool m_bIsInited = false;

    public List<UIToggleButton> toggles
    {
        get { return m_Toggles; }
    }

    public int currentSelectionIndex
    {
        get { return m_iSelection; }
    }

    /// <summary>
    /// Keeps the current selection (the first toggle before any click) and shows it.
    /// </summary>
    public void Init()
    {
        m_Toggles.Clear();
        m_Toggles.AddRange(GetComponentsInChildren<UIToggleButton>(true));
        for (int i = 0; i < m_Toggles.Count; ++i)
        {
            int index = i;
            m_Toggles[i].onClickDelegate = delegate(bool isOn) { Select(index); };
        }
        if (m_iSelection >= m_Toggles.Count)
        {
            m_iSelection = 0;
        }
        UpdateToggles();
        m_bIsInited = true;
    }

    void Start()
    {
        if (!m_bIsInited)
        {
            Init();
        }
    }

    private void Select(int index)
    {
        m_iSelection = index;
        UpdateToggles();
        if (stateChange != null)
        {
            stateChange();
        }
    }

    private void UpdateToggles()
    {
        for (int i = 0; i < m_Toggles.Count; ++i)
        {
            m_Toggles[i].ChangeState(i == m_iSelection);
        }
    }
}
