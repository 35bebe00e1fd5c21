// Stand-in for Unity IAP (UnityEngine.Purchasing, in-app billing): not the billing service and no store; only
// the members the game's scripts call. Initialize answers OnInitialized on a later frame with the products the
// game added. Every purchase answers unpaid (OnPurchaseFailed, PaymentDeclined) on a later frame, never inside
// InitiatePurchase, unless a test approved it beforehand with StandIn.StandInBilling.ApproveNextPurchase(id);
// then ProcessPurchase comes on a later frame with a receipt in the store's unified shape
// {"Store","TransactionID","Payload"}, the Payload holding {"json","signature"} as Purchases reads it; the
// signature is empty, as nothing here can sign. Prints go through Host.Print ("Billing: ...").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using StandIn;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum FakeStoreUIMode { Default, StandardUser }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { ExistingPurchasePending, ProductUnavailable, PaymentDeclined }
	public enum InitializationFailureReason { PurchasingUnavailable, AppNotKnown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product item, PurchaseFailureReason r);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }
	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}
	public interface IAppleExtensions : IStoreExtension
	{
		/// Purchases awaiting a parent's approval (Ask to Buy); none come here.
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public interface IStoreConfiguration { }
	public interface IMicrosoftConfiguration : IStoreConfiguration
	{
		bool useMockBillingSystem { get; set; }
	}
	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public class StandardPurchasingModule
	{
		static StandardPurchasingModule instance;
		public FakeStoreUIMode useFakeStoreUIMode { get; set; }

		public static StandardPurchasingModule Instance()
		{
			return instance ??= new StandardPurchasingModule();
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

		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T)(object)configuration;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.RemoveAll(d => d.id == id);
			definitions.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	/// What the game configures; kept, and used for nothing else.
	class StandInStoreConfiguration : IMicrosoftConfiguration, IGooglePlayConfiguration
	{
		public bool useMockBillingSystem { get; set; }
		public string publicKey;
		public void SetPublicKey(string key) { publicKey = key; }
	}

	public class ProductDefinition
	{
		public readonly string id;
		public readonly ProductType type;
		public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
	}

	public class ProductMetadata
	{
		public readonly string localizedPriceString;
		public readonly string isoCurrencyCode;
		public readonly decimal localizedPrice;

		public ProductMetadata(decimal price, string currency)
		{
			localizedPrice = price;
			isoCurrencyCode = currency;
			localizedPriceString = price.ToString("0.00", CultureInfo.InvariantCulture) + " " + currency;
		}
	}

	public class Product
	{
		public readonly ProductDefinition definition;
		public readonly ProductMetadata metadata;
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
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
				Product p = new Product(d, StandInBilling.MetadataFor(d.id));
				// The store remembers what was bought once and for all.
				if (d.type == ProductType.NonConsumable && StandInBilling.owned.TryGetValue(d.id, out string[] bought))
				{
					p.transactionID = bought[0];
					p.receipt = bought[1];
				}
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
		bool purchaseInProgress;
		Action<Product> deferredListener;

		public StandInStoreController(IStoreListener listener, Product[] products)
		{
			this.listener = listener;
			collection = new ProductCollection(products);
		}

		public ProductCollection products { get { return collection; } }

		public T GetExtension<T>() where T : IStoreExtension
		{
			if (this is T extension)
				return extension;
			throw new NotSupportedException("Billing stand-in: no extension " + typeof(T).Name);
		}

		public void RegisterPurchaseDeferredListener(Action<Product> callback)
		{
			deferredListener = callback;
		}

		public void InitiatePurchase(Product product)
		{
			if (product == null || Array.IndexOf(collection.all, product) < 0)
			{
				Host.Print("Billing: purchase of an unknown product");
				Host.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable), 1);
				return;
			}
			string id = product.definition.id;
			if (purchaseInProgress)
			{
				Host.Print("Billing: purchase of " + id + " refused, another is in progress");
				Host.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending), 1);
				return;
			}
			purchaseInProgress = true;
			bool approved = StandInBilling.TakeApproval(id);
			Host.Print("Billing: purchase of " + id + " started");
			Host.Later(() =>
			{
				purchaseInProgress = false;
				if (!approved)
				{
					Host.Print("Billing: purchase of " + id + " failed: PaymentDeclined");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				string[] bought = StandInBilling.MakeReceipt(id);
				product.transactionID = bought[0];
				product.receipt = bought[1];
				if (product.definition.type == ProductType.NonConsumable)
					StandInBilling.owned[id] = bought;
				Host.Print("Billing: purchase of " + id + " paid, transaction " + bought[0]);
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}, 1);
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	/// The namespace the game imports; it calls no receipt validator. A validator here could only refuse.
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}
}

namespace StandIn
{
	using UnityEngine.Purchasing;

	/// The billing stand-in's own controls, for tests only: nothing in the game or the example calls them.
	public static class StandInBilling
	{
		static readonly List<string> approvals = new List<string>();
		static readonly Dictionary<string, ProductMetadata> prices = new Dictionary<string, ProductMetadata>();
		// Non-consumables bought, by id: transaction id and receipt, offered again at the next Initialize.
		internal static readonly Dictionary<string, string[]> owned = new Dictionary<string, string[]>();
		static int transactions;

		/// The next purchase of productId is paid (once per call).
		public static void ApproveNextPurchase(string productId)
		{
			approvals.Add(productId);
		}

		/// The price the store lists for a product (0.99 USD when not set); read at Initialize.
		public static void SetPrice(string productId, decimal price, string currencyCode = "USD")
		{
			prices[productId] = new ProductMetadata(price, currencyCode);
		}

		/// Forgets approvals, prices and what was bought.
		public static void Reset()
		{
			approvals.Clear();
			prices.Clear();
			owned.Clear();
		}

		internal static bool TakeApproval(string productId)
		{
			return approvals.Remove(productId);
		}

		internal static ProductMetadata MetadataFor(string productId)
		{
			return prices.TryGetValue(productId, out ProductMetadata m) ? m : new ProductMetadata(0.99m, "USD");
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
