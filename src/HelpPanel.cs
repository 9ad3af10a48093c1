/*
 * Help screen panel that shows the top bar with only the back button and hides the bottom bar.
 */
using UnityEngine;

public class HelpPanel : IBasePanel
{
	public override void TurnOn ()
	{
		base.TurnOn ();
		BringInTopBar( true, false );
		RemoveBottomBar();
	}
	
	public override void Initialize (PanelManager pPanelManager)
	{
		base.Initialize (pPanelManager);		
		BringInTopBar( true, false );
		RemoveBottomBar();
	}
}
