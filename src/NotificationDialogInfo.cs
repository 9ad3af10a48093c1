/*
 * Title and button callback for NotificationDialog, which reads only the title.
 */
using UnityEngine;

public class NotificationDialogInfo : IDialogInfo
{
    public string m_sTitle;

    public void Initialize(string sTitle, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_pButtonClickedCallback = btnClicked;
    }
}
