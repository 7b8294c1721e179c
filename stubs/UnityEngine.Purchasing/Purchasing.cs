// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that initializes with the products its ConfigurationBuilder
// defines (on the next frame) and answers every purchase unpaid (failed), unless a test's own call sets `paying`; restore replays what was paid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { PurchasingUnavailable }

	public class ProductDefinition { public string id, storeSpecificId; }
	public class ProductMetadata { public string localizedDescription, localizedPriceString; }
	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase = true;
	}
	public class ProductCollection
	{
		public Product[] all;
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}
	public class PurchaseEventArgs { public Product purchasedProduct; }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}
	public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product product); }
	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

	public class StandardPurchasingModule { public static StandardPurchasingModule Instance() => new StandardPurchasingModule(); }

	public class ConfigurationBuilder
	{
		internal readonly List<string> ids = new List<string>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type) { ids.Add(id); return this; }
	}

	public static class UnityPurchasing
	{
		// Only a test's own call may set this: the game never pays.
		internal static bool paying;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// Every product gets the same fixed price string and uses its id as its description,
			// unlike Unity IAP, which takes both from the store.
			var store = new Store { listener = listener, products = new ProductCollection { all = builder.ids.Select(id => new Product {
				definition = new ProductDefinition { id = id, storeSpecificId = id },
				metadata = new ProductMetadata { localizedDescription = id, localizedPriceString = "$0.99" } }).ToArray() } };
			new GameObject("Store").AddComponent<Connecting>().done = () => listener.OnInitialized(store, store);
		}

		// the store answers on a later frame, as a real one does
		class Connecting : MonoBehaviour { internal Action done; void Start() { done(); Destroy(gameObject); } }

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			readonly List<Product> paid = new List<Product>();
			public ProductCollection products { get; set; }

			public void InitiatePurchase(Product product)
			{
				// Answers at once without a store: the purchase is declined unless paying is set.
				// Unity IAP instead answers after the store's payment flow.
				if (!paying) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
				paid.Add(product);
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}

			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

			public void RestoreTransactions(Action<bool> callback)
			{
				// Replays only this store object's own in-memory purchases, unlike Unity IAP,
				// which restores from the user's store account.
				paid.ForEach(p => listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p }));
				callback(true);
			}
		}
	}
}
