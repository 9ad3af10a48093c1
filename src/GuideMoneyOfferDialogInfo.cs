/*
 * Data for GuideMoneyOfferDialog. Neither Initialize sets the pack index, so SetIAPIndex has to be
 * called separately; otherwise the field keeps its default of 0.
 */
using UnityEngine;

public class GuideMoneyOfferDialogInfo : IDialogInfo
{
    public string m_sTitle;
    public string m_pButton1Title;
    public string m_pButton2Title;
    public string m_sGeneralText;
    public int m_iIAPIndex;

    public void Initialize(string sTitle, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_pButtonClickedCallback = btnClicked;
    }

    public void SetIAPIndex(int index)
    {
        m_iIAPIndex = index;
    }

    public void Initialize(string sTitle, string button1text, string button2text, string generalText, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_pButton1Title = button1text;
        m_pButton2Title = button2text;
        m_sGeneralText = generalText;
        m_pButtonClickedCallback = btnClicked;
    }
}
