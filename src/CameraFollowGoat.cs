/*
 * Moves this camera and its background cameras to follow the climbing character's height, and on a
 * fall switches to a slowing downward drift that ends at a game-over height and brings up the
 * retry prompt. Start caches the scene objects, shifts everything down by the banner offset and
 * records where the upper background begins. Update calls Refresh only while the character is not
 * attached. Refresh either follows the character or, once GoatFalling has set falling mode,
 * integrates the drift speed. Revive clears falling mode so following resumes, and the extra
 * background layers are placed from the score in either mode.
 */
using System;
using UnityEngine;

public class CameraFollowGoat : MonoBehaviour
{
	/// <summary>
	/// When true the camera tracks the character downward as well as upward; when false myY only
	/// ever rises.
	/// </summary>
	public bool canDecreaseY;

	private Goat goat;
	/// <summary>
	/// Target camera height, already reduced by the banner offset.
	/// </summary>
	private float myY;
	private bool goatFallingMode;
	/// <summary>
	/// World-space height of the visible screen, measured once in Start from the main camera.
	/// </summary>
	private float height;
	private GameObject HUDCamera { get; set; }
	private GameObject spriteManager;
	private GameObject gameOverCamera;
	private GameObject backgroundCamera;
	private GameObject backgroundUpperCamera;
	private GameObject backgroundCamera_03;
	private GameObject backgroundCamera_04;
	private GameObject mainCamera;
	/// <summary>
	/// Height at which the upper background layer starts showing; the layer stays hidden until the
	/// camera passes it.
	/// </summary>
	private float backgroundUpperCameraY;
	private float retryY;
	private Retry retry;
	private bool retryDone;
	private Score score;

	/// <summary>
	/// Upward acceleration applied to the negative drift speed while falling, so the camera slows
	/// to a stop.
	/// </summary>
	private float cameraAcc = 700;

	private float cameraSpeed;
	/// <summary>
	/// Predicted height where the drift stops; the retry prompt receives this value minus 5.
	/// </summary>
	private float gameOverY;

	private void Start()
	{
		mainCamera = Camera.mainCamera.gameObject;
		backgroundCamera = GameObject.Find("BackgroundCamera");
		backgroundUpperCamera = GameObject.Find("BackgroundUpperCamera");
		backgroundCamera_03 = GameObject.Find("BackgroundCamera_03");
		backgroundCamera_04 = GameObject.Find("BackgroundCamera_04");

		goat = GameObject.Find("Goat").GetComponent<Goat>();
		myY = transform.position.y;

		GameObject go = GameObject.Find("Score");
		if(go != null)
			score = go.GetComponent<Score>();

		Vector3 screenPosMin = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		Vector3 screenPosMax = Camera.mainCamera.ScreenToWorldPoint(
			new Vector3(Screen.width, Screen.height, 0));
		Vector3 diff = screenPosMax - screenPosMin;
		height = diff.y;

		HUDCamera = GameObject.Find("HUD_Camera");
		gameOverCamera = GameObject.Find("GameOverCamera");

		go = GameObject.Find("Retry");
		if(go != null)
			retry = go.GetComponent<Retry>();

		// Lowers the camera by the banner offset, then realigns the background camera and myY to
		// the new height so the first Refresh starts from it.
		transform.position = transform.position - new Vector3(0, Manager.BannerOffset, 0);
		backgroundCamera.transform.position = new Vector3(
			backgroundCamera.transform.position.x,
			transform.position.y,
			backgroundCamera.transform.position.z);
		myY = transform.position.y;

		if(backgroundUpperCamera != null) {
			backgroundUpperCameraY = backgroundUpperCamera.transform.position.y;
			backgroundUpperCamera.SetActive(false);
		}		

		if(backgroundCamera_03 != null)
			backgroundCamera_03.SetActive(false);

		if(backgroundCamera_04 != null)
			backgroundCamera_04.SetActive(false);
	}

	private void Update() {
		if(!goat.isAttached)
			Refresh();
	}

