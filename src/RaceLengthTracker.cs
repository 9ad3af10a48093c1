/*
 * Hooks the required UIRadioButton's stateChange event to UpdateRaceLength once Start runs.
 */
using UnityEngine;

[RequireComponent(typeof(UIRadioButton))]
public class RaceLengthTracker : MonoBehaviour {
	
	private UIRadioButton radio;
	
	// Use this for initialization
	void Start () {
		radio = GetComponent<UIRadioButton>();
		radio.stateChange += UpdateRaceLength;
	}
	
	private void UpdateRaceLength() {
	}
}
