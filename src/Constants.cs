/*
 * Shared tuning values, plus the height test that Cloud uses to choose shadowed or unshadowed
 * animations.
 */
using UnityEngine;

public static class Constants
{
	public static string MoreGamesLink = "http://games.example/links/market.php";
	public static bool IsPaidVersion = false;
	
	public static float DashDistance = 90;
	/// <summary>
	/// Refresh skips camera motion for frames longer than this.
	/// </summary>
	public static float LimitDeltaTime = 0.06f;
	public static float LimitOfShadow = 20300f;
	public static int TimesToGoToStore = 8;
	public static int TimesToAskRate = 5;
	public static int TimeToDeluxePack = 2;

	public static bool HaveShadow(Transform transform)
	{
		// Returns true only below LimitOfShadow.
		return transform.position.y < LimitOfShadow;
	}
}
