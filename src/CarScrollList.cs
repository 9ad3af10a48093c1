/*
 * Builds and manages CarListItem entries under a UIGrid on the same object. Initialize must run
 * first, because it creates the item list and finds the grid. AddCar then spawns prefab copies,
 * each wired back to ListItemSelectedCallback. A selection in one item therefore deselects the
 * rest before it is forwarded to the callback passed to Initialize. Showing and hiding work by
 * sliding the object sideways.
 */
using UnityEngine;

public class CarScrollList : MonoBehaviour {

	public delegate void CarSelectedCallback(string carID);
	
	// Prefabs
	public CarListItem m_pCarListItem;
	
	// Callback
	CarSelectedCallback m_pCarSelectedCallback;
	
	// Cars
	BetterList<CarListItem> m_pCurrentCars;
	UIGrid m_pGrid;
	
	//Drag Panel
	public UIDraggablePanel m_pDragPanel;
	
	public void AddCar(DataCar dCar, bool isOwned = false)
	{
		GameObject go = NGUITools.AddChild(gameObject, m_pCarListItem.gameObject);
		CarListItem item = go.GetComponent<CarListItem>();
		// Each item gets this list's handler rather than the outer callback, so the other items
		// are deselected before the outer callback sees the ID.
		item.Initialize(dCar, new CarSelectedCallback(ListItemSelectedCallback), isOwned);
		m_pCurrentCars.Add(item);
	}
	
	public void Reposition()
	{
		m_pGrid.Reposition();
	}
	
	public void UpdateData()
	{
		foreach(CarListItem cli in m_pCurrentCars)
		{
			cli.UpdateData();
		}
		
		Reposition();
	}
	
	public void ClearList()
	{	
		foreach(CarListItem item in m_pCurrentCars)
		{
			// Entries whose objects were destroyed elsewhere compare equal to null under Unity's
			// == on components, so they are skipped.
			if (item == null)
			{
				continue;
			}
			
			GameObject.Destroy(item.gameObject);
		}
		
		m_pCurrentCars.Clear();
		Reposition();
	}
	
	public void ListItemSelectedCallback(string carID)
	{
		AudioManager.Play ("button_tap");
		foreach(CarListItem item in m_pCurrentCars)
		{
			if (item == null)
			{
				continue;
			}
			
			// Items with the chosen ID keep their state, so duplicates of the selected car stay
			// highlighted.
			if(item.GetCarID() != carID) { item.Deselect(); }
		}
		
		if(m_pCarSelectedCallback != null)
		{
			m_pCarSelectedCallback(carID);
		}
		
	}
	public bool SelectCar(string carID)
	{
		bool retVal = false;
		foreach(CarListItem item in m_pCurrentCars)
		{
			if (item == null)
			{
				continue;
			}
			
			// Only the first item with a matching ID is selected; the method returns false when no
			// item matches.
			if(item.GetCarID() == carID) { retVal = true; item.Select();  break;}
		}
		
		return retVal;
	}
	
	//TRANSACTION
	public void SelectSoldCar(string carID)
	{
		foreach(CarListItem item in m_pCurrentCars)
		{
			if (item == null)
			{
				continue;
			}
			
			// Select runs before SoldCar, so the callbacks receive the car ID before the object is
			// renamed.
			if(item.GetCarID() == carID) { item.Select(); item.SoldCar();  break;}
		}
	}
	
	public void SelectBoughtCar(string carID)
	{
		foreach(CarListItem item in m_pCurrentCars)
		{
			if (item == null)
			{
				continue;
			}
			
			if(item.GetCarID() == carID) { item.Select(); item.BuyCar(); break;}
		}
	}
	
	public void Initialize(CarSelectedCallback selectedCallback)
	{
		m_pGrid = GetComponent<UIGrid>();
		m_pCurrentCars = new BetterList<CarListItem>();
		
		m_pCarSelectedCallback = selectedCallback;
	}
	
	public void TurnOn()
	{
		Vector3 pos = gameObject.transform.localPosition;
		gameObject.transform.localPosition = new Vector3(0, pos.y, pos.z);
	}
	
	public void TurnOff()
	{
		Vector3 pos = gameObject.transform.localPosition;
		// Moves the list 1000 units left instead of deactivating it, and keeps y and z.
		gameObject.transform.localPosition = new Vector3(-1000, pos.y, pos.z);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
