// Stand-in for Unity IAP (UnityEngine.Purchasing): the listener, controller and extension interfaces and
// the product and purchase types. Billing is not rebuilt; Product and PurchaseEventArgs have public
// constructors so that a test can play a purchase through IStoreListener.ProcessPurchase or OnPurchaseFailed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        UserCancelled,
        DuplicateTransaction,
        Unknown
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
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
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString;

        public ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;

        // A non-consumable product, on sale, whose store id is its own id.
        public Product(string id, string localizedPriceString = "")
        {
            definition = new ProductDefinition(id, id, ProductType.NonConsumable);
            metadata = new ProductMetadata(localizedPriceString);
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> all;

        public ProductCollection(params Product[] products)
        {
            all = new List<Product>(products);
        }

        // The product with that id, or null.
        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }
}
