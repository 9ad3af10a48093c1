/*
 * Shows the top bar with arguments (true, false) and removes the bottom bar, both on first
 * Initialize and on every later TurnOn.
 */
using UnityEngine;

public class CreditsPanel : IBasePanel
{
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
