/*
 * Shows a currency pack offer looked up by m_iIAPIndex in the Constants tables. It sets the sprite
 * and builds the body as the pack string, " / ", then the dollar amount. The info's m_sGeneralText
 * is not read here.
 */
using UnityEngine;

public class GuideMoneyOfferDialog : IDialog 
{
    public UILabel m_pTitleLabel;
    public UILabel m_pButton1Text;
    public UILabel m_pButton2Text;
    public UISprite m_pMoneySprite;
    public UILabel m_pGeneralText;

    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        GuideMoneyOfferDialogInfo real = (GuideMoneyOfferDialogInfo)info;
        m_pTitleLabel.text = real.m_sTitle;

        if(real.m_pButton1Title != null)
        {
            m_pButton1Text.text = real.m_pButton1Title;
        }

        if(real.m_pButton2Title != null)
        {
            m_pButton2Text.text = real.m_pButton2Title;
        }
        // The index must be valid for all three tables; it stays 0 when SetIAPIndex was never
        // called.
        m_pMoneySprite.spriteName = Constants.CURRENCY_SPRITENAMES[real.m_iIAPIndex];

        m_pGeneralText.text = Constants.CURRENCY_STRINGS[real.m_iIAPIndex] +
                         " / " + Constants.CURRENCY_DOLLAR_AMOUNTS[real.m_iIAPIndex];
    }

}
