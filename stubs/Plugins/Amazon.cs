// Stand-in for the Amazon Appstore in-app purchasing plug-in (AmazonIAP, AmazonIAPManager and the
// item and receipt types). No store and no payment exist here: every purchase request answers
// failed (not paid) on a later frame, unless a test has called
// AmazonIAPManager.SimulateSuccessfulPurchases(true). Item data requests answer on a later frame
// with every requested SKU as available.
using System;
using System.Collections.Generic;
using UnityEngine;

// The game reads nothing of an item or a receipt: only that they came.
public class AmazonItem { }

public class AmazonReceipt { }

public static class AmazonIAP
{
    public static void initiateItemDataRequest(string[] skus)
    {
        List<string> requested = skus == null ? new List<string>() : new List<string>(skus);
        EngineHost.Post(() => AmazonIAPManager.AnswerItemData(requested));
    }

    public static void initiatePurchaseRequest(string sku)
    {
        EngineHost.Post(() => AmazonIAPManager.AnswerPurchase(sku));
    }
}

public static class AmazonIAPManager
{
    public static event Action itemDataRequestFailedEvent;
    public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<AmazonReceipt> purchaseSuccessfulEvent;

    static bool sPurchasesSucceed;

    // For tests only: true makes later purchase requests answer as paid, false (the default) as
    // failed.
    public static void SimulateSuccessfulPurchases(bool succeed)
    {
        sPurchasesSucceed = succeed;
    }

    internal static void AnswerItemData(List<string> skus)
    {
        if (skus.Count == 0)
        {
            if (itemDataRequestFailedEvent != null)
            {
                itemDataRequestFailedEvent();
            }
            return;
        }
        if (itemDataRequestFinishedEvent != null)
        {
            itemDataRequestFinishedEvent(new List<string>(), skus.ConvertAll(s => new AmazonItem()));
        }
    }

    internal static void AnswerPurchase(string sku)
    {
        if (sPurchasesSucceed)
        {
            if (purchaseSuccessfulEvent != null)
            {
                purchaseSuccessfulEvent(new AmazonReceipt());
            }
        }
        else if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent("Purchase of " + sku + " failed: not paid");
        }
    }
}
