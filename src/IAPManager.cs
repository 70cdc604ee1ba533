/*
 * Sells gem packs, two sale-off offers and ad removal through Unity IAP, and applies each purchase
 * to the saved game state. Start initializes the store when the static controller is still null;
 * OnInitialized fills the static references that IsInitialized checks before any buy or restore.
 * Each Buy method starts the CheckInterNet coroutine, which calls BuyProductID only if a test web
 * request returned no error. Unity IAP then calls ProcessPurchase, which matches the product id
 * and adds gems or sets the ad-removal flag in PlayerPrefs. It also updates TopBgMenuController
 * and the missions, and reports gem amounts to GooglePlayServiceController achievements.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using UnityEngine.UI;
using System.Collections;

public class IAPManager : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// These are static, so a later IAPManager, for example in a reloaded scene, sees the existing
	/// store and Start skips initialization.
	/// </summary>
	private static IStoreController m_StoreController;       
    private static IExtensionProvider m_StoreExtensionProvider; 

    /// <summary>
    /// ProcessPurchase compares these product ids ordinally, so an id differing only in case will
    /// not match.
    /// </summary>
    public static string PRODUCT_100_GEMS = "diceempire_0.99"; 
    public static string PRODUCT_220_GEMS = "diceempire_1.99";
	public static string PRODUCT_550_GEMS = "diceempire_4.99";
	public static string PRODUCT_1250_GEMS = "diceempire_9.99";
	public static string PRODUCT_2750_GEMS = "diceempire_19.99";
    /// <summary>
    /// Registered as NonConsumable in InitializePurchasing, so the store treats it as owned
    /// permanently rather than used up.
    /// </summary>
    public static string REMOVE_ADS = "diceempire_removeads";
    public static string PRODUCT_SALEOFF = "diceempire_saleof";
    public static string PRODUCT_SALEOFF1 = "diceempire_saleof1";
   
    public GameObject objBtnRemoveAds;
	public PopUpSpecialOffer popUpSpecialOffer;
	/// <summary>
	/// Plays NoInternet when the connectivity request in CheckInterNet reports an error.
	/// </summary>
	public Animation animInternet;

    void Start () {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() 
    {
        // Prevents registering the catalogue again once OnInitialized has stored the controller.
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        //Add Consumables
        builder.AddProduct(PRODUCT_100_GEMS, ProductType.Consumable); 
        builder.AddProduct(PRODUCT_220_GEMS, ProductType.Consumable);
        builder.AddProduct(PRODUCT_550_GEMS, ProductType.Consumable);
        builder.AddProduct(PRODUCT_1250_GEMS, ProductType.Consumable);
        builder.AddProduct(PRODUCT_2750_GEMS, ProductType.Consumable);
        builder.AddProduct(PRODUCT_SALEOFF, ProductType.Consumable);
        builder.AddProduct(PRODUCT_SALEOFF1, ProductType.Consumable);

        builder.AddProduct(REMOVE_ADS, ProductType.NonConsumable);

        // Initialization is asynchronous; the result arrives later in OnInitialized or
        // OnInitializeFailed, and BuyProductID ignores purchases attempted before then.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // OnInitialized sets both references together, so this is true only after it has run.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Each public Buy method only chooses a product id; all of them share the same connectivity
    /// check and purchase path.
    /// </summary>
    public void BuySaleOffCharacter()
	{
		StartCoroutine (CheckInterNet(PRODUCT_SALEOFF));
    }
	public void BuySaleOffCharacter1()
	{
		StartCoroutine (CheckInterNet (PRODUCT_SALEOFF1));
	}
    public void Buy100Gems()
    {
        StartCoroutine(CheckInterNet(PRODUCT_100_GEMS));
    }
    public void Buy220Gems()
    {
        StartCoroutine(CheckInterNet(PRODUCT_220_GEMS));
    }
	public void Buy550Gems()
	{
		StartCoroutine (CheckInterNet (PRODUCT_550_GEMS));
    }
	public void Buy1250Gems()
	{
		StartCoroutine (CheckInterNet (PRODUCT_1250_GEMS));
    }
	public void Buy2750Gems()
	{
		StartCoroutine (CheckInterNet (PRODUCT_2750_GEMS));
	}
    public void BuyRemoveAds()
    {
        StartCoroutine(CheckInterNet(REMOVE_ADS));
    }
    IEnumerator CheckInterNet(string idBuyGems)
    {
        // Any response without an error counts as online; the page content itself is never read.
        WWW www = new WWW("http://google.com");

        // Yielding the WWW suspends the coroutine until the request finishes or fails.
        yield return www;

        if (www.error != null)
        {
			animInternet.Play ("NoInternet");
        }
        else
        {			
            BuyProductID(idBuyGems);
        }
    }

    /// <summary>
    /// Does nothing if the store is not ready, the id is unknown or the product is not purchasable
    /// right now. A purchase that does start reports back through ProcessPurchase or
    /// OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId){
        if (IsInitialized ()) {
			Product product = m_StoreController.products.WithID (productId);
			if (product != null && product.availableToPurchase) {
				m_StoreController.InitiatePurchase (product);
			} else {
			}
		} else {
		}
	}

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            return;
        }

        // Restoring is requested only on iPhone and macOS players; on other platforms the method
        // returns without any action.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
            });
        }
        else
        {
        }
    }




    /// <summary>
    /// Unity IAP calls this once the catalogue is ready. Storing both references makes
    /// IsInitialized true.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error) 
    {
    }


    /// <summary>
    /// Returns Complete for every id, including unknown ones. This marks the transaction finished,
    /// so a consumable pack can be bought again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
    { 
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_100_GEMS, StringComparison.Ordinal))
        { 
			GoogleAnalyticsManager.THIS.LogEventMoreParameter ("Inapp","Buy gems","Buy gems",100);
			// Each gem branch runs in the same order: analytics, achievement progress for the pack
			// size, then the saved total is raised and flushed before the top bar and the missions
			// are updated.
			GooglePlayServiceController.THIS.CheckAchievementOwnedGems(100f);
			int numberGems = PlayerPrefs.GetInt ("YourGems")+100;
            PlayerPrefs.SetInt("YourGems", numberGems);
            PlayerPrefs.Save();
			TopBgMenuController.THIS.txtNumberGems.text = numberGems.ToString();
			TopBgMenuController.THIS.animGems.Play ("AddMore");
			// Reads the mission numbers stored under keys Mission0 to Mission2. Each number is
			// passed with the pack size to TopBgMenuController.CheckMissionCollectGems.
			for (int i = 0; i < 3; i++) {
				int numberMission = PlayerPrefs.GetInt ("Mission" + i);
				TopBgMenuController.THIS.CheckMissionCollectGems (numberMission, 100);
			}
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_220_GEMS, StringComparison.Ordinal))
        {
			GoogleAnalyticsManager.THIS.LogEventMoreParameter ("Inapp","Buy gems","Buy gems",220);
			GooglePlayServiceController.THIS.CheckAchievementOwnedGems(220f);
			int numberGems = PlayerPrefs.GetInt ("YourGems")+220;
            PlayerPrefs.SetInt("YourGems", numberGems);
			PlayerPrefs.Save();
            TopBgMenuController.THIS.txtNumberGems.text = numberGems.ToString();  
			TopBgMenuController.THIS.animGems.Play ("AddMore");
			for(int i=0; i<3; i++)
			{
				int numberMission = PlayerPrefs.GetInt("Mission" + i);
				TopBgMenuController.THIS.CheckMissionCollectGems(numberMission, 220);
			}
        }
		else if (String.Equals (args.purchasedProduct.definition.id, PRODUCT_550_GEMS, StringComparison.Ordinal)) 
		{
			GoogleAnalyticsManager.THIS.LogEventMoreParameter ("Inapp","Buy gems","Buy gems",550);
			GooglePlayServiceController.THIS.CheckAchievementOwnedGems(550f);
			int numberGems = PlayerPrefs.GetInt ("YourGems")+550;
			PlayerPrefs.SetInt ("YourGems", numberGems);
			PlayerPrefs.Save();
			TopBgMenuController.THIS.txtNumberGems.text = numberGems.ToString ();
			TopBgMenuController.THIS.animGems.Play ("AddMore");
			for (int i = 0; i < 3; i++) 
			{
				int numberMission = PlayerPrefs.GetInt ("Mission" + i);
				TopBgMenuController.THIS.CheckMissionCollectGems (numberMission, 550);
			}
		}
		else if (String.Equals (args.purchasedProduct.definition.id, PRODUCT_1250_GEMS, StringComparison.Ordinal)) 
		{
			GoogleAnalyticsManager.THIS.LogEventMoreParameter ("Inapp","Buy gems","Buy gems",1250);
			GooglePlayServiceController.THIS.CheckAchievementOwnedGems(1250f);
			int numberGems = PlayerPrefs.GetInt ("YourGems")+1250;
			PlayerPrefs.SetInt ("YourGems", numberGems);
			PlayerPrefs.Save();
			TopBgMenuController.THIS.txtNumberGems.text = numberGems.ToString ();
			TopBgMenuController.THIS.animGems.Play ("AddMore");
			for (int i = 0; i < 3; i++) 
			{
				int numberMission = PlayerPrefs.GetInt ("Mission" + i);
				TopBgMenuController.THIS.CheckMissionCollectGems (numberMission, 1250);
			}
		}
		else if (String.Equals (args.purchasedProduct.definition.id, PRODUCT_2750_GEMS, StringComparison.Ordinal)) 
		{
			GoogleAnalyticsManager.THIS.LogEventMoreParameter ("Inapp","Buy gems","Buy gems",2750);
			GooglePlayServiceController.THIS.CheckAchievementOwnedGems(2750f);
			int numberGems = PlayerPrefs.GetInt ("YourGems")+2750;
			PlayerPrefs.SetInt ("YourGems", numberGems);
			PlayerPrefs.Save();
			TopBgMenuController.THIS.txtNumberGems.text = numberGems.ToString ();
			TopBgMenuController.THIS.animGems.Play ("AddMore");
			for (int i = 0; i < 3; i++) 
			{
				int numberMission = PlayerPrefs.GetInt ("Mission" + i);
				TopBgMenuController.THIS.CheckMissionCollectGems (numberMission, 2750);
			}
		}
        else if (String.Equals(args.purchasedProduct.definition.id, REMOVE_ADS, StringComparison.Ordinal))
        {
			GoogleAnalyticsManager.THIS.LogEventMoreParameter ("Inapp","Remove Ads","Remove Ads",100);
            // The saved value 1 under RemoveAds records the purchase, and the button is hidden at
            // once on the current screen.
            PlayerPrefs.SetInt("RemoveAds", 1);
			PlayerPrefs.Save();
			objBtnRemoveAds.SetActive (false);
        }
		else if (String.Equals (args.purchasedProduct.definition.id, PRODUCT_SALEOFF, StringComparison.Ordinal)) {
			// Both sale-off products make the same call, so popUpSpecialOffer decides what is
			// unlocked, not the product id.
			popUpSpecialOffer.UnLockCharacter ();
		}
		else if (String.Equals (args.purchasedProduct.definition.id, PRODUCT_SALEOFF1, StringComparison.Ordinal)) {
			popUpSpecialOffer.UnLockCharacter ();
		}
		else
        {
        }
        return PurchaseProcessingResult.Complete;
    }
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
    }




}
