/*
 * Carries the title, the callback and a flag that chooses whether GuideNotificationDialog moves
 * its guide sprite to z 820.
 */
using UnityEngine;

public class GuideNotificationDialogInfo : IDialogInfo
{
    public string m_sTitle;
    public bool m_bMoveGuideBehindTips;

    public void Initialize(string sTitle, DialogButtonClicked btnClicked, bool moveBehindTips)
    {
        m_sTitle = sTitle;
        m_pButtonClickedCallback = btnClicked;
        m_bMoveGuideBehindTips = moveBehindTips;
    }
}
