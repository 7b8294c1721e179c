/*
 * Holds the player's in-app purchase flags, loads and saves them through the serializer, and
 * mirrors them into reactive properties so subscribers see changes to the slot count and ad
 * status. Load must run before the flag properties are used, because purchases is null until then.
 * The product catalog starts with fixed texts, which LoadProducts replaces with the store's
 * localized description and price before signalling productsUpdated.
 */
using System;
using System.Collections.Generic;
using BravaNex.DotNET;
using UniRx;
using UnityEngine.Purchasing;

public class PurchaseStoreException : Exception
{
    public class CouldNotLoadExistingPurchasesFile : PurchaseStoreException { }
    public class CouldNotCreateNewPurchasesFile : PurchaseStoreException { }
}

public class PurchasesStore
{
    private readonly IFileManager fileManager;
    private readonly IFileSystem fileSystem;
    private readonly ISerializer serializer;
    
    private UserPurchases purchases;

    /// <summary>
    /// The slot count starts at 3 before any purchase; Load and the unlock setters raise it to 6 or
    /// 10.
    /// </summary>
    private ReactiveProperty<int> availableSlots = new ReactiveProperty<int>(3);
    private ReactiveProperty<bool> adsRemoved = new ReactiveProperty<bool>(false);
    
    public IObservable<Unit> productsUpdated = new Subject<Unit>();

    /// <summary>
    /// Keyed by product id; LoadProducts overwrites the description and localisedPrice of these
    /// entries with data from the store.
    /// </summary>
    public Dictionary<string, InAppProduct> availableProducts = new Dictionary<string, InAppProduct>
    {
        {
            InAppPurchaseController.kProductIDSlots6, new InAppProduct(InAppPurchaseController.kProductIDSlots6, "Up to 6 slots", "$1.0")
        },
        {
            InAppPurchaseController.kProductIDSlots10, new InAppProduct(InAppPurchaseController.kProductIDSlots10, "Up to 10 slots", "$2.0")
        },
        {
            InAppPurchaseController.kProductIDSlots10After6, new InAppProduct(InAppPurchaseController.kProductIDSlots10After6, "Up to 10 slots", "$1.0")
        },
        {
            InAppPurchaseController.kProductIDRemoveAds, new InAppProduct(InAppPurchaseController.kProductIDRemoveAds, "Remove adds", "$2.0")
        }
    };
    
    public PurchasesStore(IFileManager fileManager, IFileSystem fileSystem, ISerializer serializer)
    {
        this.fileManager = fileManager;
        this.fileSystem = fileSystem;
        this.serializer = serializer;
    }
    
    public bool unlocked6Slots
    {
        get { return purchases.unlocked6Slots; } 
        set
        {
            purchases.unlocked6Slots = value;
            // The comparison only raises the count: with 10 slots unlocked, setting this leaves
            // the count at 10.
            if (availableSlots.Value < 6)
            {
                availableSlots.Value = 6;
            }
        }
    }
    
    public bool unlocked10Slots
    {
        get { return purchases.unlocked10Slots; }
        set
        {
            purchases.unlocked10Slots = value;
            if (availableSlots.Value < 10)
            {
                availableSlots.Value = 10;
            }
        }
    }

    public bool removedAds
    {
        get { return purchases.removedAds; }
        set
        {
            purchases.removedAds = value;
            adsRemoved.Value = value;
        }
    }

    /// <summary>
    /// ReactiveProperty passes its current value to each new subscriber, so late subscribers still
    /// receive the slot count.
    /// </summary>
    public IObservable<int> availableSlotsUpdated => availableSlots;
    
    public IObservable<bool> removedAdsStatus => adsRemoved;    
    
    public void Save()
    {
        var path = fileSystem.playerPurchasesPath;
        serializer.TrySave(purchases, path);
    }

    public void Load()
    {
        var path = fileSystem.playerPurchasesPath;
        
        // A new file starts from a default UserPurchases, and the reactive properties keep their
        // initial values of 3 slots and false.
        if (fileManager.FileExists(path) == false)
        {
            purchases = new UserPurchases();
            var success = serializer.TrySave(purchases, path);
            if (!success)
            {
                throw new PurchaseStoreException.CouldNotCreateNewPurchasesFile();
            }
            return;
        }

        purchases = serializer.TryLoad<UserPurchases>(path);
        if (purchases == null)
        {
            throw new PurchaseStoreException.CouldNotLoadExistingPurchasesFile();
        }
        // The larger unlock wins: a file with both flags set yields 10, a file with only the
        // 6-slot flag yields 6, and any other file yields 3.
        availableSlots.Value = purchases.unlocked10Slots ? 10 : purchases.unlocked6Slots ? 6 : 3;
        adsRemoved.Value = purchases.removedAds;
    }

    public void LoadProducts(Product[] products)
    {
        products.ForEach(product =>
        {
            // The dictionary indexer throws KeyNotFoundException for any product id that is not
            // listed in availableProducts.
            this.availableProducts[product.definition.id].description = product.metadata.localizedDescription;
            this.availableProducts[product.definition.id].localisedPrice = product.metadata.localizedPriceString;
        });
        
        (productsUpdated as Subject<Unit>).OnNext(Unit.Default);
    }
}
