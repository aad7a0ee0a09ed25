/*
 * Shows a coin icon together with the coins label for about five seconds of unpaused play and then
 * hides both. Scene objects are found on first use and cached.
 */
using UnityEngine;

public class HUDCoin : MonoBehaviour
{
    private PauseButton pauseButton;
    private GameObject coinsLabel;
    private float secondsCount = 0;
    
    private PauseButton PauseButton
    {
        get
        {
            if (pauseButton == null)
            {
                pauseButton = GameObject.Find("PauseButton").GetComponent<PauseButton>();
            }
            return pauseButton;
        }
    }

    private GameObject CoinsLabel
    {
        get
        {
            if (coinsLabel == null)
            {
                coinsLabel = PauseButton.CoinsLabel;
            }
            return coinsLabel;
        }
    }
    
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
        // The label is reactivated every frame while this object is active, so it shows whenever
        // the icon is shown.
        if (!CoinsLabel.activeSelf)
        {
            CoinsLabel.SetActive(true);
        }

        if (!PauseButton.IsPaused)
        {
            secondsCount += Time.deltaTime;

            // After more than 5 seconds both are hidden and the counter resets for the next
            // activation.
            if (secondsCount > 5)
            {
                secondsCount = 0;
                CoinsLabel.SetActive(false);
                gameObject.SetActive(false);
            }
        }
	}

    public void ResetCounter()
    {
        secondsCount = 0;
    }

    public void FixPosition()
    {
        SpriteText coins = Manager.CoinsLabel;
        // Places the icon 18 units left of the label text's top-left corner, at the pause button's
        // height.
        transform.position = new Vector3(
            coins.transform.position.x + coins.TopLeft.x - 18,
            Manager.PauseButton.transform.position.y,
            coins.transform.position.z);
    }
}
