/*
 * Pauses and resumes the game. Pausing sets time scale 0, shows the pause overlay, menu, sound
 * button, coin icon, coin and extra-life counts read from PlayerPrefs, and mutes audio. Resuming
 * undoes this and restores volume from the mute preference. Scene objects are found lazily by name
 * and cached.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	
    private bool isPaused = false;
    private float width;
    private float height;
    private GameObject hUDCoin;
    private GameObject coinsLabel;
    private GameObject pauseBackground;
    private GameObject pausedLabel;
    private GameObject menu;
    private GameObject soundButton;
    private UIStateToggleBtn button;
    private Score score;
    private SpriteText coinsLabelSpriteText;
    private GameObject itemLife;
    private SpriteText itemLifeLabel;
    private GameObject itemKey;
    private SpriteText itemKeyLabel;


    /// <summary>
    /// GameObject.Find only returns active objects, so these getters must first run while the
    /// objects are active; Start does that before hiding them, which keeps the cached references.
    /// </summary>
    private GameObject Menu
    {
        get {
            if (menu == null)
            {
                menu = GameObject.Find ("Menu");
            }
            return menu;
        }
    }
    
    public GameObject SoundButton
    {
        get {
            if (soundButton == null)
            {
                soundButton = GameObject.Find ("SoundButton");
            }
            return soundButton;
        }
    }
    
    private GameObject PauseBackground
    {
        get {
            if (pauseBackground == null)
            {
                pauseBackground = GameObject.Find ("PauseBackground");
            }
            return pauseBackground;
        }
    }
    
    private GameObject PausedLabel
    {
        get {
            if (pausedLabel == null)
            {
                pausedLabel = GameObject.Find ("PausedLabel");
            }
            return pausedLabel;
        }
    }
    
    public GameObject HUDCoin {
        get {
            if (hUDCoin == null)
            {
                hUDCoin = GameObject.Find ("HUDCoin");
            }
            return hUDCoin;
        }
    }
    
    public SpriteText CoinsLabelSpriteText {
        get {
            if (coinsLabelSpriteText == null)
            {
                coinsLabelSpriteText = CoinsLabel.GetComponent<SpriteText>();
            }
            return coinsLabelSpriteText;
        }
    }
    
    public GameObject CoinsLabel {
        get {
            if (coinsLabel == null)
            {
                coinsLabel = GameObject.Find ("CoinsLabel");
            }
            return coinsLabel;
        }
    }

	public bool IsPaused {
		get {
			return isPaused;
		}
	}

    private float PaddingTop {
        get; set;
    }

    public GameObject ItemLife
    {
        get
        {
            if (itemLife == null)
            {
                itemLife = GameObject.Find("ItemLife");
            }
            return itemLife;
        }
    }

    public SpriteText ItemLifeLabel
    {
        get
        {
            if (itemLifeLabel == null)
            {
                itemLifeLabel = GameObject.Find("ItemLifeLabel").GetComponent<SpriteText>();
            }
            return itemLifeLabel;
        }
    }

    public GameObject ItemKey
    {
        get
        {
            if (itemKey == null)
            {
                itemKey = GameObject.Find("ItemKey");
            }
            return itemKey;
        }
    }
    
    public SpriteText ItemKeyLabel
    {
        get
        {
            if (itemKeyLabel == null)
            {
                itemKeyLabel = GameObject.Find("ItemKeyLabel").GetComponent<SpriteText>();
            }
            return itemKeyLabel;
        }
    }

	void Start ()
    {
        Debug.Log("start");
        score = GameObject.Find("Score").GetComponent<Score>();
		// Each getter caches its object here before SetActive(false) makes it unfindable.
		PauseBackground.SetActive(false);
        PausedLabel.SetActive(false);
        Menu.SetActive(false);
        SoundButton.SetActive(false);
        HUDCoin.SetActive(false);
        CoinsLabel.SetActive(false);

        ItemKey.SetActive(false);
        ItemLife.SetActive(false);

        var minGame = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
        var maxGame = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        var widthHeight = maxGame - minGame;
        
        width = widthHeight.x;
        height = widthHeight.y;
        
        var parentPosition = transform.parent.transform.position;
        
        // Anchors the button near the top-right of the visible area, 10 units in from the right
        // and 8 down from the top, relative to the parent's position.
        transform.position = new Vector3(
            parentPosition.x + width / 2f - 10,
            parentPosition.y + height / 2f - 8,
            transform.position.z);
        
        // The field is already filled because CoinsLabel.SetActive ran above.
        coinsLabel.transform.position = new Vector3(
            transform.position.x - 10, //xoffset
            parentPosition.y + height / 2f,
            transform.position.z);
        
        Debug.Log ("pausebt");
        button = GetComponent<UIStateToggleBtn>();
        // Toggling the button calls ChangeState, which flips the pause state.
        button.SetValueChangedDelegate (ChangeState);
        // Guarantees a scene starts unpaused even if it was entered while time was frozen.
        Time.timeScale = 1;
	}
    
    public void ChangeState(IUIObject obj) {
        TogglePause(false);
	}
    
    public void TogglePause(bool forcePause)
    {
        var isMute = PlayerPrefs.GetInt (PlayerPrefsKeys.IsMute.ToString(), 0) == 1;
        // With forcePause set, the pause branch runs even when already paused and refreshes the
        // displayed counts.
        if (forcePause || !isPaused){
            isPaused = true;
            Time.timeScale = 0;
			PauseBackground.SetActive(true);
            PausedLabel.SetActive(true);
            Menu.SetActive(true);
            SoundButton.SetActive(true);
            HUDCoin.SetActive(true);
            CoinsLabel.SetActive(true);

            ItemLife.SetActive(true);
            ItemLife.transform.position = new Vector3(ItemLife.transform.parent.position.x, ItemLife.transform.position.y, ItemLife.transform.position.z);
            ItemLifeLabel.gameObject.SetActive(true);
            var extraLives = PlayerPrefs.GetInt(PlayerPrefsKeys.ExtraLives.ToString(), 0);
            ItemLifeLabel.Text = extraLives.ToString();

			// Stash the run's coins first so the label shows the updated total.
			score.SaveCoinsInStash ();
			var coins = PlayerPrefs.GetInt (PlayerPrefsKeys.Coins.ToString (), 0);
			CoinsLabelSpriteText.Text = coins.ToString ();
        
			HUDCoin.transform.position = new Vector3 (
				CoinsLabel.transform.position.x + CoinsLabel.GetComponent<SpriteText> ().TopLeft.x - 18,
				transform.position.y,
				CoinsLabel.transform.position.z);
            
            // All audio is silenced during pause regardless of the mute preference.
            AudioListener.volume = 0;
        }else {
            isPaused = false;
            Time.timeScale = 1;
			PauseBackground.SetActive(false);
            PausedLabel.SetActive(false);
            Menu.SetActive(false);
            SoundButton.SetActive(false);
            HUDCoin.SetActive(false);
            CoinsLabel.SetActive(false);

            ItemKey.SetActive(false);
            ItemLife.SetActive(false);

            // Resuming also closes any open purchase dialog.
            Manager.PurchaseDialog.Hide();
            
            AudioListener.volume = isMute ? 0 : 1;
        }
    }
    
	// Update is called once per frame
	void Update () {
        // Escape closes an open purchase dialog first; otherwise it toggles the pause button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Manager.PurchaseDialog.isShowing())
            {
                Manager.PurchaseDialog.Hide();
            }
            else
            {
                button.ToggleState();
            }
        }
	}

	public void OnApplicationPause (bool pause)
	{
        // Sets the button to state 1 whenever the app pauses or resumes and the game is not
        // already paused; the pause argument isn't checked, and button is null before Start has
        // run.
        if (!IsPaused && button != null){
            button.SetToggleState(1);
        }
	}
}
