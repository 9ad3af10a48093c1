/*
 * Holds the caller's button callback. ButtonClicked passes the button number through and does
 * nothing when no callback is set.
 */
using UnityEngine;

public class IDialogInfo
{
    public delegate void DialogButtonClicked(int nButton);
    public DialogButtonClicked m_pButtonClickedCallback;

    public void ButtonClicked(int nButton)
    {
        if (m_pButtonClickedCallback != null)
        {
            m_pButtonClickedCallback(nButton);
        }
    }
}
