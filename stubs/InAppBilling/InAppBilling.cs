// Stand-in for Xamarin.InAppBilling (in-app billing): a store that sells only when a test's own call allows it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;

namespace Xamarin.InAppBilling
{
	public enum InAppBillingErrorType { UnknownError, BillingNotSupported }

	public delegate void OnConnectedDelegate();
	public delegate void InAppBillingErrorDelegate(InAppBillingErrorType error, string message);
	public delegate void OnProductPurchasedDelegate(int response, Purchase purchase, string purchaseData, string purchaseSignature);
	public delegate void OnProductPurchaseErrorDelegate(int responseCode, string sku);

	public static class ItemType
	{
		public const string InAppPurchase = "inapp";
	}

	public class Product
	{
		public string ProductId { get; set; }
		public string Price { get; set; }
		public string Title { get; set; }
	}

	public class Purchase
	{
		public string ProductId { get; internal set; }
		/// <summary>0 purchased, 1 canceled, 2 refunded.</summary>
		public int PurchaseState { get; internal set; }
	}

	/// <summary>
	/// The stand-in store. Its catalog is the products listed in the data folder's
	/// billing/products.json (a JSON array of {productId, price, title}). A purchase goes through only
	/// while a test has set AcceptPurchases; the purchases made are kept in memory for the run.
	/// </summary>
	public static class StandInStore
	{
		// The store's response codes.
		internal const int Ok = 0, BillingUnavailable = 3, ItemUnavailable = 4, ItemAlreadyOwned = 7;

		static readonly List<Purchase> _purchases = new List<Purchase>();

		public static bool AcceptPurchases;

		public static void Reset()
		{
			_purchases.Clear();
			AcceptPurchases = false;
		}

		internal static List<Product> Catalog()
		{
			var all = new List<Product>();
			var file = Path.Combine(Device.DataDir, "billing", "products.json");
			if (!File.Exists(file)) return all;
			using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
				foreach (var e in doc.RootElement.EnumerateArray())
				{
					Func<string, string> text = name => { JsonElement v; return e.TryGetProperty(name, out v) ? v.GetString() : string.Empty; };
					all.Add(new Product { ProductId = text("productId"), Price = text("price"), Title = text("title") });
				}
			return all;
		}

		internal static List<Purchase> Owned() { return _purchases.ToList(); }

		/// <summary>The store's answer to a request to buy: a response code, and the purchase when it is Ok.</summary>
		internal static int Buy(string sku, out Purchase purchase)
		{
			purchase = null;
			if (!Catalog().Any(p => p.ProductId == sku)) return ItemUnavailable;
			if (_purchases.Any(p => p.ProductId == sku && p.PurchaseState == 0)) return ItemAlreadyOwned;
			if (!AcceptPurchases) return BillingUnavailable;
			purchase = new Purchase { ProductId = sku, PurchaseState = 0 };
			_purchases.Add(purchase);
			return Ok;
		}
	}

	public interface IInAppBillingHandler
	{
		event OnProductPurchasedDelegate OnProductPurchased;
		event OnProductPurchaseErrorDelegate OnProductPurchasedError;
		Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType);
		void BuyProduct(Product product);
		IList<Purchase> GetPurchases(string itemType);
		void HandleActivityResult(int requestCode, Result resultCode, Intent data);
	}

	public class InAppBillingServiceConnection : Java.Lang.Object
	{
		public InAppBillingServiceConnection(Activity activity, string publicKey) { }

		public IInAppBillingHandler BillingHandler { get; private set; }

		public event OnConnectedDelegate OnConnected;
		// The stand-in service always binds, so this is not raised.
		public event InAppBillingErrorDelegate OnInAppBillingError;

		/// <summary>Binds to the store; the service answers later, on the main thread.</summary>
		public void Connect()
		{
			Looper.Main.Post(() =>
			{
				BillingHandler = new InAppBillingHandler();
				if (OnConnected != null) OnConnected();
			}, 0);
		}

		public void Disconnect() { BillingHandler = null; }
	}

	sealed class InAppBillingHandler : IInAppBillingHandler
	{
		public event OnProductPurchasedDelegate OnProductPurchased;
		public event OnProductPurchaseErrorDelegate OnProductPurchasedError;

		public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
		{
			IList<Product> found = StandInStore.Catalog().Where(p => skuList.Contains(p.ProductId)).ToList();
			return Task.FromResult(found);
		}

		public IList<Purchase> GetPurchases(string itemType) { return StandInStore.Owned(); }

		/// <summary>The store answers on the main thread: the purchase, or its response code as an error.</summary>
		public void BuyProduct(Product product)
		{
			Purchase purchase;
			int response = StandInStore.Buy(product.ProductId, out purchase);
			Looper.Main.Post(() =>
			{
				if (purchase != null && OnProductPurchased != null) OnProductPurchased(response, purchase, string.Empty, string.Empty);
				else if (purchase == null && OnProductPurchasedError != null) OnProductPurchasedError(response, product.ProductId);
			}, 0);
		}

		/// <summary>The stand-in store shows no screen of its own, so no result comes back to it.</summary>
		public void HandleActivityResult(int requestCode, Result resultCode, Intent data) { }
	}
}
