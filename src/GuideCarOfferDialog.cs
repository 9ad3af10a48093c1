/*
 * Shows a car offer. The title and body text come straight from GuideCarOfferDialogInfo and the
 * sprite from its DataCar, while the two button labels change only when given.
 */
using UnityEngine;

public class GuideCarOfferDialog : IDialog
{
    public UILabel m_pTitleLabel;
    public UILabel m_pButton1Text;
    public UILabel m_pButton2Text;
    public UISprite m_pCarSprite;
    public UILabel m_pGeneralText;

    DataCar m_pDataCar;

    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        GuideCarOfferDialogInfo real = (GuideCarOfferDialogInfo)info;
        m_pTitleLabel.text = real.m_sTitle;

        if(real.m_pButton1Title != null)
        {
            m_pButton1Text.text = real.m_pButton1Title;
        }

        if(real.m_pButton2Title != null)
        {
            m_pButton2Text.text = real.m_pButton2Title;
        }

        m_pDataCar = real.m_pDataCar;
        // Needs m_pDataCar, which only the six-argument Initialize of the info sets; the
        // two-argument overload leaves it unset.
        m_pCarSprite.spriteName = m_pDataCar.Sprite;

        m_pGeneralText.text = real.m_sGeneralText;
    }
}
