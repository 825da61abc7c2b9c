// Stand-in for Unity IAP's namespace UnityEngine.Purchasing (no Unity runs here): only what the game names. There is no store:
// initialization succeeds at once with the products asked for, and every purchase is answered unpaid (OnPurchaseFailed,
// PaymentDeclined) unless a test's own call StandInStore.PayNext() has made the store pay for the next one.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }
	public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IPurchasingModule { }
	public interface IExtensionProvider { }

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
		void InitiatePurchase(Product product, string payload);
		void ConfirmPendingPurchase(Product product);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }
		public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
		internal Product(ProductDefinition definition) { this.definition = definition; availableToPurchase = true; }
	}

	public class ProductCollection
	{
		readonly List<Product> m_Products = new List<Product>();
		internal ProductCollection(IEnumerable<Product> products) { m_Products.AddRange(products); }
		public Product[] all { get { return m_Products.ToArray(); } }
		public Product WithID(string id) { return m_Products.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return s_Instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();
		/// <summary>
		/// The modules passed in are ignored in this stub, while Unity uses them to choose the
		/// store.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			if (!Products.Exists(p => p.id == id)) Products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			if (listener == null || builder == null) return;
			if (builder.Products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
			List<Product> products = new List<Product>();
			foreach (ProductDefinition d in builder.Products) products.Add(new Product(d));
			listener.OnInitialized(new StandInStore.Controller(listener, new ProductCollection(products)), new StandInStore.Extensions());
		}
	}

	// The stand-in store. It answers every purchase unpaid; only a test's own call PayNext makes it pay.
	public static class StandInStore
	{
		static int s_PaysLeft;
		static int s_Serial;
		static readonly List<string> s_Confirmed = new List<string>();
		static readonly List<string> s_Initiated = new List<string>();

		// Test-only: the next `count` purchases are paid (ProcessPurchase with a receipt) instead of answered unpaid.
		public static void PayNext(int count = 1) { s_PaysLeft += count; }
		// Product ids of the purchases asked for, and of those the game confirmed (ConfirmPendingPurchase), in order.
		public static IList<string> Initiated { get { return s_Initiated.AsReadOnly(); } }
		public static IList<string> Confirmed { get { return s_Confirmed.AsReadOnly(); } }
		public static void Reset() { s_PaysLeft = 0; s_Confirmed.Clear(); s_Initiated.Clear(); }

		internal class Extensions : IExtensionProvider { }

		internal class Controller : IStoreController
		{
			readonly IStoreListener m_Listener;
			readonly ProductCollection m_Products;
			internal Controller(IStoreListener listener, ProductCollection products) { m_Listener = listener; m_Products = products; }
			public ProductCollection products { get { return m_Products; } }
			public void InitiatePurchase(Product product, string payload) {
				if (product == null || m_Products.WithID(product.definition.id) != product) { m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
				s_Initiated.Add(product.definition.id);
				if (s_PaysLeft <= 0) { m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
				s_PaysLeft--;
				s_Serial++;
				product.transactionID = "STANDIN." + s_Serial;
				// The receipt has the Store, TransactionID and Payload keys of Unity IAP's JSON
				// receipt. Here Payload carries the payload argument given to InitiatePurchase,
				// while Unity fills it with the store's own receipt data.
				product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + (payload ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
				if (m_Listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) s_Confirmed.Add(product.definition.id);
			}
			public void ConfirmPendingPurchase(Product product) {
				if (product == null) return;
				s_Confirmed.Add(product.definition.id);
			}
		}
	}
}
