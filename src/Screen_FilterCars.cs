using UnityEngine;

/// <summary>
/// Empty screen behaviour with no logic yet.
/// </summary>
public class Screen_FilterCars : MonoBehaviour {

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
}
