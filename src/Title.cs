/*
 * Runs the title screen: a goat sprite bounces on the play button, and the sound toggle is saved
 * in PlayerPrefs. The Play, Store and cannon buttons lead to the loading screen or the store.
 * Start reads OpenedMenuFromScene to tell a fresh session from a return after a game. Only a fresh
 * session resets the session counter and shows the fullscreen ad and banner. The purchase dialog,
 * with this class as listener, offers the cannon and sends the player to its sub-shop on confirm.
 */
using UnityEngine;

public class Title : MonoBehaviour, IPurchaseDialogListener
{
	public Loading loadingPrefab;
	
	private GameObject goat;
	private PackedSprite goatSprite;
	private UIButton playButton;
	
	private float goatY;
	private float goatYSpeed;
	/// <summary>
	/// Downward acceleration of the goat bounce, in world units per second squared.
	/// </summary>
	private float gravity = -370f;
	private float treeY;
	/// <summary>
	/// Frames left to show the play button's pressed frame after each bounce.
	/// </summary>
	private int treeIsDown;
	
	private UIStateToggleBtn soundButton;
	
	public AudioSource fx_buttons;
	public AudioSource fx_play_button;
	
	private PurchaseDialog purchaseDialog;
	
	private RevMob revmob;
	private CallRevMob adCaller;

	/// <summary>
	/// Counts the first 20 frames; Play is accepted only after that.
	/// </summary>
	private int counter;
	
	void Start ()
	{
		adCaller = GameObject.Find ("RevMob").GetComponent<CallRevMob> ();
		if (!Manager.NoAds) {
			revmob = adCaller.revmob;
		}

		bool fromGamePlayed = false;
		if(PlayerPrefs.GetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 0) == 0)
		{
			PlayerPrefs.SetInt (PlayerPrefsKeys.SessionDiedTimes.ToString (), 0);
			PlayerPrefs.SetInt (PlayerPrefsKeys.FromStoreBackToGameOver.ToString (), 0);
		}
		else
		{
			fromGamePlayed = true;
		}
			
			
		if (!fromGamePlayed) {
			if (!Constants.IsPaidVersion)
			if (!Manager.NoAds) {
				revmob.ShowFullscreen ();
				revmob.CreateBanner (RevMob.Position.Top);
				revmob.ShowBanner ();
			}
		}
		
		Manager.Initialize ();
		Manager.ResetBannerOffset ();

		
		Time.timeScale = 1;
		
		goat = GameObject.Find ("Goat");
		goatSprite = goat.GetComponent<PackedSprite> ();
		
		goatSprite.PlayAnim ("up");
		
		goatY = goat.transform.position.y;
		
		treeY = goatY;
		playButton = GameObject.Find ("PlayButton").GetComponent<UIButton> ();
		
		soundButton = GameObject.Find ("SoundButton").GetComponent<UIStateToggleBtn> ();
		
		bool isMute = PlayerPrefs.GetInt (PlayerPrefsKeys.IsMute.ToString (), 0) == 1;
		soundButton.SetToggleState (isMute ? 1 : 0);
		
		soundButton.SetValueChangedDelegate (MuteChangeState);
		
		purchaseDialog = GameObject.Find ("PurchaseDialog").GetComponent<PurchaseDialog> ();
		
