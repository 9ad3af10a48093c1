/*
 * Wraps a UIToggleButton for one race country entry and forwards its clicks, with that entry's
 * RACE_COUNTRY value, to a registered callback. One of the Initialize overloads must run before
 * IsOn is used, because both fetch the toggle.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggleButton))]
public class ChooseDriverToggleState : MonoBehaviour
{
    public delegate void OnStateChange(Constants.RACE_COUNTRY type, bool isOn);
    public Constants.RACE_COUNTRY m_Type;
    public UILabel m_pClassLabel;
    public UILabel m_pCountryLabel;
    public UISprite m_pFlagSprite;

    private UIToggleButton m_toggle;

    public OnStateChange onStateDelegate;

    /// <summary>
    /// Reads and writes go to the toggle fetched in Initialize; before that, m_toggle is null.
    /// </summary>
    public bool IsOn
    {
        set { m_toggle.ChangeState(value); }
        get { return m_toggle.isOn; }
    }

    public void OnClickDelegate(bool isToggleOn)
    {
        if (onStateDelegate != null)
        {
            onStateDelegate(m_Type, isToggleOn);
        }
    }

    public void Initialize(OnStateChange callback, int classNum, string country)
    {
        m_toggle = GetComponent<UIToggleButton>();
        m_toggle.onClickDelegate = OnClickDelegate;

        onStateDelegate = callback;

        // Pads single digits so names keep the same width up to 99: class 3 with country "X" gives
        // "03.X", and class 12 gives "12.X".
        if (classNum < 10)
        {
            name = "0" + classNum.ToString() + "." + country;
        }
        else
        {
            name = classNum.ToString() + "." + country;
        }

        if (m_pClassLabel != null)
        {
            m_pClassLabel.text = "CLASS " + classNum.ToString();
        }

        if (m_pCountryLabel != null)
        {
            m_pCountryLabel.text = country;
        }

        if (m_pFlagSprite != null)
        {
            // classNum indexes the sprite table here and becomes the enum value below, so it must
            // be in range for both.
            m_pFlagSprite.spriteName = Constants.RACE_COUNTRY_SPRITE_NAME[classNum];
        }

        m_Type = (Constants.RACE_COUNTRY)classNum;
    }

    /// <summary>
    /// Wires only the toggle and the callback; m_Type, the labels and the name stay as set in the
    /// inspector.
    /// </summary>
    public void Initialize(OnStateChange callback)
    {
        m_toggle = GetComponent<UIToggleButton>();
        m_toggle.onClickDelegate = OnClickDelegate;

        onStateDelegate = callback;
    }
}
