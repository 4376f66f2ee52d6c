// Stand-in for Xamarin.InAppBilling (Google Play in-app billing): a store that sells only when a test's own call allows it.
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
	public enum InAppBillingErrorType { UnknownError, BillingNotSupported, SubscriptionsNotSupported, VerificationError }

	public delegate void OnConnectedDelegate();
	public delegate void InAppBillingErrorDelegate(InAppBillingErrorType error, string message);
	public delegate void OnProductPurchasedDelegate(int response, Purchase purchase, string purchaseData, string purchaseSignature);
	public delegate void OnProductPurchaseErrorDelegate(int responseCode, string sku);

	public static class ItemType
	{
		public const string InAppPurchase = "inapp";
		public const string Subscription = "subs";
	}

	public class Product
	{
		public Product() { Type = ItemType.InAppPurchase; }
		public string ProductId { get; set; }
		public string Type { get; set; }
		public string Price { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
	}

	public class Purchase
	{
		internal string OrderId;
		internal long PurchaseTime;
		public string ProductId { get; internal set; }
		/// <summary>0 purchased, 1 canceled, 2 refunded.</summary>
		public int PurchaseState { get; internal set; }
		internal string ItemType;

		internal string ToJson()
		{
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "orderId", OrderId }, { "productId", ProductId }, { "purchaseTime", PurchaseTime }, { "purchaseState", PurchaseState } });
		}

		internal static Purchase FromJson(string json)
		{
			try
			{
				using (var doc = JsonDocument.Parse(json))
				{
					var r = doc.RootElement;
					return new Purchase { OrderId = r.GetProperty("orderId").GetString(), ProductId = r.GetProperty("productId").GetString(), PurchaseTime = r.GetProperty("purchaseTime").GetInt64(), PurchaseState = r.GetProperty("purchaseState").GetInt32() };
				}
			}
			catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is FormatException) { return null; }
		}
	}

	/// <summary>
	/// The stand-in store. Its catalog is the products a test adds to Products plus those listed in
	/// the data folder's billing/products.json (a JSON array of {productId, price, title, description,
	/// type}). A purchase goes through only while a test has set AcceptPurchases; the purchases made
	/// are kept in memory for the run.
	/// </summary>
	public static class StandInStore
	{
		// Google Play's response codes.
		internal const int Ok = 0, UserCanceled = 1, BillingUnavailable = 3, ItemUnavailable = 4, Error = 6, ItemAlreadyOwned = 7;

		static readonly object _lock = new object();
		static readonly List<Purchase> _purchases = new List<Purchase>();
		static int _orders;

		public static readonly List<Product> Products = new List<Product>();
		public static bool AcceptPurchases;

		public static IList<Purchase> Purchases { get { lock (_lock) return _purchases.ToList(); } }

		public static string CatalogFile { get { return Device.DataDir == null ? null : Path.Combine(Device.DataDir, "billing", "products.json"); } }

		public static void Reset()
		{
			lock (_lock)
			{
				Products.Clear();
				_purchases.Clear();
				AcceptPurchases = false;
			}
		}

		internal static List<Product> Catalog()
		{
			var all = new List<Product>();
			lock (_lock) all.AddRange(Products);
			var file = CatalogFile;
			if (file == null || !File.Exists(file)) return all;
			using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
				foreach (var e in doc.RootElement.EnumerateArray())
				{
					Func<string, string> text = name => { JsonElement v; return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null; };
					all.Add(new Product { ProductId = text("productId"), Price = text("price") ?? string.Empty, Title = text("title") ?? string.Empty, Description = text("description") ?? string.Empty, Type = text("type") ?? ItemType.InAppPurchase });
				}
			return all;
		}

		internal static Product Find(string sku, string itemType)
		{
			try { return Catalog().FirstOrDefault(p => p.ProductId == sku && p.Type == itemType); }
			catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is IOException) { return null; }
		}

		internal static List<Purchase> Owned(string itemType)
		{
			lock (_lock) return _purchases.Where(p => p.ItemType == itemType).ToList();
		}

		/// <summary>The store's answer to a request to buy: a response code, and the purchase when it is Ok.</summary>
		internal static int Buy(string sku, string itemType, bool record, out Purchase purchase)
		{
			purchase = null;
			if (Find(sku, itemType) == null) return ItemUnavailable;
			lock (_lock)
			{
				if (_purchases.Any(p => p.ProductId == sku && p.PurchaseState == 0)) return ItemAlreadyOwned;
				if (!AcceptPurchases) return BillingUnavailable;
				if (!record) return Ok;
				purchase = new Purchase { OrderId = "stand-in." + (++_orders), ProductId = sku, PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), PurchaseState = 0, ItemType = itemType };
				_purchases.Add(purchase);
				return Ok;
			}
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
		readonly Activity _activity;
		int _generation;

		public InAppBillingServiceConnection(Activity activity, string publicKey)
		{
			// The key checks the store's signatures; nothing signs the stand-in's purchases.
			_activity = activity;
		}

		public IInAppBillingHandler BillingHandler { get; private set; }

		public event OnConnectedDelegate OnConnected;
		// The stand-in service always binds, so this is not raised.
		public event InAppBillingErrorDelegate OnInAppBillingError;

		/// <summary>Binds to the store; the service answers later, on the main thread.</summary>
		public void Connect()
		{
			int generation = ++_generation;
			Looper.Main.Post(() =>
			{
				if (generation != _generation) return;
				BillingHandler = new InAppBillingHandler(_activity);
				if (OnConnected != null) OnConnected();
			}, 0);
		}

		public void Disconnect()
		{
			_generation++;
			BillingHandler = null;
		}
	}

	sealed class InAppBillingHandler : IInAppBillingHandler
	{
		internal const int PurchaseRequestCode = 1001;
		internal const string ResponseCode = "RESPONSE_CODE", PurchaseData = "INAPP_PURCHASE_DATA", DataSignature = "INAPP_DATA_SIGNATURE";
		internal const string ExtraSku = "stand-in.sku", ExtraItemType = "stand-in.itemType";

		readonly Activity _activity;
		string _pendingSku;

		public InAppBillingHandler(Activity activity) { _activity = activity; }

		public event OnProductPurchasedDelegate OnProductPurchased;
		public event OnProductPurchaseErrorDelegate OnProductPurchasedError;

		public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
		{
			try
			{
				IList<Product> found = StandInStore.Catalog().Where(p => skuList.Contains(p.ProductId) && p.Type == itemType).ToList();
				return Task.FromResult(found);
			}
			catch (Exception e) { return Task.FromException<IList<Product>>(e); }
		}

		public IList<Purchase> GetPurchases(string itemType) { return StandInStore.Owned(itemType); }

		/// <summary>
		/// Asks the store for the product's buy screen. A store that will not sell answers with its
		/// response code through OnProductPurchasedError; the buy screen's answer comes back to the
		/// activity's OnActivityResult, which hands it to HandleActivityResult.
		/// </summary>
		public void BuyProduct(Product product)
		{
			var sku = product.ProductId;
			var itemType = product.Type;
			Purchase none;
			int response = StandInStore.Buy(sku, itemType, false, out none);
			if (response != StandInStore.Ok)
			{
				Looper.Main.Post(() => PurchaseError(response, sku), 0);
				return;
			}
			_pendingSku = sku;
			var intent = new Intent(_activity, typeof(PurchaseScreen));
			intent.PutExtra(ExtraSku, sku);
			intent.PutExtra(ExtraItemType, itemType);
			_activity.StartActivityForResult(intent, PurchaseRequestCode);
		}

		public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode != PurchaseRequestCode) return;
			var sku = _pendingSku;
			_pendingSku = null;
			if (resultCode != Result.Ok || data == null)
			{
				PurchaseError(StandInStore.UserCanceled, sku);
				return;
			}
			int response = data.GetIntExtra(ResponseCode, StandInStore.Error);
			var json = data.GetStringExtra(PurchaseData);
			var purchase = response == StandInStore.Ok && json != null ? Purchase.FromJson(json) : null;
			if (purchase == null)
			{
				PurchaseError(response == StandInStore.Ok ? StandInStore.Error : response, sku);
				return;
			}
			if (OnProductPurchased != null) OnProductPurchased(response, purchase, json, data.GetStringExtra(DataSignature));
		}

		void PurchaseError(int response, string sku)
		{
			if (OnProductPurchasedError != null) OnProductPurchasedError(response, sku);
		}
	}

	/// <summary>The store's buy screen: records the purchase (when the store sells) and returns at once.</summary>
	sealed class PurchaseScreen : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Title = "Google Play";
			Purchase purchase;
			int response = StandInStore.Buy(Intent.GetStringExtra(InAppBillingHandler.ExtraSku), Intent.GetStringExtra(InAppBillingHandler.ExtraItemType), true, out purchase);
			var result = new Intent();
			result.PutExtra(InAppBillingHandler.ResponseCode, response);
			if (purchase != null)
			{
				result.PutExtra(InAppBillingHandler.PurchaseData, purchase.ToJson());
				// Nothing signs the stand-in's purchases.
				result.PutExtra(InAppBillingHandler.DataSignature, string.Empty);
			}
			SetResult(Result.Ok, result);
			// Closed from the queue, as a screen that was shown, so the caller resumes in order.
			new Handler().Post(Finish);
		}
	}
}
