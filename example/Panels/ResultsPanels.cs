// The results screen's buttons: Next leaves the screen (GoBack, as ChangeNextToRetry(true) sets it;
// a lost race turns it into Retry), the retry button (an image button) tries the race again and
// the invite button asks Facebook friends (DisplayResultsTryAgain, DisplayResultsKeep).
using Names = PanelManager.PanelNames;

class ResultsPanels : PanelPlaceholder
{
    public override Names[] Panels => new[] { Names.Results };

    public override void Build(IBasePanel panel)
    {
        GameResultsPanel results = (GameResultsPanel)panel;
        results.m_pNextButton = Placeholders.Child<PanelButton>(panel.gameObject, "m_pNextButton");
        results.m_pNextButton.Action = PanelButton.ButtonActions.GoBack;
        results.m_NextButtonLabel = Placeholders.Child<UILabel>(results.m_pNextButton.gameObject, "m_NextButtonLabel");
        results.m_NextButtonLabel.text = "NEXT";
        results.m_pRetryButton = Placeholders.Child<UIImageButton>(panel.gameObject, "m_pRetryButton");
        Placeholders.Add<PanelButton>(results.m_pRetryButton.gameObject).Action = PanelButton.ButtonActions.DisplayResultsTryAgain;
        Placeholders.Child<PanelButton>(panel.gameObject, "InviteFriends").Action = PanelButton.ButtonActions.DisplayResultsKeep;
    }
}
