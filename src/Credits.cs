/*
 * Credits screen that returns to the menu on Back or the escape key. It records in saved
 * preferences whether the menu is entered from a scene or at a new session. Pausing or quitting
 * marks a new session and clears the session death count and the from-scene flag.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
	private CallRevMob adCaller;
	/// <summary>
	/// Static, so a pause during the credits screen changes what Back stores; Start clears it on
	/// each load.
	/// </summary>
	public static bool newSession = false;

	private void Start()
	{
		newSession = false;
		adCaller = GameObject.FindGameObjectWithTag("RevMob").GetComponent<CallRevMob>();
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			Back();
	}

	public void Back()
	{
		// Stores 1 to mean the menu was opened from a scene; after a pause or quit in this scene
		// it stores 0.
		if(!newSession)
			PlayerPrefs.SetInt(PlayerPrefsKeys.OpenedMenuFromScene.ToString(), 1);
		else
			PlayerPrefs.SetInt(PlayerPrefsKeys.OpenedMenuFromScene.ToString(), 0);
		PlayerPrefs.Save();
		Application.LoadLevel("menu");
	}

	public void MoreGames()
	{
		// Opens the link held by the component found by tag in Start.
		adCaller.link.Open();
	}

	public void OnApplicationPause(bool pause) {
		if(pause) {
			newSession = true;
			PlayerPrefs.SetInt(PlayerPrefsKeys.SessionDiedTimes.ToString(), 0);
			PlayerPrefs.SetInt(PlayerPrefsKeys.OpenedMenuFromScene.ToString(), 0);
			PlayerPrefs.Save();
		}
	}

	private void OnApplicationQuit() {
		newSession = true;
		PlayerPrefs.SetInt(PlayerPrefsKeys.SessionDiedTimes.ToString(), 0);
		PlayerPrefs.SetInt(PlayerPrefsKeys.OpenedMenuFromScene.ToString(), 0);
		PlayerPrefs.Save();
	}
}
