/*
 * Decides when to ask the player for a rating. CheckToShowRateDialog shows the alert and returns
 * true only if the player has not rated and the death count equals Constants.TimesToAskRate
 * exactly. OnClick marks the game as rated on either answer.
 */
using UnityEngine;

public class RatingDialog : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public bool CheckToShowRateDialog()
	{
		bool value = false;
		// GetInt returns 0 when the key is missing, so a fresh install counts as not rated.
		if (PlayerPrefs.GetInt(PlayerPrefsKeys.Rated.ToString()) == 0)
		{
      if (PlayerPrefs.GetInt(PlayerPrefsKeys.DiedTimes.ToString()) == Constants.TimesToAskRate)
			{
				AlertDialogFacade.Instance.ShowDialog("Congratulations!!!", "Rate 5 Stars for FREE updates!");
				value = true;
			}
			else
			{
				value = false;
			}
		}
		PlayerPrefs.Save();
		return value;
	}
	
	void OnClick (string message)
	{
		if (message == "YES")
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.Rated.ToString(), 1);
		}
		else if (message == "NO")
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.Rated.ToString(), 1);
		}
		PlayerPrefs.Save();
	}
}
