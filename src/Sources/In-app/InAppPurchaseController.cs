/*
 * Wraps Unity IAP for four non-consumable products: the constructor registers them and starts
 * initialization, and the store answers through the IStoreListener callbacks below. Purchase and
 * restore requests only log and return until OnInitialized has stored the controller and extension
 * provider. Each completed purchase sets the matching unlock flag on the shared PurchasesStore,
 * which is then saved.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppPurchaseController : IStoreListener
{
	/// <summary>
	/// Null until OnInitialized runs; IsInitialized checks this field together with the extension
	/// provider.
	/// </summary>
	private IStoreController inAppStoreController;
	private IExtensionProvider inAppStoreExtensionProvider;

	/// <summary>
	/// These store IDs must match in three places: the builder registration, ProductIdFor and the
	/// comparisons in ProcessPurchase.
	/// </summary>
	public static string kProductIDSlots6 = "slots_6";
	public static string kProductIDSlots10 = "slots_10";
	public static string kProductIDSlots10After6 = "slots_10_after_6";
	public static string kProductIDRemoveAds = "remove_ads";

	private PurchasesStore purchaseStore;

	public InAppPurchaseController(PurchasesStore purchaseStore)
	{
		this.purchaseStore = purchaseStore;
		if (inAppStoreController == null)
		{
			// Initialization is asynchronous; the store later calls OnInitialized or
			// OnInitializeFailed on this instance.
			InitializePurchasing();
		}
	}

	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return;
		}

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// Each ID is registered as NonConsumable, so it is owned once rather than bought
		// repeatedly.
		builder.AddProduct(kProductIDSlots6, ProductType.NonConsumable);
		builder.AddProduct(kProductIDSlots10, ProductType.NonConsumable);
		builder.AddProduct(kProductIDSlots10After6, ProductType.NonConsumable);
		builder.AddProduct(kProductIDRemoveAds, ProductType.NonConsumable);
		// This instance is passed as the listener, so results arrive through the callbacks below.
		UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized()
	{
		return inAppStoreController != null && inAppStoreExtensionProvider != null;
	}

	public void BuyProduct(PurchaseProduct product)
	{
		BuyProductID(ProductIdFor(product));
	}

	public void BuyNonConsumable(string productId)
	{
		BuyProductID(productId);
	}

	/// <summary>
	/// Any enum value outside the four cases falls through to the 6-slot ID.
	/// </summary>
	private string ProductIdFor(PurchaseProduct product)
	{
		switch (product)
		{
			case PurchaseProduct.Slots_6:
				return kProductIDSlots6;
			case PurchaseProduct.Slots_10:
				return kProductIDSlots10;
			case PurchaseProduct.Slots_10_After_6:
				return kProductIDSlots10After6;
			case PurchaseProduct.RemoveAds:
				return kProductIDRemoveAds;
		}

		return kProductIDSlots6;
	}

	private void BuyProductID(string productId)
	{
		if (!IsInitialized())
		{
			LoggingService.provider.Log("BuyProductID FAIL. Not initialized.");
			return;
		}

		// WithID returns null for an ID that is not among the registered products, and the next
		// check turns that into a logged no-op.
		Product product = inAppStoreController.products.WithID(productId);
		if (product == null || !product.availableToPurchase)
		{
			LoggingService.provider.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			return;
		}

		LoggingService.provider.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
		// This only starts the purchase; the outcome arrives later through ProcessPurchase or
		// OnPurchaseFailed.
		inAppStoreController.InitiatePurchase(product);
	}

	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			LoggingService.provider.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Restore is handled only on Apple players; on other platforms it just logs.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			LoggingService.provider.Log("RestorePurchases started ...");

			var appleExtensions = inAppStoreExtensionProvider.GetExtension<IAppleExtensions>();
			// The callback only logs, and any restored purchases come in through ProcessPurchase.
			appleExtensions.RestoreTransactions((result) => {
				LoggingService.provider.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			LoggingService.provider.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		LoggingService.provider.Log("OnInitialized: PASS");

		inAppStoreController = controller;
		inAppStoreExtensionProvider = extensions;
		// Every product the store returned is handed to PurchasesStore.
		purchaseStore.LoadProducts(inAppStoreController.products.all);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		LoggingService.provider.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}


	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// The comparison is ordinal, so IDs must match exactly, including case. Both 10-slot
		// products set the same flag.
		if (String.Equals(args.purchasedProduct.definition.id, kProductIDSlots6, StringComparison.Ordinal))
		{
			purchaseStore.unlocked6Slots = true;
			LoggingService.provider.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSlots10, StringComparison.Ordinal))
		{
			purchaseStore.unlocked10Slots = true;
			LoggingService.provider.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSlots10After6, StringComparison.Ordinal))
		{
			purchaseStore.unlocked10Slots = true;
			LoggingService.provider.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDRemoveAds, StringComparison.Ordinal))
		{
			purchaseStore.removedAds = true;
			LoggingService.provider.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		else
		{
			LoggingService.provider.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}
		// Runs on every call, even for unrecognized IDs, so the flags are saved before Complete is
		// returned.
		purchaseStore.Save();

		// Complete tells the store the purchase is finished and need not be delivered again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// This logs the store-specific ID, not the definition ID used elsewhere.
		LoggingService.provider.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
