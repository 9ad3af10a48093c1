using UnityEngine;

// Car wheels are placed in Editor for each car. 
[System.Serializable]
public class CarWheels {
	/// <summary>
	/// Both references stay null until assigned in the Inspector.
	/// </summary>
	public GameObject wheelLeft;
	public GameObject wheelRight;

	public CarWheels () {}
}
