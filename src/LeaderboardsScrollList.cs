/*
 * Builds the scrolling leaderboard menu at startup with one button per hard-coded name, each
 * placed below the last. Each button is linked to the scroll view, gets its label and stored name,
 * and has a PanelButton aimed at the LeaderboardName panel. Once all buttons exist, it refreshes
 * the draggable panel's scrollbars and bounds, then initializes the LeaderboardPanel under the
 * same root with the shared PanelManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardsScrollList : MonoBehaviour {
	
	public Transform leaderboardButtonPrefab;
	
	List<Transform> leaderboardButtons = new List<Transform>();
	
	string[] leaderboardNames = {"Best Quarter Mile Time - Class 1","Best Half Mile Time - Class 1","Best Quarter Mile Time - Class 2","Best Half Mile Time - Class 2","Best Quarter Mile Time - Class 3","Best Half Mile Time - Class 3","Best Quarter Mile Time - Class 4","Best Half Mile Time - Class 4","Best Quarter Mile Time - Class 5","Best Half Mile Time - Class 5","Best Quarter Mile Time - Class 6","Best Half Mile Time - Class 6","Best Quarter Mile Time - Class 7","Best Half Mile Time - Class 7","Best Quarter Mile Time - Class 8","Best Half Mile Time - Class 8","Best Quarter Mile Time - Class 9","Best Half Mile Time - Class 9","Best Quarter Mile Time - Class 10","Best Half Mile Time - Class 10","Best Quarter Mile Time - Overall","Best Half Mile Time - Overall","Races Won (Total)","Races Won (Championship)","Races Won (Unranked)","Races Won (Ranked)","Pro Rating - Class 1","Pro Rating - Class 2","Pro Rating - Class 3","Pro Rating - Class 4","Pro Rating - Class 5","Pro Rating - Class 6","Pro Rating - Class 7","Pro Rating - Class 8","Pro Rating - Class 9","Pro Rating - Class 10"};
	
	// Use this for initialization
	void Start () {
		int current = 0;
		
		UIDraggablePanel panel = GetComponent<UIDraggablePanel>();
		UIDragPanelContents contents = transform.parent.GetComponent<UIDragPanelContents>();
		
		foreach( string leaderboardName in leaderboardNames ){
			Transform newButton = Instantiate( leaderboardButtonPrefab ) as Transform;
			// Buttons go under a child UIGrid when one exists; otherwise they go directly under
			// this object.
			if( GetComponentInChildren<UIGrid>() ){
				newButton.parent = GetComponentInChildren<UIGrid>().transform;
			}
			else{
				newButton.parent = transform;
			}
			// Setting the parent keeps the world scale, so the local scale is reset to 1 under the
			// new parent.
			newButton.localScale = new Vector3( 1, 1, 1 );
			UIScrollViewButton scrollButton = newButton.GetComponent<UIScrollViewButton>();
			BoxCollider box = newButton.GetComponent<BoxCollider>();
			// Rows are spaced by the collider height: with a height of 60, the fourth button
			// (current 3) sits at y = -180.
			newButton.transform.localPosition = new Vector3( 0, -box.size.y*current, 0 );
			
			if( scrollButton && contents ){
				scrollButton.scrollView = contents;
			}
			
			UILabel leaderboardLabel = newButton.GetComponentInChildren<UILabel>();
			
			if( leaderboardLabel ){
				leaderboardLabel.text = leaderboardName;
			}
			
			SetLeaderboardNameState sc = newButton.GetComponent<SetLeaderboardNameState>();
			
			if( sc ){
				sc.leaderboardName = leaderboardName;
			}
			
			PanelButton pb = newButton.GetComponent<PanelButton>();
			
			if( pb ){
				pb.PanelTarget = PanelManager.PanelNames.LeaderboardName;
			}
			
			leaderboardButtons.Add( newButton );
			
			current++;
		}
		
		
		// Scrollbars and bounds are refreshed only after every button exists, so the content size
		// includes all of them.
		if( panel ){
			panel.UpdateScrollbars( true );
			panel.mPanel.UpdateDrawcalls();
			panel.RestrictWithinBounds( true );
		}
		
		transform.root.GetComponentInChildren<LeaderboardPanel>().Initialize( PanelManager.Instance );
	}
}