		// Cleared on every visit, so a later Back in the store goes to the menu instead of
		// rebuilding game over.
		PlayerPrefs.SetInt (PlayerPrefsKeys.FromStoreBackToGameOver.ToString (), 0);
		PlayerPrefs.Save ();
	}
	
	public void OnApplicationPause (bool pause)
	{
		if (pause) {
			PlayerPrefs.SetInt (PlayerPrefsKeys.SessionDiedTimes.ToString (), 0);
			PlayerPrefs.SetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 0);
			PlayerPrefs.Save ();
		}
	}
	
	private void OnApplicationQuit ()
	{
		PlayerPrefs.SetInt (PlayerPrefsKeys.SessionDiedTimes.ToString (), 0);
		PlayerPrefs.SetInt (PlayerPrefsKeys.OpenedMenuFromScene.ToString (), 0);
		PlayerPrefs.Save ();
	}
	
	
	public void Awake ()
	{
		bool isMute = PlayerPrefs.GetInt (PlayerPrefsKeys.IsMute.ToString (), 0) == 1;
		// Done in Awake so the saved mute state applies before anything in Start plays sound.
		AudioListener.volume = isMute ? 0 : 1;
	}
	
	public void MoreGames ()
	{
		adCaller.link.Open ();
	}
	
	public void MuteChangeState (IUIObject obj)
	{
		// StateNum 0 means sound on and 1 means muted, matching the toggle state set in Start.
		switch (soundButton.StateNum) {
		case 0:
			PlayerPrefs.SetInt (PlayerPrefsKeys.IsMute.ToString (), 0);
			PlayerPrefs.Save ();
			fx_buttons.Play ();
			AudioListener.volume = 1;
			break;
			
		case 1:
			PlayerPrefs.SetInt (PlayerPrefsKeys.IsMute.ToString (), 1);
			PlayerPrefs.Save ();
			fx_buttons.Play ();
			AudioListener.volume = 0;
			break;
		}
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		playButton.transform.position = new Vector3 (playButton.transform.position.x, -14.123964f, playButton.transform.position.z);
		
		float dt = Time.deltaTime;
		// A frame longer than Constants.LimitDeltaTime is skipped entirely, so a single long step
		// cannot move the goat far.
		if (dt > Constants.LimitDeltaTime) {
			return;
		}
		
		if (counter < 20) {
			counter++;
		}
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit ();
		}
		
		// treeY is the goat's starting height. Each time the goat falls back to it, it is
		// relaunched at 180 units per second and the button shows its pressed frame for 10 frames.
		// With gravity -370 the rise takes 180/370 ≈ 0.49 s and peaks about 44 units above treeY.
		if (treeY >= goatY) {
			goatYSpeed = 180;
			goatY = treeY;
			
			
			playButton.SetCurFrame (1);
			treeIsDown = 10;
		}
		
		if (treeIsDown > 0) {
			treeIsDown--;
			if (treeIsDown == 0) {
				playButton.SetCurFrame (0);	
			}
			
		}
		
		// The animation follows the sign of the speed and restarts only when it changes, so it is
		// not reset every frame.
		if (goatYSpeed > 0) {
			if (goatSprite.GetCurAnim ().name != "up") {
				goatSprite.PlayAnim ("up");
			}
		} else if (goatYSpeed < 0) {
			if (goatSprite.GetCurAnim().name != "down") {
				goatSprite.PlayAnim ("down");
			}
		}
		
		goatYSpeed += gravity * dt;
		
		goatY += goatYSpeed * dt;
		
		goat.transform.position = new Vector3 (goat.transform.position.x, goatY, 0);
	}
	
	public void Play ()
	{
		if (purchaseDialog.isShowing ())
			return;
		
		// Presses in the first 20 frames are ignored. The GUI and the music are destroyed only if
		// the sound has started.
		if (counter >= 20) {
			fx_play_button.Play ();
			if (fx_play_button.isPlaying) {
				Destroy (GameObject.Find ("GUI"));
				Destroy(GameObject.Find("BG_Music"));
				Instantiate (loadingPrefab, new Vector3 (0, 94, -50), Quaternion.identity);
			}
		}
	}
	
	private void Store ()
	{
		if (purchaseDialog.isShowing ())
			return;
		
		LoadStore ();
	}
	
	private void Credits ()
	{
		adCaller.link.Open ();
	}
	
	private void ToogleCannons ()
	{
		if (PlayerPrefs.GetInt (PlayerPrefsKeys.Cannons.ToString ()) > 0) {
			// With cannons owned, this flips UseCannons between 0 and 1. Loading reads it with a
			// default of 1.
			PlayerPrefs.SetInt (PlayerPrefsKeys.UseCannons.ToString (), 
					PlayerPrefs.GetInt (PlayerPrefsKeys.UseCannons.ToString ()) == 0 ? 1 : 0);
		} else {
			UIStateToggleBtn btnToogle = GameObject.Find ("CannonToogleButton").GetComponent<UIStateToggleBtn> ();
			// With no cannons, the toggle is forced back to state 1 and the purchase dialog offers
			// them.
			btnToogle.SetToggleState (1);
			
			purchaseDialog.SetListener (this);
			purchaseDialog.Show ();
			purchaseDialog.SetMessage ("Wanna a head start? Get the starter cannon!");
			purchaseDialog.SetType (PurchaseDialog.DialogTypeEnum.YESNO);
		}
	}
	
	public void ConfirmPurchase ()
	{
		// The store's Start reads this and opens the cannon sub-shop on its first Update.
		PlayerPrefs.SetInt (PlayerPrefsKeys.GoToSubShop.ToString (), (int)SubShopTypes.Cannon);
		LoadStore ();
		
	}
	
	public void CancelPurchase ()
	{
		return;
	}
	
	private void LoadStore ()
	{
		Application.LoadLevel ("store");
	}
}
