/*
 * Connects to Unity IAP, offers three non-consumable products and applies each one when the store
 * reports it bought. Start begins initialization once. The controller and extension provider
 * arrive later in OnInitialized and are stored in static fields, so buy, restore and price calls
 * first check IsInitialized. ProcessPurchase grants a product by raising DISABLE_ADS or unlocking
 * a character through CharacterMenuManager. OnPurchaseFailed makes the same grants when the store
 * reports a duplicate transaction.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Initiating IAP");

        // The store fields are static, so a later instance skips initializing once one has
        // succeeded.
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }
    public void InitializePurchasing()
    {
        // Calls made after a successful initialization return here without rebuilding the catalog.
        if (IsInitialized())
        {
            return;
        }

        // These ids must match the ids set up in the stores, since purchases, grants and price
        // lookups all find products by these strings.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(removeAdsID, ProductType.NonConsumable);
        builder.AddProduct(theDonaldID, ProductType.NonConsumable);
        builder.AddProduct(theKimID, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Both values are set together in OnInitialized, so they stay null until the store reports
        // success.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void RemoveAds()
    {
        BuyProductID(removeAdsID);
    }
    public void BuyDonald()
    {
        BuyProductID(theDonaldID);
    }
    public void BuyKim()
    {
        BuyProductID(theKimID);
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // A product that is missing or unavailable only logs. The caller gets no result back;
            // the outcome arrives later through ProcessPurchase or OnPurchaseFailed.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is offered only on iOS and macOS players. With Unity IAP, restored Apple
        // transactions are delivered again through ProcessPurchase, so this callback only logs the
        // overall result.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Each recognized id triggers its own grant; an unknown id is logged and still reported as
        // complete.
        if (String.Equals(args.purchasedProduct.definition.id, removeAdsID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            EventManager.TriggerEvent(Events.DISABLE_ADS, new Model());
        }
        else if (String.Equals(args.purchasedProduct.definition.id, theDonaldID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            CharacterMenuManager.instance.UnlockDonald();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, theKimID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            CharacterMenuManager.instance.UnlockKim();
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Returning Complete tells Unity IAP the purchase is finished and need not be delivered
        // again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A DuplicateTransaction failure is treated as proof that the product is already owned, so
        // the matching grant runs just as in ProcessPurchase. The log line below runs for every
        // failure.
        if (String.Equals(product.definition.id, removeAdsID) && failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            EventManager.TriggerEvent(Events.DISABLE_ADS, new Model());
        } else if (String.Equals(product.definition.id, theKimID) && failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            CharacterMenuManager.instance.UnlockKim();
        }
        else if (String.Equals(product.definition.id, theDonaldID) && failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            CharacterMenuManager.instance.UnlockDonald();
        }

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public string GetDonaldPrice()
    {
        if(IsInitialized())
        {
            // Once initialized, returns the store's localized price. Before that, a fixed fallback
            // string is returned so the UI still has text to show.
            return m_StoreController.products.WithID(theDonaldID).metadata.localizedPriceString;
        } else
        {
            Debug.Log("Couldn't get the price from server");
            return "$1.49";
        }
    }

    /// <summary>
    /// Public and static, so every instance and any other class share the same ids.
    /// </summary>
    public static string removeAdsID = "removeads";
    public static string theDonaldID = "thedonald";
    public static string theKimID = "thekim";

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
}
