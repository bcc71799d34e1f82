/*
 * Connects the game to in-app billing through the OpenIAB library and exposes hook fields that
 * other code can fill. Start configures the library with the config's public key, maps every SKU
 * in the config price table to the Google store, and initializes it. A purchase begins with
 * purchaseProduct. When the library reports success, the disable ads flag is saved, the player is
 * credited and the purchase is consumed. Library events are subscribed in OnEnable and removed in
 * OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OnePF;
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class OpenIABSlots : MonoBehaviour
{
    public static bool debug = false;
	/// <summary>
	/// Set in Awake; the last component to wake replaces any earlier one.
	/// </summary>
	public static OpenIABSlots instance;
    internal static Dictionary<string, string> formatted_prices = new Dictionary<string, string>();
    public Action<string> m_PurchaseProduct;
    public Action m_MarketplaceReviewTaskShow;
    public EventHandler m_QuitEvent;
    public EventHandler m_RequestBonusTimer;
    public EventHandler m_OpenUrl;
    public EventHandler m_OnReportProductFulfillment;

    public DictionaryDelegate m_ListFormattedPrices;
    public EventHandler m_OnShowedGame;

	public bool IsBetaVersion;

    internal static IEnumerator InitPrices(EventHandler m_OnUpdatePrices)
    {
        yield return 0;
    }

    void OnApplicationQuit()
    {
        // The &bonus_coins token is replaced with the player's bonus coin count only when the text
        // is present and a player exists.
        string notif_string = Localization.Get("lbl_notif");
        if (!string.IsNullOrEmpty(notif_string) && World.player != null)
        {
            notif_string = notif_string.Replace("&bonus_coins", World.player.get_bonus_coins().ToString());
        }

        DateTime bonus_timer_time = World.player.get_next_bonus_time();

        EventTimerData timer_data = new EventTimerData();
        timer_data.m_Time = bonus_timer_time;

        if (m_QuitEvent != null)
        {
			// The notification text is passed as the sender and the next bonus time as the event
			// data.
			m_QuitEvent.Invoke(notif_string, timer_data);
        }
    }

    private static void addPurchase(string sku)
    {
        // The flag is saved to PlayerPrefs as 1 under the key disable ads before the player
        // receives the item.
        World.SetBool("disable ads", true);
        World.player.buy(sku);
    }

    private void OnBuyEvent()
    {
        if (instance != null)
        {
            if (instance.m_OnReportProductFulfillment != null)
            {
                instance.m_OnReportProductFulfillment(null, null);
            }
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // Listen to all events
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable()
    {
        // Remove all event handlers
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    private string pk = String.Empty;

    private const string STORE_CUSTOM = "store";
    private const string SKU = "bonus";
    
	private OnePF.Inventory _inventory;

    /// <summary>
    /// Empty, so each store SKU equals the game SKU.
    /// </summary>
    private static string prefix = String.Empty;
    void Start()
    {
        var options = new Options();

        // Both timeouts are doubled from the library defaults, inventory is not checked at init,
        // and every purchase is verified.
        options.checkInventoryTimeoutMs = Options.INVENTORY_CHECK_TIMEOUT_MS * 2;
        options.discoveryTimeoutMs = Options.DISCOVER_TIMEOUT_MS * 2;
        options.checkInventory = false;
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        pk = GameConfData.Instance.m_Public_key;

        string store = String.Empty;

        store = OpenIAB_Android.STORE_GOOGLE;

        // Only the Google store gets a key, which is the public key from the config.
        options.storeKeys = new Dictionary<string, string>
        {
            {OpenIAB_Android.STORE_GOOGLE, pk}
        };
        // Each key of the config price table is mapped as a SKU for the Google store.
        foreach (var pair in GameConfData.Instance.m_priceManager.price)
        {
            OpenIAB.mapSku(pair.Key, store, prefix + pair.Key);
        }

        // Prefers the store that installed the app, then the best match.
        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

        OpenIAB.init(options);
    }

    /// <summary>
    /// Static, so callers need no instance; the outcome arrives later through
    /// purchaseSucceededEvent or a failure event.
    /// </summary>
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public static void purchaseProduct(string sku)
    {
		
		if(Utils.debug)Debug.Log("-----------------------" + sku);
        OpenIAB.purchaseProduct(sku);
    }

    /// <summary>
    /// The event subscription picks whichever overload matches its delegate type; both overloads
    /// only log, and only when Utils.debug is on.
    /// </summary>
    private void purchaseFailedEvent(int errorCode, string errorMessage)
    {
		if(Utils.debug)Debug.Log("purchaseFailedEvent: " + errorMessage);
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void billingSupportedEvent()
    {
		if(Utils.debug)Debug.Log("billingSupportedEvent");
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void billingNotSupportedEvent(string error)
    {
		if(Utils.debug)Debug.Log("billingNotSupportedEvent: " + error);
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void queryInventorySucceededEvent(Inventory inventory)
    {
        // Logs regardless of the debug flag; a null inventory keeps the last stored one.
        Debug.Log("queryInventorySucceededEvent: " + inventory);
        if (inventory != null)
        {
            Debug.Log(inventory.ToString());
            _inventory = inventory;
        }
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void queryInventoryFailedEvent(string error)
    {
		if(Utils.debug)Debug.Log("queryInventoryFailedEvent: " + error);
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void purchaseSucceededEvent(Purchase purchase)
    {
        // A null purchase is ignored, so nothing is credited or consumed.
        if (purchase == null)
        {
            return;
        }
        addPurchase(purchase.Sku);
        // Crediting comes before consumption, so a failed consume still leaves the player
        // credited.
        OpenIAB.consumeProduct(purchase);
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void purchaseFailedEvent(string error)
    {
		if(Utils.debug)Debug.Log("purchaseFailedEvent: " + error);
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void consumePurchaseSucceededEvent(Purchase purchase)
    {
		if(Utils.debug)Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void consumePurchaseFailedEvent(string error)
    {
		if(Utils.debug)Debug.Log("consumePurchaseFailedEvent: " + error);
    }

    void OnDestroy()
    {
        // Releases the billing service connection when this component is destroyed.
        OpenIAB.unbindService();
    }
}
