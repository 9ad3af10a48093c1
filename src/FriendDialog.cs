/*
 * A dialog with one text input whose text can be preset from FriendDialogInfo.DefaultInputText.
 * Text reads as empty and ignores writes when no input is assigned.
 */
using UnityEngine;

public class FriendDialog : IDialog
{
    public UIInput m_pUserInput;

    public override void Initialize(IDialogInfo info)
    {
        base.Initialize(info);

        // This is an exact type check, so a subclass of FriendDialogInfo gets no default text. A
        // null or empty default also leaves the input as it is.
        if (info.GetType() == typeof(FriendDialogInfo))
        {
            FriendDialogInfo real = (FriendDialogInfo)info;

            if (!string.IsNullOrEmpty(real.DefaultInputText))
            {
                Text = real.DefaultInputText;
            }
        }
    }

    public string Text
    {
        get { if (m_pUserInput == null) { return string.Empty; } return m_pUserInput.text; }
        set
        {
            if (m_pUserInput == null) { return; }
            m_pUserInput.text = value;
        }
    }
}
