// The results screen (GameResultsPanel): its Next button leaves the results (GoBack, as
// ChangeNextToRetry sets it for "NEXT"); after a lost race the panel turns it into Retry.
using Names = PanelManager.PanelNames;

class ResultsPanels : PanelPlaceholder
{
    public override Names[] Panels => new[] { Names.Results };

    public override void Build(IBasePanel panel)
    {
        GameResultsPanel results = (GameResultsPanel)panel;
        results.m_pNextButton = Placeholders.Child<PanelButton>(panel.gameObject, "m_pNextButton");
        results.m_pNextButton.Action = PanelButton.ButtonActions.GoBack;
    }
}
