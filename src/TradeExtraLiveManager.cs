/*
 * Sells extra-life packages for saved coins, with the same flow as the cannon trade screen but
 * without setting a usage flag. Each TradeExtraLive_0N entry point is ignored while the shared
 * dialog is open; otherwise TradeForExtraLives records the package and shows a yes/no or
 * not-enough-coins dialog with this object as listener. ConfirmPurchase applies the recorded
 * package, saves PlayerPrefs and refreshes the coin and lives labels, the slider and the cash
 * sound. Start resolves these scene objects by name and must run before any trade.
 */
using UnityEngine;

public class TradeExtraLiveManager : MonoBehaviour, IPurchaseDialogListener, ISubStoreScreen
{
	private int ExtraLives_Package_Loot_01 = 1;
	private int ExtraLives_Package_Loot_02 = 3;
	private int ExtraLives_Package_Loot_03 = 5;
	private int ExtraLives_Package_Loot_04 = 10;
	private int ExtraLives_Cost_01 = 10000;
	private int ExtraLives_Cost_02 = 27000;
	private int ExtraLives_Cost_03 = 40000;
	private int ExtraLives_Cost_04 = 70000;
	private GameObject cashMachineSound;
	ItemQtyLabel livesLabel;
	ItemQtyLabel coinsLabel;
	int currentCost = 0;
	int currentLoot = 0;
	PurchaseDialog purchaseDialog;
	Slider slider;

	/// <summary>
	/// Cached on first use; only a confirmed trade reads it.
	/// </summary>
	private ItemQtyLabel CoinsLabel{
		get{
			if(coinsLabel == null){
				
				coinsLabel = GameObject.Find("CoinsLabel").GetComponent<ItemQtyLabel>();
			}
			return coinsLabel;
		}
	}

	/// <summary>
	/// Resolves the label named ExtraLivesLabel once and reuses it.
	/// </summary>
	private ItemQtyLabel LivesLabel{
		get{
			if(livesLabel == null){
				
				livesLabel = GameObject.Find("ExtraLivesLabel").GetComponent<ItemQtyLabel>();
			}
			return livesLabel;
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
		int lives = PlayerPrefs.GetInt(PlayerPrefsKeys.ExtraLives.ToString());
		LivesLabel.UpdateValue(lives);
	}
	
	/// <summary>
	/// The package is recorded even when coins are short, although only the yes/no dialog leads to
	/// ConfirmPurchase.
	/// </summary>
	private void TradeForExtraLives(int packageLoot, int packageCost){
		currentCost = packageCost;
		currentLoot = packageLoot;
		int coins = PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString());
		// Example: 12000 coins can afford package 1 at 10000 but not package 2 at 27000.
		if(coins >= currentCost){
			purchaseDialog.SetListener(this);
			purchaseDialog.Show();
			purchaseDialog.SetMessage("Do you want to trade " + currentCost + " coins for " + currentLoot + " extra lives?");
			purchaseDialog.SetType(PurchaseDialog.DialogTypeEnum.YESNO);
		}
		else{
			purchaseDialog.SetListener(this);
			purchaseDialog.Show();
			purchaseDialog.SetMessage("You do not have enough coins!");
			purchaseDialog.SetType(PurchaseDialog.DialogTypeEnum.OK);
		}
	}
	
	void TradeExtraLive_01()
	{
		// Keeps the pending package fixed while its dialog is showing.
		if(!purchaseDialog.isShowing()){
			TradeForExtraLives(ExtraLives_Package_Loot_01, ExtraLives_Cost_01);
		}
	}
	void TradeExtraLive_02()
	{
		if(!purchaseDialog.isShowing()){
			TradeForExtraLives(ExtraLives_Package_Loot_02, ExtraLives_Cost_02);
		}
	}
	void TradeExtraLive_03()
	{
		if(!purchaseDialog.isShowing()){
			TradeForExtraLives(ExtraLives_Package_Loot_03, ExtraLives_Cost_03);
		}
	}
	void TradeExtraLive_04()
	{
		if(!purchaseDialog.isShowing()){
			TradeForExtraLives(ExtraLives_Package_Loot_04, ExtraLives_Cost_04);
		}
	}
	
	/// <summary>
	/// Applies the last package offered, without checking the balance again.
	/// </summary>
	public void ConfirmPurchase(){
		int lives = PlayerPrefs.GetInt(PlayerPrefsKeys.ExtraLives.ToString());
		int coins = PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString());
		// Example: 45000 coins buying package 3 leave 5000 coins, and 2 lives become 2 + 5 = 7.
		coins -= currentCost;
		PlayerPrefs.SetInt(PlayerPrefsKeys.ExtraLives.ToString(), lives + currentLoot);
		PlayerPrefs.SetInt(PlayerPrefsKeys.Coins.ToString(), coins);
		// Labels are read back from PlayerPrefs after writing, so they match the stored values.
		CoinsLabel.UpdateValue(PlayerPrefs.GetInt(PlayerPrefsKeys.Coins.ToString()));
		LivesLabel.UpdateValue(PlayerPrefs.GetInt(PlayerPrefsKeys.ExtraLives.ToString()));
		// Saves before the slider refresh and the sound.
		PlayerPrefs.Save();

		slider.RefreshSliceValues();
		cashMachineSound.audio.Play();
	}
	
	/// <summary>
	/// Cancel leaves coins and lives unchanged.
	/// </summary>
	public void CancelPurchase(){
	}
}
