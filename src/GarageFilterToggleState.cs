/*
 * Wraps a UIToggleButton as one garage filter: Initialize hooks the button's click, and each click
 * plays a tap sound and reports this filter's type and new state to the callback. Initialize must
 * run before IsOn is used, because it fetches the toggle.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggleButton))]
public class GarageFilterToggleState : MonoBehaviour {
	public delegate void OnStateChange(FilterType type, bool isOn);
	public enum FilterType {
		PlayerCar,
		Level1,
		Level2,
		Level3,
		Level4,
		Level5,
        Level6,
		Level7,
		Level8,
		Level9,
        Level10
	}
	
	/* Public */
	public FilterType m_Type;
	
	/* Private */
	UIToggleButton m_toggle;
	public OnStateChange onStateDelegate;
	#region Access Properites
	public bool IsOn {
		get {
			return m_toggle.isOn;
		}
		set {
			m_toggle.ChangeState(value);
		}
	}
	#endregion
	// this delegate is for the UIToggleButton
	public void OnClickDelegate(bool isToggleOn) {
        AudioManager.Play("button_tap");
		if(onStateDelegate != null) {
			onStateDelegate(m_Type, isToggleOn);
		}
	}

	public void Initialize(OnStateChange callback) {
		m_toggle = GetComponent<UIToggleButton>();
		m_toggle.onClickDelegate = new UIToggleButton.OnClickDelegate(OnClickDelegate);
		onStateDelegate = callback;
	}

	void Start () {
		
	}
}
