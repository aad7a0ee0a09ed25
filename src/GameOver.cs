/*
 * Drives the game-over screen. It shows this run's score, the best stored score and the last
 * player name. On Retry or Menu it writes the score into a top-ten list kept as JSON in
 * PlayerPrefs. Initialize must run before the buttons are used, since it sets myScore and fills
 * the name field that SaveScore reads back. The static newSession flag, cleared in Start and set
 * on pause or quit, decides the OpenedMenuFromScene value that Menu writes for the title screen. A
 * second Initialize overload rebuilds the screen from values saved for the store scene.
 */
using UnityEngine;
using System.Collections;
using Procurios.Public;

public class GameOver : MonoBehaviour
{
	public GameObject loadingPrefab;
	/// <summary>
	/// Static, so every instance shares it. Start sets it false and a pause or quit sets it true,
	/// which lets Menu tell whether the app was backgrounded since this screen appeared.
	/// </summary>
	static bool newSession = false;

	private int myScore;
	private float startTime;
	private float restSeconds;
	/// <summary>
	/// Seconds after Start before Screen.sleepTimeout is set to 60 while canScreenDarken is on.
	/// Only the no-argument Initialize turns that flag on.
	/// </summary>
	private float countDownSeconds = 15;
	private bool canScreenDarken;
	private Score score;
	
	private CallRevMob adCaller;
	
	void Start ()
	{
		newSession = false;
		
		adCaller = GameObject.FindGameObjectWithTag("RevMob").GetComponent<CallRevMob>();

		if(!Manager.NoAds)
			adCaller.revmob.ShowFullscreen();

		startTime = Time.time;
	}

	public void MoreGames()
	{
		adCaller.link.Open();
	}
	
