/*
 * A selectable friend row in a list, built from a template. Initialize wires the row's toggle to
 * OnClickDelegate, which reports the label text, stored AI data and new toggle state to the
 * owner's callback.
 */
using UnityEngine;

public class FriendToggleItem : MonoBehaviour
{
    public delegate void OnStateChange(string friendName, AICarData aiData, bool isOn);

    public string m_sFriendName;
    public UILabel m_pFriendNameLabel;
    public UILabel m_pFriendTimeLabel;

    private AICarData m_FriendAIData;
    private UIToggleButton m_toggle;
    public OnStateChange onStateDelegate;

    /// <summary>
    /// Uses the toggle cached in Initialize, so it works only after Initialize has run.
    /// </summary>
    public bool IsOn
    {
        get { return m_toggle.isOn; }
        set { m_toggle.ChangeState(value); }
    }

    public void OnClickDelegate(bool isToggleOn)
    {

        if (onStateDelegate != null)
        {
            // Sends the label text rather than m_sFriendName, though Initialize sets both to the
            // same name.
            onStateDelegate(m_pFriendNameLabel.text, m_FriendAIData, isToggleOn);
        }
    }

    public void Initialize(string friendName, AICarData aiData, OnStateChange callback)
    {
        m_toggle = GetComponent<UIToggleButton>();
        m_toggle.onClickDelegate = OnClickDelegate;

        onStateDelegate = callback;

        m_sFriendName = friendName;
        m_pFriendNameLabel.text = friendName;
        m_FriendAIData = aiData;
    }
}
