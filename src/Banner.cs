/*
 * Offline promo banner that hides itself unless the saved flag is set and ads are enabled.
 * Otherwise it sizes its button to the full screen width and the banner offset height, and tapping
 * opens the promo link from Constants.
 */
using UnityEngine;

public class Banner : MonoBehaviour
{
	private void Start()
	{
		// A missing key counts as 0, so the banner stays hidden by default.
		if(PlayerPrefs.GetInt(PlayerPrefsKeys.ShowOfflineAd.ToString(), 0) == 0
		|| Manager.NoAds) {
			gameObject.SetActive(false);
		}
		else {
			Vector3 screenPosMin = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
			Vector3 screenPosMax = Camera.mainCamera.ScreenToWorldPoint(
				new Vector3(Screen.width, Screen.height, 0));
			Vector3 diff = screenPosMax - screenPosMin;
			
			var width = diff.x;
			
			var sprite = GetComponent<UIButton>();
			sprite.width = width;
			sprite.height = Manager.BannerOffset;
		}
	}
	
	private void Update()
	{
	}
	
	public void Tap()
	{
		Application.OpenURL(Constants.MoreGamesLink);
	}
}
