/*
 * One upgrade row: SetData shows the level as a fill and picks an icon, and a click selects the
 * row, shows its highlight and reports its upgrade type to the callback.
 */
using UnityEngine;

public class UpgradeListItem : MonoBehaviour {	
	
	public delegate void UpgradeSelected( PlayerCar.eUpgrades upgradeType );
	
	public PlayerCar.eUpgrades m_pUpgradeType;
	public UIFilledSprite m_pUpgradeLevel;
	public UISprite m_pIcon;
	public UISprite m_pSelected;
	
	public string emptyIcon;
	public string fullIcon;
	
	public UpgradeSelected m_pSelectedCallback;
	
	public void Initialize( UpgradeSelected selectedCallback )
	{
		m_pSelectedCallback = selectedCallback;
	}
	
	public void SetData( int nLevel )
	{
		
		// Each level adds 0.2 fill, so level 5 reaches 1.0 and gets the full icon, while level 3
		// fills 0.6 and keeps the empty icon.
		if( ( m_pUpgradeLevel.fillAmount = nLevel * 0.2f ) >= 1.0f ) {
			m_pIcon.spriteName = fullIcon;
		}
		else {
			m_pIcon.spriteName = emptyIcon;
		}
				
	}
	
	public void Select()
	{
		NGUITools.SetActive( m_pSelected.gameObject, true );
		if( null != m_pSelectedCallback ) m_pSelectedCallback( m_pUpgradeType );
	}
	
	public void Deselect()
	{
		NGUITools.SetActive( m_pSelected.gameObject, false );
	}
	
	public void OnClick()
	{
		AudioManager.Play( "button_tap" );
		Select();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
