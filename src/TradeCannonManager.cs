/*
 * Sells cannon packages for saved coins through a shared purchase dialog. A TradeCannon_0N entry
 * point does nothing while the dialog is open; otherwise it passes its package to TradeForCannon.
 * TradeForCannon stores the pending cost and loot and shows a yes/no dialog, or an OK notice when
 * coins fall short, registering this object as listener. ConfirmPurchase later applies the stored
 * package to PlayerPrefs, sets UseCannons to 1, saves, and refreshes labels, slider and sound.
 * Start must run first, because it finds the dialog, slider and sound by name.
 */
using UnityEngine;

public class TradeCannonManager : MonoBehaviour, IPurchaseDialogListener, ISubStoreScreen
{
	private int Cannon_Package_Loot_01 = 3;
	private int Cannon_Package_Loot_02 = 10;
	private int Cannon_Package_Loot_03 = 25;
	private int Cannon_Package_Loot_04 = 50;
	private int Cannon_Package_Cost_01 = 6000;
	private int Cannon_Package_Cost_02 = 18000;
	private int Cannon_Package_Cost_03 = 40000;
	private int Cannon_Package_Cost_04 = 70000;
	private GameObject cashMachineSound;
	ItemQtyLabel cannonLabel;
	ItemQtyLabel coinsLabel;
	int currentCost = 0;
	int currentLoot = 0;
	PurchaseDialog purchaseDialog;
	Slider slider;

	/// <summary>
	/// Finds the label by scene name on first use and caches it.
	/// </summary>
	private ItemQtyLabel CannonLabel{
		get{
			if(cannonLabel == null){

				cannonLabel = GameObject.Find("CannonLabel").GetComponent<ItemQtyLabel>();
			}
			return cannonLabel;
		}
	}

	private ItemQtyLabel CoinsLabel{
		get{
			if(coinsLabel == null){
				
				coinsLabel = GameObject.Find("CoinsLabel").GetComponent<ItemQtyLabel>();
			}
			return coinsLabel;
		}
	}

	// Use this for initialization
	void Start () {
		cashMachineSound = GameObject.Find("CashMachineSound");
		slider = GameObject.Find("Slider").GetComponent<Slider>();
		purchaseDialog = GameObject.Find("PurchaseDialog").GetComponent<PurchaseDialog>();
		UpdateLabel();
	}

	public void UpdateLabel(){
		int cannons = PlayerPrefs.GetInt(PlayerPrefsKeys.Cannons.ToString());
		CannonLabel.UpdateValue(cannons);
	}

	/// <summary>
	/// Cost and loot are stored before the coin check, so ConfirmPurchase later reads whichever
	/// package was offered last; for package 1 that is 6000 coins for 3 cannons.
	/// </summary>
	private void TradeForCannon(int packageLoot, int packageCost){
		currentCost = packageCost;
		currentLoot = packageLoot;
		int coins = PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString());
		// A player with exactly the cost, for example 6000 coins for package 1, is offered the
		// trade.
		if(coins >= currentCost){
			purchaseDialog.SetListener(this);
			purchaseDialog.Show();
			purchaseDialog.SetMessage("Do you want to trade " + currentCost + " coins for " + currentLoot + " cannons?");
			purchaseDialog.SetType(PurchaseDialog.DialogTypeEnum.YESNO);
		}
		else{
			purchaseDialog.SetListener(this);
			purchaseDialog.Show();
			purchaseDialog.SetMessage("You do not have enough coins!");
			purchaseDialog.SetType(PurchaseDialog.DialogTypeEnum.OK);
		}
	}

	void TradeCannon_01()
	{
		// Blocks a second package from overwriting the pending cost and loot while a dialog is
		// open.
		if(!purchaseDialog.isShowing()){
			TradeForCannon(Cannon_Package_Loot_01, Cannon_Package_Cost_01);
		}
	}
	void TradeCannon_02()
	{
		if(!purchaseDialog.isShowing()){
			TradeForCannon(Cannon_Package_Loot_02, Cannon_Package_Cost_02);
		}
	}
	void TradeCannon_03()
	{
		if(!purchaseDialog.isShowing()){
			TradeForCannon(Cannon_Package_Loot_03, Cannon_Package_Cost_03);
		}
	}
	void TradeCannon_04()
	{
		if(!purchaseDialog.isShowing()){
			TradeForCannon(Cannon_Package_Loot_04, Cannon_Package_Cost_04);
		}
	}


	/// <summary>
	/// Coins are not checked again here; the only check is the one made when the dialog was opened.
	/// </summary>
	public void ConfirmPurchase(){
		int cannons = PlayerPrefs.GetInt(PlayerPrefsKeys.Cannons.ToString());
		int coins = PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString());
		// Example: 20000 coins and package 2 leave 20000 - 18000 = 2000 coins, and 5 cannons
		// become 5 + 10 = 15.
		coins -= currentCost;
		PlayerPrefs.SetInt(PlayerPrefsKeys.Cannons.ToString(), cannons + currentLoot);
		PlayerPrefs.SetInt(PlayerPrefsKeys.Coins.ToString(), coins);
		// Both labels read the values back from PlayerPrefs, so they show what was just stored.
		CoinsLabel.UpdateValue(PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString()));
		CannonLabel.UpdateValue(PlayerPrefs.GetInt(PlayerPrefsKeys.Cannons.ToString()));
		PlayerPrefs.SetInt(PlayerPrefsKeys.UseCannons.ToString(), 1);
		PlayerPrefs.Save();

		// Saving comes before the slider refresh and the sound, so the new totals are already
		// persisted.
		slider.RefreshSliceValues();
		cashMachineSound.audio.Play();
	}

	/// <summary>
	/// Nothing to undo: cancelling leaves PlayerPrefs untouched, and the next trade overwrites the
	/// pending cost and loot.
	/// </summary>
	public void CancelPurchase(){
	}
}
