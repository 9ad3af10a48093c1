/*
 * Fills a lobby row's label and its car sprite by name.
 */
using UnityEngine;

public class RankedLobbyItem : MonoBehaviour 
{
	public UISprite m_pCarSprite;
	public UILabel  m_pLabel;
	public void Initialize(string name, string carName)
	{
		m_pLabel.text = name;
		m_pCarSprite.spriteName = carName;
	}
}
