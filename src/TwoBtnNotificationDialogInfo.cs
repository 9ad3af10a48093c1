/*
 * Data for TwoBtnNotificationDialog. The shorter Initialize leaves both button labels null, so the
 * dialog keeps its prefab texts for them.
 */
using UnityEngine;

public class TwoBtnNotificationDialogInfo : IDialogInfo
{
    public string m_sTitle;
    public string m_pButton1Title;
    public string m_pButton2Title;

    public void Initialize(string sTitle, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_pButtonClickedCallback = btnClicked;
    }

    public void Initialize(string sTitle, string button1text, string button2text, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_pButton1Title = button1text;
        m_pButton2Title = button2text;
        m_pButtonClickedCallback = btnClicked;
    }

}
