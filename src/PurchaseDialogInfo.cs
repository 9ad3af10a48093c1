/*
 * Data for PurchaseDialog. Initialize leaves the item name and the soft and hard price strings
 * unset, so callers assign those fields directly.
 */
using UnityEngine;

public class PurchaseDialogInfo : IDialogInfo
{
    public string m_sTitle;
    public string m_sBody;
	public string m_sButton1Text;
	public string m_sButton2Text;
	public string m_sSoftAmount, m_sHardAmount, m_sItemName;

    public void Initialize(string sTitle, string sBody, string btn1Text, string btn2Text, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_sBody = sBody;
		m_sButton1Text = btn1Text;
		m_sButton2Text = btn2Text;

        m_pButtonClickedCallback = btnClicked;
    }
}
