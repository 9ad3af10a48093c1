using UnityEngine;

public class StatsCarScrollList : MonoBehaviour
{
	public Transform carButtonPrefab;
	
	// Use this for initialization
	void Start ()
	{
		int count = 0;
		
		// get any scroll views
		UIDraggablePanel scroll = gameObject.GetComponent<UIDraggablePanel>();
		UIDragPanelContents contents = transform.parent.GetComponent<UIDragPanelContents>();
	
		// build car buttons for each car in the dealer
		DataCar[] cars = DataManager.Instance.GetCars().GetCars();
		foreach(DataCar t in cars)
		{
			// Only cars the player owns get a row; the dealer order is kept.
			PlayerCar temp = DataManager.Instance.GetPlayerCars().GetCar(t.ID);
	
			// construct all the player cars for their stats
			if(temp == null)
				continue;
				
			// create a new button for the panel
			Transform t2 = Instantiate(carButtonPrefab) as Transform;
			if(GetComponentInChildren<UIGrid>())
				t2.parent = GetComponentInChildren<UIGrid>().transform;
			else
				t2.parent = transform;
				
			t2.localScale = new Vector3(1.0f,1.0f,1.0f);
				
			UIScrollViewButton tButton = t2.GetComponent<UIScrollViewButton>();
			BoxCollider col = t2.GetComponent<BoxCollider>();
			StatsCarButton statButton = t2.GetComponent<StatsCarButton>();
			
			Debug.Log("Col.size.y: " + col.size.y + ", count: " + count + ", (float)(col.size.y*(float)count): " + col.size.y*(float)count); 
			// Rows are stacked downward by the collider height of each row, so every row is
			// assumed to be as tall as the prefab's collider.
			t2.transform.localPosition = transform.position + new Vector3(0.0f, -(col.size.y)*count, 0.0f);
			
			// for each panel, load in the stats for the car
			if(tButton && contents)
				tButton.scrollView = contents;
				
			statButton.carName.text = t.Name;
			int carCost = GeneralCarFunctions.GetCarTotalExp(temp, t);
	        statButton.cashValue.text = "" + carCost;
			statButton.bestQuarterMileTime.text = "" + temp.sBestQuarterMile.ToString("f2");
			statButton.bestHalfMileTime.text = "" + temp.sBestHalfMile.ToString("f2");
			statButton.maxSpeed.text = "" + temp.sMaxSpeed.ToString("f2");
			
			float val = 0;
			
			// The stored totals are divided by the race counts to get averages; a count of zero
			// shows 0.00 to avoid dividing by zero.
			if(temp.iNumberOfRacesQuarter != 0)
			{
				val = temp.fAverageQuarterMile / temp.iNumberOfRacesQuarter;
				statButton.averageQuarterMileTime.text = "" + val.ToString("f2");
			}
			else
			{
				statButton.averageQuarterMileTime.text = "0.00";
			}
			
			if(temp.iNumberOfRacesHalf != 0)
			{
				val = temp.fAverageHalfMile / temp.iNumberOfRacesHalf;
				statButton.averageHalfMileTime.text = "" + val.ToString("f2");
			}
			else
			{
				statButton.averageHalfMileTime.text = "0.00";
			}
			
			++count;
		}
		
		// Scrollbars and bounds are refreshed only after every row is added, so the scroll area
		// covers the full list.
		if(scroll)
		{
            scroll.UpdateScrollbars( true );
            scroll.mPanel.UpdateDrawcalls();
            scroll.RestrictWithinBounds( true );
            Debug.Log ("BOUNDS: " + scroll.bounds);
        }
	}
	

	
    void Update()
    {
    }

}
