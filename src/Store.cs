/*
 * Runs the store scene. It opens a sub-shop requested through the GoToSubShop preference, switches
 * between the main store and its sub-dialogs, and handles leaving. When the game-over screen sent
 * the player here, Back rebuilds that screen inside this scene from saved score values; otherwise
 * it loads the menu. As in GameOver, a static newSession flag set on pause or quit decides the
 * OpenedMenuFromScene value written on the way out.
 */
using UnityEngine;

public class Store : MonoBehaviour
{
	public GameObject gameOverPrefab;
	
	private SubShopTypes subShopTypes;
	
	private static bool newSession;
	/// <summary>
	/// Static flag telling Escape whether a sub-dialog is open. The Trade and Buy methods set it
	/// and BackToStore clears it.
	/// </summary>
	private static bool isSubMenuActivated = false;
	
	// Use this for initialization
	void Start ()
	{
		newSession = false;
		
		subShopTypes = (SubShopTypes)PlayerPrefs.GetInt (PlayerPrefsKeys.GoToSubShop.ToString (), (int)SubShopTypes.None);
		// The request is cleared right after reading, so the next store visit opens the main page.
		PlayerPrefs.SetInt (PlayerPrefsKeys.GoToSubShop.ToString (), (int)SubShopTypes.None);
		PlayerPrefs.Save ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The sub-shop opens on the first Update after Start. The value is reset first so it opens
		// only once.
		switch (subShopTypes) {
		case SubShopTypes.Coins:
			subShopTypes = SubShopTypes.None;
			BuyCoins ();
			break;
		case SubShopTypes.Cannon:
			subShopTypes = SubShopTypes.None;
			TradeCannon ();
			break;
		case SubShopTypes.ExtraLife:
			subShopTypes = SubShopTypes.None;
			TradeExtraLifes ();
			break;
		}
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (!isSubMenuActivated) {
				Back ();
			} else {
				BackToStore ();
			}
		}
	}
	
	public void Back ()
	{
		if (!newSession)
			PlayerPrefs.SetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 1);
		else
			PlayerPrefs.SetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 0);
			
		PlayerPrefs.Save ();
		// GameOver.ShowStore sets this to 1 and the title scene's Start clears it, so Back returns
		// to game over only when game over sent the player here.
		bool fromStore = PlayerPrefs.GetInt (PlayerPrefsKeys.FromStoreBackToGameOver.ToString ()) == 1;
		if (fromStore) {
			OpenGameOver ();
		} else {
			Application.LoadLevel ("menu");
		}
	}
	
	public void OpenGameOver ()
	{
		
		// The game-over screen is instantiated in this scene instead of loading another one. The
		// store object then deactivates itself.
		GameObject go = ((GameObject)Instantiate (gameOverPrefab, new Vector3 (0, -20, 0), 
			Quaternion.identity));
		
		Destroy(GameObject.Find("Slider"));
		
		// Uses the overload that only fills the labels, so the death counters and the stash are
		// not touched a second time.
		go.GetComponent<GameOver> ().Initialize (PlayerPrefs.GetInt (PlayerPrefsKeys.CurrentScore.ToString ()), 
			PlayerPrefs.GetInt (PlayerPrefsKeys.HighScore.ToString ()), 
			PlayerPrefs.GetString (PlayerPrefsKeys.PlayerName.ToString ()));
		
		this.gameObject.SetActive (false);
	}
	
	public void TradeCannon ()
	{
		isSubMenuActivated = true;
		ShowDialog ("PurchaseCoinsDialog", false);
		ShowDialog ("TradeCannonDialog", true);
		ShowDialog ("TradeExtraLiveDialog", false);
		GameObject.Find ("Main Camera").SendMessage ("GoToCoinsDialog");
	}
	
	public void BuyCoins ()
	{
		isSubMenuActivated = true;
		ShowDialog ("PurchaseCoinsDialog", true);
		ShowDialog ("TradeCannonDialog", false);
		ShowDialog ("TradeExtraLiveDialog", false);
		GameObject.Find ("Main Camera").SendMessage ("GoToCoinsDialog");
	}
	
	public void TradeExtraLifes ()
	{
		isSubMenuActivated = true;
		ShowDialog ("PurchaseCoinsDialog", false);
		ShowDialog ("TradeCannonDialog", false);
		ShowDialog ("TradeExtraLiveDialog", true);
		GameObject.Find ("Main Camera").SendMessage ("GoToCoinsDialog");
	}
	
	private void BackToStore ()
	{
		isSubMenuActivated = false;
		GameObject.Find ("Main Camera").SendMessage ("GoToStoreDialog");
	}
	
	private void ShowDialog (string dialogName, bool enable)
	{
		GameObject dialog = GameObject.Find (dialogName);
		// Every child of the dialog is shown or hidden together. The dialog must exist and carry
		// an ISubStoreScreen component, which refreshes its label.
		for (int i = 0; i < dialog.transform.GetChildCount (); i++) {
			GameObject dialogOption = dialog.transform.GetChild (i).gameObject;
			dialogOption.SetActive (enable);
		}
		
		ISubStoreScreen scontroller = dialog.GetComponent (typeof(ISubStoreScreen)) as ISubStoreScreen;
		scontroller.UpdateLabel ();
	}
	
	public void OnApplicationPause (bool pause)
	{
		if (pause) {
			newSession = true;
			PlayerPrefs.SetInt (PlayerPrefsKeys.SessionDiedTimes.ToString (), 0);
			PlayerPrefs.SetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 0);
			PlayerPrefs.Save ();
		}
	}
	
	private void OnApplicationQuit ()
	{
		newSession = true;
		PlayerPrefs.SetInt (PlayerPrefsKeys.SessionDiedTimes.ToString (), 0);
		PlayerPrefs.SetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 0);
		PlayerPrefs.Save ();
	}
}
