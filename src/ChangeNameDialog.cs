/*
 * Fills a name-entry dialog from a ChangeNameDialogInfo. The title and the first button label
 * change only when the info supplies them, but the input field always takes the default text.
 */
using UnityEngine;

public class ChangeNameDialog : IDialog
{
    public UIInput m_pUserInput;
    public UILabel m_pTitle;
    public UILabel m_pButtonOneTitle;

    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);
        // This is a direct cast, so passing any other IDialogInfo type throws
        // InvalidCastException.
        ChangeNameDialogInfo real = (ChangeNameDialogInfo)info;

        if(real.m_sTitle != null)
        {
            m_pTitle.text = real.m_sTitle;
        }
        if(real.m_sButtonOneName != null)
        {
            m_pButtonOneTitle.text = real.m_sButtonOneName;
        }
        m_pUserInput.text = real.m_sDefaultTextFieldText;
    }
}