	public void Refresh()
	{
		// An unattached character below the bottom screen edge dies, and the retry threshold is
		// set a full screen height below the camera centre.
		if(goat.Y < mainCamera.transform.position.y - height / 2 && !goat.isAttached) {
			goat.Die();
			GoatFalling(mainCamera.transform.position.y - height);
		}

		var deltaTime = Time.deltaTime;
		// Skips the frame on a long hitch so a large deltaTime cannot jump the camera; the death
		// check above still runs.
		if(deltaTime > Constants.LimitDeltaTime)
			return;

		if(!goatFallingMode) {
			// Example: with canDecreaseY false, myY 500 and the character 480 above the offset,
			// Max keeps 500, so the camera does not go back down.
			myY = canDecreaseY ? goat.Y - Manager.BannerOffset : Math.Max(myY, goat.Y - Manager.BannerOffset);

			// This return also skips the score-driven layers and the game-over camera sync below.
			if(myY == transform.position.y)
				return;

			transform.position = new Vector3(transform.position.x, myY, transform.position.z);
			if(backgroundCamera != null)
				backgroundCamera.transform.position = new Vector3(
					backgroundCamera.transform.position.x,
					myY,
					backgroundCamera.transform.position.z);
			
			if(backgroundUpperCamera != null && myY > backgroundUpperCameraY) {
				if(!backgroundUpperCamera.activeSelf)
					backgroundUpperCamera.SetActive(true);
				backgroundUpperCamera.transform.position = new Vector3(
					backgroundUpperCamera.transform.position.x,
					myY,
					backgroundUpperCamera.transform.position.z);
			}
		}
		else {
			// The retry prompt is enabled once, on the first frame the camera drops below retryY.
			if(transform.position.y < retryY && !retryDone) {
				retryDone = true;
				retry.EnableRetry(gameOverY - 5);
			}

			// cameraSpeed starts from GoatFalling and rises by cameraAcc each second; Min clamps
			// it at zero so the drift stops instead of reversing.
			cameraSpeed += cameraAcc * deltaTime;
			cameraSpeed = Math.Min(cameraSpeed, 0);

			if(cameraSpeed != 0) {
				transform.position = new Vector3(
					transform.position.x,
					transform.position.y + cameraSpeed * deltaTime,
					transform.position.z);
				if(backgroundCamera != null)
					backgroundCamera.transform.position = new Vector3(
						backgroundCamera.transform.position.x,
						transform.position.y,
						backgroundCamera.transform.position.z);
				// Tests myY, which does not change while falling, so the upper layer only follows
				// if the camera had already passed its start height.
				if(backgroundUpperCamera != null && myY > backgroundUpperCameraY) {
					if(!backgroundUpperCamera.activeSelf)
						backgroundUpperCamera.SetActive(true);
					backgroundUpperCamera.transform.position = new Vector3(
						backgroundUpperCamera.transform.position.x,
						transform.position.y,
						backgroundUpperCamera.transform.position.z);
				}
			}
		}

		// Without a Score object the score is 0, so the score-driven layers are never shown.
		int scoreInt = score != null ? score.MyScore : 0;

		// Layer height grows linearly with score: at 20000 it is -284.65 + 211.33 = -73.32.
		if(backgroundCamera_03 != null && scoreInt > 20000) {
			if(!backgroundCamera_03.activeSelf)
				backgroundCamera_03.SetActive(true);

			backgroundCamera_03.transform.position = new Vector3(
				backgroundCamera_03.transform.position.x,
				-284.65f + scoreInt * 0.0105665f,
				backgroundCamera_03.transform.position.z);
		}

		if(backgroundCamera_04 != null && scoreInt > 100000) {
			if(!backgroundCamera_04.activeSelf)
				backgroundCamera_04.SetActive(true);

			backgroundCamera_04.transform.position = new Vector3(
				backgroundCamera_04.transform.position.x,
				-284.65f + scoreInt * 0.0105665f,
				backgroundCamera_04.transform.position.z);
		}

		// Keeps the game-over camera at this camera's position so the overlay drifts with it.
		if(gameOverCamera != null && gameOverCamera.activeSelf)
			gameOverCamera.transform.position = transform.position;
	}

	public void Revive()
	{
		goatFallingMode = false;
		retryDone = false;
		// Sets the target to the character's height less the banner offset, as Refresh does.
		myY = goat.Y - Manager.BannerOffset;
	}

	public void GoatFalling(float retryY)
	{
		// Only the first call during a fall takes effect, so repeated deaths do not restart the
		// drift.
		if(!goatFallingMode) {
			this.retryY = retryY;
			cameraSpeed = goat.GetComponent<Goat>().ySpeed * 3;
			goatFallingMode = true;
			retryDone = false;
			// Stopping distance from v²/(2a): a speed of -700 with cameraAcc 700 stops 350 units
			// below the current position.
			gameOverY = transform.position.y - (cameraSpeed * cameraSpeed)/(2 * cameraAcc);
		}
	}
}
