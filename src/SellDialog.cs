/*
 * Fills a sell prompt with the title, body and item name from SellDialogInfo. Either button label
 * is skipped when its UILabel is not assigned.
 */
using UnityEngine;

public class SellDialog : IDialog
{
    public UILabel m_pTitleLabel;
    public UILabel m_pBodyLabel;
    public UILabel m_pButton1Text;
    public UILabel m_pButton2Text;
    public UILabel m_sItemName;

	
    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        SellDialogInfo real = (SellDialogInfo)info;
        m_pTitleLabel.text = real.m_sTitle;
        m_pBodyLabel.text = real.m_sBody;
        if (m_pButton1Text != null)
        {
            m_pButton1Text.text = real.m_sButton1Text;
        }
        if (m_pButton2Text != null)
        {
            m_pButton2Text.text = real.m_sButton2Text;
        }
        m_sItemName.text = real.m_sItemName;
    }
}
