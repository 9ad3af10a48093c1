/*
 * Data for GuideCarOfferDialog. The short Initialize sets only the title and callback, leaving the
 * button labels, car and body text unset; the long one fills every field.
 */
using UnityEngine;

public class GuideCarOfferDialogInfo : IDialogInfo
{
    public string m_sTitle;
    public string m_pButton1Title;
    public string m_pButton2Title;
    public DataCar m_pDataCar;
    public string m_sGeneralText;

    public void Initialize(string sTitle, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_pButtonClickedCallback = btnClicked;
    }

    public void Initialize(string sTitle, string button1text, string button2text, DataCar car, string generalText, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_pButton1Title = button1text;
        m_pButton2Title = button2text;
        m_pDataCar = car;
        m_sGeneralText = generalText;
        m_pButtonClickedCallback = btnClicked;
    }
}
