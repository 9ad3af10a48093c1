/*
 * Shows an upgrade offer for a PlayerCar. It displays the car's sprite, tinted by its first three
 * color values, along with a title and optional button labels.
 */
using UnityEngine;

public class GuideUpgradeOfferDialog : IDialog 
{
    public UILabel m_pTitleLabel;
    public UILabel m_pButton1Text;
    public UILabel m_pButton2Text;
    public UISprite m_pCarSprite;

    PlayerCar m_pPlayerCar;

    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        GuideUpgradeOfferDialogInfo real = (GuideUpgradeOfferDialogInfo)info;
        m_pTitleLabel.text = real.m_sTitle;

        if(real.m_pButton1Title != null)
        {
            m_pButton1Text.text = real.m_pButton1Title;
        }

        if(real.m_pButton2Title != null)
        {
            m_pButton2Text.text = real.m_pButton2Title;
        }

        // Requires an info built with the five-argument Initialize; otherwise m_pPlayerCar is
        // unset.
        m_pPlayerCar = real.m_pPlayerCar;
        m_pCarSprite.spriteName = m_pPlayerCar.dCar.Sprite;
        Color col;
        // Each channel is divided by 256, so 255 maps to about 0.996 and 128 to 0.5. Alpha is
        // always fully opaque.
        col.r = m_pPlayerCar.Colors[0] / 256.0f;
        col.g = m_pPlayerCar.Colors[1] / 256.0f;
        col.b = m_pPlayerCar.Colors[2] / 256.0f;
        col.a = 1f;
        m_pCarSprite.color = col;
    }

}
