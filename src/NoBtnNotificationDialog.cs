/*
 * Shows only a title from NoBtnNotificationDialogInfo; that info never sets a callback.
 */
using UnityEngine;

public class NoBtnNotificationDialog : IDialog 
{

    public UILabel m_pTitleLabel;

    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        NoBtnNotificationDialogInfo real = (NoBtnNotificationDialogInfo)info;
        m_pTitleLabel.text = real.m_sTitle;
    }

}
