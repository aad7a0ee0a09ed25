/*
 * Runs the coin shop screen: the Purchase_Icons_Package methods ask the InAppPurchase singleton
 * for one of four consumable products, and the billing callbacks then credit or report the result.
 * A successful purchase adds the package's coins to the total stored in PlayerPrefs, saves,
 * updates the on-screen label and the slider labels, shows a thank-you dialog and plays a sound; a
 * cancelled one shows a failure dialog. The dialog, slider, sound and label are found by object
 * name in the scene, so those objects must exist.
 */
using System;
using UnityEngine;

public class PurchaseCoinsManager : MonoBehaviour, ISubStoreScreen
{
    private const int Coins_Package_1 = 10000;
    private const int Coins_Package_2 = 25000;
    private const int Coins_Package_3 = 50000;
    private const int Coins_Package_4 = 100000;
    private GameObject cashMachineSound;
    private PurchaseDialog purchaseDialog;
    private Slider slider;
    private ItemQtyLabel coinsLabel;

    /// <summary>
    /// Resolved on first access by searching the scene for an object named CoinsLabel, so it does
    /// not depend on Start having run.
    /// </summary>
    private ItemQtyLabel CoinsLabel
    {
        get
        {
            if (this.coinsLabel == null)
            {
                this.coinsLabel = GameObject.Find("CoinsLabel").GetComponent<ItemQtyLabel>();
            }
            return this.coinsLabel;
        }
    }

    private void Start()
    {
        this.cashMachineSound = GameObject.Find("CashMachineSound");
        this.slider = GameObject.Find("Slider").GetComponent<Slider>();
        this.purchaseDialog = GameObject.Find("PurchaseDialog").GetComponent<PurchaseDialog>();
        this.UpdateLabel();
    }

    public void UpdateLabel()
    {
        // A missing key reads as 0.
        Int32 coins = PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString());
        this.CoinsLabel.UpdateValue(coins);
    }

    // IAP Callbacks
    public void OnBillingSupported(String message)
    {
        if (message == "YES")
        {
            // billing is supported, game can proceed normally
        }
        else if (message == "NO")
        {
            // billing is not supported
        }
    }

    public void OnPurchaseCanceledItem(String item)
    {
        Int32 lootValue = 0;
        if (item.Contains("coins_10k"))
        {
            lootValue = Coins_Package_1;
        }
        else if (item.Contains("coins_25k"))
        {
            lootValue = Coins_Package_2;
        }
        else if (item.Contains("coins_50k"))
        {
            lootValue = Coins_Package_3;
        }
        else if (item.Contains("coins_100k"))
        {
            lootValue = Coins_Package_4;
        }

        this.CanceledOrder();
    }

    public void OnPurchasedItem(String item)
    {
        Debug.Log("Purchased Item: " + item);
        Int32 currentCoins = PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString());
        // An id matching none of the four packages credits no coins, but the slider refresh and
        // the sound below still run.
        if (item.Contains("coins_10k"))
        {
            this.PlaceOrder(currentCoins, Coins_Package_1);
        }
        else if (item.Contains("coins_25k"))
        {
            this.PlaceOrder(currentCoins, Coins_Package_2);
        }
        else if (item.Contains("coins_50k"))
        {
            this.PlaceOrder(currentCoins, Coins_Package_3);
        }
        else if (item.Contains("coins_100k"))
        {
            // The largest package also stores DoNotBotherTheUsers as 1, before the coins are
            // credited.
            PlayerPrefs.SetInt(PlayerPrefsKeys.DoNotBotherTheUsers.ToString(), 1);
            this.PlaceOrder(currentCoins, Coins_Package_4);
        }
        this.slider.RefreshSliceValues();
        this.cashMachineSound.audio.Play();
    }

    private void Purchase_Icons_Package_01()
    {
        // Requests are dropped with no feedback while the purchase dialog is showing or before
        // products are available.
        if (!this.purchaseDialog.isShowing())
        {
            if (InAppPurchase.Instance.productsAvailable)
            {
                InAppPurchase.Instance.RequestConsumableProduct("coins_10k");
            }
        }
    }

    private void Purchase_Icons_Package_02()
    {
        if (!this.purchaseDialog.isShowing())
        {
            if (InAppPurchase.Instance.productsAvailable)
            {
                InAppPurchase.Instance.RequestConsumableProduct("coins_25k");
            }
        }
    }

    private void Purchase_Icons_Package_03()
    {
        if (!this.purchaseDialog.isShowing())
        {
            if (InAppPurchase.Instance.productsAvailable)
            {
                InAppPurchase.Instance.RequestConsumableProduct("coins_50k");
            }
        }
    }

    private void Purchase_Icons_Package_04()
    {
        if (!this.purchaseDialog.isShowing())
        {
            if (InAppPurchase.Instance.productsAvailable)
            {
                InAppPurchase.Instance.RequestConsumableProduct("coins_100k");
            }
        }
    }

    private void PlaceOrder(int currentCoins, int packageLoot)
    {
        // Worked example: 3000 stored coins plus the 25000 package stores 28000, and Save flushes
        // it before the dialog appears.
        currentCoins += packageLoot;
        PlayerPrefs.SetInt(PlayerPrefsKeys.Coins.ToString(), currentCoins);
        PlayerPrefs.Save();
        // Show activates every dialog child, including the Yes and No buttons, so SetType must
        // come after it to hide them for an OK dialog.
        this.purchaseDialog.Show();
        this.purchaseDialog.SetMessage("Thank you for purchasing " + packageLoot + " coins!");
        this.purchaseDialog.SetType(PurchaseDialog.DialogTypeEnum.OK);
        this.CoinsLabel.UpdateValue(currentCoins);
        // Any completed package sets NoAds to 1; this is written after the Save call above.
        PlayerPrefs.SetInt(PlayerPrefsKeys.NoAds.ToString(), 1);
    }

    private void CanceledOrder()
    {
        // Same Show then SetType order as PlaceOrder, for the same reason.
        this.purchaseDialog.Show();
        this.purchaseDialog.SetMessage("Purchase failed");
        this.purchaseDialog.SetType(PurchaseDialog.DialogTypeEnum.OK);
    }

    public void OnIAPInitialized()
    {
    }
}
