using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Lazy singleton in front of the store (a PurchaseDelegate, PurchaseAmazon on this platform). It
/// knows the currency packs of the shop (Constants.CURRENCY_ID, labelled by
/// Constants.CURRENCY_STRINGS), runs one purchase at a time and reports the store's answer with the
/// pack's contents.
/// </summary>
public class PurchaseManager
{
    public enum PurchaseStatus
    {
        eSuccess,
        eFailed,
        eCanceled
    }

    /// <summary>
    /// What a pack holds: index 0 is soft currency (cash), index 1 hard currency (SC). An amount of
    /// INFINITE_AMOUNT marks an infinite pack; a currency the pack does not hold has amount 0 and
    /// an empty label.
    /// </summary>
    public class PurchaseData
    {
        public int[] priceAmount;
        public string[] priceString;

        public PurchaseData(int softAmount, int hardAmount, string softLabel, string hardLabel)
        {
            priceAmount = new int[] { softAmount, hardAmount };
            priceString = new string[] { softLabel, hardLabel };
        }
    }

    public delegate void PurchaseStatusCallback(PurchaseStatus status, PurchaseData data);
    public delegate void PurchaseStatusRemote(PurchaseStatus status, string product);

    public const int INFINITE_AMOUNT = -777;
    private const string PRODUCT_ID_PREFIX = "iap.";

    private static PurchaseManager sInstance = null;

    private PurchaseDelegate mStore;
    private Dictionary<string, string> mProductIDs = new Dictionary<string, string>();
    private Dictionary<string, PurchaseData> mProducts = new Dictionary<string, PurchaseData>();

    private bool mPurchasing = false;
    private PurchaseStatusCallback mPurchaseCallback = null;

    public static PurchaseManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new PurchaseManager();
                sInstance.Initialize();
            }
            return sInstance;
        }
    }

    private void Initialize()
    {
        for (int i = 0; i < (int)Constants.CURRENCY_ID.TOTAL; i++)
        {
            string key = ((Constants.CURRENCY_ID)i).ToString();
            string productID = PRODUCT_ID_PREFIX + key.ToLowerInvariant();
            mProductIDs[key] = productID;
            mProducts[productID] = CreatePurchaseData(i);
        }

        string[] productIDs = new string[mProducts.Count];
        mProducts.Keys.CopyTo(productIDs, 0);

        mStore = new PurchaseAmazon();
        FuriousFunctionRegister.PurchaseManager_LoadDelegate(mStore);
        mStore.Start(productIDs);
        FuriousFunctionRegister.PurchaseManager_LoadPurchases(productIDs);
    }

    /// <summary>
    /// A cash pack holds its Constants.CURRENCY_SOFT_AMOUNT; the others (infinite and SC packs,
    /// which have no such table) are read from their shop label, e.g. "2500 SC" or "INFINITE CASH".
    /// </summary>
    private static PurchaseData CreatePurchaseData(int id)
    {
        string label = Constants.CURRENCY_STRINGS[id];
        string[] words = label.Split(' ');
        int amount = id < Constants.CURRENCY_SOFT_AMOUNT.Length ? Constants.CURRENCY_SOFT_AMOUNT[id]
            : words[0] == "INFINITE" ? INFINITE_AMOUNT : int.Parse(words[0], CultureInfo.InvariantCulture);
        if (words[1] == "SC")
        {
            return new PurchaseData(0, amount, string.Empty, label);
        }
        return new PurchaseData(amount, 0, label, string.Empty);
    }

    /// <summary>
    /// The store product of a pack key (a Constants.CURRENCY_ID name), e.g. "CASH_30" gives
    /// "iap.cash_30"; null for an unknown key.
    /// </summary>
    public string ProductIDWithKey(string key)
    {
        string productID;
        if (key != null && mProductIDs.TryGetValue(key, out productID))
        {
            return productID;
        }
        Debug.Log("PurchaseManager: no product for key " + key);
        return null;
    }

    /// <summary>
    /// Starts buying a product; `cb` gets the store's answer later with the pack's contents. While
    /// another purchase runs, this returns false and does nothing. A product that cannot be bought
    /// now (unknown, store inactive, or refused) returns false and reports eFailed at once.
    /// </summary>
    public bool PurchaseProduct(string productID, PurchaseStatusCallback cb)
    {
        if (mPurchasing)
        {
            Debug.Log("PurchaseManager: a purchase is already running");
            return false;
        }

        PurchaseData data = null;
        bool canBuy = productID != null && mProducts.TryGetValue(productID, out data)
            && mStore.IsServiceActive() && mStore.CanMakePurchases()
            && FuriousFunctionRegister.PurchaseManager_CanPurchaseProduct(productID);

        if (canBuy)
        {
            mPurchasing = true;
            mPurchaseCallback = cb;
            if (mStore.PurchaseProduct(productID, OnStoreAnswer))
            {
                return true;
            }
            mPurchasing = false;
            mPurchaseCallback = null;
        }

        Debug.Log("PurchaseManager: cannot buy " + productID);
        if (cb != null)
        {
            cb(PurchaseStatus.eFailed, data);
        }
        return false;
    }

    private void OnStoreAnswer(PurchaseStatus status, string product)
    {
        PurchaseStatusCallback cb = mPurchaseCallback;
        mPurchasing = false;
        mPurchaseCallback = null;

        PurchaseData data = null;
        if (product != null)
        {
            mProducts.TryGetValue(product, out data);
        }
        Debug.Log("PurchaseManager: " + product + " " + status);
        if (cb != null)
        {
            cb(status, data);
        }
    }
}
