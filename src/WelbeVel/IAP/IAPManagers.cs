using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using WelbeVel.Menus;
using WelbeVel;

namespace WelbeVel.IAP
{
    #pragma warning disable 0618 //disable legacy of UnityEngine.Purchasing
    /// <summary>
    /// Singleton that bridges Unity IAP callbacks to UnityEvents configured per product.
    /// </summary>
    public class vg_IAPManagers : Singleton<vg_IAPManagers>, IStoreListener
    {
        /// <summary>
        /// These are static, so a connection made by one instance is reused. Start skips
        /// initialization when the controller is already set.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        [Serializable]
        public class IAPProduct
        {
            public ProductType productType;
            public string productID;
            public float price;
			public string readableName = "Money pack";

        }
        /// <summary>
        /// Products must be listed before Start. Entries added later are not registered with the
        /// store.
        /// </summary>
        public List<IAPProduct> products = new List<IAPProduct>();

        public bool showDebugLog = true;

        [Serializable]
        public class OnProductPurchaseEvent : UnityEvent<IAPProduct> { }

        public OnProductPurchaseEvent onPurchase = new OnProductPurchaseEvent();

        [Serializable]
        public class OnFailPurchaseProductEvent : UnityEvent<string, IAPProduct> { }

        public OnFailPurchaseProductEvent onFailPurchase = new OnFailPurchaseProductEvent();

        [Serializable]
        public class onUnrecognizedPurchaseEvent : UnityEvent<string, string> { }

        public onUnrecognizedPurchaseEvent onUnrecognizedPurchase = new onUnrecognizedPurchaseEvent();

        [Serializable]
        public class onInitializeFailEvent : UnityEvent<string> { }

        public onInitializeFailEvent onInitializeFail = new onInitializeFailEvent();
	 
        protected virtual void Start()
        {
            // If we haven't set up the Unity Purchasing reference
			if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
        }

        /// <summary>
        /// Both references are set together in OnInitialized. Until then every purchase reports
        /// "FAIL. To initialize."
        /// </summary>
        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        private void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            foreach (IAPProduct product in products)
            {
                // The same ID is registered for the Apple App Store and Google Play, so both
                // stores must use identical product IDs.
                IDs productIds = new IDs();
                productIds.Add(product.productID, AppleAppStore.Name);
                productIds.Add(product.productID, GooglePlay.Name);
                builder.AddProduct(product.productID, product.productType, productIds);
            }
            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyProduct(string productID)
        {
            BuyProduct(products.FindIndex(p => p.productID == productID));
        }
        public void BuyProduct(int index)
        {
            BuyProduct(products[index]);
        }

        public void BuyProduct(IAPProduct iapProduct)
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            Product product = IsInitialized() ? m_StoreController.products.WithID(iapProduct.productID) : null;

            // Exceptions from starting a purchase are reported through FailPurchaseProduct rather
            // than thrown to the caller.
            try
            {
                // If Purchasing has been initialized ...
                if (IsInitialized())
                {
                    // ... look up the Product reference with the general product identifier and the Purchasing 
                    // system's products collection.
                    // If the look up found a product for this device's store and that product is ready to be sold ... 
                    if (product != null && product.availableToPurchase)
                    {
                        //... buy the product
                        m_StoreController.InitiatePurchase(product);
                    }
                    else
                    {
                        // ... report the product look-up failure situation  
                        FailPurchaseProduct("FAIL. Not purchasing product, either is not found or is not available for purchase", iapProduct);
                    }
                }
                else
                {
                    FailPurchaseProduct("FAIL. To initialize.", iapProduct);
                }
            }
            catch (Exception e)
            {
                FailPurchaseProduct("FAIL. Exception during purchase" + e, iapProduct);
            }
        }

