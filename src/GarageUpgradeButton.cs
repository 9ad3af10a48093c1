/*
 * Sends a click to the GarageUpgradePanel set in Initialize, passing this button's Action, and
 * only logs when no panel is set.
 */
using UnityEngine;

public class GarageUpgradeButton : MonoBehaviour {
	
	public enum GarageUpgradeButtonOptions
	{
		Tune,
		BuyRP,
		Upgrade,
		Downgrade
	};
	
	/// <summary>
	/// Picks which of the four options the panel receives on click.
	/// </summary>
	public GarageUpgradeButtonOptions Action;
	
	GarageUpgradePanel m_Panel;
	public void Initialize(GarageUpgradePanel pPanel)
	{
		m_Panel = pPanel;
	}
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnClick() 
	{
		if(m_Panel != null)
		{
			m_Panel.ButtonClicked(Action);	
		}
		else
		{
			Debug.Log("Panel link is null!");	
		}
	}
}
