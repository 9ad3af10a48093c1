/*
 * A leaderboard list entry that shows its name and, when clicked, passes the id given in
 * Initialize to the callback, if one is set.
 */
using UnityEngine;

public class LeaderboardButton : MonoBehaviour {

    public delegate void LeaderboardClickCallback(int id);

    public UILabel m_pLeaderboardName;
    int m_iID;
    public LeaderboardClickCallback m_pCallback;
	
	public void Initialize(LeaderboardClickCallback callback, int id, string name) 
	{
        m_pCallback = callback;
        m_iID = id;
        m_pLeaderboardName.text = name;
	}

    public void OnClick()
    {
        if (null != m_pCallback) m_pCallback(m_iID);
    }

}
