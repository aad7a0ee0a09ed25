/*
 * Stand-in for the ad SDK (RevMob, its link) and its caller component (CallRevMob, found by tag
 * "RevMob"), written from what the scripts in src/ call: each prints what would be shown or opened.
 */
using UnityEngine;

public class RevMob
{
	public enum Position { Top, Bottom }

	public void ShowFullscreen() { Debug.Log("ad: fullscreen"); }

	public void CreateBanner(Position position) { Debug.Log("ad: banner at " + position); }

	public void ShowBanner() { Debug.Log("ad: banner shown"); }
}

public class RevMobLink
{
	public void Open() { Debug.Log("ad: link opened"); }
}

public class CallRevMob : MonoBehaviour
{
	public RevMob revmob = new RevMob();
	public RevMobLink link = new RevMobLink();
}
