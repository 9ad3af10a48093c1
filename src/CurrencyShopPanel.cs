/*
 * Builds the currency shop: Initialize clones the m_pCashItem template once per CURRENCY_ID into
 * m_pCashGrid and wires each item and each child CurrencyShopButton to callbacks here. A cash
 * click asks PurchaseManager for the product keyed by the id's name. PurchaseStatusDelegate then
 * credits StatsManager, logs analytics, refreshes the money readout and opens a notification. A
 * single NotificationDialogInfo is reused for every notification, and m_NotificationDialog holds
 * the open one, so only one is shown until CloseNotification clears it.
 */
using UnityEngine;

public class CurrencyShopPanel : IBasePanel
{
    public UIGrid m_pCashGrid;
    public CurrencyShopItem m_pCashItem;

    private NotificationDialogInfo m_NotificationDialogInfo;
    private IDialog m_NotificationDialog;

    /// <summary>
    /// Handles any notification button. The button number is ignored; the dialog is closed and the
    /// field cleared so the next purchase result can open a new one.
    /// </summary>
    public void CloseNotification(int nValue)
    {
        PanelManager.Instance.CloseDialog(m_NotificationDialog);
        m_NotificationDialog = null;
    }

    public override void TurnOn()
    {
        base.TurnOn();
        BringInTopBar(true, true);
        RemoveBottomBar();
    }

    public override void Initialize(PanelManager pPanelManager)
    {
        base.Initialize(pPanelManager);
        BringInTopBar(true, true);
        RemoveBottomBar();

        m_NotificationDialogInfo = new NotificationDialogInfo();
        // The title starts empty; PurchaseStatusDelegate sets it just before each open.
        m_NotificationDialogInfo.Initialize(string.Empty, CloseNotification);
        // Ids run from 0 up to, but not including, TOTAL.
        for (int i = 0; i < (int)Constants.CURRENCY_ID.TOTAL; i++)
        {
            AddItem((Constants.CURRENCY_ID)i);
        }

        // Runs once after all items are added, so the grid lays them out together.
        m_pCashGrid.Reposition();

        foreach (CurrencyShopButton button in GetComponentsInChildren<CurrencyShopButton>())
        {
            button.Initialize(OnOtherClickCallback);
        }
    }

    private void OnCashClickCallback(Constants.CURRENCY_ID id)
    {
        Debug.Log("Pressing " + id.ToString());

        PurchaseManager pMan = PurchaseManager.Instance;
        // The product key is the enum member's name, and the outcome is delivered to
        // PurchaseStatusDelegate.
        pMan.PurchaseProduct(pMan.ProductIDWithKey(id.ToString()), PurchaseStatusDelegate);
    }

    private void PurchaseStatusDelegate(PurchaseManager.PurchaseStatus status, PurchaseManager.PurchaseData data)
    {
        // Forcing failure here lets the success branch below read data without a null check.
        if (data == null)
            status = PurchaseManager.PurchaseStatus.eFailed;

        string product = "Unknown";
        if (data != null)
        {
            int softAmount = data.priceAmount[0];
            int hardAmount = data.priceAmount[1];

            // A price amount of -777 selects the infinite names, with soft checked first.
            // Otherwise the hard price string is used when the soft amount is zero or less, and
            // the soft one when it is not.
            if (softAmount == -777)
                product = "Infinite_Cash";
            else if (hardAmount == -777)
                product = "Infinite_SC";
            else if (softAmount <= 0)
                product = data.priceString[1];
            else
                product = data.priceString[0];

            // Spaces become underscores and a leading underscore is added, so "Big Pack" yields
            // "_Big_Pack". With no data, the suffix stays "Unknown".
            product = product.Replace(' ', '_');
            product = "_" + product;
        }
        Analytics.LogEvent("Currency_View_Amount" + product, "Session", FuriousSoaring.PlaySessionID.ToString());

        if (status == PurchaseManager.PurchaseStatus.eSuccess)
        {
            Debug.Log("CurrencyShopPanel: Success");

            int softAmount = data.priceAmount[0];
            int hardAmount = data.priceAmount[1];
            // Hard is checked before soft here, and the -777 amount itself is stored as the
            // balance alongside the infinite flag.
            if (hardAmount == -777)
            {
                StatsManager.Instance.HardCurrency = hardAmount;
                StatsManager.Instance.PlayerHasInfiniteHardCurrency = true;
            }
            else if (softAmount == -777)
            {
                StatsManager.Instance.SoftCurrency = softAmount;
                StatsManager.Instance.PlayerHasInfiniteSoftCurrency = true;
            }
            else
            {
                // Negative amounts are clamped to 0, so a pack that grants only one currency
                // cannot lower the other.
                if (softAmount < 0)
                    softAmount = 0;
                if (hardAmount < 0)
                    hardAmount = 0;

                StatsManager.Instance.HardCurrency += hardAmount;
                StatsManager.Instance.SoftCurrency += softAmount;
            }

            Analytics.LogEvent("Currency_Buy_Amount" + product, "Session", FuriousSoaring.PlaySessionID.ToString());

            UpdateMoneyReadout(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);

            // Skipped while a notification is already open, so a result arriving in that time
            // shows nothing.
            if (m_NotificationDialog == null)
            {
                m_NotificationDialogInfo.m_sTitle = "Purchase Successful";
                m_NotificationDialog = PanelManager.Instance.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
            }
        }
        else
        {
            // Cancelled purchases log their own event; every other non-success status, including
            // missing data, logs as failed.
            if (status == PurchaseManager.PurchaseStatus.eCanceled)
            {
                Analytics.LogEvent("Currency_Cancel_Amount" + product, "Session", FuriousSoaring.PlaySessionID.ToString());
            }
            else
            {
                Analytics.LogEvent("Currency_Failed_Amount" + product, "Session", FuriousSoaring.PlaySessionID.ToString());
            }
            Debug.Log("CurrencyShopPanel: Failed");
            if (m_NotificationDialog == null)
            {
                m_NotificationDialogInfo.m_sTitle = "Purchase Failed";
                m_NotificationDialog = PanelManager.Instance.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
            }
        }
    }

    private void OnOtherClickCallback(CurrencyShopButton.CurrencyShopOptions option)
    {
        Debug.Log("Pressing " + option.ToString());
    }

    private void AddItem(Constants.CURRENCY_ID id)
    {
        GameObject go = NGUITools.AddChild(m_pCashGrid.gameObject, m_pCashItem.gameObject);
        CurrencyShopItem item = go.GetComponent<CurrencyShopItem>();
        item.Initialize(OnCashClickCallback, id);
    }
}
