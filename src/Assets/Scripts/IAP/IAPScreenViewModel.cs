/*
 * Exposes the purchase store's products and status streams to an IAP screen and forwards purchase
 * and restore requests to the purchase controller. The presented list hides one of the two 10-slot
 * products based on the store's unlock flags, and the purchase methods pick from that list by
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class IAPScreenViewModel {

    private InAppPurchaseController purchaseController;
    private PurchasesStore purchaseStore;

    public IAPScreenViewModel(InAppPurchaseController purchaseController, PurchasesStore store) {
        this.purchaseController = purchaseController;
        this.purchaseStore = store;
    }

    public Dictionary<string, InAppProduct> products { get { return purchaseStore.availableProducts; } }
    public IObservable<Unit> productsUpdated { get { return purchaseStore.productsUpdated; } }
    public InAppProduct[] presentedProducts {
        get {
            return (from productData in purchaseStore.availableProducts
                    select productData.Value).Where(product => {
                        // Only with 6 slots unlocked and 10 not is the plain 10-slot product
                        // hidden; otherwise, including when neither is unlocked, the after-6
                        // variant is hidden.
                        if(purchaseStore.unlocked6Slots && !purchaseStore.unlocked10Slots) {
                            if(product.id == InAppPurchaseController.kProductIDSlots10)
                                return false;
                        } else {
                            if(product.id == InAppPurchaseController.kProductIDSlots10After6)
                                return false;
                        }
                        return true;
                    }).ToArray();

        }
    }

    public void Purchase6() {
        // The filtered array is rebuilt on each access, and each guard skips the purchase when the
        // list is too short.
        if(presentedProducts.Count() > 0) {
            purchaseController.BuyNonConsumable(presentedProducts[0].id);
        }
    }

    public void Purchase10() {
        if(presentedProducts.Count() > 1) {
            purchaseController.BuyNonConsumable(presentedProducts[1].id);
        }
    }

    public void PurchaseRemoveAds() {
        if(presentedProducts.Count() > 2) {
            purchaseController.BuyNonConsumable(presentedProducts[2].id);
        }
    }

    public void RestorePurchases() {
        purchaseController.RestorePurchases();
    }

    public IObservable<int> availableSlotsUpdated { get { return purchaseStore.availableSlotsUpdated; } }
    public IObservable<bool> adsRemoved { get { return purchaseStore.removedAdsStatus; } }
}
