/*
 * Panel that brings in the top bar and removes the bottom bar, both at setup and each time it is
 * shown.
 */
using UnityEngine;


public class RankedLobbyPanel : IBasePanel
{
    public GameObject m_pCarGrid;


    public override void TurnOn()
    {
        base.TurnOn();
        BringInTopBar(true, false);
        RemoveBottomBar();
    }
    public override void Initialize(PanelManager pPanelManager)
    {
        base.Initialize(pPanelManager);

        BringInTopBar(true, false);
        RemoveBottomBar();
    }



}
