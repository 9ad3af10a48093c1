using UnityEngine;

/// <summary>
/// An NGUI button of a menu panel. A click reports (Action, PanelTarget) to the callback the panel
/// set with Initialize; the panel then opens, replaces or leaves panels by the kind of click.
/// </summary>
public class PanelButton : MonoBehaviour
{
    public const int BUTTON_PANEL = 0;
    public const int BUTTON_BACK = 1;
    public const int BUTTON_GO_HOME = 2;
    public const int BUTTON_POP_UP_SHOP = 3;
    public const int BUTTON_REPLACE = 4;

    public delegate void HandleClick(int nClick, int nValue);

    /// <summary>
    /// The kind of click the button reports. Side is the dial-in button of the race panels
    /// (Constants.CLICK_TYPE.SIDE_BUTTON); the results panel handles the last two itself.
    /// </summary>
    public enum ButtonActions
    {
        OpenPanel = BUTTON_PANEL,
        GoBack = BUTTON_BACK,
        GoHome = BUTTON_GO_HOME,
        PopUpShop = BUTTON_POP_UP_SHOP,
        Retry = BUTTON_REPLACE,
        Side = 5,
        DisplayResultsKeep = 6,
        DisplayResultsTryAgain = 7
    }

    public ButtonActions Action = ButtonActions.OpenPanel;
    public PanelManager.PanelNames PanelTarget = PanelManager.PanelNames.BLANK;
    public HandleClick m_pCallback;

    public void Initialize(HandleClick pCallback)
    {
        m_pCallback = pCallback;
    }

    void OnClick()
    {
        if (m_pCallback != null)
        {
            m_pCallback((int)Action, (int)PanelTarget);
        }
    }
}
