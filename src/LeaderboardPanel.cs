/*
 * Lists every leaderboard as a button and stores the clicked one in a static index that
 * LeaderboardNamePanel reads when it initializes.
 */
using UnityEngine;

public class LeaderboardPanel : IBasePanel
{
	public GameObject m_pLeaderboardItem;
	public UIGrid m_pLeaderboardGrid;
	
	/// <summary>
	/// Static, so the choice outlives this panel and can be read without a reference to it.
	/// </summary>
	static int m_iSelectedLeaderboard = 0;
	public static int SelectedLeaderboard
	{
		get
		{
			return m_iSelectedLeaderboard;
		}
	}

    public override void TurnOn()
    {
        base.TurnOn();
        BringInTopBar( true, false );
        RemoveBottomBar();
    }
	
	public override void Initialize (PanelManager pPanelManager)
	{
		base.Initialize (pPanelManager);	
		BringInTopBar( true, false );
		RemoveBottomBar();
		
		for( int i = 0; i < Constants.LEADERBOARD_NAMES.Length; i++ )
		{
			AddItem( i, Constants.LEADERBOARD_NAMES[i] );
		}
	}
	
	void LeaderboardClickCallback( int id )
	{
		// The index is stored before Open so the panel being opened sees the new choice.
		m_iSelectedLeaderboard = id;
		Open( PanelManager.PanelNames.LeaderboardName );
	}
	
	void AddItem( int id, string name )
	{
		GameObject pItem = NGUITools.AddChild( m_pLeaderboardGrid.gameObject, m_pLeaderboardItem.gameObject );
		LeaderboardButton item = pItem.GetComponent<LeaderboardButton>();
		
		item.Initialize(LeaderboardClickCallback, id, name );
	}
}
