/*
 * Fills one ranking row's standing, name and rating labels and its flag sprite.
 */
using UnityEngine;

public class RankedItem : MonoBehaviour
{
	public UILabel m_pStanding;
	public UILabel m_pName;
	public UILabel m_pRating;
	public UISprite m_pFlag;

	public void Initialize(int gridIndex, int standing, string name, int rating, string flag)
	{
		// Pads indices below 10 with a zero so child names sort in index order, for example "09"
		// before "10".
		if(gridIndex < 10)
			gameObject.name = "0" + gridIndex.ToString();
		else
			gameObject.name = gridIndex.ToString();

		m_pStanding.text = standing.ToString ();
		m_pName.text = name;
		m_pRating.text = rating.ToString ();
		m_pFlag.spriteName = flag;
	}
}
