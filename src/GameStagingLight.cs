using UnityEngine;

/// <summary>
/// Empty behaviour; it has no state or per-frame work.
/// </summary>
public class GameStagingLight : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
