/*
 * Base for dialogs. Initialize stores the info, links each child IDialogButton to this dialog,
 * moves the dialog to z -300 and adds a large collider child. A press then flows from
 * IDialogButton.OnClick to HandleButtonClick, then IDialogInfo.ButtonClicked, and finally the
 * caller's callback.
 */
using UnityEngine;

public class IDialog : MonoBehaviour
{
    public DialogManager.DialogTypes m_pType;

    protected IDialogInfo m_pInformation;
    protected IDialogButton[] m_pDialogButtons;

    public virtual void Initialize(IDialogInfo info)
    {
        m_pInformation = info;

        m_pDialogButtons = gameObject.GetComponentsInChildren<IDialogButton>();

        foreach (IDialogButton btn in m_pDialogButtons)
        {
            if (btn == null)
            {

            }
            else
            {
                btn.Initialize(this);
            }
        }
        Vector3 pos = transform.localPosition;
        pos.z = -300;
        transform.localPosition = pos;

        // A child named ColliderMask holds a BoxCollider, scaled below to 2000 by 2000.
        GameObject childObj = new GameObject("ColliderMask");
        childObj.transform.localPosition = pos;
        BoxCollider col = childObj.AddComponent<BoxCollider>();
        if (col == null)
        {

        }
        // The position set before parenting is overwritten once the child is parented; zero places
        // it at the dialog's local origin.
        childObj.transform.parent = gameObject.transform;
        childObj.transform.localPosition = new Vector3(0, 0, 0);
        childObj.transform.localScale = new Vector3(2000, 2000, 0);
    }

    public virtual void HandleButtonClick(int action)
    {
        if (m_pInformation != null)
        {
            m_pInformation.ButtonClicked(action);
        }
    }

    public virtual void TurnOn()
    {

    }

    public virtual void TurnOff()
    {
    }
}
