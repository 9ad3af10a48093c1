/*
 * Data for SellDialog, with two setups: the shorter Initialize leaves m_sItemName unset, and the
 * longer one also takes the item name. Both store the callback that receives the pressed button
 * number.
 */
using UnityEngine;

public class SellDialogInfo : IDialogInfo
{
    public string m_sTitle;
    public string m_sBody;
    public string m_sButton1Text;
    public string m_sButton2Text;
    public string m_sItemName;
	

    public void Initialize(string sTitle, string sBody, string btn1Text, string btn2Text, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_sBody = sBody;
        m_sButton1Text = btn1Text;
        m_sButton2Text = btn2Text;

        m_pButtonClickedCallback = btnClicked;
    }
    
    public void Initialize(string sTitle, string sBody, string btn1Text, string btn2Text, string sItemName, DialogButtonClicked btnClicked)
    {
        m_sTitle = sTitle;
        m_sBody = sBody;
        m_sButton1Text = btn1Text;
        m_sButton2Text = btn2Text;
        m_sItemName = sItemName;
        m_pButtonClickedCallback = btnClicked;
    }
}
