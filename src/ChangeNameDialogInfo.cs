/*
 * Carries the text and callback that a ChangeNameDialog reads when it initializes. A null title or
 * button name leaves that dialog's prefab labels unchanged.
 */
using UnityEngine;

public class ChangeNameDialogInfo : IDialogInfo
{
    public string m_sDefaultTextFieldText;
    public string m_sTitle;
    public string m_sButtonOneName;

    public void Initialize(string defaultText, DialogButtonClicked btnClicked, string title = null, string btnOneName = null)
    {
        m_sTitle = title;
        m_sButtonOneName = btnOneName;
        m_sDefaultTextFieldText = defaultText;
        m_pButtonClickedCallback = btnClicked;
    }
}
