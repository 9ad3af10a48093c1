/*
 * Sets only the callback; callers assign DefaultInputText directly.
 */
using UnityEngine;

public class FriendDialogInfo : IDialogInfo
{
    public string DefaultInputText;

    public void Initialize(DialogButtonClicked btnClicked)
    {
        m_pButtonClickedCallback = btnClicked;
    }
}
