using UnityEngine;
using System.Collections;

public class Instantiate_Loading : MonoBehaviour {
	void Start () {
		StartCoroutine(Instantiate_StateMachine());
	}
	
	/// <summary>
	/// Creates the state machine during Start, as the coroutine runs at once up to its yield.
	/// </summary>
	IEnumerator Instantiate_StateMachine() {
		Debug.Log("Running");
		
		StateMachine.MainInstance();
		
		yield return null;
	}
}
