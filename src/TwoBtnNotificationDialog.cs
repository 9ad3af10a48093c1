/*
 * Sets the title and, when given, each of the two button labels; a null label keeps the prefab's
 * text.
 */
using UnityEngine;

public class TwoBtnNotificationDialog : IDialog 
{
    public UILabel m_pTitleLabel;
    public UILabel m_pButton1Text;
    public UILabel m_pButton2Text;

    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        TwoBtnNotificationDialogInfo real = (TwoBtnNotificationDialogInfo)info;
        m_pTitleLabel.text = real.m_sTitle;

        if(real.m_pButton1Title != null)
        {
            m_pButton1Text.text = real.m_pButton1Title;
        }
        
        if(real.m_pButton2Title != null)
        {
            m_pButton2Text.text = real.m_pButton2Title;
        }
    }

}
