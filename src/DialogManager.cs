/*
 * Holds prefab dialogs set in the inspector and instantiates the one whose m_pType matches a
 * requested DialogTypes under a given panel; CloseDialog destroys an instance. Initialize must run
 * first, or CreateDialog only logs and returns null.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour
{
    public enum DialogTypes
    {
        PurchaseDialog,
        ChooseCountry,
        AddFriend,
        RemoveFriend,
        Tune,
        Sale,
        TuneSave,
        Notification,
        ChangeName,
        Sell,
        TwoBtnNotification,
        NoBtnNotification,
        GuideNotification,
        GuideUpgradeOffer,
        GuideCarOffer,
        GuideMoneyOffer
    }
    public IDialog[] m_pDialogs;

    BetterList<IDialog> m_pAllDialogs;

    public void Initialize()
    {
        if (m_pDialogs == null)
        {
            Debug.Log("There are no dialogs, communication is ruined");
            return;
        }

        // A copy of m_pDialogs. CreateDialog only checks that it exists and then searches
        // m_pDialogs itself.
        m_pAllDialogs = new BetterList<IDialog>();
        for (int a = 0; a < m_pDialogs.Length; a++)
        {
            m_pAllDialogs.Add(m_pDialogs[a]);
        }
    }

    public IDialog CreateDialog(IBasePanel parent, IDialogInfo info, DialogTypes dType)
    {
        IDialog pDialog = null;
        if (m_pAllDialogs != null)
        {
            // Null slots are skipped and the first prefab of the matching type wins; with no
            // match, null is returned.
            foreach (IDialog diag in m_pDialogs)
            {
                if (diag == null)
                {

                }
                else
                {
                    if (diag.m_pType == dType)
                    {
                        // Adds a copy of the prefab as a child of the panel and initializes that
                        // copy, not the prefab.
                        GameObject go = NGUITools.AddChild(parent.gameObject, diag.gameObject);
                        pDialog = go.GetComponent<IDialog>();

                        pDialog.Initialize(info);

                        break;
                    }
                }
            }
        }
        else
        {
            Debug.Log("DialogManager: Initialization failed somewhere");
        }

        return pDialog;
    }

    public void CloseDialog(IDialog diag)
    {
        if (diag != null)
        {
            Destroy(diag.gameObject);
        }
    }
}
