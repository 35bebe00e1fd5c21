// Stand-in for Unity IAP (UnityEngine.Purchasing, in-app billing): not the billing service and no store; only
// the members the game's scripts call. Initialize answers OnInitialized on a later frame with the products the
// game added. Every purchase answers unpaid (OnPurchaseFailed, PaymentDeclined) on a later frame, never inside
// InitiatePurchase, unless a test approved it beforehand with StandIn.StandInBilling.ApproveNextPurchase(id);
// then ProcessPurchase comes on a later frame with a receipt in the store's unified shape
// {"Store","TransactionID","Payload"}, the Payload holding {"json","signature"} as Purchases reads it; the
// signature is empty, as nothing here can sign. Prints go through Host.Print ("Billing: ...").
using System;
using System.Collections.Generic;
using System.Text;
using StandIn;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum FakeStoreUIMode { StandardUser }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { PurchasingUnavailable, AppNotKnown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product item, PurchaseFailureReason r);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}
	public interface IAppleExtensions
	{
		/// Purchases awaiting a parent's approval (Ask to Buy); none come here.
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public interface IMicrosoftConfiguration
	{
		bool useMockBillingSystem { get; set; }
	}
	public interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}

	public class StandardPurchasingModule
	{
		public FakeStoreUIMode useFakeStoreUIMode { get; set; }

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
		readonly StandInStoreConfiguration configuration = new StandInStoreConfiguration();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>()
		{
			return (T)(object)configuration;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	/// What the game configures; there is no store to use it.
	class StandInStoreConfiguration : IMicrosoftConfiguration, IGooglePlayConfiguration
	{
		public bool useMockBillingSystem { get; set; }
		public void SetPublicKey(string key) { }
	}

	public class ProductDefinition
	{
		public readonly string id;
		public readonly ProductType type;
		public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
	}

	/// Every product lists at 0.99 USD.
	public class ProductMetadata
	{
		public readonly string localizedPriceString = "0.99 USD";
		public readonly string isoCurrencyCode = "USD";
		public readonly decimal localizedPrice = 0.99m;
	}

	public class Product
	{
		public readonly ProductDefinition definition;
		public readonly ProductMetadata metadata;
		public bool availableToPurchase => true;
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public class ProductCollection
	{
		public readonly Product[] all;
		internal ProductCollection(Product[] all) { this.all = all; }
	}

	public class PurchaseEventArgs
	{
		public readonly Product purchasedProduct;
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public static class UnityPurchasing
	{
		/// Answers on a later frame with OnInitialized and the products the builder holds.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> list = new List<Product>();
			foreach (ProductDefinition d in builder.definitions)
			{
				Product p = new Product(d, new ProductMetadata());
				// The store remembers what was bought once and for all.
				if (d.type == ProductType.NonConsumable && StandInBilling.owned.TryGetValue(d.id, out string receipt))
					p.receipt = receipt;
				list.Add(p);
			}
			StandInStoreController controller = new StandInStoreController(listener, list.ToArray());
			Host.Print("Billing: initializing " + list.Count + " products");
			Host.Later(() =>
			{
				Host.Print("Billing: initialized");
				listener.OnInitialized(controller, controller);
			}, 1);
		}
	}

	class StandInStoreController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener listener;
		readonly ProductCollection collection;

		public StandInStoreController(IStoreListener listener, Product[] products)
		{
			this.listener = listener;
			collection = new ProductCollection(products);
		}

		public ProductCollection products { get { return collection; } }

		public T GetExtension<T>() => (T)(object)this;

		public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

		// The game's products come from this store's collection.
		public void InitiatePurchase(Product product)
		{
			string id = product.definition.id;
			bool approved = StandInBilling.TakeApproval(id);
			Host.Print("Billing: purchase of " + id + " started");
			Host.Later(() =>
			{
				if (!approved)
				{
					Host.Print("Billing: purchase of " + id + " failed: PaymentDeclined");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				string[] bought = StandInBilling.MakeReceipt(id);
				product.receipt = bought[1];
				if (product.definition.type == ProductType.NonConsumable)
					StandInBilling.owned[id] = bought[1];
				Host.Print("Billing: purchase of " + id + " paid, transaction " + bought[0]);
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}, 1);
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	/// The namespace the game imports; it calls no receipt validator.
	internal static class NamespacePlaceholder { }
}

namespace StandIn
{
	/// The billing stand-in's own controls, for tests only: nothing in the game or the example calls them.
	public static class StandInBilling
	{
		static readonly List<string> approvals = new List<string>();
		// Non-consumables bought, by id: the receipt, offered again at the next Initialize.
		internal static readonly Dictionary<string, string> owned = new Dictionary<string, string>();
		static int transactions;

		/// The next purchase of productId is paid (once per call).
		public static void ApproveNextPurchase(string productId)
		{
			approvals.Add(productId);
		}

		internal static bool TakeApproval(string productId)
		{
			return approvals.Remove(productId);
		}

		/// Transaction id and the unified receipt: {"Store","TransactionID","Payload"}, Payload a JSON string of
		/// {"json": the purchase data as a JSON string, "signature": ""}.
		internal static string[] MakeReceipt(string productId)
		{
			transactions++;
			string token = "standin-token-" + transactions;
			long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			string json = "{\"orderId\":" + Quote("STANDIN." + transactions) + ",\"productId\":" + Quote(productId)
				+ ",\"purchaseTime\":" + time + ",\"purchaseState\":0,\"purchaseToken\":" + Quote(token) + "}";
			string payload = "{\"json\":" + Quote(json) + ",\"signature\":\"\"}";
			string receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":" + Quote(token) + ",\"Payload\":" + Quote(payload) + "}";
			return new[] { token, receipt };
		}

		static string Quote(string s)
		{
			StringBuilder b = new StringBuilder("\"");
			foreach (char c in s)
			{
				if (c == '"' || c == '\\') b.Append('\\').Append(c);
				else if (c < ' ') b.Append("\\u").Append(((int)c).ToString("x4"));
				else b.Append(c);
			}
			return b.Append('"').ToString();
		}
	}
}
