/*
 * Handles coin purchases in the shop scene. Start initializes the purchase plugin and requests
 * product data; the flag productsAvailable turns true when that data arrives.
 * RequestConsumableProduct shows a progress dialog and disables the four buy buttons while a
 * purchase is pending. Its callback re-enables them, maps the product id to a coin amount and, on
 * success, credits the coins through PlaceOrder, which saves them in PlayerPrefs and updates the
 * labels. UI objects are found by scene name the first time they are needed and cached in fields.
 */
using UnityEngine;
using System;
using Prime31;

public class InAppPurchase : MonoBehaviour
{
	/// <summary>
	/// Coins credited for each of the four packages, matched to product ids in
	/// RequestConsumableProduct.
	/// </summary>
	private const int Coins_Package_1 = 10000;
    private const int Coins_Package_2 = 25000;
    private const int Coins_Package_3 = 50000;
    private const int Coins_Package_4 = 100000;
	
	private GameObject cashMachineSound;
	
	private Slider slider;
	
	public bool productsAvailable = false;
	
	private ItemQtyLabel coinsLabel;
	/// <summary>
	/// Looks the label up by name only while the cached field is null, then reuses it.
	/// </summary>
	private ItemQtyLabel CoinsLabel{
		get{
			Debug.Log("antes: " + coinsLabel);
			if(coinsLabel == null){
            	coinsLabel = GameObject.Find("CoinsLabel").GetComponent<ItemQtyLabel>();
				Debug.Log("depois: " + coinsLabel);
			}
            return coinsLabel;
        }
	}
	
	private UIButton button01;
	private UIButton Button01{
	    get{
			if(button01 == null){
	        	button01 = GameObject.Find("Buy_Button_01").GetComponent<UIButton>();
			}
	        return button01;
	    }
	}
	
	private UIButton button02;
	private UIButton Button02{
	    get{
			if(button02 == null){
	        	button02 = GameObject.Find("Buy_Button_02").GetComponent<UIButton>();
			}
	        return button02;
	    }
	}
	
	private UIButton button03;
	private UIButton Button03{
	    get{
			if(button03 == null){
	        	button03 = GameObject.Find("Buy_Button_03").GetComponent<UIButton>();
			}
	        return button03;
	    }
	}

	private UIButton button04;
	private UIButton Button04{
	    get{
			if(button04 == null){
	        	button04 = GameObject.Find("Buy_Button_04").GetComponent<UIButton>();
			}
	        return button04;
	    }
	}
	
	private ItemQtyLabel sliderCoinsLabel;
	private ItemQtyLabel SliderCoinsLabel{
		get{
			if(sliderCoinsLabel == null){
            	sliderCoinsLabel = GameObject.Find("SliderCoinsLabel").GetComponent<ItemQtyLabel>();
			}
            return sliderCoinsLabel;
        }
	}
	
	private PurchaseDialog _purchaseDialog;
	private PurchaseDialog purchaseDialog{
		get{
			if(_purchaseDialog == null){
            	_purchaseDialog = GameObject.Find("PurchaseDialog").GetComponent<PurchaseDialog>();
			}
            return _purchaseDialog;
        }
	}
	

	
	#region Singleton Method
    private static InAppPurchase _instance;

    /// <summary>
    /// The first access finds the component on the scene object named "InAppPurchasePlugin" and
    /// caches it for later calls.
    /// </summary>
    public static InAppPurchase Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.Log ("IAP instance null, creating a new one");
                _instance = GameObject.Find ("InAppPurchasePlugin").GetComponent<InAppPurchase>();
            }
            return _instance;
        }
    }
    #endregion
	
	
	void Start ()
	{
		var key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		IAP.init(key);
		Debug.Log("Started IAP");
		cashMachineSound = GameObject.Find("CashMachineSound");
		slider = GameObject.Find("Slider").GetComponent<Slider>();
		string[] skus = {"coins_10k", "coins_25k", "coins_50k","coins_100k"};
		string[] magazineSkus = {"com.miravan.GogogoatFreeWorld.coins_10k", "com.miravan.GogogoatFreeWorld.coins_25k", "com.miravan.GogogoatFreeWorld.coins_50k","com.miravan.GogogoatFreeWorld.coins_100k"};
		// The callback only logs the list and sets productsAvailable; the list itself is not
		// stored.
		IAP.requestProductData(magazineSkus, skus, productList =>
		{
			Debug.Log("product list received");
			
			Prime31.Utils.logObject(productList);
			productsAvailable = true;
		});
	}
	
	/// <summary>
	/// Adds the package to the coin count passed in and saves the total immediately; e.g. 3000 held
	/// plus a 25000 package saves 28000, and both labels show 28000.
	/// </summary>
	private void PlaceOrder(int currentCoins, int packageLoot){
		currentCoins += packageLoot;
		
		PlayerPrefs.SetInt(PlayerPrefsKeys.Coins.ToString(), currentCoins);
		PlayerPrefs.Save();
		
		purchaseDialog.Show();

        purchaseDialog.SetMessage("Thank you for purchasing " + packageLoot + " coins!");
        purchaseDialog.SetType(PurchaseDialog.DialogTypeEnum.OK);
				
		CoinsLabel.UpdateValue(currentCoins);
		SliderCoinsLabel.UpdateValue(currentCoins);
	}
	
	public void RequestConsumableProduct( string id)
	{
		// The buttons stay disabled until the purchase callback runs, so a second purchase cannot
		// be started while one is pending.
		EtceteraAndroid.showProgressDialog("Loading...", "Please wait");
		
		Button01.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		Button02.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		Button03.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		Button04.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		
		IAP.purchaseConsumableProduct(id, didSucced =>
        {
			Debug.Log("purchasing product " + id + " result: "+ didSucced);
			
			EtceteraAndroid.hideProgressDialog();
			
			// Buttons are re-enabled before the result is checked, so this happens on both success
			// and failure.
			Button01.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			Button02.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			Button03.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			Button04.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			
			
			if(didSucced){
				Debug.Log("Sucesso na compra de " + id);
				
				// Coins are read when the callback runs, so they include any change made while the
				// purchase was pending.
				int coins = PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString());
				// Matching is by substring, so both the short and the fully qualified ids work;
				// "coins_100k" does not contain "coins_10k", so the largest package is not caught
				// by the first branch. An id matching none of these credits nothing.
				if(id.Contains("coins_10k")){
					PlaceOrder(coins, Coins_Package_1);
				}else if(id.Contains("coins_25k")){
					PlaceOrder(coins, Coins_Package_2);
				}else if(id.Contains("coins_50k")){
					PlaceOrder(coins, Coins_Package_3);
				}else if(id.Contains("coins_100k")){
					// Unlock the ADs
					PlayerPrefs.SetInt(PlayerPrefsKeys.DoNotBotherTheUsers.ToString(), 1);
					// PlaceOrder's PlayerPrefs.Save also persists the flag set just above.
					PlaceOrder(coins, Coins_Package_4);
				}
			}else{
				Debug.Log("Falha na compra de " + id);
				
				purchaseDialog.Show();
		        purchaseDialog.SetMessage("Purchase failed");
		        purchaseDialog.SetType(PurchaseDialog.DialogTypeEnum.OK);
			}
			
			// Runs after either outcome, refreshing the slider and playing the cash sound.
			slider.RefreshSliceValues();
			cashMachineSound.audio.Play();
        });

	}
}
