/*
 * Offers to continue after death using extra lives stored in PlayerPrefs. EnableRetry removes the
 * tutorial objects and hides the pause button. If lives remain, it shows the dialog with time
 * frozen; otherwise it goes straight to NoRetry. YesRetry spends a life, revives the goat and
 * spawns an eagle rocket below it. Update then steers the eagle until the goat attaches, and the
 * object deactivates itself. NoRetry shows the game-over screen at the Y passed to EnableRetry.
 * Escape chooses NoRetry while the pause button is hidden.
 */
using UnityEngine;

public class Retry : MonoBehaviour
{
    public AudioClip fx_retry_appears;

    private GameObject pauseBackground;
    private GameObject pauseButtom;
    private Goat goat;
    private SpriteText retriesLabel;
    private LevelLoader levelLoader;
    private GameObject gameOverCamera;
    private GameObject eagle;
    private GameObject HUDCamera;
    private float height;
    private bool flyEagle;
    private float gameOverY;
    private bool firstTime = true;

    // Use this for initialization
    private void Start()
    {
        pauseBackground = GameObject.Find("PauseBackground");
        retriesLabel = transform.FindChild("RetriesLabel").GetComponent<SpriteText>();
        pauseButtom = GameObject.Find("PauseButton");
        levelLoader = GameObject.Find("LevelLoader").GetComponent<LevelLoader>();
        goat = GameObject.Find("Goat").GetComponent<Goat>();
        gameOverCamera = GameObject.Find("GameOverCamera");
        HUDCamera = GameObject.Find("HUD_Camera");
		Vector3 bottomLeft = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		Vector3 topRight = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		Vector3 widthHeight = topRight - bottomLeft;
		height = widthHeight.y;
    }

    // Update is called once per frame
    private void Update()
    {
        if (firstTime)
        {
            // The game-over camera is hidden on the first Update, so it starts off.
            gameOverCamera.SetActive(false);
            firstTime = false;
        }

        if (flyEagle)
        {
            // The eagle stays under the goat's x and rises 1 unit per second until the goat
            // attaches.
            eagle.transform.position = new Vector3(goat.transform.position.x, eagle.transform.position.y + 1 * Time.deltaTime, eagle.transform.position.z);
            if (goat.Y < Camera.mainCamera.transform.position.y)
            {
                // While the goat is below the camera's centre, the camera's Revive is called every
                // frame.
                Camera.mainCamera.GetComponent<CameraFollowGoat>().Revive();
            }
            // Once the goat is attached, the Rocket controls the flight. Deactivating this object
            // also stops its Update.
            if (goat.isAttached)
            {
                flyEagle = false;
                Camera.mainCamera.GetComponent<CameraFollowGoat>().Revive();
                gameObject.SetActive(false);
            }
        }

        // The pause button is inactive only between EnableRetry and YesRetry, so Escape acts as
        // "No" only while the offer is up.
        if (!pauseButtom.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            NoRetry();
        }
    }

    public void YesRetry()
    {
        eagle = levelLoader.Create("EagleRocket");
        eagle.SetActive(true);
        // Reset returns a recycled rocket to its initial state. It sets CanMakeExplosion to true,
        // so disabling explosions must come after it.
        eagle.SendMessage("Reset");
        eagle.GetComponent<Rocket>().CanMakeExplosion = false;
        // Keeps the eagle from detaching while the goat is still in the current level.
        eagle.GetComponent<Rocket>().SkipCurrentLevel();
        eagle.GetComponent<PackedSprite>().PlayAnim("fly");
        // The eagle starts half a view height plus 10 units below the goat.
        eagle.transform.position = goat.transform.position + new Vector3(0, (-(height) / 2) - 10, 0);
        goat.Revive();
        flyEagle = true;
        pauseButtom.SetActive(true);
        string key = PlayerPrefsKeys.ExtraLives.ToString();
        int extraLives = PlayerPrefs.GetInt(key, 0);
        // There is no lower bound here. EnableRetry only offers a retry when the count is above 0.
        extraLives--;
        PlayerPrefs.SetInt(key, extraLives);
        PlayerPrefs.Save();
        // DisableRetry restores the time scale and hides the dialog's children. This object stays
        // active so Update can keep guiding the eagle.
        DisableRetry();
    }

    public void NoRetry()
    {
        DisableRetry();
        gameOverCamera.SetActive(true);
        gameObject.SetActive(false);
        HUDCamera.SetActive(false);
        // gameOverY is the value stored by the last EnableRetry call, and 0 if there has been
        // none.
        levelLoader.GameOver.transform.position = new Vector3(0, gameOverY, -10);
        levelLoader.GameOver.GetComponent<GameOver>().Initialize();
    }

    public void EnableRetry(float gameOverY)
    {
        this.gameOverY = gameOverY;
        GameObject goHighTutorial = GameObject.Find("GoHighTutorial");
        GameObject tiltTutorial = GameObject.Find("Tutorial_Tilt_device");
        if (goHighTutorial != null)
        {
            Destroy(goHighTutorial);
        }

        if (tiltTutorial != null)
        {
            Destroy(tiltTutorial);
        }
        
        pauseButtom.SetActive(false);
        int extraLives = PlayerPrefs.GetInt(PlayerPrefsKeys.ExtraLives.ToString(), 0);
        if (extraLives > 0)
        {
            audio.clip = fx_retry_appears;
            audio.Play();
            // Centres the dialog horizontally on its parent. DisableRetry parks it at x = 160.
            transform.position = new Vector3(transform.parent.position.x, transform.position.y, transform.position.z);
            // Time is frozen while the dialog is up. DisableRetry sets it back to 1.
            Time.timeScale = 0;
            gameObject.SetActive(true);
            pauseBackground.SetActive(true);
            for (int i = 0; i < transform.GetChildCount(); i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
            retriesLabel.Text = extraLives.ToString();
        }
        else
        {
            NoRetry();
        }
    }

    public void DisableRetry()
    {
        transform.position = new Vector3(160, transform.position.y, transform.position.z);
        Time.timeScale = 1;
        pauseBackground.SetActive(false);
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
