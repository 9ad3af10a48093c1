/*
 * Keeps the top bar shown and the bottom bar removed, both on initialization and on every later
 * TurnOn.
 */
using UnityEngine;

public class StatsPanel : IBasePanel
{
    public override void TurnOn()
    {
        base.TurnOn();

        BringInTopBar( true, true );
        RemoveBottomBar();
    }

    public override void Initialize( PanelManager pPanelManager )
    {
        base.Initialize( pPanelManager );
        
        BringInTopBar( true, true );
        RemoveBottomBar();
    }
}
