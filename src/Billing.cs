/*
 * Sells money and rating packs through the OpenIAB plugin and credits them into PlayerPrefs. Awake
 * attaches handlers to the static OpenIABEventManager events before Start maps the ten SKUs to the
 * Google store and initialises billing, and OnDestroy detaches them. Once billing is reported as
 * supported, each SKU's inventory is queried and any owned purchase is consumed, so the packs can
 * be bought again. A successful purchase adds the pack amount to the stored balance. A successful
 * restore sets a persistent flag that hides the restore button.
 */
using UnityEngine;

using System.Collections.Generic;

public class Billing : MonoBehaviour
{
    /// <summary>
    /// Hidden in Start and after a successful restore once the "restores" preference is 1.
    /// </summary>
    public GameObject button_restores;

    /// <summary>
    /// The amount in each SKU matches what OnPurchaseSucceded credits, for example money_50k adds
    /// 50000.
    /// </summary>
    public const string SKU_money_50k = "money_50k";
    public const string SKU_money_105k = "money_105k";
    public const string SKU_money_300k = "money_300k";
    public const string SKU_money_650k = "money_650k";
    public const string SKU_money_1400k = "money_1400k";

    public const string SKU_rating_200 = "rating_200";
    public const string SKU_rating_420 = "rating_420";
    public const string SKU_rating_1200 = "rating_1200";
    public const string SKU_rating_2600 = "rating_2600";
    public const string SKU_rating_5600 = "rating_5600";

    /// <summary>
    /// Registered as the Google store key in the options passed to init.
    /// </summary>
    public const string googleKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    /// <summary>
    /// Attaching here, before Start calls init, ensures the billing-supported callback has a
    /// handler when it arrives.
    /// </summary>
    void Awake()
    {
        OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
        OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
        OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
        OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
        OpenIABEventManager.transactionRestoredEvent += OnTransactionRestored;
        OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceeded;
        OpenIABEventManager.restoreFailedEvent += OnRestoreFailed;

        OpenIABEventManager.queryInventorySucceededEvent += ProductDataReceived;
        OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
    }

    /// <summary>
    /// The events are static, so without removing the handlers they would stay attached after this
    /// component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
        OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
        OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
        OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
        OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
        OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestored;
        OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceeded;
        OpenIABEventManager.restoreFailedEvent -= OnRestoreFailed;

