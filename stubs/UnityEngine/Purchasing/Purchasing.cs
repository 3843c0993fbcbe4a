// Stand-in for the Unity engine's in-app purchasing (UnityEngine.Purchasing): the app store,
// plain. Initialize answers at once with the products the builder added (every price "$0.99").
// A purchase answers unpaid (PaymentDeclined) unless a test sets StandInStore.AnswerPaid; a paid
// product is owned from then on and handed to ProcessPurchase again at each Initialize.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	/// <summary>The stand-in store's state. Only tests set it.</summary>
	public static class StandInStore
	{
		/// <summary>When true, a purchase is paid; false (the default) declines it.</summary>
		public static bool AnswerPaid;
		/// <summary>Product ids bought and paid for (kept for the process's life).</summary>
		public static readonly HashSet<string> Owned = new HashSet<string>();

		public static void Reset()
		{
			AnswerPaid = false;
			Owned.Clear();
		}
	}

	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { ProductUnavailable, UserCancelled, PaymentDeclined }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	/// <summary>Store-specific ids of a product, by store name.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> mIds = new Dictionary<string, string>();

		public void Add(string id, params string[] stores) { foreach (string store in stores) mIds[store] = id; }

		internal string For(string store) { string id; return mIds.TryGetValue(store, out id) ? id : null; }

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return mIds.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static readonly StandardPurchasingModule sInstance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return sInstance; }
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ConfigurationBuilder
	{
		private ConfigurationBuilder() { }

		public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		/// <summary>The stand-in is the Google Play store (an Android build): its id is used when given.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.RemoveWhere(p => p.id == id);
			products.Add(new ProductDefinition(id, (storeIDs == null ? null : storeIDs.For(GooglePlay.Name)) ?? id, type));
			return this;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata { localizedPriceString = "$0.99", localizedPrice = 0.99m, isoCurrencyCode = "USD", localizedTitle = definition.id, localizedDescription = string.Empty };
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] products) { all = products; }

		public Product[] all { get; private set; }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
		public Product purchasedProduct { get; private set; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	/// <summary>
	/// Unity's IExtensionProvider has GetExtension; this one is empty, so no store-specific
	/// extension can be asked for.
	/// </summary>
	public interface IExtensionProvider
	{
	}

	public static class UnityPurchasing
	{
		/// <summary>Answers at once: OnInitialized with the builder's products, then ProcessPurchase for each owned one.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// In Unity, Initialize answers later and may call OnInitializeFailed. Here
			// OnInitialized runs before Initialize returns, and no failure is ever reported, even
			// when the builder has no products.
			var store = new StandInController(listener, builder.products.Select(d => new Product(d)).ToArray());
			listener.OnInitialized(store, store);
			store.HandOwnedProducts();
		}
	}

	internal class StandInController : IStoreController, IExtensionProvider
	{
		private readonly IStoreListener mListener;

		public StandInController(IStoreListener listener, Product[] products)
		{
			mListener = listener;
			this.products = new ProductCollection(products);
		}

		public ProductCollection products { get; private set; }

		public void InitiatePurchase(string productId)
		{
			Product product = products.WithID(productId);
			if (product == null)
			{
				Console.WriteLine("[Store] Unknown product " + productId);
				mListener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId, ProductType.NonConsumable)), PurchaseFailureReason.ProductUnavailable);
				return;
			}
			InitiatePurchase(product);
		}

		/// <summary>
		/// Unlike a real store, which answers later, the listener's OnPurchaseFailed or
		/// ProcessPurchase runs before this call returns. No payment dialog is shown;
		/// StandInStore.AnswerPaid alone decides the answer.
		/// </summary>
		public void InitiatePurchase(Product product)
		{
			Console.WriteLine(string.Format("[Store] Buy {0} for {1}: {2}", product.definition.id, product.metadata.localizedPriceString, StandInStore.AnswerPaid ? "paid" : "declined"));
			if (!StandInStore.AnswerPaid)
			{
				mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			StandInStore.Owned.Add(product.definition.id);
			Deliver(product);
		}

		internal void HandOwnedProducts()
		{
			foreach (Product product in products.all)
			{
				if (StandInStore.Owned.Contains(product.definition.id)) Deliver(product);
			}
		}

		/// <summary>
		/// Unity reads the PurchaseProcessingResult the listener returns. Here it is not read, so a
		/// product is delivered the same way whatever the listener answers.
		/// </summary>
		private void Deliver(Product product)
		{
			mListener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}
}
