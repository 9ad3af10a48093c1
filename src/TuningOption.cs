/*
 * Holds one tunable value kept within [min, max], changed by up/down buttons or a slider. Every
 * change refreshes the label. Button and slider changes report (index, value) through the
 * delegate, but Set does not.
 */
using UnityEngine;
using EasyFramework;

public class TuningOption : MonoBehaviour {
	public tk2dButton ButtonUp;
	public tk2dButton ButtonDown;
	public tk2dTextMesh ValueLabel;
	public tk2dTextMesh NameLabel;
	public Slider ValueSlider;
	
	public delegate void OnValueChanged( int nIndex, float fValue );
	private OnValueChanged buttonChangedDelegate;
	
	private int m_nIndex = -1;
	private float m_fValue = .5f;
	private float m_fStep = 1f;
	private float m_fMax = 10f;
	private float m_fMin = 0f;
	
	public float Value {
		get {
			return m_fValue;
		}
	}
	
	/// <summary>
	/// UpdateDisplay runs before min and max are set, so it briefly shows the default 0.50. The
	/// step is a tenth of the range: min 0 and max 20 give a step of 2 and a start value of 10.
	/// That start value is not reported through the delegate.
	/// </summary>
	public void Initialize( string sName, OnValueChanged changedDelegate, int nIndex, float min, float max ) {
		ButtonUp.ButtonPressedEvent += OnIncreaseClick;
		ButtonDown.ButtonPressedEvent += OnDecreaseClick;
		
		UpdateDisplay();
		
		NameLabel.text = sName;
		NameLabel.Commit();
		
		buttonChangedDelegate = changedDelegate;
		
		m_fMin = min;
		m_fMax = max;
		m_fStep = ( max - min ) *.1f;
		
		m_nIndex = nIndex;
		
		// The slider starts at its midpoint, and the value at the middle of [min, max] to match.
		ValueSlider.Initialize( OnSliderChange, .5f );
		Set( ( min + max ) * .5f );
	}
	
	/// <summary>
	/// Maps a slider fraction onto the range: with min 0, max 20 and fVal 0.25, the value is 5. The
	/// slider is not re-set here because it is the source of the change.
	/// </summary>
	public void OnSliderChange( float fVal ) {
		float diff = m_fMax - m_fMin;
		m_fValue = ( diff * fVal ) + m_fMin;
		buttonChangedDelegate( m_nIndex, m_fValue );
		
		UpdateDisplay();
	}
	
	/// <summary>
	/// Inverse of OnSliderChange: value 5 in [0, 20] gives 0.25. When min equals max, diff stays 0
	/// and the slider gets 0 instead of a division by zero.
	/// </summary>
	private void UpdateSlider() {
		float diff = m_fMax - m_fMin;
		if( diff != 0 ) {
			diff = ( m_fValue - m_fMin ) / diff;
		}
		ValueSlider.SetValue( diff );
	}
	
	/// <summary>
	/// Clamped at the top: value 19 with step 2 gives 21, which becomes 20.
	/// </summary>
	public void Increase() {
		m_fValue += m_fStep;
		if( m_fValue > m_fMax ) {
			m_fValue = m_fMax;
		}
		buttonChangedDelegate( m_nIndex, m_fValue );
		UpdateDisplay();
		UpdateSlider();
	}
	
	/// <summary>
	/// Clamped at the bottom: value 1 with step 2 gives -1, which becomes 0 when min is 0.
	/// </summary>
	public void Decrease() {
		m_fValue -= m_fStep;
		if( m_fValue < m_fMin ) {
			m_fValue = m_fMin;
		}
		buttonChangedDelegate( m_nIndex, m_fValue );
		UpdateDisplay();
		UpdateSlider();
	}
	
	/// <summary>
	/// Clamps val into [min, max] and syncs the label and slider.
	/// </summary>
	public void Set( float val ) {
		if( val < m_fMin ) {
			val = m_fMin;
		}
		if( val > m_fMax ) {
			val = m_fMax;
		}
		
		m_fValue = val;
		UpdateDisplay();
		UpdateSlider();
	}
	
	public void SetPosition( float x, float y, float z ) {
		transform.position = new Vector3( x, y, z );
	}
	
	public void SetPosition( Vector3 position ) {	// for compatibility
		
	}
	
	private void UpdateDisplay() {
		// Two decimals, so 5 shows as "Value: 5.00".
		ValueLabel.text = "Value: " + string.Format( "{0:0.00}", m_fValue );
		ValueLabel.Commit();
	}
	
	public void OnIncreaseClick( tk2dButton button ) {
		Increase();
	}
	
	public void OnDecreaseClick( tk2dButton button ) {
		Decrease();
	}
}
