/*
 * Sets a title and places the guide sprite according to the info's m_bMoveGuideBehindTips flag. It
 * either keeps the sprite at its prefab position or keeps the same x and y with z set to 820.
 */
using UnityEngine;

public class GuideNotificationDialog : IDialog
{
    public UILabel m_pTitleLabel;
    public UILabel m_pButton1Text;

    public UISprite m_pGuideSprite;

    Vector3 m_vBehindTipPos;
    Vector3 m_vDefaultPos;

    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        GuideNotificationDialogInfo real = (GuideNotificationDialogInfo)info;
        m_pTitleLabel.text = real.m_sTitle;
        // The default position is captured from the fresh instance each time, so the else branch
        // restates the prefab position.
        m_vDefaultPos = m_pGuideSprite.transform.localPosition;
        m_vBehindTipPos = m_vDefaultPos;
        m_vBehindTipPos.z = 820f;
        if(real.m_bMoveGuideBehindTips)
        {
            m_pGuideSprite.transform.localPosition = m_vBehindTipPos;
        }
        else
        {
            m_pGuideSprite.transform.localPosition = m_vDefaultPos;
        }
    }

}
