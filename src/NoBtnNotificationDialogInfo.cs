/*
 * Carries only a title. The callback stays unset, so any button clicks are dropped.
 */
using UnityEngine;

public class NoBtnNotificationDialogInfo : IDialogInfo 
{
    public string m_sTitle;

    public void Initialize(string sTitle)
    {
        m_sTitle = sTitle;
    }

}
