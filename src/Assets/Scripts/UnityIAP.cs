using UnityEngine;
using UnityEngine.Purchasing;

// Deriving from IStoreListener enables it to receive messages from Unity Purchasing.
public class UnityIAP : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Both stay null until OnInitialized runs; Buy and RestorePurchase use them.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;

    public const string PRODUCT_NOADS = "sheep_noads";

    private void Start()
    {
        Debug.Log("UnityIAP.Init()");
        // ======= Unity IAP Start =======

        var builder = ConfigurationBuilder.Instance(UnityEngine.Purchasing.StandardPurchasingModule.Instance());
        var catalog = ProductCatalog.LoadDefaultCatalog();

        // we have it setup to use the Product Catalog

        IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, catalog);
        // Initialization is asynchronous; its result arrives through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder); // Add our purchasing manager and initialize it to connect to Unity Purchasing

        // Keeps this listener alive across scene loads so store callbacks still reach it.
        DontDestroyOnLoad(this.gameObject); // Make sure this is loaded on all levels

        // ======= Unity IAP End =======
    }

    // Called when the controller is done loading.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("UnityIAP.OnInitialized(...)");
        this.controller = controller;
        this.extensions = extensions;
    }

    // Called when Unity IAP encounters an unrecoverable initialization error.
    //
    // Note that this will not be called if Internet is unavailable; Unity IAP
    // will attempt initialization until it becomes available.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("UnityIAP.OnInitializeFailed(" + error + ")");
    }

    public void Buy(string productId)
    {
        Debug.Log("UnityIAP.BuyClicked(" + productId + ")");
        controller.InitiatePurchase(productId);
    }

    // Owned products come back through ProcessPurchase
    public void RestorePurchase()
    {
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("UnityIAP.RestorePurchase(" + result + ")"));
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        if (r == PurchaseFailureReason.DuplicateTransaction) // Catch if a user already has something
        {
            // A store that reports the item as already bought still gets the no-ads reward.
            HandleFinishedPurchase(item.definition.id);
        }

        Debug.Log("UnityIAP.OnPurchaseFailed(" + item + ", " + r + ")");
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // A product has been purchased by this user.
        string purchasedItem = e.purchasedProduct.definition.id;
        HandleFinishedPurchase(purchasedItem);

        // Complete tells Unity IAP the purchase is finished and won't be delivered again, so the
        // grant must already have happened.
        return PurchaseProcessingResult.Complete; // Return complete so nothing happens
    }

    private void HandleFinishedPurchase (string purchasedItem)
    {
        // Only the no-ads product has any effect; other ids are ignored.
        if (purchasedItem == UnityIAP.PRODUCT_NOADS)
        {
            // The flag is saved first, so it persists even in scenes without the button or the ad
            // manager.
            PlayerPrefs.SetInt("NoAds", 1);
            // Each lookup is checked because GameObject.Find returns null when no active object
            // has that name.
            if (GameObject.Find("Button No Ads"))
                GameObject.Find("Button No Ads").SetActive(false);

            if (GameObject.Find("Unity Ad Manager"))
                GameObject.Find("Unity Ad Manager").GetComponent<UnityBannerAd>().HideBanner();
            Debug.Log("IAPLog: NoAds Purchased successfully");
        }
    }
}
