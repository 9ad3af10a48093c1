/*
 * Title and button callback for TuneDialog.
 */
using UnityEngine;

public class TuneDialogInfo : IDialogInfo
{
    public string m_sTitle;

    public void Initialize(string sTitle, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_pButtonClickedCallback = btnClicked;
    }
}
