using UnityEngine;

/// <summary>
/// NGUI on/off button. A click flips the state and reports the new state through onClickDelegate;
/// ChangeState sets the state from code and does not call the delegate (callers set several toggles
/// from inside their own delegates).
/// </summary>
public class UIToggleButton : MonoBehaviour
{
    public delegate void OnClickDelegate(bool isOn);

    public UILabel label;

    [SerializeField]
    private bool m_bIsOn = false;

    public OnClickDelegate onClickDelegate;

    public bool isOn
    {
        get { return m_bIsOn; }
    }

    public void ChangeState(bool state)
    {
        m_bIsOn = state;
    }

    void Awake()
    {
        if (label == null)
        {
            label = GetComponentInChildren<UILabel>();
        }
    }

    void OnClick()
    {
        ChangeState(!m_bIsOn);
        if (onClickDelegate != null)
        {
            onClickDelegate(m_bIsOn);
        }
    }
}
