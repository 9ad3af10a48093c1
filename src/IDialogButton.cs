/*
 * Sends its inspector-chosen action to the parent dialog, with Button1 as 0 through Button6 as 5.
 * Clicks before Initialize do nothing.
 */
using UnityEngine;

public class IDialogButton : MonoBehaviour 
{
    public enum DialogButtonAction
    {
        Button1,
        Button2,
        Button3,
        Button4,
        Button5,
        Button6
    }

    public DialogButtonAction m_eAction;
    protected IDialog m_pParent;

    public void Initialize(IDialog pParent)
    {
        m_pParent = pParent;
    }

    public void OnClick()
    {
        if(m_pParent != null)
        {
            m_pParent.HandleButtonClick((int)m_eAction);
        }
    }
}
