/*
 * Shows the loading screen and starts the async load of the game scene once Manager.CanInitialize
 * is true. Start switches the goat to the cannon animation when cannons are owned and enabled, and
 * removes the background music.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
	
	private bool firstTime = true;
	
	// Use this for initialization
	void Start ()
	{
		bool useCannons = PlayerPrefs.GetInt (PlayerPrefsKeys.UseCannons.ToString (), 1) == 1;
		int cannons = PlayerPrefs.GetInt (PlayerPrefsKeys.Cannons.ToString (), 0);
		if (useCannons && cannons > 0) {
			Transform change = this.transform.FindChild ("GoatSleep");
			change.GetComponent<PackedSprite> ().PlayAnim ("cannon");
			change.position = new Vector3 (0, 22, 0);
		}
		
		this.transform.FindChild ("GoatSleep").position += new Vector3(0, Manager.BannerOffset, 0);
		
		if (GameObject.Find ("BG_Music") != null) {
			Destroy (GameObject.Find ("BG_Music"));
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// firstTime makes the load start only once.
		if (firstTime && Manager.CanInitialize) {
			firstTime = false;
			Application.LoadLevelAsync ("game");
		}
	}
}
