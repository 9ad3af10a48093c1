/*
 * Shows the title from NotificationDialogInfo; m_pButton1Text keeps the prefab's label.
 */
using UnityEngine;

public class NotificationDialog : IDialog
{
    public UILabel m_pTitleLabel;
    public UILabel m_pButton1Text;

    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        NotificationDialogInfo real = (NotificationDialogInfo)info;
        m_pTitleLabel.text = real.m_sTitle;
    }
}
