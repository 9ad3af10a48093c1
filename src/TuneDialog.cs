/*
 * Sets only the title label, taken from TuneDialogInfo.
 */
using UnityEngine;

public class TuneDialog : IDialog
{
    public UILabel m_pTitleLabel;

    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        TuneDialogInfo real = (TuneDialogInfo)info;
        m_pTitleLabel.text = real.m_sTitle;
    }
}
