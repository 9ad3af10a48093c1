using UnityEngine;

/// <summary>
/// This class is used with GaragePanel to change screens or perform actions throughout the panel
/// Just add a script to an outer object and set the Action to do something in the main
/// Garage Panel
/// </summary>
public class GarageButton : MonoBehaviour {
    public enum GarageButtonOptions {
		Filter,
		Cars,
		Buy,
		Sell,
        Paint,
        Upgrade,
        Tune,
        Race,
        BuyRP,
        PaintAccept
    }
	
	public GarageButtonOptions Action;
	private GaragePanel m_Panel;
	
	/// <summary>
	/// Must be called before any click, or OnClick only logs and nothing happens.
	/// </summary>
	public void Initialize(GaragePanel pPanel) {
		m_Panel = pPanel;
	}

	void Start () {
	}
	
	void Update () {
	
	}
	
	/// <summary>
	/// Sends this button's Action to the panel, which decides what it does.
	/// </summary>
	public void OnClick() {
		if(m_Panel != null) {
			m_Panel.ButtonClicked(Action);
		} else {
			Debug.Log("Panel link is null!");
		}
	}
}
