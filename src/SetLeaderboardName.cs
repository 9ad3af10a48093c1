/*
 * Copies PanelManager's selected leaderboard name into this label once, at Start.
 */
using UnityEngine;


[RequireComponent(typeof(UILabel))]
public class SetLeaderboardName : MonoBehaviour 
{
	UILabel label;
	void Start () 
	{
		label = GetComponent<UILabel>();
        label.text = PanelManager.Instance.leaderboardNameSelected;
	}
}
