/*
 * Collects product definitions from every configured category, initializes Unity IAP once, and
 * routes completed purchases to per-product callbacks. Awake copies the serialized categories into
 * a pending list. Each Register call removes one category, adds its products to the shared
 * ConfigurationBuilder and callback table, and UnityPurchasing.Initialize starts once the list is
 * empty. OnInitialized stores the controller and an id-to-product map, which Purchase and
 * GetProduct rely on. Purchases come back through ProcessPurchase, which validates the receipt
 * before firing callbacks.
 */
using System.Collections.Generic;
using Assets.Scripts.Shop.Items.IAPItems;
using Assets.Scripts.DorlezoPurchasing;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Linq;
using UnityEngine.Purchasing.Security;

namespace NordeVex.InAppPurchase
{
	// only load the products that this category of store fron has
	// and once the category is loaded, check if everything is loaded, then just init iap once
	// and when all published, process the purchase and get any callbacks that were registered
	public class IAPStoreFront : MonoBehaviour, IStoreListener
	{

		public static event Action<Product[]> OnProductsLoaded = delegate { };
		public static event Action<bool> OnDisplayLoading = delegate { };
		public static IAPStoreFront Instance { get; private set; }
		public static bool ProductsLoaded { get; private set; }

		[SerializeField]
		private IAPItemCategory[] categories;

		private IStoreController controller;
		private IExtensionProvider extensions;
		private ConfigurationBuilder builder;
		/// <summary>
		/// Maps a product id to the unlock action run for each validated receipt of that product;
		/// the first callback registered for an id is the one kept.
		/// </summary>
		private Dictionary<string, Action> purchaseCallbacks;
		private List<IAPItemCategory> remainingCategories;
		private Dictionary<string, Product> products;
		/// <summary>
		/// Holds only the completion action of the most recent Purchase call; a later call replaces
		/// it.
		/// </summary>
		private Action onPurchaseComplete;

		protected void Awake()
		{
			Instance = this;
			remainingCategories = categories.ToList();
			purchaseCallbacks = new Dictionary<string, Action>();
			builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			DontDestroyOnLoad(gameObject);
		}


		public void Register(IAPItemCategory category, Dictionary<IAPDefinition, Action> items)
		{
			Debug.Log("registering " + category);
			// Remove fails both for a category already registered and for one not in the
			// serialized array, so either is rejected before any product is added.
			if (!remainingCategories.Remove(category))
			{
				Debug.LogError("Already contains handler for category: " + category);
				return;
			}
			foreach (var item in items)
			{
				var def = item.Key;
				builder.AddProduct(def.ProductId, def.Type);
				try
				{
					purchaseCallbacks.Add(def.ProductId, item.Value);
				}
				catch (ArgumentException)
				{
					Debug.LogError("Already added product: " + def.ProductId);
					continue;
				}
			}
			CheckCategories();
		}

		private void CheckCategories()
		{
			Debug.Log("remaining: " + remainingCategories.Count);
			if (!remainingCategories.Any())
			{
				Debug.Log("initializing IAP");
				// Runs only when the last expected category registers, so initialization happens
				// once with every category's products in the builder.
				UnityPurchasing.Initialize(this, builder);
			}
		}

		public void Purchase(string product, Action onComplete)
		{
			onPurchaseComplete = onComplete;
			// Needs OnInitialized to have run first, since controller is only set there.
			controller.InitiatePurchase(product);
			OnDisplayLoading(true);
		}

		public void RestoreCompletedTransactions()
		{
			// Restored transactions are delivered through ProcessPurchase; this callback only
			// reports whether the restore request succeeded.
			extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
			{
				if (result) Debug.Log("Restore completed!");
				else Debug.LogError("Restore failed!");
			});
		}


		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogError("IAP Init Failed: " + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Debug.Log("Processing purchase: " + e.purchasedProduct);
			OnDisplayLoading(false);
			// Receipts are checked on the device against the Google Play and Apple tangle data and
			// the app's bundle id; a receipt that fails throws IAPSecurityException and unlocks
			// nothing.
			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
			try
			{
				var receipt = validator.Validate(e.purchasedProduct.receipt);
				foreach (var r in receipt)
				{
					ProcessValidated(r);
				}
			}
			catch (IAPSecurityException)
			{
				Debug.Log("Invalid receipt, not unlocking content");
			}
			// The pending completion action runs whether or not the receipt validated.
			if (onPurchaseComplete != null) onPurchaseComplete();

			Time.timeScale = 1;

			// Complete tells Unity IAP the purchase is finished, so it is not delivered again.
			return PurchaseProcessingResult.Complete;
		}

		private void ProcessValidated(IPurchaseReceipt receipt)
		{
			Debug.Log("Valid Receipt: " + receipt.productID + ", " + receipt.purchaseDate + ", " + receipt.transactionID);
			purchaseCallbacks[receipt.productID]();
		}

		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			Debug.LogError("Purchase failed: " + i.definition.id + " reason: " + p);
		}

		public void OnInitialized(IStoreController c, IExtensionProvider e)
		{
			controller = c;
			extensions = e;

			products = new Dictionary<string, Product>();
			foreach (var product in c.products.all)
			{
				products.Add(product.definition.id, product);
			}
			ProductsLoaded = true;

			Debug.Log("Loaded products: " + c.products.all.Length);

			OnProductsLoaded(c.products.all);
		}

		public Product GetProduct(string id)
		{
			Product p;
			products.TryGetValue(id, out p);
			return p;
		}
	}
}
