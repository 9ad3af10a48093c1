/*
 * Data for GuideUpgradeOfferDialog. Only the longer Initialize sets the button labels and the
 * PlayerCar that the dialog reads.
 */
using UnityEngine;

public class GuideUpgradeOfferDialogInfo : IDialogInfo
{
    public string m_sTitle;
    public string m_pButton1Title;
    public string m_pButton2Title;
    public PlayerCar m_pPlayerCar;

    public void Initialize(string sTitle, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_pButtonClickedCallback = btnClicked;
    }

    public void Initialize(string sTitle, string button1text, string button2text, PlayerCar playerCar, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_pButton1Title = button1text;
        m_pButton2Title = button2text;
        m_pPlayerCar = playerCar;
        m_pButtonClickedCallback = btnClicked;
    }
}
