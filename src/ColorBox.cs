/*
 * Turns a hue angle and two UI slider values into an RGB colour each frame while Active is true.
 * Initialize collects the child sliders of m_pColorObject and pushes the stored luminance and
 * saturation into them. Update then reads the sliders back, inverts them into luma and chroma,
 * applies the YUV-to-RGB formula and clamps each channel. Initialize has to run before Update sees
 * Active as true, because m_pSliders is filled there.
 */
using UnityEngine;

public class ColorBox : MonoBehaviour {

    Vector3 m_vCrosshairPosition; 
    public GameObject m_pColorObject; 
    public UISlider[] m_pSliders;
    
    public float fHue;
    public float m_fMaxLum = 1.0f;
    public float m_fMaxSat = 1.0f;
    public float m_fCurrLum;
    public float m_fCurrSat; 
    public Color mColor;

    bool m_bIsActive;

    public bool Active
    {
        get
        {
            return m_bIsActive;
        }
        set
        {
            m_bIsActive = value; 
        }
    }

    public void SetHue(float hue)
    {
        // Maps hue from 0..1 onto -π..π radians: 0 gives -π, 0.5 gives 0, 0.75 gives π/2.
        fHue = Mathf.PI * (2.0f * hue - 1.0f);
    }

    public void Initialize(float hue, float fLum, float fSat)
    {
        m_pSliders = m_pColorObject.GetComponentsInChildren<UISlider>();
        SetHue(hue);
        m_fCurrLum = fLum;
        m_fCurrSat = fSat;
        UpdateCrosshair();
    }

    void UpdateCrosshair()
    {
        // Slider 0 carries luminance and slider 1 saturation, so this relies on the order
        // GetComponentsInChildren returns them in.
        m_pSliders[0].sliderValue = m_fCurrLum / m_fMaxLum;
        m_pSliders[1].sliderValue = m_fCurrSat / m_fMaxSat;
    }
        
    	
	void Update () {

        if (!m_bIsActive)
            return; 

        m_fCurrSat = m_pSliders[1].sliderValue*m_fMaxSat;
        m_fCurrLum = m_pSliders[0].sliderValue*m_fMaxLum;

        // Both values are inverted: saturation 0.25 with max 1 gives chroma 0.75, and luminance 1
        // gives luma 0.
        float fChroma = Mathf.Min(((1.0f - m_fCurrSat) * m_fMaxSat), 1.0f);
        float fLuma = Mathf.Min(((1.0f - (m_fCurrLum)) * m_fMaxLum), 1.0f);

        // Hue is the angle and chroma the radius, so this splits the colour into its U and V
        // parts.
        float fU = Mathf.Cos(fHue) * fChroma;
        float fV = Mathf.Sin(fHue) * fChroma;

        // These are the standard YUV-to-RGB coefficients, with fLuma as luma.
        mColor.r = fLuma + 1.1398374f * fV;
        mColor.g = fLuma - 0.3946517f * fU - 0.5805986f * fV;
        mColor.b = fLuma + 2.0321110f * fU;

        // Each channel is clamped to 0..1 on its own; alpha is not written here.
        if (mColor.r < 0.0f)
        {
            mColor.r = 0.0f;
        }
        else if (mColor.r > 1.0f)
        {
            mColor.r = 1.0f;
        }

        if (mColor.g < 0.0f)
        {
            mColor.g = 0.0f;
        }
        else if (mColor.g > 1.0f)
        {
            mColor.g = 1.0f;
        }

        if (mColor.b < 0.0f)
        {
            mColor.b = 0.0f;
        }
        else if (mColor.b > 1.0f)
        {
            mColor.b = 1.0f;
        }
	}
}
