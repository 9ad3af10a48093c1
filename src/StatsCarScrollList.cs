/*
 * Fills a scrollable stats list with one row per catalog car the player owns, showing its name,
 * total value, best and average times and top speed. Rows are created from a prefab, stacked
 * downward under the child grid if there is one, and linked to the parent's drag contents so they
 * scroll. After all rows exist, the draggable panel's scrollbars and bounds are refreshed.
 */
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
		foreach(DataCar car in cars)
		{
			// Catalog cars the player doesn't own are skipped, and count rises only for added
			// rows, so the rows stack without gaps.
			PlayerCar playerCar = DataManager.Instance.GetPlayerCars().GetCar(car.ID);
	
			// construct all the player cars for their stats
			if(playerCar == null)
				continue;
				
			// create a new button for the panel
			Transform row = Instantiate(carButtonPrefab) as Transform;
			if(GetComponentInChildren<UIGrid>())
				row.parent = GetComponentInChildren<UIGrid>().transform;
			else
				row.parent = transform;
				
			// Scale is reset to unit after reparenting, which otherwise keeps the world scale.
			row.localScale = new Vector3(1.0f,1.0f,1.0f);
				
			UIScrollViewButton scrollButton = row.GetComponent<UIScrollViewButton>();
			BoxCollider col = row.GetComponent<BoxCollider>();
			StatsCarButton statButton = row.GetComponent<StatsCarButton>();
			
			Debug.Log("Col.size.y: " + col.size.y + ", count: " + count + ", (float)(col.size.y*(float)count): " + col.size.y*(float)count); 
			// Each row sits one collider height lower per earlier row; a height of 80 puts the
			// third row 160 down.
			row.localPosition = transform.position + new Vector3(0.0f, -(col.size.y)*count, 0.0f);
			
			// for each panel, load in the stats for the car
			if(scrollButton && contents)
				scrollButton.scrollView = contents;
				
			statButton.carName.text = car.Name;
			int carCost = GeneralCarFunctions.GetCarTotalExp(playerCar, car);
	        statButton.cashValue.text = "" + carCost;
			statButton.bestQuarterMileTime.text = "" + playerCar.sBestQuarterMile.ToString("f2");
			statButton.bestHalfMileTime.text = "" + playerCar.sBestHalfMile.ToString("f2");
			statButton.maxSpeed.text = "" + playerCar.sMaxSpeed.ToString("f2");
			
			float average = 0;
			
			if(playerCar.iNumberOfRacesQuarter != 0)
			{
				// The stored values are divided by the race count, so 36.3 over 3 races shows
				// 12.10; zero races show 0.00 instead of dividing by zero.
				average = playerCar.fAverageQuarterMile / playerCar.iNumberOfRacesQuarter;
				statButton.averageQuarterMileTime.text = "" + average.ToString("f2");
			}
			else
			{
				statButton.averageQuarterMileTime.text = "0.00";
			}
			
			if(playerCar.iNumberOfRacesHalf != 0)
			{
				average = playerCar.fAverageHalfMile / playerCar.iNumberOfRacesHalf;
				statButton.averageHalfMileTime.text = "" + average.ToString("f2");
			}
			else
			{
				statButton.averageHalfMileTime.text = "0.00";
			}
			
			++count;
		}
		
		if(scroll)
		{
            // Refreshing only after every row exists makes the scroll extent and clamping cover
            // the full list.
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
