/*
 * Picks one placeholder car object and hands its sprite, frame and wheels to the linked GameCar.
 * When a PlayerCar is set, it also tints them with the player's colors. Start runs this once.
 */
using UnityEngine;

public class GameCarTemp : MonoBehaviour {
	public GameObject[] tempCarCollection;
	private UISprite m_pCarFrame;
	private UISprite[] m_pCarWheels = new UISprite[2];
	public GameCar gameCar;
	
	public void Initialize(){
		foreach(GameObject carObj in tempCarCollection){
			NGUITools.SetActive(carObj, false);
		}
		
		// Only indexes 0 to 5 are accepted; any other value shows the first car.
		if(Constants.TEMP_CURRENT_CAR < 0 || Constants.TEMP_CURRENT_CAR >= 6){
			gameCar.carSprite = tempCarCollection[0];
			NGUITools.SetActive(tempCarCollection[0], true);
		}
			
		else{
			gameCar.carSprite = tempCarCollection[Constants.TEMP_CURRENT_CAR];
			NGUITools.SetActive(tempCarCollection[Constants.TEMP_CURRENT_CAR], true);
		}
		
		var carChildren = gameCar.carSprite.GetComponentsInChildren<UISprite>();
		int j = 0;
		foreach(UISprite child in carChildren){
			// Sprites whose name contains "wheel" fill the wheel slots in order. Any other sprite
			// becomes the frame, so the last such child wins.
			if(child.name.Contains("wheel")){
				m_pCarWheels[j] = child;
				j++;
			} else {
				m_pCarFrame = child;
			}
		}
		
		//Set The Color 
		if(gameCar.playerCar != null){
			Color color = new Color();
			// Color channels are divided by 256, so a stored 128 gives 0.5.
			color.r = gameCar.playerCar.Colors[0]/256f;
			color.g = gameCar.playerCar.Colors[1]/256f;
			color.b = gameCar.playerCar.Colors[2]/256f;
			color.a = 1f;
			
			SetColorRim(color);
			SetColorFrame(color);
		}
		
		gameCar.carWheelLeft = m_pCarWheels[0];
		gameCar.carWheelRight = m_pCarWheels[1];
	}
	
	public void SetColorRim(Color color){
		foreach(UISprite wheel in m_pCarWheels){
			wheel.material.SetColor("_Color", color);
		}
	}
	
	public void SetColorFrame(Color color){
		m_pCarFrame.material.SetColor("_Color", color);
	}
	
	void Start () {
		Initialize();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
