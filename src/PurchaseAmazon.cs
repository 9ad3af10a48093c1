/*
 * Routes purchases through the Amazon in-app purchase plugin and reports each result to one stored
 * callback. Start subscribes to the plugin's events and asks for item data, and Shutdown removes
 * those handlers. PurchaseProduct stores the product and callback before sending the request, so
 * the later success or failure event is reported against that product.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurchaseAmazon : PurchaseDelegate
{
    /// <summary>
    /// Static, so every instance shares it and each PurchaseProduct call replaces it; only the
    /// latest caller hears results.
    /// </summary>
    static private PurchaseManager.PurchaseStatusRemote purchaseCallback = null;
    private bool mIsActive = false;
	
	private string lastProductID;

	static public void PostCallback(string product, PurchaseManager.PurchaseStatus status)
	{		
		if(purchaseCallback == null)
			return;
		
		purchaseCallback(status, product);
	}

	public override void Start(string[] productIDs)
	{
		// Stops the handlers being subscribed twice, which would report each result twice.
		if(mIsActive == true)
			return;
		
		mIsActive = true;
	
		AmazonIAPManager.purchaseSuccessfulEvent += AmazonPurchaseSuccessful;
		AmazonIAPManager.purchaseFailedEvent += AmazonPurchaseFailed;
		AmazonIAPManager.itemDataRequestFinishedEvent += AmazonItemDataRequestFinishedEvent;
		AmazonIAPManager.itemDataRequestFailedEvent += AmazonItemDataRequestFailedEvent;
		
		AmazonIAP.initiateItemDataRequest( productIDs );
		
	}
	
	public override void Shutdown()
	{
		if(mIsActive == false)
			return;
		
		AmazonIAPManager.purchaseSuccessfulEvent -= AmazonPurchaseSuccessful;
		AmazonIAPManager.purchaseFailedEvent -= AmazonPurchaseFailed;
		AmazonIAPManager.itemDataRequestFinishedEvent -= AmazonItemDataRequestFinishedEvent; 
		AmazonIAPManager.itemDataRequestFailedEvent -= AmazonItemDataRequestFailedEvent; 
		
		mIsActive = false;
	}
	
	public override bool CanMakePurchases()
	{
		return true;
	}
	
	public override bool IsServiceActive()
	{
		return mIsActive;
	}
	
	public override bool PurchaseProduct(string productID, PurchaseManager.PurchaseStatusRemote callback)
	{
		if(mIsActive == false || string.IsNullOrEmpty(productID))
			return false;
		
		purchaseCallback = callback;
		
		lastProductID = productID;
		
		// send off the request and then detect the response using the listeners
		AmazonIAP.initiatePurchaseRequest( productID );

		return true;
	}
			
	/// <summary>
	/// The receipt is not read; the product reported is whichever one PurchaseProduct stored last.
	/// </summary>
	private void AmazonPurchaseSuccessful(AmazonReceipt receipt)
	{
		// The product was purchased from Amazon AppStore, now add it to our current player
		// totals that it succedded.
		PostCallback(lastProductID, PurchaseManager.PurchaseStatus.eSuccess);
	}
		
	private void AmazonPurchaseFailed(string error)
	{
		PostCallback(lastProductID, PurchaseManager.PurchaseStatus.eFailed);
	}
	
	void AmazonItemDataRequestFailedEvent()
	{
	}
	
	void AmazonItemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
	}
}
