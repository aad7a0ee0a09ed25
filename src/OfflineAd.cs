using UnityEngine;

public class OfflineAd : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void Enable (string data)
	{
		PlayerPrefs.SetInt (PlayerPrefsKeys.ShowOfflineAd.ToString (), 1);
		PlayerPrefs.Save ();
	}
	
	public void Disable (string data)
	{
		PlayerPrefs.SetInt (PlayerPrefsKeys.ShowOfflineAd.ToString (), 0);
		PlayerPrefs.Save ();
	}
}
