/*
 * Shows one car as an entry in a scrolling list. Initialize stores the catalogue car and a
 * selection callback, names the game object after the car ID and sets the price, then calls
 * UpdateData to paint the sprite tint, name and class. Those come from the player's owned copy
 * when one exists, and from the catalogue entry otherwise. Clicking calls Select, which highlights
 * the entry and reports the car ID through the callback; the owning list then deselects the other
 * entries. BuyCar and SoldCar only rename the game object.
 */
using UnityEngine;

public class CarListItem : MonoBehaviour {
	// Widget
	public UISprite m_pCarSprite;
	public UILabel	m_pCarName;
	public UISprite m_pSelected;
	public UISprite m_pOwned;	//Highlight
	public UILabel	m_pCarPrice;
	public UISprite m_pOwnedHighlight;	//Background Image
	public UILabel  m_pCarClass;
	
	/// <summary>
	/// Catalogue entry set by Initialize; every other method reads it, so Initialize must run
	/// before any of them.
	/// </summary>
	private DataCar m_pDataCar;
	private PlayerCar m_pPlayerCar;
	
	CarScrollList.CarSelectedCallback m_pSelectedCallback;
	
	public string GetCarID()
	{
		return m_pDataCar.ID;
	}
	
	public void Initialize(DataCar dCar, CarScrollList.CarSelectedCallback selectedCallback, bool isOwned = false)
	{
		m_pDataCar = dCar;
		
		// int.Parse throws when the ID is not an integer. The zero prefix pads IDs below 1000 to
		// five digits before the name: ID 7 gives "00007. Name", 42 gives "00042. Name" and 123
		// gives "00123. Name".
		int numericID = int.Parse(m_pDataCar.ID);
		if(numericID < 10){
			gameObject.name = "0000" + m_pDataCar.ID + ". " + m_pDataCar.Name;
		} else if(numericID < 100){
			gameObject.name = "000" + m_pDataCar.ID + ". " + m_pDataCar.Name;
		} else {
			gameObject.name = "00" + m_pDataCar.ID + ". " + m_pDataCar.Name;
		}
		
		m_pCarPrice.text = "$" + m_pDataCar.iBaseCost.ToString();
		
		m_pSelectedCallback = selectedCallback;
		
		UpdateData();
	}
	
	// Updates owned colors and etc...
	public void UpdateData()
	{
		// if the player owns the car, we'll display the player car data instead
		m_pPlayerCar = DataManager.Instance.GetPlayerCars().GetCar(m_pDataCar.ID);
		DataCar dCar = DataManager.Instance.GetCars().GetCar(m_pDataCar.ID);
		
		// A non-null player car counts as owned. The tint then comes from the player's stored
		// colour values and the class from the player's class level.
		if(m_pPlayerCar != null)
		{
			if(m_pOwned != null){ NGUITools.SetActive(m_pOwned.gameObject, true); }
			if(m_pOwnedHighlight != null) { NGUITools.SetActive(m_pOwnedHighlight.gameObject, true);}
			
			Color textureColor;
			// Each channel is divided by 256, so a stored 255 becomes about 0.996 and 128 becomes
			// 0.5.
			textureColor.r = (float)(m_pPlayerCar.Colors[0])/256.0f;
			textureColor.g = (float)(m_pPlayerCar.Colors[1])/256.0f;
			textureColor.b = (float)(m_pPlayerCar.Colors[2])/256.0f;
			textureColor.a = 1.0f;
			m_pCarSprite.color = textureColor;
			
			m_pCarName.text = m_pDataCar.CarManufacturer + " " + m_pDataCar.CarModel;
			m_pCarClass.text = "(C" + m_pPlayerCar.classLvl.ToString() + ")";
		}
		else
		{
			if(m_pOwned != null){ NGUITools.SetActive(m_pOwned.gameObject, false); }
			if(m_pOwnedHighlight != null) { NGUITools.SetActive(m_pOwnedHighlight.gameObject, false);}
			Color textureColor;
			textureColor.r = dCar.fBodyR/256.0f;
			textureColor.g = dCar.fBodyG/256.0f;
			textureColor.b = dCar.fBodyB/256.0f;
			textureColor.a = 1.0f;
			m_pCarSprite.color = textureColor;
			m_pCarName.text = m_pDataCar.CarManufacturer + " " + m_pDataCar.CarModel;
			m_pCarClass.text = "(C" + m_pDataCar.iBaseClassNumber + ")";
		}
		
		m_pCarSprite.spriteName = m_pDataCar.Sprite;
				
		// A refresh always ends deselected, so a caller that wants the highlight must call Select
		// again afterwards.
		Deselect();
	}
	
	public void Select()
	{
		m_pCarName.color = Color.black;
		m_pCarName.effectStyle = UILabel.Effect.None;
		NGUITools.SetActive(m_pSelected.gameObject, true);
		
		// Select reports the car even when code calls it, such as SelectCar in the list, and not
		// only on a click.
		if(m_pSelectedCallback != null)
		{
			m_pSelectedCallback(GetCarID());
		}
	}
	
	public void Deselect()
	{
		m_pCarName.color = Color.white;
		m_pCarName.effectStyle = UILabel.Effect.Outline;
		NGUITools.SetActive(m_pSelected.gameObject, false);
	}
	
	public void OnClick()
	{
		Select();
	}
	
	public void SetColor(Color col)
	{
		if (m_pCarSprite == null)
		{
			return;
		}
		
		// Only a material whose shader exposes _Color is tinted; this material tint is separate
		// from the sprite colour that UpdateData sets.
		if (m_pCarSprite.material.HasProperty("_Color"))
		{
			m_pCarSprite.material.SetColor("_Color", col);
		}
	}
	
	//TRANSACTION
	public void BuyCar()
	{
		// Gives the same name as Initialize, which undoes the leading 1 that SoldCar adds.
		int numericID = int.Parse(m_pDataCar.ID);
		if(numericID < 10){
			gameObject.name = "0000" + m_pDataCar.ID + ". " + m_pDataCar.Name;
		} else if(numericID < 100){
			gameObject.name = "000" + m_pDataCar.ID + ". " + m_pDataCar.Name;
		} else {
			gameObject.name = "00" + m_pDataCar.ID + ". " + m_pDataCar.Name;
		}
	}
	
	public void SoldCar()
	{
		// Replaces the leading 0 with 1: ID 7 gives "10007. Name", which sorts after every name
		// starting with 0 in ordinal string order.
		int numericID = int.Parse(m_pDataCar.ID);
		if(numericID < 10){
			gameObject.name = "1000" + m_pDataCar.ID + ". " + m_pDataCar.Name;
		} else if(numericID < 100){
			gameObject.name = "100" + m_pDataCar.ID + ". " + m_pDataCar.Name;
		} else {
			gameObject.name = "10" + m_pDataCar.ID + ". " + m_pDataCar.Name;
		}
	}
	

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
