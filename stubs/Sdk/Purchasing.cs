// Stand-in for Unity IAP, UnityEngine.Purchasing (a billing service, not rebuilt). Initialize
// builds the products named by the builder and hands the listener a controller. It answers
// UNPAID: every purchase ends in OnPurchaseFailed. Only a test's own call to
// UnityPurchasing.PayNextPurchase() makes the next purchase pay; the host never sets it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RegisterPurchaseDeferredListener(Action<Product> callback); }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool payNext;
        static int transactions;

        /// <summary>For tests only: the next purchase pays.</summary>
        public static void PayNextPurchase() { payNext = true; }

        internal static void Reset() { payNext = false; transactions = 0; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Metadata is made up, not fetched from a store. Every product costs 0.99 USD, and its
            // title is the last dot-separated part of its id plus the product name, so com.x.coins
            // gives "coins (Platformer)".
            Store store = new Store(listener, builder.products.Select(d => new Product
            {
                definition = d,
                availableToPurchase = true,
                metadata = new ProductMetadata
                {
                    localizedTitle = string.Format("{0} ({1})", d.id.Split('.').Last(), Application.productName),
                    localizedPrice = 0.99m,
                    localizedPriceString = "$0.99",
                    isoCurrencyCode = "USD"
                }
            }).ToArray());
            Engine.Log("Store initialized with " + store.products.all.Length + " products");
            // OnInitialized runs before Initialize returns, while Unity IAP answers later.
            listener.OnInitialized(store, store);
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            Action<Product> deferred;

            public Store(IStoreListener listener, Product[] products)
            {
                this.listener = listener;
                this.products = new ProductCollection { all = products };
            }

            public ProductCollection products { get; private set; }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            /// <summary>
            /// The callback is kept but never called, because no purchase is ever deferred here.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { deferred = callback; }

            public void InitiatePurchase(Product product)
            {
                if (!payNext)
                {
                    Engine.Log("Store purchase of " + product.definition.id + " failed: not paid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                payNext = false;
                product.transactionID = "T" + (++transactions);
                product.receipt = string.Format("{{\"Store\":\"stand-in\",\"TransactionID\":\"{0}\",\"Payload\":\"{1}\"}}", product.transactionID, product.definition.id);
                Engine.Log("Store purchase of " + product.definition.id + " paid, transaction " + product.transactionID);
                // The result ProcessPurchase returns is ignored, so Pending never holds a purchase
                // open as it does in Unity IAP.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
        }
    }
}