        OpenIABEventManager.queryInventorySucceededEvent -= ProductDataReceived;
        OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;

    }

    void Start()
    {
        // Map skus for different stores
       OnePF.OpenIAB.mapSku(SKU_money_50k, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_money_50k);
       // Each SKU maps to the same id on the Google store.
       OnePF.OpenIAB.mapSku(SKU_money_105k, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_money_105k);
       OnePF.OpenIAB.mapSku(SKU_money_300k, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_money_300k);
       OnePF.OpenIAB.mapSku(SKU_money_650k, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_money_650k);
       OnePF.OpenIAB.mapSku(SKU_money_1400k, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_money_1400k);

       OnePF.OpenIAB.mapSku(SKU_rating_200, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_rating_200);
       OnePF.OpenIAB.mapSku(SKU_rating_420, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_rating_420);
       OnePF.OpenIAB.mapSku(SKU_rating_1200, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_rating_1200);
       OnePF.OpenIAB.mapSku(SKU_rating_2600, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_rating_2600);
       OnePF.OpenIAB.mapSku(SKU_rating_5600, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_rating_5600);

        var options = new OnePF.Options();
        options.storeKeys.Add(OnePF.OpenIAB_Android.STORE_GOOGLE, googleKey);


        // Init OpenIAB
        OnePF.OpenIAB.init(options);

        if (PlayerPrefs.GetInt("restores") == 1)
        {
            button_restores.SetActive(false);
        }
    }

    /// <summary>
    /// Buttons 0–4 buy the money packs, 5–9 buy the rating packs, and 10 restores transactions; any
    /// other id does nothing. Each purchase is sent with an empty payload.
    /// </summary>
    public void buy_button(int id_button)
    {
        if (id_button == 0) { OnePF.OpenIAB.purchaseProduct(SKU_money_50k, string.Empty); }
        if (id_button == 1) { OnePF.OpenIAB.purchaseProduct(SKU_money_105k, string.Empty); }
        if (id_button == 2) { OnePF.OpenIAB.purchaseProduct(SKU_money_300k, string.Empty); }
        if (id_button == 3) { OnePF.OpenIAB.purchaseProduct(SKU_money_650k, string.Empty); }
        if (id_button == 4) { OnePF.OpenIAB.purchaseProduct(SKU_money_1400k, string.Empty); }

        if (id_button == 5) { OnePF.OpenIAB.purchaseProduct(SKU_rating_200, string.Empty); }
        if (id_button == 6) { OnePF.OpenIAB.purchaseProduct(SKU_rating_420, string.Empty); }
        if (id_button == 7) { OnePF.OpenIAB.purchaseProduct(SKU_rating_1200, string.Empty); }
        if (id_button == 8) { OnePF.OpenIAB.purchaseProduct(SKU_rating_2600, string.Empty); }
        if (id_button == 9) { OnePF.OpenIAB.purchaseProduct(SKU_rating_5600, string.Empty); }

        if (id_button == 10)
        { OnePF.OpenIAB.restoreTransactions(); }
    }
    void OnBillingSupported()
    {
        Debug.Log("Billing is supported");
        // One query per SKU, so ProductDataReceived may run up to ten times.
        OnePF.OpenIAB.queryInventory(new[] { SKU_money_50k });
        OnePF.OpenIAB.queryInventory(new[] { SKU_money_105k });
        OnePF.OpenIAB.queryInventory(new[] { SKU_money_300k });
        OnePF.OpenIAB.queryInventory(new[] { SKU_money_650k });
        OnePF.OpenIAB.queryInventory(new[] { SKU_money_1400k });

        OnePF.OpenIAB.queryInventory(new[] { SKU_rating_200 });
        OnePF.OpenIAB.queryInventory(new[] { SKU_rating_420 });
        OnePF.OpenIAB.queryInventory(new[] { SKU_rating_1200 });
        OnePF.OpenIAB.queryInventory(new[] { SKU_rating_2600 });
        OnePF.OpenIAB.queryInventory(new[] { SKU_rating_5600 });
    }

    void OnBillingNotSupported(string error)
    {
        Debug.Log("Billing not supported: " + error);
    }

    void OnQueryInventoryFailed(string error)
    {
        Debug.Log("Query inventory failed: " + error);
    }

    void ProductDataReceived(OnePF.Inventory inv)
    {
        // Consuming here only frees owned items for repurchase, because crediting happens solely
        // in OnPurchaseSucceded.
        List<OnePF.Purchase> purchases = inv.GetAllPurchases();
        for (int i = 0; i < purchases.Count; i++) { OnePF.OpenIAB.consumeProduct(purchases[i]); }
    }

    void OnPurchaseSucceded(OnePF.Purchase purchase)
    {
        // Both balances are read up front, and only the one matching the SKU is written back; an
        // unknown SKU writes nothing. This handler does not consume the purchase.
        int player_money = PlayerPrefs.GetInt("player_money");

        int rating_amount = PlayerPrefs.GetInt("player_points_rating");

        if (purchase.Sku == SKU_money_50k)
        {
            player_money += 50000;
            PlayerPrefs.SetInt("player_money", player_money);
        }
        if (purchase.Sku == SKU_money_105k)
        {
            player_money += 105000;
            PlayerPrefs.SetInt("player_money", player_money);
        }
        if (purchase.Sku == SKU_money_300k)
        {
            player_money += 300000;
            PlayerPrefs.SetInt("player_money", player_money);
            // The money packs from 300k up and the rating packs from 1200 up also set "no_ads" to
            // 1.
            PlayerPrefs.SetInt("no_ads", 1);
        }
        if (purchase.Sku == SKU_money_650k)
        {
            player_money += 650000;
            PlayerPrefs.SetInt("player_money", player_money);
            PlayerPrefs.SetInt("no_ads", 1);
        }

        if (purchase.Sku == SKU_money_1400k)
        {
            player_money += 1400000;
            PlayerPrefs.SetInt("player_money", player_money);
            PlayerPrefs.SetInt("no_ads", 1);
        }

        if (purchase.Sku == SKU_rating_200)
        {
            rating_amount += 200;
            PlayerPrefs.SetInt("player_points_rating", rating_amount);
        }
        if (purchase.Sku == SKU_rating_420)
        {
            rating_amount += 420;
            PlayerPrefs.SetInt("player_points_rating", rating_amount);
        }
        if (purchase.Sku == SKU_rating_1200)
        {
            rating_amount += 1200;
            PlayerPrefs.SetInt("player_points_rating", rating_amount);
            PlayerPrefs.SetInt("no_ads", 1);
        }
        if (purchase.Sku == SKU_rating_2600)
        {
            rating_amount += 2600;
            PlayerPrefs.SetInt("player_points_rating", rating_amount);
            PlayerPrefs.SetInt("no_ads", 1);
        }
        if (purchase.Sku == SKU_rating_5600)
        {
            rating_amount += 5600;
            PlayerPrefs.SetInt("player_points_rating", rating_amount);
            PlayerPrefs.SetInt("no_ads", 1);
        }

    }

    void OnPurchaseFailed(int errorCode, string error)
    {
        Debug.Log("Purchase failed: " + error);
    }

    void OnConsumePurchaseSucceeded(OnePF.Purchase purchase)
    {
        Debug.Log("Consume purchase succeded: " + purchase);
    }

    void OnConsumePurchaseFailed(string error)
    {
        Debug.Log("Consume purchase failed: " + error);
    }

    void OnTransactionRestored(string sku)
    {
        Debug.Log("Transaction restored: " + sku);
    }

    void OnRestoreSucceeded()
    {
        // Persisting the flag lets Start hide the button on later runs as well.
        PlayerPrefs.SetInt("restores", 1);
        button_restores.SetActive(false);
        Debug.Log("Transactions restored successfully");
    }

    void OnRestoreFailed(string error)
    {
        Debug.Log("Transaction restore failed: " + error);
    }
}
