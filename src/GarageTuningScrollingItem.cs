/*
 * One tuning row: a 0..1 slider mapped onto a min..max range, a value label, and left and right
 * step buttons. Initialize stores the bounds and callback once, hooks every child
 * GarageTuningButton, and makes the slider report to this GameObject. OnSliderChange turns a
 * slider position into the tuned value, rounds it, formats the label and reports to the panel,
 * while SetSliderValue goes from a value back to a position.
 */
using UnityEngine;

public class GarageTuningScrollingItem : MonoBehaviour
{
    public PlayerCar.eTuning m_eType;
    public UILabel m_pTitle;
    public UILabel m_pValue;
    public UISlider m_pSlider;
    public UIButton m_pLeftButton;
    public UIButton m_pRightButton;

    /// <summary>
    /// Guards Initialize so a second call rehooks nothing and keeps the first bounds.
    /// </summary>
    bool m_bIsInited = false;

    float m_fMin;
    float m_fMax;

    /// <summary>
    /// Step per button tap, in value units rather than slider position.
    /// </summary>
    private const float m_fValueIncrement = 0.1f;
    private float m_fCalculatedValue;
    public delegate void CallBackOnSliderChange(PlayerCar.eTuning type, float val);
    CallBackOnSliderChange m_SliderCallback;
    public float Value
    {
        get
        {
            return m_fCalculatedValue;
        }
    }

    void OnSliderChange(float val)
    {
		AudioManager.Play("tune_UI");
        // E.g. min 2, max 4 and position 0.25 give 2.5.
        m_fCalculatedValue = (m_fMax - m_fMin) * val + m_fMin;
        m_fCalculatedValue = Mathf.Round(m_fCalculatedValue*1000)/1000;
        m_pValue.text = m_fCalculatedValue.ToString("0.000");
        if (m_pTitle.text.Equals("Nitro"))
        {
            // The label adds 300 divided by the value, rounded to a whole number, e.g. 2.5 gives
            // 120.
            float duration = 300 / m_fCalculatedValue;
            duration = Mathf.RoundToInt(duration);
            m_pValue.text = m_fCalculatedValue.ToString("0.00") + " sec @ " + duration + "%";
        }
        else if (m_pTitle.text.Equals("Aerodynamics"))
        {
            // Here the reported value itself is rounded to two decimals, not only the label.
            m_fCalculatedValue = Mathf.Round(m_fCalculatedValue * 100) / 100;
            m_pValue.text = m_fCalculatedValue.ToString("0.00");
        }

        if (m_SliderCallback != null)
            m_SliderCallback(m_eType, m_fCalculatedValue);
        
    }

    void ClickCallback(GarageTuningButton.TuningActions actions)
    {
        if (actions == GarageTuningButton.TuningActions.LeftBtn)
        {
			AudioManager.Play("tuning_button");
            // Steps from the current value, and SetSliderValue's clamp holds a step past a bound
            // at the bound.
            SetSliderValue(GetSliderValue() - m_fValueIncrement);
        }
        else if (actions == GarageTuningButton.TuningActions.RightBtn)
        {
			AudioManager.Play("tuning_button");
            SetSliderValue(GetSliderValue() + m_fValueIncrement);
        }

        // Runs for any action, recomputing value, label and callback from the slider position.
        OnSliderChange(m_pSlider.sliderValue);
    }

    public float GetSliderValue()
    {
        return m_fCalculatedValue;
    }

    /// <summary>
    /// Takes a value in min..max, not a 0..1 position. Values out of range are clamped to the
    /// nearest bound.
    /// </summary>
    public void SetSliderValue(float tuneValue)
    {
        tuneValue = Mathf.Clamp(tuneValue, m_fMin, m_fMax);

        // E.g. min 2, max 4 and value 3.5 give position 0.75, kept to three decimals.
        m_pSlider.sliderValue = (tuneValue - m_fMin) / (m_fMax - m_fMin);
        m_pSlider.sliderValue = Mathf.Round(m_pSlider.sliderValue * 1000) / 1000;
        m_pValue.text = m_fCalculatedValue.ToString("0.000");
        if (m_pTitle.text.Equals("Nitro"))
        {
            float duration = 300 / m_fCalculatedValue;
            duration = Mathf.RoundToInt(duration);
            m_pValue.text = m_fCalculatedValue.ToString("0.00") + " sec @ " + duration + "%";
        }
        else if (m_pTitle.text.Equals("Aerodynamics"))
        {
            m_fCalculatedValue = Mathf.Round(m_fCalculatedValue * 100) / 100;
            m_pValue.text = m_fCalculatedValue.ToString("0.00");
        }
    }

    public void Initialize(CallBackOnSliderChange callback, float min, float max)
    {
        if (m_bIsInited)
        {
            return;
        }

        // Every GarageTuningButton under this object routes its clicks to this row.
        GarageTuningButton[] arrBtns = GetComponentsInChildren<GarageTuningButton>();
        for (int i = 0; i < arrBtns.Length; ++i )
        {
            arrBtns[i].Initialize(ClickCallback);
        }

        m_pSlider.eventReceiver = gameObject;
        m_fMin = min;
        m_fMax = max;
        m_SliderCallback = callback;
        m_bIsInited = true;
    }
}
