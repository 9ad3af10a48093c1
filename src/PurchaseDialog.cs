/*
 * Fills a purchase prompt from PurchaseDialogInfo with the title, body, item name, and soft and
 * hard price texts. Button label fields are skipped when unassigned in the prefab, but every other
 * label must be assigned.
 */
using UnityEngine;

public class PurchaseDialog : IDialog
{
    public UILabel m_pTitleLabel;
    public UILabel m_pBodyLabel;
    public UILabel m_pButton1Text;
    public UILabel m_pButton2Text;
    public UILabel m_sSoftAmount, m_sHardAmount, m_sItemName;
    public GameObject m_pBothPrices, m_pOnlySoftPrice;
    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        PurchaseDialogInfo real = (PurchaseDialogInfo)info;
        m_pTitleLabel.text = real.m_sTitle;
        m_pBodyLabel.text = real.m_sBody;
        if(m_pButton1Text != null)
        {
            m_pButton1Text.text = real.m_sButton1Text;
        }
        if(m_pButton2Text != null)
        {
            m_pButton2Text.text = real.m_sButton2Text;
        }
        m_sItemName.text = real.m_sItemName;
        m_sSoftAmount.text = real.m_sSoftAmount;
        m_sHardAmount.text = real.m_sHardAmount;
    }
}