        /// <summary>
        /// Call when product was purchased
        /// </summary>
        protected virtual void ProductPurchase(IAPProduct product)
        {
            if (showDebugLog)
            {
                Debug.Log("-------- Purchasing product: " + product.productID + " --------");
            }

            if (onPurchase != null)
            {
                onPurchase.Invoke(product);
            }
            
        }

        protected virtual void FailPurchaseProduct(string errorMessage, IAPProduct product)
        {
            if (showDebugLog)
            {
                Debug.Log("--- FailPurchaseProduct:" + errorMessage + " product: " + product.productID + " --------");
            }

            if (onFailPurchase != null)
            {
                onFailPurchase.Invoke(errorMessage, product);
            }
        }

        protected virtual void UnrecognizedPurchaseProduct(string errorMessage, string productID)
        {
            if (showDebugLog)
            {
                Debug.Log("--- UnrecognizedPurchaseProduct:" + errorMessage + " product: " + productID + " --------");
            }

            if (onUnrecognizedPurchase != null)
            {
                onUnrecognizedPurchase.Invoke(errorMessage, productID);
            }
        }

        public virtual void InitializeFail(string errorMessage)
        {
            if (showDebugLog)
            {
                Debug.Log("Initialize Failed, FailureReason:" + errorMessage);
            }

            if (onInitializeFail != null)
            {
                onInitializeFail.Invoke(errorMessage);
            }
        }
        /// <summary>
        /// Called when a purchase completes.
        /// May be called at any time after OnInitialized().
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Matching is by productID against the store definition ID.
            IAPProduct product = products.Find(p => p.productID == args.purchasedProduct.definition.id);

            if (product != null)
            {
                ProductPurchase(product);
            }
            else
            {
                // Complete is returned for unrecognized products too, so the store does not
                // redeliver them.
                UnrecognizedPurchaseProduct("ProcessPurchase: FAIL. Unrecognized product:", args.purchasedProduct.definition.id);
            }
            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Called when a purchase fails.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
    
            IAPProduct IAPfailProduct = products.Find(p => p.productID == product.definition.id);

            // IAPfailProduct is null when the failed product is not in products.
            FailPurchaseProduct("Fail to purchase product. PurchaseFailureReason:" + failureReason, IAPfailProduct);
        }
	
        /// <summary>
        /// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        /// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        /// </summary>
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        // Unity IAP methods

        /// <summary>
        ///  Called when Unity IAP is ready to make purchases.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            if (showDebugLog)
            {
                // No event is raised on success. Callers learn of readiness only through
                // IsInitialized.
                Debug.Log("OnInitialized: PASS");
            }

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            InitializeFail(error.ToString());
        }
	}
#pragma warning restore 0618
}

#pragma warning disable 0618 //disable legacy of UnityEngine.Purchasing
/// <summary>
/// Game-specific manager. It shows failures in a message menu, and any successful purchase turns
/// ads off.
/// </summary>
public class IAPManagers : WelbeVel.IAP.vg_IAPManagers
{
	[MenuName]
	public int failPurchaseMenu;

	protected override void FailPurchaseProduct(string errorMessage, IAPProduct product)
	{
		// The base runs first so logging and onFailPurchase happen before the menu opens.
		base.FailPurchaseProduct(errorMessage, product);
		MessageMenu messageMenu = MenuManager.instance.OpenMenu(failPurchaseMenu, false, true).menu.GetComponent<MessageMenu>();
		messageMenu.text.text = errorMessage;
	}

	protected override void ProductPurchase(IAPProduct product)
	{
		base.ProductPurchase(product);
		// Every recognized product sets noAds, including coin and money packs.
		GameData.instance.noAds = true;
		LoadingScreen.instance.EnableAd = false;
		// A rate-me prompt appears after each successful purchase.
		MenuManager.instance.MessageBox("Do you like to rate this game", MessageType.RateMe, null, null);
		// noAds has no persisting setter, so Save is required to keep it across launches.
		GameData.instance.Save();
	}
}
#pragma warning restore 0618