	void Update ()
	{
		// Time is measured from Start, not from Initialize. Clearing the flag at zero means the
		// timeout is set only once.
		if (canScreenDarken) {
			
			float currentTime = Time.time;
			float elapsedSeconds = currentTime - startTime;
			restSeconds = countDownSeconds - elapsedSeconds;
			
			if (restSeconds <= 0) {
				canScreenDarken = false;
				Screen.sleepTimeout = 60;
			}
		}

		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape goes through the instance found by its clone name, so it behaves like the
			// Menu button, including the purchase-dialog check.
			GameObject.Find ("GameOver(Clone)").GetComponent<GameOver>().Menu();
		}
	}

	public void Retry ()
	{
		// While the purchase dialog is open the button does nothing: no score is saved and the
		// scene stays.
		if(Manager.PurchaseDialog.isShowing())
			return;
		
		SaveScore ();
		Manager.LevelLoader.Clean ();
		Instantiate (loadingPrefab, new Vector3 (0, 94, -50), Quaternion.identity);
		// Destroy(this) removes only this component. The loading prefab instantiated above then
		// starts loading the game scene.
		Destroy (this);
		Destroy (Manager.BG_Music);
	}

	public void Menu ()
	{		
		if(Manager.PurchaseDialog.isShowing())
			return;
		
		Manager.LevelLoader.Clean ();
		SaveScore ();

		// A 1 tells the title scene that the menu was reached from play, so it keeps
		// SessionDiedTimes and skips its fullscreen ad. After a pause, 0 makes the title scene
		// reset them as on a fresh launch.
		if (!newSession)
			PlayerPrefs.SetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 1);
		else
			PlayerPrefs.SetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 0);
			

		PlayerPrefs.Save ();

		Application.LoadLevel ("menu");
	}

	void SaveScore ()
	{
		
		Hashtable allScores;
		
		string scoresKey = PlayerPrefsKeys.Scores.ToString ();
		if (PlayerPrefs.HasKey (scoresKey)) {
			string values = PlayerPrefs.GetString (scoresKey);
			// The decoder returns Hashtable, ArrayList and numbers as double, which is why scores
			// are cast through double below.
			allScores = (Hashtable)JSON.JsonDecode (values);
		} else {
			allScores = new Hashtable ();

			allScores.Add (GameType.Normal.ToString (), new ArrayList ());
		}
		
		ArrayList hashtables = (ArrayList)allScores[GameType.Normal.ToString ()];
		
		string myName = this.transform.Find ("NameTextField").GetComponent<UITextField> ().Text;
		bool inserted = false;
		// Entries stay sorted by descending score. The new one goes before the first strictly
		// lower score, so ties rank after older entries. Example: [500, 300, 100] with myScore 300
		// becomes [500, 300, 300, 100].
		for (int i=0; i<hashtables.Count; i++) {
			if (myScore > (int)(double)((Hashtable)hashtables[i])[ScoreKeys.Score.ToString ()]) {
				Hashtable hashtable = new Hashtable ();
				hashtable[ScoreKeys.Name.ToString ()] = myName;
				hashtable[ScoreKeys.Score.ToString ()] = myScore;
				hashtables.Insert (i, hashtable);
				inserted = true;
				break;
			}
		}
		// No lower score was found, or the list is empty, so the entry goes at the end.
		if (!inserted) {
			Hashtable hashtable = new Hashtable ();
			hashtable[ScoreKeys.Name.ToString ()] = myName;
			hashtable[ScoreKeys.Score.ToString ()] = myScore;
			hashtables.Add (hashtable);
		}
		
		int maxScores = 10;
		// Trims the list to the ten best. Only one entry is added per save, so at most one is
		// removed.
		while (hashtables.Count > maxScores)
			hashtables.RemoveAt (maxScores);
		
		string jsonString = JSON.JsonEncode (allScores);
		PlayerPrefs.SetString (PlayerPrefsKeys.Scores.ToString (), jsonString);
		// The typed name is saved so Initialize can prefill it next time.
		PlayerPrefs.SetString (PlayerPrefsKeys.PlayerName.ToString (), myName);
		PlayerPrefs.Save ();
	}
	
	public void Initialize ()
	{
		score = Manager.Score;
		score.SaveCoinsInStash ();
		canScreenDarken = true;

		// Both counters rise on every game over. SessionDiedTimes is reset to 0 on pause, on quit
		// and by the title scene on a fresh session.
		int diedTimes = PlayerPrefs.GetInt (PlayerPrefsKeys.DiedTimes.ToString (), 0);
		diedTimes++;
		PlayerPrefs.SetInt (PlayerPrefsKeys.DiedTimes.ToString (), diedTimes);
		
		int sessionDiedTimes = PlayerPrefs.GetInt (PlayerPrefsKeys.SessionDiedTimes.ToString (), 0);
		sessionDiedTimes++;
		PlayerPrefs.SetInt (PlayerPrefsKeys.SessionDiedTimes.ToString (), sessionDiedTimes);
		
		myScore = score.MyScore;
		this.transform.Find ("ScoreLabel").GetComponent<SpriteText> ().Text = myScore.ToString ();
		
		
		string scoresKey = PlayerPrefsKeys.Scores.ToString ();
		int highScore = myScore;
		if (PlayerPrefs.HasKey (scoresKey)) {
			string values = PlayerPrefs.GetString (scoresKey);
			Debug.Log (values);
			Hashtable allScores = (Hashtable)JSON.JsonDecode (values);
			// Index 0 holds the best score because SaveScore keeps the list sorted. This key
			// exists only after SaveScore has written at least one entry.
			int bestScore = (int)(double)((Hashtable)((ArrayList)allScores[GameType.Normal.ToString ()])[0])[ScoreKeys.Score.ToString ()];
			
			highScore = Mathf.Max (bestScore, highScore);
		}
		this.transform.Find ("HighScore").GetComponent<SpriteText> ().Text = highScore.ToString ();
		
		string playerNameKey = PlayerPrefsKeys.PlayerName.ToString ();
		// Default name used when none has been saved yet.
		string playerName = "Goat";
		if (PlayerPrefs.HasKey (playerNameKey)) {
			playerName = PlayerPrefs.GetString (playerNameKey);
		}
		this.transform.Find ("NameTextField").GetComponent<UITextField> ().Text = playerName;

		bool doNotBother = PlayerPrefs.GetInt (PlayerPrefsKeys.DoNotBotherTheUsers.ToString (), 0) == 1;
		if (!doNotBother) {
			doNotBother = GameObject.Find ("AlertDialogPlugin").GetComponent<RatingDialog> ().CheckToShowRateDialog ();
		}
		
		PlayerPrefs.Save ();

	}
	
	/// <summary>
	/// Used when coming back from the store. It fills the labels from saved values without touching
	/// counters, coins or the sleep timer. It still sets myScore so SaveScore stores the right
	/// value.
	/// </summary>
	public void Initialize (int currentScore, int highScore, string playerName)
	{
		myScore = currentScore;		
		this.transform.Find ("ScoreLabel").GetComponent<SpriteText> ().Text = currentScore.ToString ();
		this.transform.Find ("HighScore").GetComponent<SpriteText> ().Text = highScore.ToString ();
		this.transform.Find ("NameTextField").GetComponent<UITextField> ().Text = playerName;
	}

	void ShowStore (int currentScore, int highScore, string playerName)
	{
		// Saves what the store needs to rebuild this screen. FromStoreBackToGameOver makes the
		// store's Back reopen it, and GoToSubShop opens the coins page.
		PlayerPrefs.SetInt (PlayerPrefsKeys.CurrentScore.ToString (), currentScore);
		PlayerPrefs.SetInt (PlayerPrefsKeys.HighScore.ToString (), highScore);
		PlayerPrefs.SetString (PlayerPrefsKeys.PlayerName.ToString (), playerName);
		PlayerPrefs.SetInt (PlayerPrefsKeys.FromStoreBackToGameOver.ToString (), 1);
		PlayerPrefs.SetInt (PlayerPrefsKeys.GoToSubShop.ToString (), (int)SubShopTypes.Coins);
		PlayerPrefs.Save ();
		Application.LoadLevel ("store");
	}
	
	public void OnApplicationPause(bool pause)
	{
		if (pause) {
			// Marks a new session and clears the session values, so a later Menu press writes 0
			// and the title scene treats the visit as a fresh start.
			newSession = true;
			PlayerPrefs.SetInt (PlayerPrefsKeys.SessionDiedTimes.ToString (), 0);
			PlayerPrefs.SetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 0);
			PlayerPrefs.Save ();
		}
	}
	
	private void OnApplicationQuit()
	{
		newSession = true;
		PlayerPrefs.SetInt (PlayerPrefsKeys.SessionDiedTimes.ToString (), 0);
		PlayerPrefs.SetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 0);
		PlayerPrefs.Save ();
	}
}
